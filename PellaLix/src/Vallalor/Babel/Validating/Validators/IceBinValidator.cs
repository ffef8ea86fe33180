/*
 * Validates an ice bin by filling the keyed Errors collection. It checks the test date, a visible
 * clean date that lies in the future, the best-before flag and the shelf-life underrun, then the
 * mandatory fields. A full bin must also have a content material accepted as ice-bin content and a
 * positive amount. Unlike the cylinder and bundle validators, the shelf-life check runs even when
 * best-before has already expired, so both errors can be present.
 */
using System;

using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating.Validators;

using Autofac;

namespace Vallalor.Babel.Validating.Validators
{
    public class IceBinValidator : AValidator
    {
        public IceBinValidator(IBabelResourceManager manager, PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService) : base(manager, session, sessionService)
        {
        }

        public override void Validate(Transactions code)
        {
            ClearErrors();
            // Validate reads iceBin without a null check, so Container must be an IceBin.
            IceBin iceBin = Container as Vallalor.Babel.BO.IceBin;

            // A Retest value of zero or below counts as expired, and the message is formatted with
            // NextImpDate.
            if (iceBin.CheckResult.Retest <= 0)
            {
                this.Errors.Add(ValidatingError.ExpiredTestDate, String.Format(manager.GetString("ERROR_TEST_DATE_EXPIRED"), iceBin.NextImpDate));
            }

            // The clean date is checked when the field is configured as visible and has a value,
            // not only when it is mandatory.
            if (sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.CleanDate) && !iceBin.CleanDate.Equals(String.Empty))
            {
                String year = StringUtil.GetYearFromSapWasDate(iceBin.CleanDate);
                String month = StringUtil.GetMonthFromSapWasDate(iceBin.CleanDate);
                String day = StringUtil.GetDayFromSapWasDate(iceBin.CleanDate);

                // The parse is not wrapped in a try, so a malformed clean date makes Validate
                // throw instead of adding an error entry.
                DateTime dateTime = new DateTime(int.Parse(year), int.Parse(month), int.Parse(day));

                // The date has no time part, so today passes; a clean date of tomorrow adds
                // ERROR_CLEANDATE and IncompleteClientData.
                if (dateTime > DateTime.Now)
                {
                    AddClientIncompleteClientDataError();
                    AddWrongDateTimeFormatError(manager.GetString("ERROR_CLEANDATE"));
                }
            }

            if (!iceBin.CheckResult.BestBeforeExpiredFlag.Equals(String.Empty))
            {
                this.Errors.Add(ValidatingError.ExpiredBestBeforeDate, manager.GetString("ERROR_BESTBEFORE_DATE_EXPIRED"));
            }
            // An underrun date equal to or before the current moment counts as underrun, whatever
            // the best-before result.
            DateTime dateFromSap = iceBin.MinShelfLifeUnderRunDate;
            if (dateFromSap <= DateTime.Now)
            {
                this.Errors.Add(ValidatingError.UnderRunMinRemainingShelfLife, String.Format(manager.GetString("ERROR_MIN_SHELF_LIFE_UNDERRUN"), StringUtil.ConvertDate(dateFromSap)));
            }

            CheckMandatoryFields(code);
            base.Validate(code);
        }

        public override void CheckMandatoryFields(Transactions code)
        {
            IceBin iceBin = Container as Vallalor.Babel.BO.IceBin;

            // NextImpDate is required for every ice bin, whatever the configuration.
            if (iceBin.NextImpDate == null || iceBin.NextImpDate.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingNextImpdate, manager.GetString("ERROR_EMPTY_NEXTIMPDATE"));
            }

            if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.CleanDate) && iceBin.CleanDate.Equals(String.Empty))
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingCleandate, manager.GetString("ERROR_EMPTY_CLEANDATE"));
            }

            // Content checks apply only to a full bin; an empty bin needs no content material or
            // amount.
            if (iceBin.IsFull)
            {
                Product product = sessionService.GetProduct(iceBin.ContentMatNr);

                // Fails both when the material number finds no product and when the product is not
                // marked as ice-bin content.
                if (product == null || !product.IsIceBinContent)
                {
                    AddClientIncompleteClientDataError();
                    this.Errors.Add(ValidatingError.NoValidContentMaterial, manager.GetString("ERROR_INVALID_CONTENTMATNR"));
                }

                // An amount of zero or below is invalid for a full bin.
                if (iceBin.ActualAmount <= 0)
                {
                    AddClientIncompleteClientDataError();
                    this.Errors.Add(ValidatingError.NoValidActualAmount, manager.GetString("ERROR_INVALID_ACTUALAMOUNT"));
                }
            }

            base.CheckMandatoryFields(code);
        }
        /// <summary>
        /// The Contains guard keeps one IncompleteClientData entry however many checks fail.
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
