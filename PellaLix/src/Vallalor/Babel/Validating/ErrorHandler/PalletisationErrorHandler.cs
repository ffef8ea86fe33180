/*
 * Customises container validation error handling for scans that build boxes and pallets, turning
 * several errors into yes/no dialogs whose callbacks either repair the container or produce a
 * HandleValidationErrorException. Each repair follows one order: change the container's fields,
 * persist them through sessionService.UpdateContainer, and only after a successful save detach the
 * container from its pallet relation. A pallet's cylinder list is cleared, or a cylinder is
 * removed from its pallet's list, and some handlers also clear a CheckResult flag. The callbacks
 * share their outcome with the enclosing method through a captured local that starts null and is
 * returned once QueueDialog has been awaited. Other errors only show an error dialog, some gated
 * by user parameters or credentials, and return null.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating.Validators;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    /// <summary>
    /// Error handler for container scan consolidation in boxes and on pallets with default movement, purchase order and claim movement processes.
    /// </summary>
    public class PalletisationErrorHandler : DefaultValidationErrorHandler
    {
        public PalletisationErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log) : base(session, sessionService, dialog, manager, log)
        {
        }

        #region HandleErrors

        public override async Task<HandleValidationErrorException> HandleContainerOffline(IContainer container, string message, string caption, List<string> messages)
        {
            // This local is captured by the dialog callbacks and stays null unless one of them
            // assigns it.
            HandleValidationErrorException handleError = null;

            // The branch depends on the session's current transaction. Filling and Palletisation
            // share one case, TollManufacturing has its own, and every other transaction uses the
            // inherited handling.
            switch (this.session.Transaction.Transaction)
            {
                case Transactions.Filling:
                case Transactions.Palletisation:
                    {
                        // Users lacking the RemoveOfflineLock transaction get the message shown
                        // and a ContainerOffline exception back.
                        if (this.session.User.Credentials.IsValidTransaction(Transactions.RemoveOfflineLock))
                        {
                            // With ALERT_OFFLINE_LOCK active the user is asked first; otherwise
                            // the lock is removed straight away and that outcome is returned.
                            if (this.session.User.ParameterActive("ALERT_OFFLINE_LOCK"))
                            {
                                // The localized removal question is appended to the message after
                                // a space. The first callback runs the unlock and keeps its
                                // outcome, and the second sets a ContainerOffline error.
                                await this.dialog.QueueDialog(IDialogService.DialogType.YESNO, IDialogService.DialogButtons.YESNO, message + " " + this.manager.GetString("DIALOG_REMOVE_OFFLINE_LOCK"), caption,
                                    new Func<Task>[]
                                    {
                                        new Func<Task>(async () =>
                                        {
                                            handleError = this.DialogRemoveOfflineFunction(container);
                                            await Task.CompletedTask;
                                        }),

                                        new Func<Task>(async () =>
                                        {
                                            handleError = new HandleValidationErrorException(ValidatingError.ContainerOffline);
                                            await Task.CompletedTask;
                                        })
                                    }, false);
                                // Returns whatever the chosen callback assigned by the time the
                                // awaited dialog task completed, or null if none had.
                                return handleError;
                            }
                            else
                            {
                                return this.DialogRemoveOfflineFunction(container);
                            }
                        }
                        else
                        {
                            return await this.ShowAndReturnException(message, caption, ValidatingError.ContainerOffline);
                        }
                    }
                case Transactions.TollManufacturing:
                    {
                        string infoMessage;

                        // A container locked under the vendor of the scanned purchase order is
                        // accepted: a LockNumber equal to Vendor returns null without any dialog.
                        if (container.LockNumber != null && session.ScannedDeliverable is PurchaseOrder && container.LockNumber.Equals((session.ScannedDeliverable as PurchaseOrder).Vendor))
                            return null;

                        // The format string receives four arguments in this order: container
                        // barcode, vendor, lock number and purchase order number.
                        infoMessage = String.Format(this.manager.GetString("ERROR_TOLLMA_CONTAINER_OFFLINE"), container.Barcode, (session.ScannedDeliverable as PurchaseOrder).Vendor, container.LockNumber, (session.ScannedDeliverable as PurchaseOrder).Number);

                        // Without ALERT_OFFLINE_LOCK a lock held by someone other than the vendor
                        // is tolerated, and null is returned.
                        if (this.session.User.ParameterActive("ALERT_OFFLINE_LOCK"))
                        {
                            // Here the first callback does nothing, leaving handleError null so
                            // the container is accepted, while the second sets a ContainerOffline
                            // error.
                            await this.dialog.QueueDialog(IDialogService.DialogType.YESNO, IDialogService.DialogButtons.YESNO, infoMessage, caption,
                               new Func<Task>[]
                               {
                                   new Func<Task>(async () =>
                                   {
                                       await Task.CompletedTask;
                                   }),

                                   new Func<Task>(async () =>
                                   {
                                       handleError = await Task.FromResult(new HandleValidationErrorException(ValidatingError.ContainerOffline));
                                   })
                               }, false);
                            return handleError;
                        }
                        else
                            return null;
                    }

                default:
                    {
                        return await base.HandleContainerOffline(container, message, caption, messages);
                    }
            }
        }

        /// <summary>
        /// helper method for handle the container offline error
        /// </summary>
        /// <param name="container"></param>
        /// <returns>handle exception if the container can be set to online or not</returns>
        private HandleValidationErrorException DialogRemoveOfflineFunction(IContainer container)
        {
            // Empties all four lock fields on the container object; they only reach the server
            // through the UpdateContainer call below.
            container.LockNumber = String.Empty;
            container.LockType = String.Empty;
            container.LockUser = String.Empty;
            container.LockUserType = String.Empty;

            // A stock type of "5" is reset to "1" as part of the unlock; any other stock type is
            // kept.
            if (container.StockType.Equals("5"))
            {
                container.StockType = "1";
            }

            // If the update is rejected, a ContainerOffline error is returned before any pallet
            // relation is changed.
            if (!this.sessionService.UpdateContainer(container))
            {
                return new HandleValidationErrorException(ValidatingError.ContainerOffline);
            }

            // After a successful save, a pallet drops its cylinder list and its OfflineFlag. Any
            // other container is cast to Cylinder and removed from its pallet's list when it has a
            // pallet.
            if (container is Pallet)
            {
                ((Pallet)container).Cylinder.Clear();
                container.CheckResult.OfflineFlag = String.Empty;
            }
            else
            {
                if (((Cylinder)container).Pallet != null)
                {
                    ((Cylinder)container).Pallet.Cylinder.Remove((Cylinder)container);
                }
            }

            // Null tells the caller the container was unlocked and saved.
            return null;
        }

        /// <summary>
        /// The message is shown as an error dialog but not returned as an exception.
        /// </summary>
        protected override async Task<HandleValidationErrorException> HandleContainerMessageError(IContainer container, string message, string caption, List<string> messages)
        {
            await this.dialog.QueueDialog(IDialogService.DialogType.ERROR, caption, message, null, null, false);

            return null;
        }



        /// <summary>
        /// Handles an SAP error - not relevant for workstations as a workflow can be created in SAP, AAP has to handle it.
        /// </summary>
        /// <returns></returns>
        protected override async Task<HandleValidationErrorException> HandleExpiredBestBeforeDate(IContainer container, string message, string caption, List<string> messages)
        {
            await this.dialog.QueueDialog(IDialogService.DialogType.ERROR, caption, message, null, null, false);

            return null;
        }


        /// <summary>
        /// Handles an SAP error - not relevant for workstations as a workflow can be created in SAP, AAP has to handle it.
        /// </summary>
        /// <returns></returns>
        protected override async Task<HandleValidationErrorException> HandleUnderRunMinRemainingShelfLife(IContainer container, string message, string caption, List<string> messages)
        {
            // The dialog appears only when the ALERT_UNDERRUN_MIN_SHELF_LIFE value differs from an
            // empty string. Null is returned either way, so this error never blocks.
            if (!this.session.User.GetParameterValue("ALERT_UNDERRUN_MIN_SHELF_LIFE").Equals(string.Empty))
            {
                await this.dialog.QueueDialog(IDialogService.DialogType.ERROR, caption, message, null, null, false);
            }

            return null;
        }

        public override async Task<HandleValidationErrorException> HandleExpiredTestDate(IContainer container, string message, string caption, List<string> messages)
        {
            // IsNullOrEmpty treats a null parameter value like an empty one, so both leave the
            // dialog out; the credential must also allow AlertExpiredTestDate.
            if (!string.IsNullOrEmpty(this.session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE")) && this.session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate))
            {
                await this.dialog.QueueDialog(IDialogService.DialogType.ERROR, caption, message, null, null, false);
            }

            return null;
        }

        public override async Task<HandleValidationErrorException> HandleWrongPlant(IContainer container, string message, string caption, List<string> messages)
        {
            HandleValidationErrorException result = null;
            // Users allowed CorrectContainerPlant are offered to move the container to the session
            // plant; others get the message and a WrongPlant exception.
            if (this.session.User.Credentials.IsValidTransaction(Transactions.CorrectContainerPlant))
            {
                // The yes path adopts the session plant's Werks and the user's company code,
                // saves, and on success detaches the pallet relation. The IncompleteFlag is
                // cleared only for a pallet, and a failed save yields WrongPlant.
                Func<Task<HandleValidationErrorException>> yesClick = async () =>
                {
                    container.Plant = session.Plant.Werks;
                    container.CompanyCode = session.User.CompanyCode;

                    if (!this.sessionService.UpdateContainer(container))
                    {
                        return await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongPlant));
                    }

                    if (container is Pallet)
                    {
                        ((Pallet)container).Cylinder.Clear();
                        container.CheckResult.IncompleteFlag = String.Empty;
                    }
                    else
                    {
                        if (((Cylinder)container).Pallet != null)
                        {
                            ((Cylinder)container).Pallet.Cylinder.Remove((Cylinder)container);
                        }
                    }
                    return await Task.FromResult((HandleValidationErrorException)null);
                };

                // The question is formatted with the container's current plant and then the
                // session plant. This happens before yesClick can overwrite container.Plant.
                await this.dialog.QueueDialog(IDialogService.DialogType.YESNO, caption, String.Format(this.manager.GetString("QUESTION_WRONG_PLANT"), container.Plant, this.session.Plant.Werks), null,
                    new Func<Task>[]
                    {
                        new Func<Task>(async () =>
                        {
                            HandleValidationErrorException task = await yesClick();
                            result = task;
                        }),

                        new Func<Task>(async () =>
                        {
                            result = await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongPlant));
                        })
                    }, false);
                // Holds what the chosen callback assigned by the time the dialog task completed,
                // or null if none had.
                return result;
            }
            else
            {
                return await this.ShowAndReturnException(message, caption, ValidatingError.WrongPlant);
            }
        }

        public override async Task<HandleValidationErrorException> HandleIncompleteServerData(IContainer container, string message, string caption, List<string> messages)
        {
            HandleValidationErrorException result = null;
            // No permission is checked, so every user is asked whether to auto-complete the data.
            // The prompt shows the container's company code as it was before completion.
            string dialogMessage = String.Format(this.manager.GetString("QUESTION_INCOMPLETE_SERVER_DATA_AUTO"), container.CompanyCode);
            Func<Task<HandleValidationErrorException>> yesClick = async () =>
            {
                ContainerDataAutoCompletion.Complete(container);

                if (!this.sessionService.UpdateContainer(container))
                {
                    return await Task.FromResult(new HandleValidationErrorException(ValidatingError.IncompleteServerData));
                }

                if (container is Pallet)
                {
                    ((Pallet)container).Cylinder.Clear();
                }
                else
                {
                    // The as-cast with a null check lets a container that is neither a pallet nor
                    // a cylinder pass without any detaching.
                    Cylinder cylinder = container as Cylinder;

                    if (cylinder != null && cylinder.Pallet != null)
                    {
                        cylinder.Pallet.Cylinder.Remove(cylinder);
                    }
                }
                // The IncompleteFlag is cleared for pallets and cylinders alike, and only after a
                // successful save.
                container.CheckResult.IncompleteFlag = String.Empty;
                return await Task.FromResult((HandleValidationErrorException)null);
            };

            await this.dialog.QueueDialog(IDialogService.DialogType.YESNO, IDialogService.DialogButtons.YESNO, dialogMessage, caption,
                new Func<Task>[]
                {
                    new Func<Task>(async () =>
                    {
                        result = await yesClick();
                    }),
                    new Func<Task>(async () =>
                    {
                        result = await Task.FromResult(new HandleValidationErrorException(ValidatingError.IncompleteServerData));
                    })
                }, false);

            return result;
        }

        public override async Task<HandleValidationErrorException> HandleWrongCompanyCode(IContainer container, string message, string caption, List<string> messages)
        {
            // CrossBorderMovement permission decides between offering to adopt the container and
            // rejecting it with ERROR_CBM_NOT_ALLOWED, formatted with the container's company
            // code.
            if (this.session.User.Credentials.IsValidTransaction(Transactions.CrossBorderMovement))
            {
                HandleValidationErrorException result = null;
                Func<Task<HandleValidationErrorException>> yesClick = async () =>
                {
                    // The yes path moves the container into the user's company code and the
                    // session plant, and sets storage location "0001" and stock type "1" before
                    // saving. A failed save yields WrongCompanyCode.
                    container.CompanyCode = this.session.User.CompanyCode;
                    container.Plant = session.Plant.Werks;
                    container.StorageLoc = "0001";
                    container.StockType = "1";

                    if (!this.sessionService.UpdateContainer(container))
                    {
                        return await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongCompanyCode));
                    }

                    if (container is Pallet)
                    {
                        ((Pallet)container).Cylinder.Clear();
                    }
                    else
                    {
                        if (((Cylinder)container).Pallet != null)
                        {
                            ((Cylinder)container).Pallet.Cylinder.Remove((Cylinder)container);
                        }
                    }

                    return null;
                };

                // The CBM_WRONG_COMPANYCODE text is formatted with the container's original
                // company code before yesClick overwrites it.
                await this.dialog.QueueDialog(IDialogService.DialogType.YESNO, IDialogService.DialogButtons.YESNO, caption, String.Format(this.manager.GetString("CBM_WRONG_COMPANYCODE"), container.CompanyCode),
                    new Func<Task>[]
                    {
                        new Func<Task>(async () =>
                        {
                            result = await yesClick();
                        }),

                        new Func<Task>(async () =>
                        {
                            result = await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongCompanyCode));
                        })
                    }, false);

                return result;
            }

            return await this.ShowAndReturnException(String.Format(this.manager.GetString("ERROR_CBM_NOT_ALLOWED"), container.CompanyCode), caption, ValidatingError.WrongCompanyCode);
        }

        protected override Task<HandleValidationErrorException> HandleContainerPicked(IContainer container, string message, string caption, List<string> messages)
        {
            // Picking type "010" is tolerated with a completed null task; every other picking type
            // goes to the base handling.
            if (container.CheckResult.PickingType.Equals("010"))
            {
                return Task.FromResult((HandleValidationErrorException)null);
            }
            else
            {
                return base.HandleContainerPicked(container, message, caption, messages);
            }
        }

        protected override async Task<HandleValidationErrorException> HandleWrongStockType(IContainer container, string message, string caption, List<string> messages)
        {
            // With PALLET_CHECK_STOCKTYPE active the message is shown. Either way a wrong stock
            // type returns null and does not block.
            if (this.session.User.ParameterActive("PALLET_CHECK_STOCKTYPE"))
            {
                await this.dialog.QueueDialog(IDialogService.DialogType.ERROR, caption, message, null, null, false);
            }

            return null;
        }

        protected override async Task<HandleValidationErrorException> HandleMissingAufnr(IContainer container, string message, string caption, List<string> messages)
        {
            // A missing Aufnr is only shown as an error dialog and is never returned as an
            // exception.
            await this.dialog.QueueDialog(IDialogService.DialogType.ERROR, caption, message, null, null, false);
            return null;
        }

        #endregion HandleErrors
    }



}
