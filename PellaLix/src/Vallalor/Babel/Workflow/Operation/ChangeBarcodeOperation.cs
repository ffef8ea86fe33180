/*
 * Gives a container a new barcode and stores it. The barcode is formatted and assigned, then
 * rejected if the formatter still treats the container as temporary. After a successful save, a
 * container saved for the first time with the goods-receipt flag runs a booking command. If the
 * container still has no ID, it is scanned again through a ContainerScanned command. Commands run
 * through CreateWorkflowController.
 */
using System;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;
using PellaLix.Workflow;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class ChangeBarcodeOperation
    {
        private readonly IBabelResourceManager manager;
        private ISession session;
        private readonly IDialogService dialog;
        private readonly ILoggingService log;
        private readonly IBabelSessionService sessionService;

        public ChangeBarcodeOperation(IBabelResourceManager manager, ISession session, IBabelSessionService sessionService,
                                      IDialogService dialog, ILoggingService log)
        {
            this.manager = manager;
            this.session = session;
            this.dialog = dialog;
            this.log = log;
            this.sessionService = sessionService;
        }

        public void Operate(IContainer container, string barcode)
        {
            // Formatting happens before assignment, so the temporary check sees the final barcode.
            barcode = session.BarcodeFormatter.GetFormattedBarcode(barcode);

            container.Barcode = barcode;

            // On rejection, the container object already carries the new barcode.
            if (session.BarcodeFormatter.IsBarcodeTemporary(container))
            {
                this.dialog.QueueDialog(IDialogService.DialogType.Error, null, this.manager.GetString("WRONG_BARCODE_FORMAT"), null, null).GetAwaiter().GetResult();
                throw new BarcodeChangeFailedException();
            }

            // This is evaluated before SaveContainer, because the save is expected to set
            // ContainerId, as the check after it shows.
            bool firstTimeSave = container.ContainerId.Equals(String.Empty) && container.BookSapGoodsReceipt;

            if (!sessionService.SaveContainer(container))
            {
                // no exception thrown by service
                throw new BarcodeChangeFailedException();
            }
            // The change flag is reset only after a successful save.
            container.PropertyChanged = false;

            if (firstTimeSave)
            {
                //sap mdm IDOC 
                //barcode has been booked as mmi number internally 
                try
                {
                    // A failure in this booking is only logged, and the barcode change still
                    // completes.
                    ContainerMdmBookSapGoodsReceipt containerMdmCommand = new ContainerMdmBookSapGoodsReceipt(new ContainerMdmBookSapGoodsReceiptOperation(sessionService), container);
                    CreateWorkflowController(containerMdmCommand).Process();
                }
                catch
                {
                    log.Debug(this, "Exception during SAP MDM GI booking");
                }
            }

            if (container.ContainerId.Equals(String.Empty))
            {
                // truely undefined situation, but should no harm
                // remember: deletion in R3 triggers re-scanning if container becomes "free" again!

                log.Debug(this, "unexpected error: ID not set by SaveContainer => re-read it");
                try
                {
                    // The container is rescanned by its new barcode with the session's selected
                    // container type. Only WasConnectionErrorException is caught, so other
                    // exceptions propagate.
                    ContainerScanned cs2 = new ContainerScanned(
                        new ContainerScannedOperation(manager, dialog, session, sessionService), container.Barcode, session.SelectedContainerType, "X", true);
                    this.CreateWorkflowController(cs2).Process(false);

                }
                catch (Vallalor.Babel.Exceptions.WasConnectionErrorException)
                {
                    ;
                }
            }
        }

        /// <summary>
        /// Subclasses can override this to run commands through another controller.
        /// </summary>
        protected virtual IWorkflowController CreateWorkflowController(ICommand command)
        {
            return new WorkflowController(command);
        }
    }
}
