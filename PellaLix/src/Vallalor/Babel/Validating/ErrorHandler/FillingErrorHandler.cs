/*
 * Adjusts the default validation error handling for filling a batch. Each override decides whether
 * an error is corrected, shown, passed to the base handler or dropped, based on the session's fill
 * batch and the user's transactions and parameters. A company-code mismatch can be repaired
 * against the fill batch's storage location, with or without a yes/no question first.
 * CollectErrors can fill in a product mapping on a container that has no material numbers and no
 * ID; if saving it succeeds, it removes both material errors before the base class collects the
 * rest. Missing batch number, expired best-before date, shelf-life underrun and missing Aufnr
 * return null without any check.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Validating.Validators;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    public class FillingErrorHandler : DefaultValidationErrorHandler
    {
        public FillingErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log)
            : base(session, sessionService, dialog, manager, log)
        { }

        /// <summary>
        /// Three outcomes, checked in order. Automatic cross-border movement on the batch corrects
        /// the company code at once. Otherwise a user allowed the CrossBorderMovement transaction
        /// gets the correction, preceded by a question when ALERT_COMPANYCODE is active. Any other
        /// user sees ERROR_CBM_NOT_ALLOWED and gets a WrongCompanyCode exception.
        /// </summary>
        public override async Task<HandleValidationErrorException> HandleWrongCompanyCode(IContainer container, string message, string caption, List<string> messages)
        {
            if (session.FillBatch.AutoCrossBorderMovement)     //CBM no dialog = AutomaticCrossBorderMovement
            {
                return await CorrectContainerCompanyCode(container, session.FillBatch.StorageLocation.Number);
            }
            else if (session.User.Credentials.IsValidTransaction(Transactions.CrossBorderMovement))
            {
                if (session.User.ParameterActive("ALERT_COMPANYCODE"))
                {
                    HandleValidationErrorException exception = null;

                    // The question text is CBM_WRONG_COMPANYCODE formatted with the container's
                    // company code. The first callback stores the correction's result and the
                    // second stores a WrongCompanyCode exception; exception stays null unless one
                    // of them has run by the time QueueDialog's task completes.
                    await dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.YesNo,
                                        string.Format(manager.GetString("CBM_WRONG_COMPANYCODE"), container.CompanyCode),
                                        caption, new Func<Task>[] { async () => exception = await CorrectContainerCompanyCode(container, session.FillBatch.StorageLocation.Number), async () => exception = await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongCompanyCode)) });
                    return exception;
                }
                else
                {
                    return await CorrectContainerCompanyCode(container, session.FillBatch.StorageLocation.Number);
                }
            }
            // Reached only when the batch has no automatic movement and the user lacks the
            // CrossBorderMovement transaction.
            return await ShowAndReturnException(string.Format(manager.GetString("ERROR_CBM_NOT_ALLOWED"), container.CompanyCode), caption, ValidatingError.WrongCompanyCode);
        }

        protected override Task<HandleValidationErrorException> HandleMissingBatchNumber(IContainer container, string message, string caption, List<string> messages)
        {
            return null;
        }

        public async override Task<HandleValidationErrorException> HandleExpiredTestDate(IContainer container, string message, string caption, List<string> messages)
        {
            // Without the AlertExpiredTestDate transaction, an expired test date produces no
            // dialog and no exception.
            if (!session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate))
                return null;

            // With FILLING_CORRECT_TEST_DATE active and a non-empty ALERT_EXPIRED_TEST_DATE, the
            // message is shown and an ExpiredTestDate exception returned; every other combination
            // goes to the base handler.
            if (session.User.ParameterActive("FILLING_CORRECT_TEST_DATE") && !session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals(string.Empty))
                return await ShowAndReturnException(message, caption, ValidatingError.ExpiredTestDate);
            
            return await base.HandleExpiredTestDate(container, message, caption, messages);
        }

        protected override List<string> CollectErrors(Hashtable errorTable, ValidatingError error, IContainer container)
        {
            // Applies only when MatNrEmpty, MatNrFull and ContainerId are all empty and the fill
            // batch is not configurable.
            if (container.MatNrEmpty.Equals(string.Empty) && container.MatNrFull.Equals(string.Empty) && container.ContainerId.Equals(string.Empty) && !session.FillBatch.IsConfigurable)
            {
                // The mapping is tried only when the scanned container's type matches the batch's
                // required type, the user may do MasterdataMaintenance and the batch has a
                // product.
                if (session.ScannedContainer.TypeOfContainer.Equals(session.FillBatch.RequiredContainerType) && session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance) && session.FillBatch.IsProductSpecified)
                {
                    // The container gets a mapping for the batch product's number and is then
                    // saved through the session service.
                    ProductUtil.Instance.FindProductMapping(session.FillBatch.Product.ProductNumber, container);
                    // Only a successful update removes the two material errors, so the base class
                    // no longer reports them; on failure the table stays as it was.
                    if (sessionService.UpdateContainer(container))
                    {
                        errorTable.Remove(ValidatingError.NoValidEmptyMaterial);
                        errorTable.Remove(ValidatingError.NoValidFullMaterial);
                    }
                }
            }
            // The base collection runs in every case, on the table as it stands after any removal.
            return base.CollectErrors(errorTable, error, container);
        }


        protected override async Task<HandleValidationErrorException> HandleWrongStorageLocation(IContainer container, string message, string caption, List<string> messages)
        {
            // Only storage location "0002", or the one named by RETEST_QA_STLOC, reaches the base
            // handler; any other location returns null.
            if ("0002".Equals(container.StorageLoc))
                return await base.HandleWrongStorageLocation(container, message, caption, messages);
            else
            {
                string param = session.User.GetParameterValue("RETEST_QA_STLOC");
                // The empty check keeps an unset RETEST_QA_STLOC from matching a container whose
                // StorageLoc is also empty.
                if (!param.Equals(string.Empty) && param.Equals(container.StorageLoc))
                    return await base.HandleWrongStorageLocation(container, message, caption, messages);
            }
            return null;
        }

        protected override async Task<HandleValidationErrorException> HandleWrongStockType(IContainer container, string message, string caption, List<string> messages)
        {
            // A full container only gets an information dialog and a null result; an empty one
            // goes to the base handler.
            if (container.IsFull)
            {
                await dialog.QueueDialog(IDialogService.DialogType.Information, caption, message);
                return null;
            }
            return await base.HandleWrongStockType(container, message, caption, messages);
        }

        protected override Task<HandleValidationErrorException> HandleExpiredBestBeforeDate(IContainer container, string message, string caption, List<string> messages)
        {
            return null;
        }

        protected override Task<HandleValidationErrorException> HandleUnderRunMinRemainingShelfLife(IContainer container, string message, string caption, List<string> messages)
        {
            return null;
        }

        protected override Task<HandleValidationErrorException> HandleMissingAufnr(IContainer container, string message, string caption, List<string> messages)
        {
            return null;
        }
    }
}
