/*
 * Validates a bundle container by filling the keyed Errors collection. It checks the bundle's test
 * date, best-before flag and minimum shelf life, then its mandatory fields. For the
 * ContainerServices transaction it also validates each cylinder of the bundle with the validator
 * that ValidatorFactory supplies. It first removes the errors that are expected for a cylinder
 * inside a bundle, or that the bundle already reports. Any cylinder validators that still hold
 * errors are gathered into an IncompleteChildException, which is thrown only after base validation
 * has run.
 */
using System;

using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Validating.Validators.Exceptions;

using Autofac;

namespace Vallalor.Babel.Validating.Validators
{
    public class BundleValidator : AValidator
    {
        public BundleValidator(IBabelResourceManager manager, PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService) : base(manager, session, sessionService)
        {
        }

        public override void Validate(Transactions code)
        {
            // Created up front as the collector for failing child validators; it is thrown only at
            // the end and only if the list is non-empty.
            IncompleteChildException ex = new IncompleteChildException();

            // The code below uses bundle without a null check, so Container must be a Bundle when
            // Validate is called.
            Bundle bundle = Container as Vallalor.Babel.BO.Bundle;

            // Errors are cleared before any check adds to them, so entries from an earlier call do
            // not carry over.
            ClearErrors();

            // A Retest value of zero or below counts as expired, and the message is formatted with
            // the bundle's NextImpDate.
            if (bundle.CheckResult.Retest <= 0)
            {
                this.Errors.Add(ValidatingError.ExpiredTestDate, String.Format(manager.GetString("ERROR_TEST_DATE_EXPIRED"), bundle.NextImpDate));
            }
            // Any non-empty flag string marks the best-before date as expired.
            if (!bundle.CheckResult.BestBeforeExpiredFlag.Equals(String.Empty))
            {
                this.Errors.Add(ValidatingError.ExpiredBestBeforeDate, manager.GetString("ERROR_BESTBEFORE_DATE_EXPIRED"));
            }
            // The shelf-life check is skipped once best-before has expired, so at most one of
            // these two errors is reported.
            if (!this.Errors.Contains(ValidatingError.ExpiredBestBeforeDate))
            {
                DateTime dateFromSap = bundle.MinShelfLifeUnderRunDate;
                // The comparison uses <=, so an underrun date equal to the current moment already
                // counts as underrun.
                if (dateFromSap <= DateTime.Now)
                {
                    this.Errors.Add(ValidatingError.UnderRunMinRemainingShelfLife, String.Format(manager.GetString("ERROR_MIN_SHELF_LIFE_UNDERRUN"), StringUtil.ConvertDate(dateFromSap)));
                }
            }

            // Runs after the date checks, so mandatory-field errors are added to the same
            // collection rather than replacing it.
            this.CheckMandatoryFields(code);

            if (code == Transactions.ContainerServices)
            {
                // Each child cylinder is validated with the same transaction code as the bundle.
                foreach (Cylinder cylinder in bundle.Cylinder)
                {
                    IValidator validator = ValidatorFactory.instance.GetValidator(cylinder);
                    validator.Validate(code);
                    // CylinderValidator adds BundledCylinderScanned whenever a cylinder has a
                    // Bundle, so every child would report it. That code and the message, company,
                    // plant and plant-change errors are removed here, so they do not count as
                    // child failures.
                    if (validator.IsError(ValidatingError.BundledCylinderScanned))
                    {
                        validator.Errors.Remove(ValidatingError.BundledCylinderScanned);
                    }
                    if (validator.IsError(ValidatingError.ContainerMessageError))
                    {
                        validator.Errors.Remove(ValidatingError.ContainerMessageError);
                    }
                    if (validator.IsError(ValidatingError.ContainerMessageInfo))
                    {
                        validator.Errors.Remove(ValidatingError.ContainerMessageInfo);
                    }
                    if (validator.IsError(ValidatingError.WrongCompanyCode))
                    {
                        validator.Errors.Remove(ValidatingError.WrongCompanyCode);
                    }
                    if (validator.IsError(ValidatingError.WrongPlant))
                    {
                        validator.Errors.Remove(ValidatingError.WrongPlant);
                    }
                    if (validator.IsError(ValidatingError.PlantChangeWithoutAuth))
                    {
                        validator.Errors.Remove(ValidatingError.PlantChangeWithoutAuth);
                    }

                    //ExpiredTestDate is also set on cylinder level.
                    if (this.Errors.Contains(ValidatingError.ExpiredTestDate) && validator.IsError(ValidatingError.ExpiredTestDate))
                    {
                        // Removed only when the bundle has already reported it, so the expired
                        // test date appears once, at bundle level.
                        validator.Errors.Remove(ValidatingError.ExpiredTestDate);
                    }

                    // A cylinder counts as incomplete only if errors remain after the removals
                    // above.
                    if (validator.HasErrors)
                    {
                        ex.Validators.Add(validator as CylinderValidator);
                    }
                }
            }
            // Base validation runs before the child exception is thrown, so the bundle's own
            // checks complete even when children fail.
            base.Validate(code);

            if (ex.Validators.Count > 0)
            {
                throw ex;
            }
        }

        public override void CheckMandatoryFields(Transactions code)
        {
            Bundle bundle = Container as Vallalor.Babel.BO.Bundle;

            // A null or empty NextImpDate is always reported, whatever the MDM configuration says.
            if (bundle.NextImpDate == null || bundle.NextImpDate.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingNextImpdate, manager.GetString("ERROR_EMPTY_NEXTIMPDATE"));
            }

            // TextOnCyl is required only when the session service reports it as mandatory.
            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.TextOnCyl) && bundle.TextOnCyl.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingTextoncyl, manager.GetString("ERROR_EMPTY_TEXTONCYL"));
            }

            base.CheckMandatoryFields(code);
        }
        /// <summary>
        /// The Contains guard keeps a single IncompleteClientData entry however many fields are
        /// missing.
        /// </summary>
        public void AddClientIncompleteClientDataError()
        {
            if (!this.Errors.Contains(ValidatingError.IncompleteClientData))
            {
                this.Errors.Add(ValidatingError.IncompleteClientData, manager.GetString("ERROR_NOT_ALL_CONTAINERDATA_SPECIFIED"));
            }
        }
    }
}
