/*
 * Decides whether a scanned container may join a fill batch and, when it passes, adds it to the
 * matching filling. Operate blocks on RunAsync, which rejects repeat scans, finds a filling by
 * exact product, product group or user choice, and reads a missing process order. The container is
 * then validated as an ice bin or as a cylinder or bundle, checked for storage location and full
 * state, saved if a step changed it, and added. User answers come back through the callback arrays
 * given to QueueDialog, which set locals that are read after the awaited call.
 */
using Vallalor.Babel.BO;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Command;
using System.Text;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session.Service;
using PellaLix.Session;
using PellaLix.Workflow;
using BabelGlobalUtil.Util;

namespace Vallalor.Babel.Workflow.Operation
{
    public class FillContainerOperation
    {
        private IBabelResourceManager manager;
        private ILoggingService log;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;
        private IPalletDialog palletDialog;
        public FillContainerOperation(IBabelResourceManager manager, ILoggingService log, IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.log = log;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
            // Every instance must hold a pallet-capable dialog service; any other service fails
            // construction here, so palletDialog is never null afterwards.
            if (dialog is IPalletDialog)
            {
                palletDialog = (IPalletDialog)dialog;
                return;
            }
            throw new InvalidOperationException("The dialog is not of type IPalletDialog.");
        }

        /// <summary>
        /// Blocks until RunAsync completes; GetResult rethrows the original exception rather than
        /// an AggregateException. Rejections inside RunAsync show a dialog and return normally, so
        /// only the filling's container list shows whether the container was added.
        /// </summary>
        public void Operate(FillBatch fillBatch, IContainer container, IContainerAction action)
        {
            try
            {
                RunAsync(fillBatch, container, action).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private async Task RunAsync(FillBatch fillBatch, IContainer container, IContainerAction action)
        {
            try
            {
                // A repeat scan always ends here: the first action removes the container from the
                // batch, the second leaves it in place.
                if (fillBatch.ContainerAlreadyScanned(container, true))
                {
                    await dialog.QueueDialog(IDialogService.DialogType.WARNING, IDialogService.DialogButtons.OK_CANCEL, null, manager.GetString("BARCODE_ALREADY_SCANNED"), new Func<Task>[]
                    {
                        async () =>{ fillBatch.RemoveContainer(container); await Task.CompletedTask;},
                        async () => {await Task.CompletedTask;}
                    });
                    return;
                }
            }
            catch (FilledCylinderAlreadyPalletisedException fcpe)
            {
                // Only the repeat-scan check is inside this try, so a cylinder just filled and
                // already on a pallet is reported with both barcodes and the scan is dropped.
                await dialog.QueueDialog(IDialogService.DialogType.ERROR, String.Format(manager.GetString("ERROR_CYLINDER_JUST_FILLED_AND_PALLETIZED"), fcpe.Cylinder.Barcode, fcpe.Cylinder.PalletBarcode), fcpe.Cylinder.Barcode);
                return;
            }

            Product targetProduct = container is IceBin ? (container as IceBin).ContentProduct : container.FullProduct;
            bool productSelected = false;
            // Filling lookup falls back in three steps: exact product, product group, then a
            // product picked by the user; productSelected marks the last case so
            // ValidateCylinderBundle skips the change-product question.
            Filling? filling = fillBatch.GetFilling(targetProduct);
            if (filling == null)
            {
                try
                {
                    filling = fillBatch.GetFilling4ProductGroup(targetProduct);
                }
                catch (ProductIncompatibleException pie)
                {
                    await dialog.QueueDialog(IDialogService.DialogType.ERROR, null, String.Format(manager.GetString("FILLING_WRONG_PRODUCT"), pie.TargetProduct.ProductNumber, container.Barcode));
                    return;
                }

                if (filling == null)
                {
                    // A null result, when no product fits or none is picked, leaves filling null
                    // and the run ends without adding anything.
                    filling = await SelectProduct2Fill(fillBatch, container);
                    productSelected = true;
                }
            }


            if (filling != null)
            {
                if (filling.ProcessOrder == null)
                {
                    // The process order is read synchronously through its own workflow; if it is
                    // still missing afterwards the filling is dropped from the batch and the check
                    // below skips the container.
                    IWorkflowController wc = new WorkflowController(new ReadProcessOrder(new ReadProcessOrderOperation(manager, dialog, session, sessionService), filling, fillBatch.InspectionPlan));
                    wc.Process(false);
                    if (filling.ProcessOrder == null)
                        fillBatch.RemoveFilling(filling.Product);
                }


                if (filling != null && filling.ProcessOrder != null)
                {

                    bool shouldAdd = false;
                    bool saveContainer = false;

                    // Both validators may ask the user and return false to reject; only a true
                    // result lets the storage and state checks run.
                    if (container is IceBin)
                        shouldAdd = await ValidateIcebin(filling, container);
                    else
                        shouldAdd = await ValidateCylinderBundle(filling, container, fillBatch, productSelected);

                    if (shouldAdd)
                    {
                        // The only exception thrown on purpose in this method; it is not caught
                        // and passes out through Operate.
                        if (fillBatch.StorageLocation == null)
                            throw new InvalidStorageLocationException();

                        // The order's empty storage location wins only when the batch sits at the
                        // order's own storage location and an empty location is set. Example:
                        // batch at 1000, order at 1000, empty location 2000 gives 2000; with the
                        // order at 3000, or no empty location set, the result is 1000.
                        string requiredStorageLocation = (fillBatch.StorageLocation.Number.Equals(filling.ProcessOrder.StorageLocation) && !filling.ProcessOrder.EmptyStorageLocation.Equals(String.Empty)) ? filling.ProcessOrder.EmptyStorageLocation : fillBatch.StorageLocation.Number;
                        if (!container.StorageLoc.Equals(requiredStorageLocation))
                        {
                            // With this parameter active a mismatch is a hard stop. Otherwise the
                            // user is asked: Yes moves the container and flags it for saving, No
                            // keeps the old location and the add still goes ahead.
                            if (session.User.ParameterActive("DELIVER_USE_SAP_STLOC_DET"))
                            {
                                await dialog.QueueDialog(IDialogService.DialogType.ERROR, null, String.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText) + " " + String.Format(manager.GetString("REQUESTED_IS"), requiredStorageLocation));
                                return;
                            }

                            string question = String.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText) + " " + String.Format(manager.GetString("CHANGE_TO"), requiredStorageLocation) + container.Barcode;
                            await dialog.QueueDialog(IDialogService.DialogType.WARNING, IDialogService.DialogButtons.YES_NO, null, question, new Func<Task>[]
                            {
                                async()=>{container.StorageLoc=requiredStorageLocation;saveContainer=true;await Task.CompletedTask;},
                                async ()=>{await Task.CompletedTask;}
                            });
                        }

                        // A full container must be switched to empty first; on failure the run
                        // stops before any save, even if the storage location was changed in
                        // memory above.
                        if(container.IsFull)
                        {
                            (bool success, IContainer updatedContainer, bool updatedSaveContainer) = await HandleFullContainer(container, saveContainer);
                            if (!success)
                                return;
                            container = updatedContainer;
                            saveContainer = updatedSaveContainer;
                        }

                        if (saveContainer)
                        {
                            // A failed update abandons the add; the in-memory changes to location
                            // and state stay on the container object.
                            if (!sessionService.UpdateContainer(container))
                                return;
                        }

                        // The container must implement IBatchable here, or the cast throws
                        // InvalidCastException.
                        filling.Container.Add((IBatchable)container);
                    }
                }
            }
        }

        /// <summary>
        /// With the ChangeFull2Empty right, the user is asked only when ALERT_CONTAINERSTATE is
        /// active; otherwise the container is switched to empty without asking. Without the right an error is shown,
        /// naming the last filling date when known.
        /// </summary>
        private async Task<(bool, IContainer, bool)> HandleFullContainer(IContainer container, bool saveContainer)
        {
            // Looked up before the right check because both the question and the error message can
            // include the date.
            string lastFillingDate = GetLastFillingDate(container);
            if (session.User.Credentials.IsValidTransaction(Vallalor.Babel.Transaction.Transactions.ChangeFull2Empty))
            {
                if (session.User.ParameterActive("ALERT_CONTAINERSTATE"))
                {
                    return await ShowFilliedContainerDialog(lastFillingDate, container, saveContainer);

                }
                else
                    return (true, container, await ResetContainerStatus(container));
            }

            if (!lastFillingDate.Equals(String.Empty))
                await dialog.QueueDialog(IDialogService.DialogType.ERROR, null, String.Format(manager.GetString("FILLING_CONTAINER_ALREADY_FILLED"), lastFillingDate));
            else
            {
                string question = String.Format(manager.GetString("ERROR_WRONG_CONTAINER_STATE"), manager.GetString("FULL"), manager.GetString("EMPTY"));
                await dialog.QueueDialog(IDialogService.DialogType.ERROR, container.Barcode, question);
            }

            // False tells RunAsync to stop; container and save flag come back unchanged.
            return (false, container, saveContainer);

        }

        /// <summary>
        /// Returns the user's answer as the success flag. Yes clears IsFull, sets the stock type to
        /// "1" and flags the container for saving; No returns false so RunAsync stops. The tuple is
        /// built from locals the callbacks set, read after the awaited dialog.
        /// </summary>
        private async Task<(bool, IContainer, bool)> ShowFilliedContainerDialog(string lastFillingDate, IContainer container, bool saveContainer)
        {
            String question = manager.GetString("FILLING_CONTAINER_NOT_EMPTY") + " " + manager.GetString("FILLING_SWITCH_EMPTY");

            if (!lastFillingDate.Equals(String.Empty))
                question = String.Format(manager.GetString("FILLING_CONTAINER_ALREADY_FILLED"), lastFillingDate) + " " + manager.GetString("FILLING_SWITCH_EMPTY");

            bool dialogResult = false;
            await dialog.QueueDialog(IDialogService.DialogType.WARNING, IDialogService.DialogButtons.YES_NO, null, question, new Func<Task>[]
            {
                async() =>
                {
                    container.IsFull = false;
                    container.StockType = "1";
                    saveContainer = true;
                    dialogResult = true;
                    await Task.CompletedTask;
                },
                async () => 
                {
                    dialogResult = false;
                    await Task.CompletedTask;
                }
            });

            return (dialogResult, container, saveContainer);
        }

        /// <summary>
        /// Makes the same changes as the Yes answer in ShowFilliedContainerDialog without asking,
        /// and always returns true as the new save flag.
        /// </summary>
        private static async Task<bool> ResetContainerStatus(IContainer container)
        {
            container.IsFull = false;
            container.StockType = "1";
            bool saveContainer = true;
            await Task.CompletedTask;
            return saveContainer;
        }

        /// <summary>
        /// Uses the last movement's date when it was a filling. After a palletise or depalletise,
        /// the movement list is reversed and its third entry is used if it is a filling: [A, Fill,
        /// Pal, Depal] reversed is [Depal, Pal, Fill, A], so moves[2] gives Fill's date. Shorter
        /// lists and all other cases give the empty string.
        /// </summary>
        private string GetLastFillingDate(IContainer container)
        {
            if (container.LastMovement.IsFillingMovement)
                return container.LastMovement.MovementDate;
            else if (container.LastMovement.IsPalletiseMovement || container.LastMovement.IsDePalletiseMovement)
            {
                List<ContainerMovement> moves = sessionService.GetMovements(container.ContainerId, String.Empty);
                moves.Reverse();
                if (moves.Count >= 3 && moves[2].IsFillingMovement)
                    return moves[2].MovementDate;
            }
            return String.Empty;
        }

        private async Task<bool> ValidateCylinderBundle(Filling filling, IContainer container, FillBatch fillBatch, bool productSelected)
        {
            // Any non-empty parameter value turns on the over-delivery check, counting this
            // container as one more, e.g. five already added checks six. The error is always
            // shown, but the container is rejected only when the parameter is also active;
            // otherwise validation continues.
            if (!session.User.GetParameterValue("FILLING_CHECK_OVERDELIVERY").Equals(String.Empty) && !filling.ProcessOrder.CheckOverDelivery(filling.Container.Count + 1))
            {
                await dialog.QueueDialog(IDialogService.DialogType.ERROR, String.Format(manager.GetString("DIALOG_PROCESS_ORDER_OVERDELIVERY"), filling.ProcessOrder.ProcessOrderNumber, Vallalor.Babel.Util.StringUtil.QuantityCutZeroDecimals(filling.ProcessOrder.AllowedBookingQuantity)), container.Barcode);
                if (session.User.ParameterActive("FILLING_CHECK_OVERDELIVERY"))
                    return false;
            }

            // Same full product and a matching or unset empty material means no product change, so
            // only palletisation remains.
            if (container.FullProduct.Equals(filling.Product))
            {
                if (filling.ProcessOrder.EmptyMaterial.Equals(String.Empty) || filling.ProcessOrder.EmptyMaterial.Equals(container.MatNrEmpty))
                    return await ProcessPalletisation(container, fillBatch);
            }

            // Configurable products skip this check; otherwise the container's customer ownership
            // must equal the product's.
            if (session.User.ParameterActive("ALERT_OWNERSHIP_MISMATCH") && !filling.Product.IsConfigurable)
            {
                if (!container.IsCustomerOwned.Equals(filling.Product.IsCustomerOwned))
                {
                    await dialog.QueueDialog(IDialogService.DialogType.ERROR, null, container.IsCustomerOwned ? manager.GetString("ERROR_OWNERSHIP_CUSTOMER") : manager.GetString("ERROR_OWNERSHIP_FENVOVAN"));
                    return false;
                }
            }

            // Without gas codes a product change needs confirmation; with gas codes only
            // compatibility is checked, and only when the batch names a product.
            if (!session.User.ParameterActive("FILLING_USE_GASCODES"))
            {
                // Both texts read as full product followed by empty material in brackets, e.g.
                // "4711 (4700)"; the new empty material falls back to the container's own when the
                // order sets none.
                string oldProduct = new StringBuilder(container.FullProduct.ProductNumber).Append(" ").Append("(").Append(container.EmptyProduct.ProductNumber).Append(")").ToString();
                string newProduct = new StringBuilder(filling.Product.ProductNumber).Append(" ").Append("(").Append(filling.ProcessOrder.EmptyMaterial.Equals(String.Empty) ? container.EmptyProduct.ProductNumber : filling.ProcessOrder.EmptyMaterial).Append(")").ToString();

                bool skipMsg = productSelected;
 
                // No question is needed when the user just picked the product, or when both
                // products are configurable and the empty material is unchanged or unset.
                bool skipConfig = container.FullProduct.IsConfigurable && filling.Product.IsConfigurable && (String.IsNullOrEmpty(filling.ProcessOrder.EmptyMaterial) || filling.ProcessOrder.EmptyMaterial.Equals(container.EmptyProduct.ProductNumber));
  
                if (skipMsg || skipConfig)
                    return await ProcessPalletisation(container, fillBatch);
                else
                {
                    // Stays null if neither action runs, and GetValueOrDefault turns that into a
                    // rejection like Cancel.
                    bool? dialogResult = null;
                    await dialog.QueueDialog(IDialogService.DialogType.WARNING, IDialogService.DialogButtons.OK_CANCEL, null, String.Format(manager.GetString("DIALOG_CHANGE_PRODUCT"), container.Barcode, oldProduct, newProduct), new Func<Task>[]
                    {
                        async () =>{dialogResult=true;await Task.CompletedTask;},
                        async () =>{dialogResult= false;await Task.CompletedTask;}
                    });

                    if (dialogResult.GetValueOrDefault())
                        return await ProcessPalletisation(container, fillBatch);
                }
            }
            else
            {
                if (fillBatch.IsProductSpecified)
                {
                    if (!container.FullProduct.ProductIsCompatible(filling.Product.ProductNumber, true, CompatibilityCheck.Filling))
                    {
                        await dialog.QueueDialog(IDialogService.DialogType.INFO_OK, null, String.Format(manager.GetString("FILLING_WRONG_PRODUCT"), filling.Product.ProductNumber, container.Barcode), null, new Func<Task>[] 
                        {
                            async () => await Task.CompletedTask,
                            async () => await Task.CompletedTask
                        });
                        return false;
                    }
                    return await ProcessPalletisation(container, fillBatch);
                }
                else
                    return await ProcessPalletisation(container, fillBatch);
            }
            // Reached only when the change-product question was not confirmed.
            return false;
        }

        private async Task<bool> ValidateIcebin(Filling filling, IContainer container)
        {
            IceBin icebin = (IceBin)container;

            // A filling holds one ice bin: Yes clears the containers already added and continues,
            // No rejects this one.
            if (filling.Container.Count > 0)
            {
                bool shouldContinue = true;
                await dialog.QueueDialog(IDialogService.DialogType.WARNING, IDialogService.DialogButtons.YES_NO, null, manager.GetString("DIALOG_FILLING_ONLY_ONE_ICEBIN"), new Func<Task>[]
                {
                    async() =>{filling.Container.Clear();shouldContinue=true;await Task.CompletedTask;},
                    async() =>{shouldContinue=false;await Task.CompletedTask;}
                });

                if (!shouldContinue)
                    return  await Task.FromResult(shouldContinue);
            }

            // An ice bin with no content product, or already holding the filling's product, is
            // accepted as is.
            if (String.Empty.Equals(icebin.ContentMatNr) || filling.Product.ProductNumber.Equals(icebin.ContentMatNr))
                return await Task.FromResult(true);

            // With gas codes a different content is accepted without asking. Otherwise OK empties
            // the bin, sets its content to the filling's product, zeroes its amount and saves it
            // at once, apart from the later save in RunAsync; Cancel rejects. result starts true,
            // so if neither action runs the bin is accepted.
            if (!session.User.ParameterActive("FILLING_USE_GASCODES"))
            {
                bool result = true;
                await dialog.QueueDialog(IDialogService.DialogType.WARNING, IDialogService.DialogButtons.OK_CANCEL, null, String.Format(manager.GetString("DIALOG_CHANGE_PRODUCT"), (container as IceBin).Barcode, (container as IceBin).ContentMatNr, filling.Product.ProductNumber), new Func<Task>[]
                {
                    async ()=>{(container as IceBin).ContentMatNr = filling.Product.ProductNumber;(container as IceBin).ActualAmount = 0;(container as IceBin).IsEmpty = true;sessionService.SaveContainer(container as IceBin);result =true;await Task.CompletedTask;},
                    async() =>{result=false;await Task.CompletedTask;}
                });
                return await Task.FromResult(result);
            }

            return await Task.FromResult(true);
        }

        /// <summary>
        /// Only a cylinder already on a pallet needs work; every other container is accepted. EJECT
        /// takes just this cylinder off the pallet, UNPALLETISE breaks up the whole pallet; any
        /// other answer, or a logged exception from either workflow, rejects the container.
        /// </summary>
        protected async Task<bool> ProcessPalletisation(IContainer container, FillBatch fillbatch)
        {
            if (container is Cylinder)
            {
                Pallet? pallet = (container as Cylinder).Pallet;
                if (pallet != null)
                {
                    string question = manager.GetString("SCANNED_PALLET");
                    PalletDialogResult result = await palletDialog.QueuePalletDialog(6, question);
                    switch (result)
                    {
                        case PalletDialogResult.EJECT:
                            try
                            {
                                IWorkflowController wc = new WorkflowController(new RemoveContainerFromPallet(new RemoveContainerFromPalletOperation(dialog, session, sessionService), pallet, container as Cylinder));
                                wc.Process(false);
                            }
                            catch (Exception ex)
                            {
                                log.Error(this, "FillScanBarcodeAction - OkClicked", ex, "ProcessPalletisation", 578);
                                return false;
                            }
                            break;
                        case PalletDialogResult.UNPALLETISE:
                            try
                            {
                                IWorkflowController wc = new WorkflowController(new BreakPallet(new BreakPalletOperation(sessionService, dialog), pallet, false));
                                wc.Process(false);
                            }
                            catch (Exception ex)
                            {
                                log.Error(this, "FillScanBarcodeAction - OkClicked", ex, "ProcessPalletisation", 592);
                                return false;
                            }
                            break;
                        default:
                            return false;
                    };
                    // When the batch already uses this pallet its record is updated, passing the
                    // ejected cylinder, or null after the pallet was broken up.
                    if (fillbatch.PalletAlreadyInUse(pallet))
                        fillbatch.UpdateUsedPallet(pallet, result.Equals(PalletDialogResult.EJECT) ? container as Cylinder : null);
                }
            }
            return true;
        }
        /// <summary>
        /// Offers the group's products that fit the container and returns the chosen product's
        /// group filling, or null when none fits or nothing is picked.
        /// </summary>
        protected async Task<Filling?> SelectProduct2Fill(FillBatch fillBatch, IContainer container)
        {
            List<Product> products = fillBatch.GetProducts4Group();
            List<IMultipleChoiceItem> multipleChoiceItems = new List<IMultipleChoiceItem>();
            bool useGasCodes = session.User.ParameterActive("FILLING_USE_GASCODES");
            foreach (Product prod in products)
            {
                // A product is offered when the container type matches, it passes the size check
                // (only without gas codes) or the compatibility check, and the batch's pressure
                // check accepts it.
                if (prod.TypeOfContainer.Equals(container.TypeOfContainer))
                {
                    if ((!useGasCodes && prod.CheckSize(container.FullProduct.ProductNumber)) || prod.ProductIsCompatible(container.FullProduct.ProductNumber, true, CompatibilityCheck.Filling))
                    {
                        if (fillBatch.CheckProductPressure(prod))
                            multipleChoiceItems.Add(prod);
                    }
                }
            }

            if (multipleChoiceItems.Count == 0)
            {
                await dialog.QueueDialog(IDialogService.DialogType.INFO_OK, string.Format(manager.GetString("DIALOG_FILLING_WRONG_PRODUCT"), container.FullProduct.ProductNumber, container.Barcode), null, null, null);
                return null;
            }
            // Sorted before the button texts are built, so button i and item i refer to the same
            // product.
            multipleChoiceItems.Sort(new MultipleChoiceItemSortAscending());

            string[] buttons = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(multipleChoiceItems);

            IMultipleChoiceItem? selectedItem = null;

            // Each action captures its own index and stores the matching item; selectedItem stays
            // null if no action runs.
            Func<Task>[] actions = buttons.Select((buttonText, index) => new Func<Task>(async () =>
            {
                selectedItem = multipleChoiceItems[index];
                await Task.CompletedTask;
            })).ToArray();

            await dialog.QueueDialog(IDialogService.DialogType.LIST, null, manager.GetString("ERROR_SELECT_PRODUCT"), buttons, actions);

            if (selectedItem != null)
                return fillBatch.GetFilling4ProductGroup(selectedItem as Product);

            return null;
        }
    }
}
