/*
 * Closes a delivery. Offline, the delivery's claims and the session's selected delivery are
 * written through the persistence connection. Online, it may pick stock deliveries, offer customer
 * container services as extra items and price new cash sales through a pricing dialog before
 * uploading; the local flag save carries the outcome through these steps. When the upload is
 * skipped or fails, services added here are reversed, and unless a re-read copy of the delivery
 * has status 06 the delivery is reopened and ActionAbortedException is thrown. The two list fields
 * are filled during Operate and read by AddUntrackedsToDelivery, so an instance holds state
 * between those calls.
 */
using System;
using System.Collections.Generic;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Workflow.Command;
using System.Threading.Tasks;
using static Vallalor.Babel.BO.SapResults;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using PellaLix.Workflow;
using static BabelGlobalInterface.Interface.IDialogService;

namespace Vallalor.Babel.Workflow.Operation
{
    public class FinishDeliveryOperation
    {
        private ILoggingService log;
        private ISession session;
        private IDialogService dialog;
        private IPricingDialog pricingDialog;
        private IBabelResourceManager manager;
        private IPersistenceConnection persistenceConnection;
        private IBabelSessionService sessionService;
        /// <summary>
        /// Container services found for the delivery's customer containers; they are set in Operate
        /// and read both by AddUntrackedsToDelivery and by the reversal step.
        /// </summary>
        private List<IUntracked> containerServices = new List<IUntracked>();
        private List<IContainer> customerContainers = new List<IContainer>();

        public FinishDeliveryOperation(ILoggingService log, ISession session, IDialogService dialog, IBabelResourceManager manager, IPersistenceConnection persistenceConnection, IBabelSessionService sessionService)
        {
            this.log = log;
            this.session = session;
            this.dialog = dialog;
            this.manager = manager;
            this.persistenceConnection = persistenceConnection;
            this.sessionService = sessionService;

            // The dialog must also implement IPricingDialog, because cash-sale pricing needs
            // QueuePricingDialog; any other dialog fails construction with InvalidCastException.
            if (dialog is IPricingDialog dialogWithPricing)
            {
                this.pricingDialog = dialogWithPricing;
            }
            else
            {
                throw new InvalidCastException("The provided dialog does not implement IPricingDialog.");
            }
        }

        /**
         * executes the complete delivery
         * paramater date : should be the dialog date since this may vary with the sap date
         */ 
        public void Operate(Delivery delivery, String date, Boolean online)
        {
            // The date and the closed state are set first in both modes; the online failure path
            // sets IsOpen back to true before aborting.
            delivery.DeliveryDate = date;
            delivery.IsOpen = false;         

            if (online)
            {
                bool save = true;
                bool servicesAdded = false;

                // Existing stock deliveries are picked before upload, and a failed pick sets save
                // to false so that no upload happens.
                if (delivery.IsStock || delivery.IsStockCC)
                {
                    if (!delivery.IsNew)
                    {
                        bool b = sessionService.PickOnlineDelivery4P2P(delivery);

                        if (!b)
                        {
                            save = false;
                        }

                        else
                        {
                            delivery.Status = DbVariableNames.LIEFERSTATUS_GEPACKT_01;

                            foreach (DeliveryItem item in delivery.Items)
                            {
                                // Picked containers are rebuilt from the delivered ones and
                                // untracked quantities are set to the delivered amounts, so the
                                // picked data matches what was delivered.
                                item.PickedContainer.Clear();
                                foreach (IContainer item2 in item.DeliveredContainer)
                                {
                                    item.PickedContainer.Add(item2);
                                }

                                foreach (IUntracked item2 in item.Untracked)
                                {
                                    item2.Quantity = item2.QuantityDelivered;
                                }
                            }

                            // When loading fails the delivery is re-read by number, and save stays
                            // true only if that copy exists and reports IsLoaded.
                            if (!sessionService.LoadDelivery(delivery))
                            {
                                Delivery deliveryButch = sessionService.GetDelivery(delivery.Number, String.Empty, false);
                                if (deliveryButch is null || !deliveryButch.IsLoaded) save = false;
                            }
                        }
                    }

                }

                // Container services are offered only when the user parameter is active and the
                // delivery is one of the four listed sales types.
                if (session.User.ParameterActive("ALLOW_CSERVICE_IN_DELIVERY") && (delivery.IsCashSales || delivery.IsSdo || delivery.IsCashSalesEc || delivery.IsSdoWithTransport))
                {
                    this.customerContainers = delivery.GetCustomerContainers();

                    if (this.customerContainers.Count > 0)
                    {
                        List<CServiceItemContainer> cServiceItemContainer = new List<CServiceItemContainer>();

                        // cServiceItemContainer is passed into the lookup empty and is later
                        // stored on the delivery if the services are added.
                        this.containerServices = this.sessionService.GetContainerServiceQty(this.customerContainers, false, cServiceItemContainer, false);

                        if (this.containerServices.Count > 0)
                        {
                            // OK adds the services and sets servicesAdded, which the reversal step
                            // checks before removing anything; Cancel does nothing.
                            this.dialog.QueueDialog(DialogType.WARNING, DialogButtons.OKCANCEL, null, manager.GetString("DIALOG_ADD_CONTAINER_SERVICES2DELIVERY"), new Func<Task>[]{
                                async () =>
                                {
                                    this.AddUntrackedsToDelivery(delivery, cServiceItemContainer);
                                    servicesAdded = true;
                                    await Task.CompletedTask;
                                },
                                async () => { await Task.CompletedTask; }},false).GetAwaiter().GetResult();
                        }
                    }
                }

                // For a new cash sale the pricing dialog shows net, tax and gross values with two
                // decimals. Its three callbacks accept, accept with DeliveryType "01", or cancel
                // by clearing save, and a failed pricing call also clears save.
                if (delivery.IsNew && delivery.IsCashSales)
                {
                    bool b = sessionService.GetPricing(delivery);

                    if (b)
                    {
                        this.pricingDialog.QueuePricingDialog(null, null, delivery.NetValue.ToString("F2"), delivery.PricingUnit, delivery.TaxValue.ToString("F2"), delivery.PricingUnit, delivery.GrossValue.ToString("F2"), delivery.PricingUnit, null, null,
                            new Func<Task>[]{
                                async () =>
                                {
                                    save = true;
                                    await Task.CompletedTask;
                                },
                                async () =>
                                {
                                    delivery.DeliveryType = "01";
                                    save = true;
                                    await Task.CompletedTask;
                                },
                                async () => { save = false; await Task.CompletedTask; }}).GetAwaiter().GetResult();
                    }
                    else
                    {
                        save = false;
                    }

                    // ResetNewNumber runs whether or not pricing succeeded, and it is called again
                    // after the upload.
                    delivery.ResetNewNumber();
                }

                if (save)
                {
                    // From here on save means that the upload succeeded, not merely that it was
                    // allowed.
                    save = sessionService.UploadDelivery(delivery);
                    delivery.ResetNewNumber();
                }

                if (this.containerServices.Count >  0)
                {
                    // Service history is written when the upload succeeded, when the delivery is
                    // not new, or when a new delivery already has a creation number; only a failed
                    // save on a new delivery with no creation number skips it.
                    if (save || (!delivery.IsNew || (delivery.IsNew && !delivery.CreationNumber.Equals(String.Empty))))
                    {
                        sessionService.SetContainerServiceHist(this.customerContainers, delivery.CreationNumber, DbVariableNames.CSERVICE_HIST_STATUS_J, false);
                    }
                }

                if (!save)
                {
                    // Services are reversed only if the dialog actually added them; each one is
                    // re-submitted through the same workflow with its delivered quantity negated,
                    // so 3 delivered becomes -3.
                    foreach (var item in servicesAdded ? containerServices : new List<IUntracked>())
                    {
                        session.ScannedUntracked = item;
                        session.ScannedUntracked.Quantity = -session.ScannedUntracked.QuantityDelivered;

                        // An abort from the workflow is ignored and any other error is only
                        // logged, so one failing service does not stop the reversal of the others.
                        try
                        {
                            new WorkflowController(
                                new AddUntracked2Deliverable(new AddUntracked2DeliverableOperation(dialog, session, sessionService, manager), delivery, session.ScannedUntracked
                                    , DeliveryItemType.Service, true)).Process(false);
                        }
                        catch (ActionAbortedException) { }
                        catch (Exception ex)
                        {
                            this.log.Error(this, "ADeliverHandlerAction - InitData", ex, "Operate", 200);
                        }
                    }

                    delivery.CServiceItemContainer = new List<CServiceItemContainer>();         // container services are loose their container, because Container are loosing the barcodes during saving
                    Delivery deliveryButch = null;


                    // The delivery is re-read only when its number is neither "." nor empty;
                    // otherwise deliveryButch stays null and the delivery is reopened below.
                    if (!delivery.Number.Equals(".") && !delivery.Number.Equals(String.Empty))
                    {
                        deliveryButch = sessionService.GetDelivery(delivery.Number, String.Empty, false);
                    }

                    // A failed save is still accepted when the re-read delivery has status "06";
                    // in every other case the delivery is reopened and the workflow aborted.
                    if (deliveryButch == null || !deliveryButch.Status.Equals("06"))
                    {
                        delivery.IsOpen = true;
                        throw new ActionAbortedException();
                    }
                }
                else
                {
                    delivery.IsOpen = false;
                    // Even a successful upload fails with NoDeliveryCreatedException when nothing
                    // was delivered, or when a new delivery received no creation number.
                    if (!(delivery.HasAnythingDelivered) || (delivery.CreationNumber.Equals(String.Empty) && delivery.IsNew))
                    {
                        throw new NoDeliveryCreatedException("No delivery created");
                    }
                }
            }
            else
            {
                // Offline, each claim gets the same date and closed state before it is stored, and
                // the session's SelectedDelivery is then stored rather than the delivery argument.
                foreach (Delivery claim in delivery.Claims)
                {
                    claim.DeliveryDate = date;
                    claim.IsOpen = false;
                    persistenceConnection.UpdateDelivery(claim);
                }
                persistenceConnection.UpdateDelivery(session.SelectedDelivery);
            }
        }

        /// <summary>
        /// Adds each found container service through the AddUntracked2Deliverable workflow, adding
        /// mass products as MP items and all others as services. Aborts are ignored and other
        /// errors logged item by item, and afterwards the container link list is stored on the
        /// delivery.
        /// </summary>
        private void AddUntrackedsToDelivery(Delivery delivery, List<CServiceItemContainer> cServiceItemContainer)
        {
            foreach (IUntracked item in containerServices)
            {
                // Each item is handed over through the session's ScannedUntracked, which still
                // points at the last item after the loop.
                session.ScannedUntracked = item;

                try
                {
                    new WorkflowController(
                        new AddUntracked2Deliverable(new AddUntracked2DeliverableOperation(dialog, session, sessionService, manager), delivery, session.ScannedUntracked
                        , item is MassProduct ?  DeliveryItemType.MP : DeliveryItemType.Service, true)).Process(false);
                }
                catch (ActionAbortedException) { }
                catch (Exception ex)
                {
                    this.log.Error(this, "ADeliverHandlerAction - InitData", ex, "AddUntrackedsToDelivery", 268);
                }
            }

            delivery.CServiceItemContainer = cServiceItemContainer;
        }

    }
}
