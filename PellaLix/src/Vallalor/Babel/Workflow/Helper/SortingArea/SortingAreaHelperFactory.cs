/*
 * Decides how a scanned sorting-area position is handled and creates the matching helper.
 * GetInstance first runs GetContainerMode and then switches on the PositionType it leaves behind.
 * GetContainerMode sets the position's Status and PositionType from external return data when the
 * user parameter is active and data exists for the barcode. Otherwise it uses the container's
 * lock, plant, storage location and stock type. The services come from one lazily built instance,
 * so the session it holds is the one current at first use. Is4Empties and Is4Fulls set
 * PositionType as a side effect of testing, so the order of their checks decides the result.
 */
using System;
using Vallalor.Babel.BO;
using IContainer = Vallalor.Babel.BO.IContainer;
using Vallalor.Babel.Config;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Process;
using Vallalor.Babel.Interface;
using Autofac;
using PellaLix.Session;
using PellaLix.Session.Util;
using PellaLix.Session.Service;
using BabelGlobalUtil;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Workflow.Helper.SortingArea
{
    public class SortingAreaHelperFactory
    {
        private ISession session;
        private IBabelSessionService sessionService;
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ILanguages languages;
        private ILoggingService logging;

        /// <summary>
        /// All six services are resolved from DIRegistration.Container once, on first access to
        /// Instance, and are kept in the static instance from then on.
        /// </summary>
        private SortingAreaHelperFactory()
        {
            session = DIRegistration.Container.Resolve<ISessionManager>().GetSession();
            sessionService = DIRegistration.Container.Resolve<IBabelSessionService>();
            manager = DIRegistration.Container.Resolve<IBabelResourceManager>();
            dialog = DIRegistration.Container.Resolve<IDialogService>();
            languages = DIRegistration.Container.Resolve<ILanguages>();
            logging = DIRegistration.Container.Resolve<ILoggingService>();
        }

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the value only once, even when several threads
        /// access Instance at the same time.
        /// </summary>
        private static readonly Lazy<SortingAreaHelperFactory> instance = new Lazy<SortingAreaHelperFactory>(() => new SortingAreaHelperFactory());
        public static SortingAreaHelperFactory Instance => instance.Value;

        public static ISortingAreaHelper GetInstance(Process.SortingArea sortingArea, ContainerListPosition clp)
        {
            // GetContainerMode must run before the switch because it sets clp.PositionType. A
            // position left as None, or any type not listed, yields null.
            ExternalReturn externalReturn = Instance?.GetContainerMode(clp, sortingArea);
            switch (clp.PositionType)
            {
                case ContainerListPositionType.Delivery:
                    return new SortingAreaDeliverHelper(clp, sortingArea, externalReturn, Instance.languages, Instance.dialog, Instance.session, Instance.manager, Instance.logging, Instance.sessionService);
                case ContainerListPositionType.GoodsMovement:
                    return new SortingAreaGoodsMovementHelper(clp, sortingArea, externalReturn, Instance.sessionService, Instance.session, Instance.manager, Instance.logging, Instance.dialog);
                case ContainerListPositionType.Unchanged:
                    return new SortingAreaDoNothingHelper(clp, sortingArea, externalReturn, Instance.session, Instance.manager, Instance.logging);
                case ContainerListPositionType.CostCenter:
                    return new SortingAreaCostCenterMovementHelper(clp, sortingArea, externalReturn, Instance.session, Instance.manager, Instance.logging);
                case ContainerListPositionType.ProductionOrder:
                    return new SortingAreaProductionOrderMovementHelper(clp, sortingArea, externalReturn, Instance.session, Instance.manager, Instance.logging);
            }
            return null;
        }

        public ExternalReturn GetContainerMode(ContainerListPosition clp, Process.SortingArea sortArea)
        {
            IContainer container = clp.Container;
            ExternalReturn? externalReturn = null;
            // External return data is fetched only for users with the EXTERNAL_RETURN parameter.
            // Data with an empty DeliveryType falls through to the sorting-area rules as if none
            // existed.
            if (session.User.ParameterActive("EXTERNAL_RETURN"))
            {
                externalReturn = sessionService.GetExternalReturnData(clp.Barcode);
            }
            if (externalReturn != null && !externalReturn.DeliveryType.Equals(""))
            {
                // Types "01" and "11" become empty deliveries and "02" a full delivery, each with
                // a customer lock set. Type "03" is empty: it becomes a delivery if the container
                // already has lock "01" with a number, and otherwise a goods movement whose plant
                // is replaced by the customer number. Other types leave the position untouched but
                // still return the data.
                switch (externalReturn.DeliveryType)
                {
                    case "01":
                        clp.Status = SelectionItemType.Empties;
                        clp.PositionType = ContainerListPositionType.Delivery;
                        SetOfflineLock(container, externalReturn);
                        break;
                    case "03":
                        clp.Status = SelectionItemType.Empties;
                        if (container.LockType.Equals("01") && !container.LockNumber.Equals(""))
                        {
                            clp.PositionType = ContainerListPositionType.Delivery;
                        }
                        else
                        {
                            container.Plant = externalReturn.CustomerNumber;
                            clp.PositionType = ContainerListPositionType.GoodsMovement;
                        }
                        break;
                    case "02":
                        clp.Status = SelectionItemType.Fulls;
                        clp.PositionType = ContainerListPositionType.Delivery;
                        SetOfflineLock(container, externalReturn);
                        break;
                    case "11":
                        clp.Status = SelectionItemType.Empties;
                        clp.PositionType = ContainerListPositionType.Delivery;
                        SetOfflineLock(container, externalReturn);
                        break;
                }
            }
            else
            {
                // Without external data the position starts with the sorting area's status. A
                // container that matches that status keeps it, and one that matches only the other
                // status is switched to it with an information dialog.
                clp.Status = sortArea.Status;
                switch (sortArea.Status)
                {
                    case SelectionItemType.Fulls:
                        {
                            // Returning null here means no external return. The PositionType set
                            // by the matching check stays on the position.
                            if (Is4Fulls(clp))
                            {
                                return null;
                            }
                            else if (Is4Empties(clp))
                            {
                                clp.Status = SelectionItemType.Empties;
                                string text = String.Format(manager.GetString("CONTAINER") + " " + clp.Container.Barcode);
                                string text2 = manager.GetString("SORT_AREA_ADD_TO_EMPTIES");

                                // The call blocks until the dialog completes. If the second
                                // callback runs, the position is cleared to None and GetInstance
                                // returns no helper.
                                dialog.QueueDialog(IDialogService.DialogType.INFORMATION, IDialogService.DialogButtons.OK, text, text2,
                                    new System.Func<System.Threading.Tasks.Task>[]
                                    {
                                        () => System.Threading.Tasks.Task.CompletedTask,
                                        () =>
                                        {
                                            clp.Status = SelectionItemType.None;
                                            clp.PositionType = ContainerListPositionType.None;
                                            return System.Threading.Tasks.Task.CompletedTask;
                                        }
                                    }).GetAwaiter().GetResult();

                                return null;
                            }
                        }
                        break;
                    case SelectionItemType.Empties:
                        {
                            if (Is4Empties(clp))
                            {
                                return null;
                            }
                            else if (Is4Fulls(clp))
                            {
                                clp.Status = SelectionItemType.Fulls;
                                string text = String.Format(manager.GetString("CONTAINER") + " " + clp.Container.Barcode);
                                string text2 = manager.GetString("SORT_AREA_ADD_TO_FULLS");

                                dialog.QueueDialog(IDialogService.DialogType.INFORMATION, IDialogService.DialogButtons.OK, text, text2,
                                    new System.Func<System.Threading.Tasks.Task>[]
                                    {
                                        () => System.Threading.Tasks.Task.CompletedTask,
                                        () =>
                                        {
                                            clp.Status = SelectionItemType.None;
                                            clp.PositionType = ContainerListPositionType.None;
                                            return System.Threading.Tasks.Task.CompletedTask;
                                        }
                                    }).GetAwaiter().GetResult();
                                
                                return null;
                            }
                        }
                        break;
                    // Any sorting-area status other than Fulls or Empties clears the position
                    // without a message.
                    default:
                        clp.PositionType = ContainerListPositionType.None;
                        clp.Status = SelectionItemType.None;
                        return null;
                }
                // Reached only when neither check matched. The position is cleared and an error
                // dialog shows barcode, plant, storage location text, stock type and full or empty
                // state.
                clp.PositionType = ContainerListPositionType.None;
                clp.Status = SelectionItemType.None;
                {
                    string text4 = string.Format(manager.GetString("SORT_AREA_NOT_PROCESSABLE_DETAIL"), clp.Container.Barcode, clp.Container.Plant, clp.Container.StorageLocText, clp.Container.StockType, manager.GetString(clp.Container.IsEmpty ? "EMPTY" : "FULL"));
                    dialog.QueueDialog(IDialogService.DialogType.ERROR, null, text4, null, null).GetAwaiter().GetResult();
                }
            }
            // In the external branch this returns the fetched data. After the error dialog it
            // returns whatever was fetched, which is null or data with an empty DeliveryType.
            return externalReturn;
        }

        /// <summary>
        /// Checks run in this order. Lock "01" with a lock number gives Delivery. Lock "04" gives
        /// ProductionOrder when no cost center exists for the lock number, and CostCenter
        /// otherwise. A plant other than the session's with stock type not "4" gives GoodsMovement.
        /// An empty container in the session plant at "0001" with stock type "1" stays Unchanged.
        /// Unlike Is4Fulls, lock "04" matches here even with an empty lock number.
        /// </summary>
        protected bool Is4Empties(ContainerListPosition clp)
        {
            IContainer container = clp.Container;
            if (container.LockType.Equals("01") && !container.LockNumber.Equals(""))
            {
                clp.PositionType = ContainerListPositionType.Delivery;
                return true;
            }
            else if (container.LockType.Equals("04"))
            {
                if (sessionService.GetCostcenter(container.LockNumber, false) == null)
                {
                    clp.PositionType = ContainerListPositionType.ProductionOrder;
                }
                else
                {
                    clp.PositionType = ContainerListPositionType.CostCenter;
                }
                return true;
            }
            else if (!container.Plant.Equals(session.Plant.Werks) && !container.StockType.Equals("4"))
            {
                clp.PositionType = ContainerListPositionType.GoodsMovement;
                return true;
            }
            else if (container.IsEmpty && container.Plant.Equals(session.Plant.Werks) && "0001".Equals(container.StorageLoc) && "1".Equals(container.StockType))
            {
                clp.PositionType = ContainerListPositionType.Unchanged;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The lock checks match Is4Empties, except that lock "04" also needs a lock number and a
        /// full container. A full container, excluding pallets whose stock type is not "4", is
        /// Unchanged in the session plant at "0001" with stock type "1" or "4", and becomes
        /// GoodsMovement in any other plant. Example: a full pallet with stock type "1" in another
        /// plant returns false.
        /// </summary>
        protected bool Is4Fulls(ContainerListPosition clp)
        {
            IContainer container = clp.Container;
            if (container.LockType.Equals("01") && !container.LockNumber.Equals(""))
            {
                clp.PositionType = ContainerListPositionType.Delivery;
                return true;
            }
            else if (container.LockType.Equals("04") && !container.LockNumber.Equals("") && container.IsFull)
            {
                if (sessionService.GetCostcenter(container.LockNumber, false) == null)
                {
                    clp.PositionType = ContainerListPositionType.ProductionOrder;
                }
                else
                {
                    clp.PositionType = ContainerListPositionType.CostCenter;
                }
                return true;
            }
            else if (container.IsFull && !(container is Pallet && !container.StockType.Equals("4")))
            {
                if (container.Plant.Equals(session.Plant.Werks))
                {
                    if ("0001".Equals(container.StorageLoc))
                    {
                        if ("1".Equals(container.StockType) || "4".Equals(container.StockType))
                        {
                            clp.PositionType = ContainerListPositionType.Unchanged;
                            return true;
                        }
                    }
                }
                else
                {
                    clp.PositionType = ContainerListPositionType.GoodsMovement;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets lock "01" with the delivered customer number, or with the customer number when the
        /// delivered one is empty. An existing "01" lock only receives a number when it has none,
        /// so a lock number already present is kept.
        /// </summary>
        protected void SetOfflineLock(IContainer container, ExternalReturn externalReturn)
        {
            if (!container.LockType.Equals("01"))
            {
                container.LockType = "01";
                container.LockNumber = externalReturn.DeliveredCustomerNumber.Equals("") ? externalReturn.CustomerNumber : externalReturn.DeliveredCustomerNumber;
            }
            else
            {
                if (container.LockNumber.Equals(""))
                {
                    container.LockNumber = externalReturn.DeliveredCustomerNumber.Equals("") ? externalReturn.CustomerNumber : externalReturn.DeliveredCustomerNumber;
                }
            }
        }
    }
}
