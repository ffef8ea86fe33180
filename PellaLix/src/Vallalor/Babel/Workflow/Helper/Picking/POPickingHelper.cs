/*
 * Handles scanning of containers against a purchase order: it decides which order items a scanned
 * container, or a pallet with its cylinders, belongs to, and then books them as picks or as extra
 * load. ContainerNeeded must run first. It rebuilds the container list, decides whether containers
 * are taken as is, and stores the resulting ContainerItemMapping. AddContainer,
 * AddContainerAsExtraload, AllowsContainerAsExtraLoad and ShowNotNeededInformation all read that
 * stored mapping. IceBin content is routed through an untracked helper from PurchaseOrderFactory.
 * State checks may toggle containers between full and empty and abort the whole action by throwing
 * ActionAbortedException.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Util;
using Vallalor.Babel.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Workflow.Helper.PO;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Exceptions;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Workflow.Helper.Picking
{
	public class POPickingHelper : APickingHelper
	{
		#region variables

		/// <summary>
		/// Backing field for Deliverable; this class reads and writes the order through it
		/// directly.
		/// </summary>
		private PurchaseOrder purchaseOrder;
		/// <summary>
		/// Rebuilt from the pallet and its cylinders, or from the single scanned container, on
		/// every ContainerNeeded call.
		/// </summary>
		private List<IContainer> containers = new List<IContainer>();
		/// <summary>
		/// Result of the last ContainerNeeded call; it is null before the first call, so methods
		/// that read it depend on that call order.
		/// </summary>
		protected ContainerItemMapping containerItemMapping;
		/// <summary>
		/// Only set to true, in CheckUseContainersAsIs; no code in this class sets it back to
		/// false.
		/// </summary>
		private bool useContainerAsIs = false;

		#endregion
		#region constructors

		/// <summary>
		/// Constructs a new instance
		/// </summary>
		/// <param name="deliverable"></param>
		/// <param name="container"></param>
		/// <param name="logging"></param>
		/// <param name="session"></param>
		/// <param name="sessionService"></param>
		/// <param name="dialog"></param>
		/// <param name="manager"></param>
		public POPickingHelper(IDeliverable deliverable, IContainer container, ILoggingService logging, ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager)
			: base(deliverable, container, logging, session, sessionService, dialog, manager)
		{

		}

		#endregion
		#region properties

		/// <summary>
		/// Sets and gets the deliverable
		/// </summary>
		public override IDeliverable Deliverable
		{
			set
			{
				// The cast uses as, so any deliverable that is not a PurchaseOrder leaves the
				// field null.
				purchaseOrder = value as PurchaseOrder;
			}
			get
			{
				return purchaseOrder;
			}
		}

		#endregion
		#region methods

		#region container mapping methods

		/// <summary>
		/// Maps and returns the ContainerItemMapping for the contaiers and the selected Item
		/// </summary>
		/// <returns></returns>
		private ContainerItemMapping MapContainerList2SelectedItem()
		{
			ContainerItemMapping mapping = new ContainerItemMapping();
			ContainerType cType = purchaseOrder.SelectedItem.Product.TypeOfContainer;
			PurchaseOrderItem item = purchaseOrder.SelectedItem;
			// Counts containers already assigned in this pass, so the open quantity shrinks as
			// containers are mapped. With 5 ordered and 3 actual, the first two matching
			// containers are mapped (3+0<5, 3+1<5); the third gives 3+2=5, which is not below 5,
			// so it goes to extra load.
			int j = 0;
			foreach (IContainer cont in containers)
			{
				if (cont.TypeOfContainer.Equals(cType))
				{
					if (item.QuantityActual + j < item.QuantityOrdered)
					{
						mapping.Add(cont, item);
						j++;
					}
					else
					{
						mapping.AddExtraLoad(cont);
					}
					
					// Runs for both mapped and extra-load containers; it may throw
					// ActionAbortedException when products cannot be resolved or on an ownership
					// mismatch.
					SetContainerProduct(cont, item);
					if (container is IceBin && (container as IceBin).IsFull && (container as IceBin).Content != null)
					{
						MapIcebinContent(cont as IceBin);
					}			
				}
				else if (cType.Equals(ContainerType.Cylinder) && cont is Pallet)
				{
					bool matchFound = false;
					foreach (PurchaseOrderItem poi in purchaseOrder.Items)
					{
						if (poi.MatNr.Equals(cont.MatNrEmpty) && poi.QuantityActual < poi.QuantityOrdered)
						{
							mapping.Add(cont, poi);
							SetContainerProduct(cont, poi);
							matchFound = true;
							break;
						}
					}
					// With no open item the pallet becomes extra load; SetContainerProduct with
					// null still requires both products to be set on the pallet.
					if (!matchFound)
					{
						mapping.AddExtraLoad(cont);
						SetContainerProduct(cont, null);
					}
				}
			}
			return mapping;
		}



		/// <summary>
		/// Maps and returns the ContainerItemMapping for the containers and the corresponding items
		/// </summary>
		/// <returns></returns>
		private async Task<ContainerItemMapping> MapContainerList2Items()
		{
            ContainerItemMapping mapping = new ContainerItemMapping();
            Hashtable itemStatus = new Hashtable();
			
			// When containers are taken as is, item selection is bypassed and every container is
			// matched by material number below.
			if (!useContainerAsIs)
			{
				if (purchaseOrder.SelectedItem != null)
				{
					// A selected item whose product is IceBin content falls through to the general
					// matching below instead of the selected-item mapping.
					if (!purchaseOrder.SelectedItem.Product.IsIceBinContent)
					{
						mapping = MapContainerList2SelectedItem();
						return mapping;
					}
				}
				else
				{
					// No selected item and the parameter is active: the user is told the item is
					// not unique and the action is aborted.
					if (session.User.ParameterActive("TOLLMA_MANDATORY_ITEM_SELECT"))
					{
						await dialog.QueueDialog(IDialogService.DialogType.Information, null, 
                            string.Format(manager.GetString("TOLLMA_ITEM_NOT_UNIQUE"), container.Barcode));
						throw new ActionAbortedException();
					}
				}
			}

            // Running per-item count, seeded from QuantityActual and raised as containers are
            // mapped, so later containers in the same scan see the earlier assignments.
            foreach (PurchaseOrderItem item in Deliverable.Items)
            {
                itemStatus.Add(item, item.QuantityActual);
            }

			foreach (IContainer cont in containers)
			{
                bool mapped = false;
                PurchaseOrderItem item = null;

                List<IMultipleChoiceItem> multipleChoiceItems = new List<IMultipleChoiceItem>();
                foreach (DictionaryEntry matches in itemStatus)
                {
                    item = matches.Key as PurchaseOrderItem;
                    // Items with container status "02" compare the container's full material
                    // number, all others its empty one; items whose running count has reached
                    // QuantityOrdered are skipped.
                    if (item.MatNr.Equals(item.ContainerStatus.Equals("02") ? cont.MatNrFull : cont.MatNrEmpty)
                        && (decimal)matches.Value < item.QuantityOrdered)
                    {
                        multipleChoiceItems.Add(item);
                    }
                }
                // Several candidates: buttons are built from the sorted list, so each button index
                // selects the same entry in multipleChoiceItems; the awaited dialog records the
                // choice, and no choice aborts the action.
                if (multipleChoiceItems.Count > 1)
                {
                    multipleChoiceItems.Sort(new MultipleChoiceItemSortAscending());
					string[] buttonTexts = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(multipleChoiceItems);
					IMultipleChoiceItem selectedItem = null;
                    Func<Task>[] buttonActions = buttonTexts
						.Select((buttonText, index) => new Func<Task>(async () =>
						{
							selectedItem = multipleChoiceItems[index];
							await Task.CompletedTask;
						}))
						.ToArray();

					await dialog.QueueDialog(IDialogService.DialogType.MultipleChoice, null, 
                        string.Format(manager.GetString("TOLLMA_ITEM_NOT_UNIQUE"), cont.Barcode), buttonTexts, buttonActions);

                    if (selectedItem is null) throw new ActionAbortedException();

					item = selectedItem as PurchaseOrderItem;
                    if (item is not null) mapped = true;
				}
				else if (multipleChoiceItems.Count == 1)
                {
                    item = multipleChoiceItems[0] as PurchaseOrderItem;
                    mapped = true;
                }

                if (container is IceBin && ((IceBin)container).IsFull && ((IceBin)container).Content != null)
                {
                    MapIcebinContent(cont as IceBin);
                }

                // Example: 2 ordered and 1 actual; the first matching container raises the count
                // to 2 and is mapped, and a second one finds no candidate and becomes extra load.
                if (mapped)
                {
                    decimal oldStatus = (decimal)itemStatus[item];
                    decimal newStatus = oldStatus + 1;
                    itemStatus[item] = newStatus;
                    mapping.Add(cont, item);
                    mapped = true;
                    SetContainerProduct(cont, item);
                }
                else
                {
                    mapping.AddExtraLoad(cont);
                    SetContainerProduct(cont, null);
                }
			}
			return mapping;
		}

		/// <summary>
		/// Adds the the container - item mapping to the deliverable
		/// </summary>
		/// <param name="mapping"></param>
		public override void AddMappedContainer(ContainerItemMapping mapping)
		{
			// Books every mapped pair as a pick on its item; containers left as extra load are not
			// touched here.
			foreach (DictionaryEntry matches in mapping.Mapping)
			{
				IContainer container = matches.Key as IContainer;
				IPickable item = matches.Value as IPickable;
				// Containers taken as is pass their batch number and best-before date on to the
				// item as charge and expire date.
				if (useContainerAsIs && container is IBatchable)
				{
                    ((item as PurchaseOrderItem)).Charge = (container as IBatchable).BatchNumber;
                    (item as PurchaseOrderItem).ExpireDate = (container as IBatchable).BestBeforeDate;
				}
				item.AddPickedContainer(container);
				// Content flagged by MapIcebinContent is also booked as an untracked position.
				if (container is IceBin && (container as IceBin).ContentMapped)
				{
                    AddMappedIcebinContent(container as IceBin);
				}
			}
		}


        /// <summary>
        /// Returns true only if every extra-load container has type code "03" or "04"; an empty
        /// extra load also gives true.
        /// </summary>
        public override bool AllowsContainerAsExtraLoad()
        {
            foreach (IContainer cont in containerItemMapping.ExtraLoad)
            {
                if (!cont.ContainerType.Equals("03") && !cont.ContainerType.Equals("04"))
                {
                    return false;
                }
            }
            return true;
        }

		#endregion
		#region deliverable methods

		/// <summary>
		/// Checks if deliverable needs more containers
		/// </summary>
		/// <returns></returns>
		public override async Task<bool> ContainerNeeded()
		{
			containers = new List<IContainer>();

			// A scanned pallet contributes itself and each of its cylinders; otherwise only the
			// single scanned container is used.
			if (pallet != null)
			{
				containers.Add(pallet);
				foreach (Cylinder barrel in pallet.Cylinder)
				{
					containers.Add(barrel);
				}
			}
			else
			{
				containers.Add(container);
			}

            // Must run before mapping, because MapContainerList2Items reads useContainerAsIs.
            CheckUseContainersAsIs();

			containerItemMapping = await MapContainerList2Items();
			// True means every container found an item; the mapping is kept for the Add methods.
			return !containerItemMapping.HasExtraLoad;
		}


		/// <summary>
		/// Adds a container to the deliverable
		/// </summary>
		public override void AddContainer()
		{
			AddMappedContainer(containerItemMapping);
		}

		/// <summary>
		/// Adds a container as extra load to the deliverable
		/// </summary>
		public override Task AddContainerAsExtraload()
		{
			// first coorectly add the mapped items to the purchase order
			AddMappedContainer(containerItemMapping);
			foreach (IContainer cont in containers)
			{
                // Each container that is not a key in the mapping goes to the first item with its
                // full material number, or to a new item created from the container.
                if (!containerItemMapping.Mapping.Contains(cont))
                {
                    PurchaseOrderItem poi = GetFirstItem(cont.MatNrFull);
                    if (poi != null)
                    {
                        poi.AddPickedContainer(cont);
                    }
                    else
                    {
                        PurchaseOrderItemCreator creator = new PurchaseOrderItemCreator(purchaseOrder);
                        creator.CreatePurchaseOrderItem(cont);
                    }
				}

				if (container is IceBin && (container as IceBin).ContentMapped)
				{
                    AddMappedIcebinContent(container as IceBin);
				}
			}
			// All work is synchronous, so a completed task is returned.
			return Task.CompletedTask;
		}

		#endregion
		#region user dialog methods

		/// <summary>
		/// shows a dialog that the add need for the container is not necessary
		/// </summary>
		public override async Task ShowNotNeededInformation(Func<Task>[] actions)
		{
			// && binds tighter than ||, so this is (product-change parameter and masterdata
			// transaction) or (configurable product and order has configurable positions).
			if (session.User.ParameterActive("ALLOW_PRODUCT_CHANGE_PO") == true && session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance)
				|| (container.FullProduct.IsConfigurable && purchaseOrder.HasConfigurablePos()))
			{
				// In that case, when the only extra load is the scanned container itself, the
				// caller gets ContainerNotNeededException instead of the information dialog.
				if (containerItemMapping.ExtraLoad.Count == 1 && container.Equals(containerItemMapping.ExtraLoad[0]))
				{
					throw new ContainerNotNeededException();
				}
			}

			// Joins the extra-load barcodes as a comma-separated list, for example "A, B".
			string cont = string.Empty;
			foreach (IContainer extraContainer in containerItemMapping.ExtraLoad)
			{
				if (cont == string.Empty)
				{
					cont = extraContainer.Barcode;
				}
				else
				{
					cont = cont + ", " + extraContainer.Barcode;
				}
			}

			await dialog.QueueDialog(IDialogService.DialogType.Information, null, 
                string.Format(manager.GetString("INFO_CONTAINER_NOT_NECESSARY"), cont, Deliverable.Number));
		}

		/// <summary>
		/// Linear scan in item order; returns null when no item has the material number.
		/// </summary>
		private PurchaseOrderItem GetFirstItem(string matNr)
		{
			foreach (PurchaseOrderItem poi in Deliverable.Items)
			{
				if (poi.MatNr.Equals(matNr))
				{
					return poi;
				}
			}
			return null;
		}

		/// <summary>
		/// Undoes the picks of the scanned pallet and its cylinders, or of the single container, on
		/// every order item.
		/// </summary>
		public override void RemovePickedContainer()
		{
			List<PurchaseOrderItem> itemsToBeRemoved = new List<PurchaseOrderItem>();
			foreach (PurchaseOrderItem poi in (Deliverable as PurchaseOrder).Items)
			{
				if (pallet != null)
				{
					if (poi.ContainerIsAlreadyPicked(pallet))
					{
						poi.RemovePickedContainer(pallet);
					}
					foreach (Cylinder cyl in pallet.Cylinder)
					{
						if (poi.ContainerIsAlreadyPicked(cyl))
						{
							poi.RemovePickedContainer(cyl);
						}
					}
				}
				else
				{
					if (poi.ContainerIsAlreadyPicked(container))
					{
						if (container is IceBin)
						{
							// For a full IceBin the content quantity is negated in place and
							// booked as untracked, so the content quantity added earlier is
							// counted back.
							foreach (IContainer cont in poi.PickedContainer)
							{
								if (cont.Equals(container) && ((IceBin)cont).IsFull)
								{
									MassProduct content = ((IceBin)cont).Content;
                                    content.Quantity = -content.Quantity;
									PurchaseOrderFactory.GetInstance(purchaseOrder, content, session, sessionService, manager, dialog).AddUntracked();
								}
							}
						}
						poi.RemovePickedContainer(container);
					}
				}
				// Items with nothing ordered and no picks left are collected and removed after the
				// loop, which keeps the Items collection unchanged while it is enumerated.
				if (poi.QuantityOrdered == 0 && poi.PickedContainerCount == 0)
				{
					itemsToBeRemoved.Add(poi);
				}
			}

			foreach (PurchaseOrderItem item in itemsToBeRemoved)
			{
				Deliverable.Items.Remove(item);
				// A removed item must not stay selected.
				if (item.Equals(purchaseOrder.SelectedItem))
				{
					purchaseOrder.SelectedItem = null;
				}
			}
		}


		public override async Task CheckContainerState(string status)
		{
			// On cross-company orders, non-IceBin containers and containers locked for this order
			// skip all state checks.
			if (purchaseOrder.IsCrossCompany)
			{
				if (container is not IceBin || CheckContainerLocked4PO(container))
				{
					return;
				}
			}

            if (container is IceBin)
            {
                IceBin icebin = container as IceBin;

                // For an empty IceBin the content candidates are the selected item's product if it
                // is IceBin content, otherwise all distinct IceBin-content products of the order.
                if (icebin.IsEmpty)
                {
                    List<IMultipleChoiceItem> icebinContentProducts = new List<IMultipleChoiceItem>();
                    PurchaseOrderItem poi = purchaseOrder.SelectedItem;
                    if (poi is not null && poi.Product.IsIceBinContent)
                    {
                        icebinContentProducts.Add(poi.Product);
                    }
                    if (icebinContentProducts.Count == 0)
                    {
                        foreach (PurchaseOrderItem items in purchaseOrder.Items)
                        {
                            if (items.Product.IsIceBinContent && !icebinContentProducts.Contains(items.Product))
                            {
                                icebinContentProducts.Add(items.Product);
                            }
                        }
                    }
                    // No candidate sets the bin empty. A single candidate, or the user's choice,
                    // is passed up through IcebinScanned4PoException. Cancelling the dialog sets
                    // the bin empty.
                    if (icebinContentProducts.Count == 0)
                    {
                        icebin.SetEmpty();
					}
					else if (icebinContentProducts.Count == 1)
					{
						throw new IcebinScanned4PoException(icebin, new MassProduct(icebinContentProducts[0] as Product));
					}
                    else
                    {
                        icebinContentProducts.Sort(new MultipleChoiceItemSortAscending());
						string[] buttonTexts = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(icebinContentProducts);
						// Use a variable to capture the selected item
						IMultipleChoiceItem selectedProduct = null;
						Func<Task>[] buttonActions = buttonTexts
							.Select((buttonText, index) => new Func<Task>(async () =>
							{
								selectedProduct = icebinContentProducts[index];
								await Task.CompletedTask;
							}))
							.ToArray();

						await dialog.QueueDialog(IDialogService.DialogType.MultipleChoice, null,
                                string.Format(manager.GetString("DIALOG_SELECT_ICEBIN_CONTENT"), icebin.Barcode), buttonTexts, buttonActions);
                        
                        if (selectedProduct is not null)
                        {
							throw new IcebinScanned4PoException(icebin, new MassProduct(selectedProduct as Product));
                        }
                        else
                        {
							icebin.SetEmpty();
						}
					}
                }
                else
                {
                    // A bin that is not marked empty but holds no positive amount is set empty.
                    if (icebin.ActualAmount <= 0)
                    {
                        icebin.SetEmpty();
                    }
                }
                return;
            }
			
			// A pallet's cylinders are checked one by one. A single container other than type "03"
			// whose status differs from the expected status is toggled.
			if (Pallet != null)
			{
				await CheckPalletisedContainerState(status);
			}
			else if (!container.ContainerType.Equals("03") && !container.Status.Equals(status))
			{
                await ChangeContainerState(container);
			}
		}

		private async Task ChangeContainerState(IContainer container)
		{
            // A container that refuses the change produces an error dialog and aborts the action.
            if (!container.AllowsContainerStateChange())
            {
                await dialog.QueueDialog(IDialogService.DialogType.Information, null, string.Format(manager.GetString("ERROR_WRONG_CONTAINER_STATE"), 
                    manager.GetString("FULL"), manager.GetString("EMPTY")));
                throw new ActionAbortedException();
            }
			// The full/empty flag is toggled and batch data is cleared on batchable containers
			// before the container is written through the session service.
			container.IsFull = !container.IsFull;
            if (container is IBatchable)
            {
				(container as IBatchable).BatchNumber = string.Empty;
				(container as IBatchable).BestBeforeDate = string.Empty;
			}
			sessionService.UpdateContainer(container, true);
		}

		public override async Task CheckPalletisedContainerState(string status)
		{
			// Only the cylinders are checked, not the pallet itself; a refused cylinder aborts
			// after earlier cylinders have already been changed.
			if (Pallet.Cylinder != null)
			{
                Cylinder[] contCyl = Pallet.Cylinder.ToArray();

                for (int i = 0; i < contCyl.Length; i++)
                {
                    if (!contCyl[i].Status.Equals(status))
                    {
						await ChangeContainerState(contCyl[i]);
					}
				}
			}
		}

		/// <summary>
		/// Shows a dialog to the user. The add is not necessary, if true is returned from the dialog
		/// </summary>
		/// <returns></returns>
		public override async Task<bool> ShowNotNeededDialog(Func<Task>[] actions)
		{
			// The message's first placeholder stays empty because cont is never filled here.
			string cont = string.Empty;

			// Bridges the dialog callbacks to the awaited result; the returned task completes only
			// when the yes or no callback sets it.
			TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
			Func<Task> yesAction = async () =>
			{	// Yes
				tcs.SetResult(true);
				await Task.CompletedTask;
			};
			Func<Task> noAction = async () =>
			{   // No
				tcs.SetResult(false);
				await Task.CompletedTask;
			};

			List<Func<Task>> allActions = new();
			// Caller actions come first, so yes and no are always the last two actions in the
			// list.
			if (actions != null)
			{
				//Insert additional actions as first choices
				allActions.AddRange(actions);
			}
			allActions.Add(yesAction);
			allActions.Add(noAction);

			await dialog.QueueDialog(IDialogService.DialogType.YesNo, IDialogService.DialogButtons.YesNo, null,
                string.Format(manager.GetString("QUESTION_CONTAINER_NOT_NECESSARY"), cont, Deliverable.Number), allActions.ToArray());
			return await tcs.Task;
		}

		#endregion
		#region methods for palettising

		/// <summary>
		/// Bit flags: 1 for a scanned pallet, 4 for a cylinder, 2 when the pallet holds cylinders,
		/// 8 when the pallet is unpicked and palletisation is permitted. A cylinder on a loaded,
		/// unpicked pallet with permission gives 4|2|8 = 14. A bare 1 is returned as 0.
		/// </summary>
		public override byte PalletDialogButtons2Display
		{
			get
			{
				Pallet pallet = container as Pallet;
				byte btnShow = 0;
				if (container is Cylinder)
				{
					btnShow |= 4;
					pallet = (container as Cylinder).Pallet;
				}
				else
				{
					btnShow = 1;
				}

				if (pallet.Cylinder.Count > 0)
				{
					// With the parameter active on non-cross-company orders, one warning is queued
					// for the first full cylinder; the dialog is not awaited.
					if (session.User.ParameterActive("ALERT_CONTAINERSTATE") && !purchaseOrder.IsCrossCompany)
					{
						foreach (Cylinder cyl in pallet.Cylinder)
						{
                            if (cyl.IsFull)
							{
								dialog.QueueDialog(IDialogService.DialogType.Information, string.Format(manager.GetString("WARNING_WRONG_CONTAINER_STATE_IN_PALLET"), 
                                    manager.GetString("FULL")), manager.GetString("SCANNED_PALLET"));
                                break;
							}
						}
					}
					btnShow |= 2;
				}
                if (!PalletIsAlreadyPicked() && session.User.Credentials.IsValidTransaction(Transactions.Palletisation))
                {
                    btnShow |= 8;
                }
				if (btnShow == 1)
				{
					return 0;
				}
				else
				{
					return btnShow;
				}
			}
		}

		#endregion
		#region checking and comparing methods

		public override bool ContainerIsAlreadyPicked()
		{
			// The base check comes first; the movement check below throws instead of returning
			// true.
			if (base.ContainerIsAlreadyPicked())
			{
				return true;
			}
			
			if (session.User.ParameterActive("TOLLMA_CHECK_LAST_MVT"))
			{
				// A parameter value of "A" makes any receive movement count as booked; otherwise
				// only receive movements for this deliverable's number count.
				bool checkReceiveMovement = session.User.GetParameterValue("TOLLMA_CHECK_LAST_MVT").Equals("A");
				if (pallet != null)
				{
					if (ContainerIsAlreadyBooked(pallet, checkReceiveMovement))
					{
						throw new ContainerAlreadyBookedException(pallet.Barcode, pallet.LastMovement.OrderNumber);
					}
					foreach (Cylinder cyl in pallet.Cylinder)
					{
						if (ContainerIsAlreadyBooked(cyl, checkReceiveMovement))
						{
							throw new ContainerAlreadyBookedException(cyl.Barcode, cyl.LastMovement.OrderNumber);
						}
					}
				}
				else if (ContainerIsAlreadyBooked(Container, checkReceiveMovement))
				{
					throw new ContainerAlreadyBookedException(Container.Barcode, Container.LastMovement.OrderNumber);
				}
			}
			return false;
		}

		/// <summary>
		/// Checks if the actual scanned pallet is already picked
		/// </summary>
		/// <returns></returns>
		public bool PalletIsAlreadyPicked()
		{
			// Uses only the base check, without the movement check of ContainerIsAlreadyPicked.
			return base.ContainerIsAlreadyPicked();
		}

		private bool ContainerIsAlreadyBooked(IContainer container, bool checkReceiveMovementOnly)
		{
			// Example: the last movement is a receive for this order's number, so the container is
			// booked even when the check is not limited to receive movements.
			if (container.LastMovement.IsReceiveMovement)
			{                
				if (checkReceiveMovementOnly || container.LastMovement.OrderNumber.Equals(Deliverable.Number))
				{
					return true;
				}
			}
			return false;
		}

		#endregion
		#region container content methods

		/// <summary>
		/// Method is called when content of a container was scanned. The method starts mapping of the scanned Products of container content with
		/// positions of the deliverable.
		/// </summary>
		private void MapIcebinContent(IceBin icebin)
		{
			// If the untracked helper still needs the content, the bin is flagged so
			// AddMappedContainer books it later; otherwise the helper's information is shown and
			// the action is aborted.
			IUntrackedHelper helper = PurchaseOrderFactory.GetInstance(this.Deliverable, icebin.Content, session, sessionService, manager, dialog);
			if (helper.UntrackedNeeded())
			{
				icebin.ContentMapped = true;
			}
			else
			{
				helper.ShowNotNeededInformation();
				throw new ActionAbortedException();
			}
		}


		/// <summary>
		/// Adds new IceBin content to an existing position in the purchase order or creates a new position in the purchase order
		/// Sets the appropriate batch numbers and expire dates
		/// </summary>
		private void AddMappedIcebinContent(IceBin icebin)
		{
			// Works on a clone of the content; in as-is mode the bin's batch number and
			// best-before date are set on that clone.
			MassProduct content = (MassProduct)icebin.Content.Clone();
			if (useContainerAsIs)
			{
				content.BatchNumber = icebin.BatchNumber;
				content.BestBeforeDate = icebin.BestBeforeDate;
			}
			PurchaseOrderFactory.GetInstance(purchaseOrder, content, session, sessionService, manager, dialog).AddUntracked();
		}

		#endregion
		#region general methods

		public override bool IsCorrectContainerType()
		{
			PurchaseOrderItem item = purchaseOrder.SelectedItem;
			// True when there is no selected item, when a non-pallet matches the product's
			// container type, or when a pallet is scanned for a cylinder product, or is an empty
			// pallet for a pallet product.
			if (item is null || ((container is not BO.Pallet && item.Product.TypeOfContainer == container.TypeOfContainer)
				|| (container is Pallet && (item.Product.TypeOfContainer == ContainerType.Cylinder
				|| ((Pallet)container).Cylinder.Count == 0 && item.Product.TypeOfContainer == ContainerType.Pallet))))
			{
				return true;
			}

			// The dialog is not awaited. A loaded pallet reports Cylinder as the expected type,
			// other containers the product's type.
			_ = dialog.QueueDialog(IDialogService.DialogType.Information, null, 
                string.Format(manager.GetString("WRONG_CONTAINERTYPE_SCANNED"), StringUtil.GetContainerTypeString(container.TypeOfContainer),
						StringUtil.GetContainerTypeString(container is Pallet && (container as Pallet).Cylinder.Count > 0 ? ContainerType.Cylinder : item.Product.TypeOfContainer)) + container.Barcode);

			return false;
		}

        public void SetContainerProduct(IContainer cont, PurchaseOrderItem item)
        {
            if (item != null)
            {
				// The empty product held before the mapping lookup is restored when the full
				// product is configurable and the container has no empty material number.
				Product empty = cont.EmptyProduct;
				ProductUtil.Instance.FindProductMapping(item.Product.ProductNumber, cont);
                if (cont.FullProduct != null && cont.FullProduct.IsConfigurable && string.Empty.Equals(cont.MatNrEmpty))
                {
                    cont.EmptyProduct = empty;
                }
            }
            // Both products must be set even when item is null; otherwise the action is aborted.
            if (cont.FullProduct == null || cont.EmptyProduct == null)
            {
                dialog.QueueDialog(IDialogService.DialogType.Information, null, manager.GetString("ERROR_SELECT_PRODUCT") + container.Barcode);
                throw new ActionAbortedException();
            }
            if (cont.IsOwnershipMismatch(cont.FullProduct))
            {
                // An empty parameter value suppresses the ownership message; the value "X" also
                // aborts the action.
                string action = session.User.GetParameterValue("ALERT_OWNERSHIP_MISMATCH");
                if (!action.Equals(string.Empty))
                {
                    dialog.QueueDialog(IDialogService.DialogType.Information, null, (cont.IsCustomerOwned ? 
                        manager.GetString("ERROR_OWNERSHIP_CUSTOMER") : manager.GetString("ERROR_OWNERSHIP_MESSER")) + cont.Barcode);
                    if (action.Equals("X"))
                    {
                        throw new ActionAbortedException();
                    }
                }
            }
        }

		/// <summary>
		/// Derives a date by subtracting the product's BestBefore shelf life from the batch
		/// best-before date. Iprkz selects the unit: empty means days, "1" weeks, "2" months, "3"
		/// years. Other codes and any failure give an empty string.
		/// </summary>
		private string GetManufDate4BestBeforeDate(IContainer container)
		{
			IBatchable batch = container as IBatchable;
			if (batch == null || batch.BestBeforeDate.Equals(string.Empty))
			{
				return string.Empty;
			}

			Product prod = container is IceBin ? (container as IceBin).Content.Product : container.FullProduct;
			try
			{
				int diff = (int)prod.BestBefore;
				DateTime bestBefore = StringUtil.ConvertString2DateTime(batch.BestBeforeDate);
				DateTime manuf;
				switch (prod.Iprkz)
				{
					case "":
						manuf = bestBefore.Subtract(new TimeSpan(diff, 0, 0, 0));
						return StringUtil.GetSapInternalDateString(manuf);
					case "1":
						manuf = bestBefore.Subtract(new TimeSpan(diff * 7, 0, 0, 0));
						return StringUtil.GetSapInternalDateString(manuf);
					case "2":
						// Example: month 3 with 14 months gives 1 year and 2 months and yields
						// month 1; month 2 with 14 months makes 2 <= 2 true, so monthRest becomes
						// -10 and the result is month 12, two years back.
						int monthDiff = diff / 12;
						int monthRest = diff % 12;
						if (bestBefore.Month <= monthRest)
						{
							monthDiff++;
							monthRest = monthRest - 12;
						}
						// If the day does not exist in the target month, the constructor throws
						// and the outer catch returns an empty string.
						manuf = new DateTime(bestBefore.Year - monthDiff, bestBefore.Month - monthRest, bestBefore.Day);
						return StringUtil.GetSapInternalDateString(manuf);
					case "3":
						try
						{
							manuf = new DateTime(bestBefore.Year - diff, bestBefore.Month, bestBefore.Day);
						}
						catch (ArgumentException)
						{
							// Only a 29 February best-before date is moved to the 28th; any other
							// invalid date gives an empty string.
							if (bestBefore.Month == 2 && bestBefore.Day == 29)
							{
								manuf = new DateTime(bestBefore.Year - diff, bestBefore.Month, 28);
							}
							else
							{
								return string.Empty;
							}
						}
						return StringUtil.GetSapInternalDateString(manuf);
					default:
						return string.Empty;
				}
			}
			catch
			{
				log.Debug(this, "POPickingHelper: Invalid manufacturing date. Best before date: " + batch.BestBeforeDate 
                    + " shelf life: " + prod.BestBefore + " sign: " + prod.Iprkz);
				return string.Empty;
			}
		}

		/// <summary>
		/// Sets useContainerAsIs only for cross-company orders where every container is locked for
		/// this order. With the production-date parameter, each full, batch-managed, batchable
		/// container must also get a non-empty derived date. Any failed container returns early and
		/// leaves the flag unchanged.
		/// </summary>
		private void CheckUseContainersAsIs()
		{
			bool manufOption = session.User.ParameterActive("TOLLMA_ENTER_PRODUCTION_DATE");
			if (purchaseOrder.IsCrossCompany)
			{
				foreach (IContainer container in containers)
				{
					if (!CheckContainerLocked4PO(container))
					{
						return;
					}
					if (manufOption && container.IsFull && container is IBatchable && container.FullProduct.IsBatchManaged)
					{
						(container as IBatchable).BestBeforeDate = GetManufDate4BestBeforeDate(container);
						if ((container as IBatchable).BestBeforeDate.Equals(string.Empty))
						{
							return;
						}
						if (container is IceBin)
						{
							(container as IceBin).Content.BestBeforeDate = (container as IceBin).BestBeforeDate;
						}
					}
				}
			}
			else
			{
				return;
			}
			useContainerAsIs = true;
		}

		private bool CheckContainerLocked4PO(IContainer container)
		{
			// Locked for this order means lock type "03" and a lock number equal to the order
			// number.
			return container.LockType.Equals("03") && container.LockNumber.Equals(purchaseOrder.Number);
		}

		#endregion

		#endregion
	}
}
