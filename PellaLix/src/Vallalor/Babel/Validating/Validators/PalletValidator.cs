/*
 * Validates a pallet. Base validation runs first, then the check that the maximum cylinder
 * quantity is a positive number no smaller than the current cylinder count. For Palletisation
 * every cylinder on the pallet is validated, and those with errors are thrown together in an
 * IncompleteChildException. For ContainerServices the pallet is rejected with a WrongContainerType
 * error.
 */
using System;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Validating.Validators.Exceptions;
using Autofac;
namespace Vallalor.Babel.Validating.Validators
{
    public class PalletValidator : AValidator
    {
        public PalletValidator(IBabelResourceManager manager, PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService) : base(manager, session, sessionService)
        { }

        public override void Validate(Transactions code)
        {
            ClearErrors();
            // Here base validation runs before CheckMandatoryFields, the reverse of the other
            // validators.
            base.Validate(code);
            Pallet pallet = Container as Pallet;
            CheckMandatoryFields(code);

            switch (code)
            {
                case (Transactions.Palletisation):
                    IncompleteChildException ex = new IncompleteChildException();
                    // Cylinders are validated with the Palletisation code, so CylinderValidator's
                    // ContainerServices-only date normalisation does not run for them.
                    foreach (Cylinder cylinder in pallet.Cylinder)
                    {
                        IValidator validator = ValidatorFactory.instance.GetValidator(cylinder);
                        validator.Validate(code);
                        if (validator.HasErrors)
                        {
                            ex.Validators.Add(validator as CylinderValidator);
                        }
                    }
                    if (ex.Validators.Count > 0)
                    {
                        // Thrown before the switch ends, after the pallet's own errors have
                        // already been recorded.
                        throw ex;
                    }
                    break;
                case (Transactions.ContainerServices):
                    // Under ContainerServices a pallet always gets this error; its cylinders are
                    // not validated.
                    this.Errors.Add(ValidatingError.WrongContainerType, manager.GetString("PALLET_NOT_PROCESSABLE"));
                    break;
                default:
                    break;
            }
        }

        public override void CheckMandatoryFields(Transactions code)
        {
            Pallet pallet = Container as Pallet;

            try
            {
                // MaxCylinderQuantity is a string. A value that is null or not a number throws and
                // is reported through the catch below. For example, "10" with 12 cylinders fails,
                // "0" fails and "12" with 12 cylinders passes.
                decimal maxCylinders = decimal.Parse(pallet.MaxCylinderQuantity);
                if (maxCylinders < pallet.Cylinder.Count || maxCylinders <= 0)
                {
                    AddClientIncompleteClientDataError();
                    this.Errors.Add(ValidatingError.MissingMaxCylQty, manager.GetString("ERROR_EMPTY_MAXCYLQTY"));
                }
            }
            catch
            {
                AddClientIncompleteClientDataError();
                this.Errors.Add(ValidatingError.MissingMaxCylQty, manager.GetString("ERROR_EMPTY_MAXCYLQTY"));
            }
            finally
            {
                // The finally block makes the base mandatory checks run whether the parse
                // succeeded or failed.
                base.CheckMandatoryFields(code);
            }
        }
        /// <summary>
        /// The Contains guard keeps one IncompleteClientData entry even when several checks fail.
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
