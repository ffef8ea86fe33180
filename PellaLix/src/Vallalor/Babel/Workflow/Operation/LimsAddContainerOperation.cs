/*
 * Adds a scanned container to a LimsFillBatch after several checks. A container already in the
 * batch is not added again; instead a message dialog offers to remove it. Without a batch or a
 * process order nothing happens. The over-delivery check in ValidateCylinder comes next, then a
 * comparison with the process order's storage location, where a user parameter decides whether a
 * wrong location blocks the scan or may be corrected. A corrected container is saved through the
 * session service before it is added, and every dialog is awaited synchronously.
 */
using System;
using System.Threading.Tasks;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using static BabelGlobalInterface.Interface.IDialogService;

namespace Vallalor.Babel.Workflow.Operation
{
    public class LimsAddContainerOperation
    {
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;

        public LimsAddContainerOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate(LimsFillBatch limsFillBatch, IContainer container)
        {
            // The duplicate check runs before the process-order null check, so a rescan is caught
            // even when no order is set; the first callback removes the container and the second
            // only closes the dialog.
            if (limsFillBatch != null && limsFillBatch.ContainerAlreadyScanned(container))
            {
                this.dialog.QueueDialog(DialogType.MESSAGE, null, manager.GetString("BARCODE_ALREADY_SCANNED"), null, new Func<Task>[]{
                    async () =>
                    {
                        limsFillBatch.RemoveContainer(container);
                        await Task.CompletedTask;
                    },
                    async () =>
                    {
                        //close
                        await Task.CompletedTask;
                    }}, false).GetAwaiter().GetResult();

                return;
            }

            if (limsFillBatch == null || limsFillBatch.Filling.ProcessOrder == null) return;

            Product product = container.FullProduct;
            bool saveContainer = false;

            if (this.ValidateCylinder(limsFillBatch, container, product))
            {

                String requiredStorageLocation = limsFillBatch.Filling.ProcessOrder.StorageLocation;

                // The location check applies only when the order names a storage location; a null
                // or empty one accepts any container location.
                if (!String.IsNullOrEmpty(requiredStorageLocation) && !container.StorageLoc.Equals(requiredStorageLocation))
                {
                    // With the parameter active a wrong location is an error and the scan ends;
                    // otherwise the user may agree to move the container to the required location.
                    if (this.session.User.ParameterActive(Parameter.DeliverUseSapStorageLocDetermination))
                    {
                        this.dialog.QueueDialog(IDialogService.DialogType.ERROR, null,
                        String.Format(this.manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText) + " " +
                        String.Format(this.manager.GetString("REQUESTED_IS"), requiredStorageLocation)
                        , null, null, false).GetAwaiter().GetResult();
                        return;

                    }
                    else
                    {
                        String text = String.Format(this.manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText) + " " +
                            String.Format(this.manager.GetString("CHANGE_TO"), requiredStorageLocation);
                        // OK changes the container's StorageLoc and marks it for saving; Cancel
                        // leaves it unchanged, and the container is then still added below with
                        // its old location.
                        this.dialog.QueueDialog(IDialogService.DialogType.WARNING, IDialogService.DialogButtons.OKCANCEL, null, text + container.Barcode,
                            new Func<Task>[]{
                                async () =>
                                {
                                    container.StorageLoc = requiredStorageLocation;
                                    saveContainer = true;
                                    await Task.CompletedTask;
                                },
                                async () =>
                                {
                                    await Task.CompletedTask;
                                }
                            }, false).GetAwaiter().GetResult();
                    }
                }

                if (saveContainer)
                {
                    // A failed update returns before adding, so the container is not put into the
                    // batch, although its in-memory StorageLoc has already been changed.
                    if (!this.sessionService.UpdateContainer(container))
                    {
                        return;
                    }
                }

                // Every container reaching this line must also implement IBatchable, otherwise the
                // cast throws InvalidCastException.
                limsFillBatch.AddContainer((IBatchable)container);
            }


        }

        /// <summary>
        /// Checks whether adding this container would over-deliver the process order by counting
        /// the batch's current containers plus this one; for example, with 9 containers the order
        /// is asked about 10. The check runs whenever the parameter has any non-empty value, but
        /// only an active parameter turns a failure into a rejection; otherwise the error dialog is
        /// shown and the container still passes.
        /// </summary>
        private Boolean ValidateCylinder(LimsFillBatch limsFillBatch, IContainer container, Product product)
        {
            LimsFilling filling = limsFillBatch.Filling;

            // filling overdelivery
            if (!this.session.User.GetParameterValue(Parameter.FillingCheckOverDelivery).Equals(String.Empty))
            {
                if (!filling.ProcessOrder.CheckOverDelivery(filling.Container.Count + 1))
                {
                    this.dialog.QueueDialog(DialogType.ERROR, String.Format(this.manager.GetString("DIALOG_PROCESS_ORDER_OVERDELIVERY"), filling.ProcessOrder.ProcessOrderNumber, StringUtil.QuantityCutZeroDecimals(filling.ProcessOrder.AllowedBookingQuantity)), container.Barcode, null, null, false).GetAwaiter().GetResult();

                    if (this.session.User.ParameterActive(Parameter.FillingCheckOverDelivery))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

    }
}
