/*
 * Handles a sorting-area position whose result is a goods movement. ProcessContainer finds or
 * creates the movement that matches the container's plant, storage location, stock type and the
 * booking date. For some empty batchable containers it also adds a store-location movement into
 * "0002", and then adds the container to these movements. RemoveContainer undoes this and drops
 * any movement left with no picked containers. Movements are found again only through the sorting
 * area's per-status deliverable lists, so GetGoodsMovement and GetGoodsMovementTester must match
 * exactly what ProcessContainer creates, or a second movement would appear instead of reusing the
 * first.
 */
using Autofac;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalUtil;
using System.Collections.Generic;

namespace Vallalor.Babel.Workflow.Helper.SortingArea
{
    public class SortingAreaGoodsMovementHelper : ASortingAreaHelper
    {
        private IBabelSessionService sessionService;
        private IDialogService dialog;

        /// <summary>
        /// The type is fixed to GoodsMovement. The session and dialog services kept here are used
        /// only by ProcessContainer, to update the container and to ask the user.
        /// </summary>
        public SortingAreaGoodsMovementHelper(ContainerListPosition container, Process.SortingArea sortingArea, ExternalReturn externalReturn, IBabelSessionService sessionService, ISession session, IBabelResourceManager manager, ILoggingService logging, IDialogService dialog)
            : base(container, sortingArea, externalReturn, session, manager, logging)
        {
            type = ContainerListPositionType.GoodsMovement;
            this.sessionService = sessionService;
            this.dialog = dialog;
        }

        public override void ProcessContainer()
        {
            // An existing movement for the same status, plant, storage location and booking date
            // is reused. A new one is created and registered only when none exists.
            IGoodsMovement goodsMovement = GetGoodsMovement();
            IGoodsMovement goodsMovementTester = null;
            if (goodsMovement == null)
            {
                // Full containers with stock type "4" get a ClaimsP2PMovement for their plant.
                // Every other container gets a ChangePlantMovement from its own plant to the
                // session plant, with the same storage location on both sides and a flag for
                // whether its company code equals the user's.
                if (clp.Status.Equals(SelectionItemType.Fulls))
                {
                    if (container.StockType.Equals("4"))
                    {
                        // become free to use
                        goodsMovement = new ClaimsP2PMovement(container.Plant);
                    }
                    else
                    {
                        // Place in another plant
                        goodsMovement = new ChangePlantMovement(container.StorageLoc, container.StorageLoc, container.Plant, session.Plant.Werks, container.CompanyCode.Equals(session.User.CompanyCode));
                    }
                }
                else
                {
                    // Place in another plant
                    goodsMovement = new ChangePlantMovement(container.StorageLoc, container.StorageLoc, container.Plant, session.Plant.Werks, container.CompanyCode.Equals(session.User.CompanyCode));
                }
                // The posting date is set before registration because GetGoodsMovement matches on
                // PostingDate equal to BookingDate when later containers are processed.
                goodsMovement.PostingDate = BookingDate;
                sortingArea.AddDeliverable(goodsMovement, clp.Status);
            }

            // A tester movement is planned only for empty batchable containers, and only when the
            // plant creates testers for all or when Retest is zero or less and testers are
            // enabled. Containers already in "0002" never get one. Example: CreateGmTesters4All
            // false, CreateGmTesters true and Retest 1 give no tester.
            if (clp.Status.Equals(SelectionItemType.Empties) && container is IBatchable)
            {
                // Place in tester depending on setting
                if (session.Plant.CreateGmTesters4All || (container.CheckResult.Retest <= 0 && session.Plant.CreateGmTesters))
                {
                    if (!container.StorageLoc.Equals("0002"))
                    {
                        goodsMovementTester = GetGoodsMovementTester();
                        if (goodsMovementTester == null)
                        {
                            // A new tester movement is only registered with the sorting area after
                            // the state check below succeeds. A refused dialog or failed update
                            // therefore leaves no tester deliverable behind.
                            goodsMovementTester = new ChangeStoreLocMovement(container.StorageLoc, "0002");
                            goodsMovementTester.PostingDate = BookingDate;
                        }
                    }
                }
            }
            try
            {
                // A non-pallet container scanned as empty but with status "02" is, once the user
                // answers Yes, reset to "01".
                // Its batch number, best-before date and ice bin amount are cleared, the change is
                // persisted, and it is recorded as a missing movement entry.
                if (clp.Status.Equals(SelectionItemType.Empties) && !(container is Pallet) && container.Status.Equals("02"))
                {
                    string text = string.Format(manager.GetString("QUESTION_WRONG_CONTAINERSTATE"), container.Barcode, manager.GetString("FULL"), manager.GetString("EMPTY"));

                    // The answer's task is kept and awaited after the dialog, so No throws UpdateException here.
                    System.Threading.Tasks.Task<UpdateException> answer = null;
                    dialog.QueueDialog(IDialogService.DialogType.QUESTION, IDialogService.DialogButtons.YesNo, null, text,
                        new System.Func<System.Threading.Tasks.Task>[]
                        {
                            () => answer = System.Threading.Tasks.Task.FromResult<UpdateException>(null),
                            () => answer = System.Threading.Tasks.Task.FromException<UpdateException>(new UpdateException()),
                            () => answer = System.Threading.Tasks.Task.FromException<UpdateException>(new UpdateException())
                        }).GetAwaiter().GetResult();
                    // If no callback ran, answer stays null and the null-conditional call lets the
                    // reset go ahead. A faulted task rethrows UpdateException, which the catch
                    // below passes on unchanged.
                    answer?.GetAwaiter().GetResult();

                    container.Status = "01";
                    if (container is IBatchable)
                    {
                        (container as IBatchable).BatchNumber = "";
                        (container as IBatchable).BestBeforeDate = "";
                    }
                    if (container is IceBin)
                    {
                        (container as IceBin).ActualAmount = 0;
                    }

                    // A failed update throws before the container is added to any movement, while
                    // the status and field changes above stay in memory as made.
                    if (!sessionService.UpdateContainer(container))
                    {
                        throw new UpdateException();
                    }

                    sortingArea.AddMissingMvtEntry(container, BookingDate);
                }
                // goodsMovement cannot be null here, since it was either found or created above.
                goodsMovement.Add(container);
                if (goodsMovementTester != null)
                {
                    sortingArea.AddDeliverable(goodsMovementTester, clp.Status);
                    goodsMovementTester.Add(container);
                }
                // The position is listed in AddedContainer only when the sorting area's own status
                // equals the position's status. A position the factory moved to the other status
                // is therefore not listed.
                if (sortingArea.Status == clp.Status)
                {
                    sortingArea.AddedContainer.Add(clp);
                }
            }
            catch (ContainerAlreadyPickedException)
            {
                // ContainerAlreadyPickedException from adding the container reaches the caller as
                // ContainerAlreadyProcessedException.
                throw new ContainerAlreadyProcessedException();
            }
            catch (UpdateException)
            {
                // UpdateException is caught before the general case, so a refused dialog or failed
                // update is rethrown without being logged as an error.
                throw;
            }
            catch (System.Exception e)
            {
                // Any other exception is logged and rethrown.
                log.Error(this, "SortingAreaGoodsMovementHelper - ProcessContainer", e, "ProcessContainer");
                throw;
            }
        }

        /// <summary>
        /// Both movements are looked up again by the same criteria used when they were created. The
        /// container is removed from each one that exists, and its missing-movement entry is
        /// removed even when no movement held it.
        /// </summary>
        public override void RemoveContainer()
        {
            IGoodsMovement goodsMovement = GetGoodsMovement();
            IGoodsMovement goodsMovementTester = GetGoodsMovementTester();
            if (goodsMovement != null)
            {
                RemoveContainerFromGoodsMovement(goodsMovement);
            }
            if (goodsMovementTester != null)
            {
                RemoveContainerFromGoodsMovement(goodsMovementTester);
            }
            sortingArea.RemoveMissingMvtEntry(container);
        }

        private void RemoveContainerFromGoodsMovement(IGoodsMovement goodsMovement)
        {
            // PickedContainerCount is summed over every item after any removal. A total of zero
            // removes the whole movement from the sorting area for this status.
            int pickedContainerCount = 0;
            foreach (GMItem gmItem in goodsMovement.Items)
            {
                if (gmItem.ContainerIsAlreadyPicked(container))
                {
                    gmItem.RemovePickedContainer(container);
                    // The Contains check keeps a position from being listed twice in
                    // RemovedContainer when it was in both the main and the tester movement.
                    if (sortingArea.Status == clp.Status && !sortingArea.RemovedContainer.Contains(clp))
                    {
                        sortingArea.RemovedContainer.Add(clp);
                    }
                }
                pickedContainerCount += gmItem.PickedContainerCount;
            }
            // Remove deliverable if no containers are available
            if (pickedContainerCount == 0)
            {
                sortingArea.RemoveDeliverable(goodsMovement, clp.Status);
            }
        }

        /// <summary>
        /// Only the main movement is consulted. The container counts as processed when the item for
        /// its full or empty material number already holds it, and a missing movement or item gives
        /// false.
        /// </summary>
        public override bool IsAlreadyProcessed()
        {
            IGoodsMovement goodsMovement = GetGoodsMovement();
            if (goodsMovement == null)
            {
                return false;
            }
            GMItem gmItem = GetGMItem(goodsMovement);
            if (gmItem != null)
            {
                return gmItem.ContainerIsAlreadyPicked(container);
            }
            return false;
        }

        /// <summary>
        /// A ChangePlantMovement matches on from-plant, from-storage location and posting date, and
        /// only for stock types other than "4". A ClaimsP2PMovement matches on plant and posting
        /// date, and only for stock type "4". The first match in list order wins, and a null list
        /// gives null.
        /// </summary>
        protected virtual IGoodsMovement GetGoodsMovement()
        {
            List<IDeliverable>? deliverables = sortingArea.GetDeliverables(clp.Status);
            if (deliverables != null)
            {
                foreach (IDeliverable deliverable in deliverables)
                {
                    if (deliverable is ChangePlantMovement chLoc && chLoc.FromPlant.Equals(container.Plant) && chLoc.From.Equals(container.StorageLoc) && !container.StockType.Equals("4") && chLoc.PostingDate.Equals(BookingDate))
                    {
                        return deliverable as IGoodsMovement;
                    }
                    else if (deliverable is ClaimsP2PMovement cp2p && cp2p.Plant.Equals(container.Plant) && container.StockType.Equals("4") && cp2p.PostingDate.Equals(BookingDate))
                    {
                        return deliverable as IGoodsMovement;
                    }
                }
            }
            return null;
        }

        protected IGoodsMovement GetGoodsMovementTester()
        {
            // Returns the first ChangeStoreLocMovement from the container's storage location to
            // "0002" with the same posting date. ChangePlantMovement entries are skipped before
            // that test.
            List<IDeliverable>? deliverables = sortingArea.GetDeliverables(clp.Status);
            if (deliverables != null)
            {
                foreach (IDeliverable deliverable in deliverables)
                {
                    if (!(deliverable is ChangePlantMovement))
                    {
                        if (deliverable is ChangeStoreLocMovement chLoc && chLoc.From.Equals(container.StorageLoc) && chLoc.To.Equals("0002") && chLoc.PostingDate.Equals(BookingDate))
                        {
                            return deliverable as ChangeStoreLocMovement;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Empties use the empty material number and every other status uses the full one. The
        /// first item with that MatNr is returned, or null if none matches.
        /// </summary>
        protected GMItem GetGMItem(IGoodsMovement gm)
        {
            string matNr = "";
            switch (clp.Status)
            {
                default:
                    matNr = container.MatNrFull;
                    break;
                case SelectionItemType.Empties:
                    matNr = container.MatNrEmpty;
                    break;
            }
            foreach (GMItem gmItem in gm.Items)
            {
                if (gmItem.MatNr.Equals(matNr))
                {
                    return gmItem;
                }
            }
            return null;
        }
    }
}
