/*
 * Handles validation errors during an inventory scan mostly by recording them rather than
 * stopping. Most overrides add a numeric code to the InventoryError of the scanned Inventory and
 * return a completed task with a null result. Handle must run first for each container, because it
 * fetches that InventoryError before base.Handle runs; the first call also builds the static
 * errors list from the user's INVENTORY_ERR_ parameters. A wrong company code is either silently
 * replaced with the user's company code or recorded, depending on INVENTORY_ERR_COMPANY_CODE.
 * Picked containers, expired test dates and best-before dates may show dialogs instead.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Validating.Validators;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    public class InventoryErrorHandler : DefaultValidationErrorHandler
    {
        /// <summary>
        /// Shared by all instances and filled only while empty, so the parameters of the session
        /// whose handler first calls Handle decide its content for every later instance.
        /// </summary>
        private static ValidatingError[] errors = new ValidatingError[0];
        /// <summary>
        /// Set by Handle from the scanned Inventory; the recording overrides write to it, so
        /// calling them before Handle leaves them working on its default value.
        /// </summary>
        private InventoryError inventoryError = default;

        public InventoryErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log)
            : base(session, sessionService, dialog, manager, log)
        { }

        public InventoryError InventoryError
        {
            get { return inventoryError; }
        }

        public override Task Handle(IContainer container, Hashtable errorTable)
        {
            if (errors.Length == 0)
                ConfigureErrors();

            // This assumes the scanned deliverable is an Inventory; for anything else the as-cast
            // gives null and calling GetCofiguredError throws a NullReferenceException.
            inventoryError = (session.ScannedDeliverable as Inventory).GetCofiguredError();
            return base.Handle(container, errorTable);
        }

        public override Task<HandleValidationErrorException> HandleWrongCompanyCode(IContainer container, string message, string caption, List<string> messages)
        {
            // With INVENTORY_ERR_COMPANY_CODE off, the container takes the user's company code and
            // is saved, and UpdateContainer's result is not checked; with it on, code 1 is
            // recorded and the container is left alone.
            if (!session.User.ParameterActive("INVENTORY_ERR_COMPANY_CODE"))
            {
                container.CompanyCode = session.User.CompanyCode;
                sessionService.UpdateContainer(container);
                return Task.FromResult<HandleValidationErrorException>(null);
            }

            // Codes recorded by this class: company code 1, plant 2, storage location 4, stock
            // type 8, container state 16 and offline 32, each a distinct power of two.
            inventoryError.AddError(1);
            return Task.FromResult<HandleValidationErrorException>(null);
        }

        public override Task<HandleValidationErrorException> HandleWrongContainerState(IContainer container, string message, string caption, List<string> messages)
        {
            inventoryError.AddError(16);
            return Task.FromResult<HandleValidationErrorException>(null);
        }

        public override Task<HandleValidationErrorException> HandleContainerOffline(IContainer container, string message, string caption, List<string> messages)
        {
            inventoryError.AddError(32);
            return Task.FromResult<HandleValidationErrorException>(null);
        }

        public override Task<HandleValidationErrorException> HandleWrongPlant(IContainer container, string message, string caption, List<string> messages)
        {
            inventoryError.AddError(2);
            return Task.FromResult<HandleValidationErrorException>(null);
        }


        protected override Task<HandleValidationErrorException> HandleWrongStockType(IContainer container, string message, string caption, List<string> messages)
        {
            inventoryError.AddError(8);
            return Task.FromResult<HandleValidationErrorException>(null);
        }

        protected override Task<HandleValidationErrorException> HandleWrongStorageLocation(IContainer container, string message, string caption, List<string> messages)
        {
            inventoryError.AddError(4);
            return Task.FromResult<HandleValidationErrorException>(null);
        }

        /// <summary>
        /// Always adds the same eleven errors, then one more for each active parameter among
        /// container state, offline, plant, stock type and storage location. For example, with only
        /// INVENTORY_ERR_PLANT active the list holds twelve entries. It is assigned to errors only
        /// at the end, so errors stays empty until the list is complete.
        /// </summary>
        private void ConfigureErrors()
        {
            List<ValidatingError> tempErrors = new List<ValidatingError>();
            tempErrors.Add(ValidatingError.UnexpectedError);
            tempErrors.Add(ValidatingError.ContainerPicked);
            tempErrors.Add(ValidatingError.BundledCylinderScanned);
            tempErrors.Add(ValidatingError.IncompleteServerData);
            tempErrors.Add(ValidatingError.MissingAufnr);
            tempErrors.Add(ValidatingError.NoValidContentMaterial);
            tempErrors.Add(ValidatingError.NoValidCustomerNumber);
            tempErrors.Add(ValidatingError.NoValidEmptyMaterial);
            tempErrors.Add(ValidatingError.NoValidFullMaterial);
            tempErrors.Add(ValidatingError.IncompleteClientData);
            tempErrors.Add(ValidatingError.WrongCompanyCode);

            if (session.User.ParameterActive("INVENTORY_ERR_CONTAINER_STATE"))
                tempErrors.Add(ValidatingError.WrongContainerState);
            if (session.User.ParameterActive("INVENTORY_ERR_OFFLINE"))
                tempErrors.Add(ValidatingError.ContainerOffline);
            if (session.User.ParameterActive("INVENTORY_ERR_PLANT"))
                tempErrors.Add(ValidatingError.WrongPlant);
            if (session.User.ParameterActive("INVENTORY_ERR_STOCK_TYPE"))
                tempErrors.Add(ValidatingError.WrongStockType);
            if (session.User.ParameterActive("INVENTORY_ERR_STORAGE_LOC"))
                tempErrors.Add(ValidatingError.WrongStorageLocation);

            errors = tempErrors.ToArray();
        }

        protected override async Task<HandleValidationErrorException> HandleContainerPicked(IContainer container, string message, string caption, List<string> messages)
        {
            // Only picking type "010" is treated as an error here; every other type gives a null
            // result.
            if (container.CheckResult.PickingType.Equals("010"))
            {
                // With ALERT_INV_CONTAINER_PICKED off, a pick whose DeliveryNumber and ItemNumber
                // match the PhysInventory and ItemNumber of an item in the scanned inventory is
                // accepted.
                if (session.ScannedDeliverable is Inventory && !session.User.ParameterActive("ALERT_INV_CONTAINER_PICKED"))
                {
                    try
                    {
                        string physInventory = container.CheckResult.DeliveryNumber;
                        string itemNo = container.CheckResult.ItemNumber;
                        foreach (InventoryItem item in (session.ScannedDeliverable as Inventory).Items)
                        {
                            if (item.PhysInventory.Equals(physInventory) && item.ItemNumber.Equals(itemNo))
                                return await Task.FromResult<HandleValidationErrorException>(null);
                        }
                    }
                    catch { /* swallow */ }
                }
                // Reached when the alert parameter is active, no item matches, or the search threw
                // and the catch discarded the exception.
                return await ShowAndReturnException(message, caption, ValidatingError.ContainerPicked);
            }
            return await Task.FromResult<HandleValidationErrorException>(null);
        }

        public override Task<HandleValidationErrorException> HandleExpiredTestDate(IContainer container, string message, string caption, List<string> messages)
        {
            // The information dialog is queued only when INVENTORY_ERR_TEST_DATE is active and the
            // user has AlertExpiredTestDate; the result is null either way.
            if (session.User.ParameterActive("INVENTORY_ERR_TEST_DATE") && session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate))
                dialog.QueueDialog(IDialogService.DialogType.Information, caption, message);

            return Task.FromResult<HandleValidationErrorException>(null);
        }

        protected override async Task<HandleValidationErrorException> HandleExpiredBestBeforeDate(IContainer container, string message, string caption, List<string> messages)
        {
            // The dialog appears only with INVENTORY_ERR_BEST_BEFORE_DATE active; no exception is
            // ever returned.
            if (session.User.ParameterActive("INVENTORY_ERR_BEST_BEFORE_DATE"))
                await dialog.QueueDialog(IDialogService.DialogType.Information, caption, message);

            return await Task.FromResult<HandleValidationErrorException>(null);
        }

        protected override Task<HandleValidationErrorException> HandleUnderRunMinRemainingShelfLife(IContainer container, string message, string caption, List<string> messages)
        {
            // Shelf-life underrun and ownership mismatch are accepted here without any check.
            return Task.FromResult<HandleValidationErrorException>(null);
        }

        protected override Task<HandleValidationErrorException> HandleOwnershipMismatch(IContainer container, string message, string caption, List<string> messages)
        {
            return Task.FromResult<HandleValidationErrorException>(null);
        }
    }
}
