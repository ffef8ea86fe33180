/*
 * Uploads a scanned offline delivery ticket once the view starts up. Perform sets the progress
 * maximum and the upload label; TasksOnInitialization then runs Run synchronously. Run checks the
 * session, the user's credentials and the ticket's plant, marks the session online, logs in
 * through a LoginOk workflow, and stops early when the shipment's end plant is unknown. Otherwise
 * it processes an UploadOfflineTicket workflow and hands that operation's Success and Broken flags
 * to UploadFinished. UploadFinished drops the local offline ticket unless the upload was broken,
 * then either flags the navigator session as broken or sets the session offline and returns to
 * delivery number entry.
 */
using System;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Helper.PO;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Exceptions;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using System.Threading.Tasks;

namespace PellaLix.Action
{

    public class DeliverySyncOfflineDeliveryAction : AAction
    {

        /// <summary>
        /// These three dependencies are passed on to the login operation and to the
        /// DropOfflineTicketOperation.
        /// </summary>
        IPersistenceConnection persistenceConnection;
        IImagesBackupManager imagesBackupManager;
        IImageManager imageManager;

        string message;
        public string Message
        {
            get => message;
            set
            {
                message = value;
                OnPropertyChanged("Message");
            }
        }

        int progressMaximum;
        public int ProgressMaximum
        {
            get => progressMaximum;
            set
            {
                progressMaximum = value;
                OnPropertyChanged("ProgressMaximum");
            }
        }

        [Inject]
        public DeliverySyncOfflineDeliveryAction(ActionConfig actionConfig, IImageManager imageManager, IPersistenceConnection persistenceConnection, IImagesBackupManager imagesBackupManager) : base(actionConfig)
        {
            this.persistenceConnection = persistenceConnection;
            this.imagesBackupManager = imagesBackupManager;
            this.imageManager = imageManager;
        }

        public override void Perform()
        {
            requiresTasksOnInitialization = true;
            NavigationActionText = string.Empty;
            // The progress maximum is taken from session.UploadStepCount.
            ProgressMaximum = session.UploadStepCount;
            Message = manager.GetString("UPLOAD_LABEL");
        }

        protected override async Task TasksOnInitialization()
        {
            // Run is synchronous, so the whole login and upload finish before this method returns;
            // awaiting a completed task only satisfies the async signature.
            Run();
            await Task.CompletedTask;
        }

        void Run()
        {
            // Defensive null checks to avoid NullReferenceException later.
            if (session?.ScannedOfflineTicket == null || session?.User == null)
            {
                log.Debug(this, "Session or critical properties are null: ScannedOfflineTicket or User is missing.");
                return;
            }

            try
            {
                if (String.IsNullOrEmpty(session.User.UserId) || String.IsNullOrEmpty(session.User.Password))
                {
                    log.Debug(this, "User ID or Password is null or empty.");
                    return;
                }

                // A missing Plant falls back to an empty string, so a null plant and an empty
                // Werks take the same early return.
                string theWerks = session.ScannedOfflineTicket.Plant?.Werks ?? string.Empty;
                if (string.IsNullOrEmpty(theWerks))
                {
                    log.Debug(this, "ScannedOfflineTicket.Plant.Werks is null or empty.");
                    return;
                }

                PoLoginOk poLoginOk = new PoLoginOk(
                    session.User.UserId, 
                    session.User.Password, 
                    theWerks, 
                    true, 
                    false, 
                    false
                );

                // The session is marked online before login; the end-plant exit, every catch block
                // and the non-initial path in UploadFinished set it back to false.
                session.BabelIsOnline = true;

                IWorkflowController controller = new WorkflowController(new LoginOk(new LoginOkOperation(persistenceConnection, manager, dialog, session, sessionService, navigator), poLoginOk));
                controller.Process();

                Shipment shipment = session.ScannedOfflineTicket.Shipment;
                if (session.ScannedOfflineTicket.HasShipment)
                {
                    // Example: with EndPlant "B", PlanningPoint "A" and GetPlant("B") returning
                    // null, the session is closed and set offline and the performance data view
                    // opens, with no upload. An empty EndPlant, or one equal to PlanningPoint,
                    // continues to the upload.
                    if (
                        !string.IsNullOrEmpty(shipment?.EndPlant) &&
                        !shipment.EndPlant.Equals(shipment.PlanningPoint) && sessionService.GetPlant(shipment.EndPlant) == null
                       )
                    {
                        sessionService.Close();
                        session.BabelIsOnline = false;
                        Navigate("deliveryEndPerformanceDataView");
                        return;
                    }
                }

                var operation = new UploadOfflineTicketOperation(session, sessionService, navigator);

                // The controller variable is reused for a second, independent workflow.
                controller = new WorkflowController(new UploadOfflineTicket(operation));
                controller.Process();

                // Success and Broken are read from the operation object only after Process has
                // returned.
                UploadFinished(operation.Success, operation.Broken);
            }
            catch (WrongUsernamePasswdException ex)
            {
                // Wrong credentials and system clock errors are logged without a dialog and send
                // the user back to delivery number entry.
                log.Error(this, "DeliverySyncOfflineDeliveryAction - Run: Invalid username or password.", ex);
                session.BabelIsOnline = false;
                Navigate("deliveryEnterDeliveryNumberView");
            }
            catch (SystemDateTimeException ex)
            {
                log.Error(this, "DeliverySyncOfflineDeliveryAction - Run: System date/time issue.", ex);
                session.BabelIsOnline = false;
                Navigate("deliveryEnterDeliveryNumberView");
            }
            catch (Exception ex)
            {
                // Any other error first shows its message in an error dialog, blocking until the
                // dialog completes, and is then logged.
                dialog.QueueDialog(IDialogService.DialogType.Error, null, ex.Message).GetAwaiter().GetResult();
              
                log.Error(this, "DeliverySyncOfflineDeliveryAction - Run: An unexpected error occurred.", ex);
                session.BabelIsOnline = false;
                Navigate("deliveryEnterDeliveryNumberView");
            }
        }

        protected void UploadFinished(bool success, bool broken)
        {
            // A broken upload keeps the offline ticket; an unbroken one is dropped even when
            // success is false.
            if (!broken)
            {
                try
                {
                    
                     if (session == null || session.ScannedOfflineTicket == null)
                    {
                        log.Debug(this, "Session or ScannedOfflineTicket is null during UploadFinished.");
                        return;
                    }
                    var operation = new DropOfflineTicketOperation(imagesBackupManager, imageManager, log, persistenceConnection, sessionService);
                    var command = new DropOfflineTicket(operation, session.ScannedOfflineTicket, true);
                    var controller = new WorkflowController(command);

                    controller.Process(true);
                }
                catch (Exception ex)
                {
                    // A failed drop is only logged; the navigation below still runs.
                    log.Error(this, "DeliverySyncOfflineDeliveryAction: DropOfflineTicketOperation failed", ex);
                }
            }

            if (!success)
            {
                log.Debug(this, "DeliverySyncOfflineDeliveryAction - Uploaded without success");
            }

            // For an initial ticket only navigator.SessionBroken is set: there is no navigation
            // and BabelIsOnline keeps its value.
            if (session?.ScannedOfflineTicket?.IsInitial == true)
            {
                navigator.SessionBroken = true;
            }
            else
            {
                // Reset BABEL status to false
                session.BabelIsOnline = false;
               
                // Navigate to the specified target
                Navigate("deliveryEnterDeliveryNumberView");
            }
        }
    }
}
