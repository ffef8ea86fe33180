/*
 * Puts the device into offline delivery mode for the offline ticket scanned into the session.
 * Operate first refuses a ticket that has no complete deliveries or no user, then asks the driver
 * a health question and aborts on any answer other than yes. It then copies the session plant onto
 * the ticket, picks and loads the ticket's shipment if there is one, and loads each delivery. Only
 * when every load has succeeded does it close the online session, mark the session offline, save
 * the ticket and set the transaction to OfflineDelivery. LoadPickableException passes straight to
 * the caller; any other exception is first shown in an error dialog and then rethrown.
 */
using System;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using PellaLix.Session.Service;
using Vallalor.Babel.Interface;
using PellaLix.Session;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation;

public class LoadOfflineTicketOperation
{
    private IBabelResourceManager manager;
    private ISession session;
    private IDialogService dialog;
    private IPersistenceConnection persistence;
    private IBabelSessionService sessionService;

    public LoadOfflineTicketOperation(
        IBabelResourceManager manager,
        ISession session,
        IDialogService dialog,
        IPersistenceConnection persistence,
        IBabelSessionService sessionService
    )
    {
        this.manager = manager;
        this.session = session;
        this.dialog = dialog;
        this.persistence = persistence;
        this.sessionService = sessionService;
    }

    public void Operate()
    {
        // The ticket must already be in the session, because every later step reads from it.
        OfflineTicket ot = session.ScannedOfflineTicket;

        // A ticket with no complete deliveries is refused before anything reaches the backend; the
        // note dialog's task is waited on synchronously, so the exception is thrown only after
        // that task completes.
        if (ot.CompleteDeliveries.Count == 0)
        {
            dialog
                .QueueDialog(
                    IDialogService.DialogType.NOTE,
                    null,
                    manager.GetString("ERROR_NO_DELIVERABLE_SELECTED")
                )
                .GetAwaiter()
                .GetResult();
            throw new LoadPickableException();
        }
        // This case shows the same note text as the empty case above; only the exception message
        // "User is not set" tells the two apart.
        if (ot.User == null)
        {
            dialog
                .QueueDialog(
                    IDialogService.DialogType.NOTE,
                    null,
                    manager.GetString("ERROR_NO_DELIVERABLE_SELECTED")
                )
                .GetAwaiter()
                .GetResult();
            throw new ActionAbortedException("User is not set");
        }

        // The health check runs before any backend call, so a "no" leaves both the ticket and the
        // session unchanged.
        DriverHealthCheck();

        ot.Plant = session.Plant;
        try
        {
            if (ot.Shipment != null)
            {
                // A shipment that is neither picked nor loaded is picked first and flagged as
                // picked locally; a shipment that is already picked or loaded goes straight to
                // loading. In every case LoadShiment must succeed, or the operation stops.
                if (!ot.Shipment.IsPicked && !ot.Shipment.IsLoaded)
                {
                    if (!sessionService.PickShipment(ot.Shipment))
                    {
                        throw new LoadPickableException();
                    }
                    ot.Shipment.IsPicked = true;
                }
                if (!sessionService.LoadShiment(ot.Shipment))
                {
                    throw new LoadPickableException();
                }
            }

            // Deliveries are loaded one at a time, and a failure stops the loop; the code does not
            // undo deliveries that were already loaded.
            foreach (Delivery delivery in ot.Deliveries)
            {
                if (!sessionService.LoadDelivery(delivery))
                {
                    // A stock delivery (IsStock or IsStockCC) is retried once after SetLoaded
                    // marks it loaded locally; any other delivery fails at once.
                    if (delivery.IsStock || delivery.IsStockCC)
                    {
                        delivery.SetLoaded();
                        if (!sessionService.LoadDelivery(delivery))
                        {
                            throw new LoadPickableException();
                        }
                    }
                    else
                    {
                        throw new LoadPickableException();
                    }
                }
            }
            // These steps run only after the shipment and every delivery have loaded. The online
            // session is closed and the session marked offline before the ticket is saved and the
            // transaction is switched.
            sessionService.Close();
            session.BabelIsOnline = false;
            persistence.SaveOfflineTicket();
            session.Transaction.Transaction = Transactions.OfflineDelivery;
        }
        catch (LoadPickableException)
        {
            // Rethrown as it is, without the error dialog that the next catch shows.
            throw;
        }
        catch (Exception ex)
        {
            // The error dialog's task is waited on before the exception is rethrown, so its
            // message is queued before the caller handles the failure.
            dialog.QueueDialog(IDialogService.DialogType.ERROR, null, ex.Message).GetAwaiter().GetResult();
            throw ex;
        }
    }

    /// <summary>
    /// Asks the driver a yes/no health question, waits for a button callback and throws
    /// ActionAbortedException unless the first callback set isFeelingGood to true.
    /// </summary>
    private void DriverHealthCheck()
    {
        // Written by the button callbacks and read after the wait; it stays false unless the first
        // callback runs.
        bool isFeelingGood = false;
        // The queue call returns once the question is queued; the answer comes through the buttons.
        var answered = new System.Threading.Tasks.TaskCompletionSource<bool>();
        dialog
            .QueueDialog(
                IDialogService.DialogType.QUESTION,
                IDialogService.DialogButtons.YESNO,
                null,
                manager.GetString("DIALOG_DRIVER_HEALTH"),
                new Func<System.Threading.Tasks.Task>[]
                {
                    async () =>
                    {
                        isFeelingGood = true;
                        answered.TrySetResult(true);
                        await System.Threading.Tasks.Task.CompletedTask;
                    },
                    async () =>
                    {
                        // The contact-supervisor note is queued without waiting for it, so the
                        // completion source is set immediately afterwards.
                        _ = dialog.QueueDialog(
                            IDialogService.DialogType.NOTE,
                            null,
                            manager.GetString("DIALOG_CONTACT_SUPERVISOR"),
                            null, null, false, "icon_seak_pda.png"
                        );
                        isFeelingGood = false;
                        answered.TrySetResult(false);
                        await System.Threading.Tasks.Task.CompletedTask;
                    },
                },
                false,
                "flag_icon_square"
            )
            .GetAwaiter()
            .GetResult();
        // Blocks the calling thread until one of the two callbacks completes the source; if
        // neither callback ever runs, this call does not return.
        answered.Task.GetAwaiter().GetResult();
        if (!isFeelingGood)
        {
            throw new ActionAbortedException();
        }
    }
}
