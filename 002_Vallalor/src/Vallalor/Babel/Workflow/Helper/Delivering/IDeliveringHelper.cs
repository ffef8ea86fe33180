using System.Threading.Tasks;

using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;

namespace Vallalor.Babel.Workflow.Helper.Delivering
{
    /// <summary>
    /// Contract for delivering helpers: the checks run before a scan is accepted, adding the
    /// container, removing it again, and the operator messages.
    /// </summary>
    public interface IDeliveringHelper : IHelper
    {
        void AddContainer();
        Task AddContainerAsExtraload();
        bool ShowExtraLoadQuestion();
        bool AllowsContainerAsExtraLoad();
        /// <summary>
        /// True when all scanned containers map to ordered items. Must run before AddContainer,
        /// AddContainerAsExtraload and AllowsContainerAsExtraLoad.
        /// </summary>
        Task<bool> ContainerNeeded();
        bool IsCorrectsWorkflow();
        bool IsCorrectDivision();
        Task CheckDeliveryItemWorkflow();
        bool IsCorrectCustomer();
        ContainerItemMapping MapContainerList2Items(Delivery delivery, System.Collections.Generic.List<IContainer> list, DeliveryItemType deliveryItemType);
        bool ContainerIsAlreadyDelivered();
        bool ContainerIsAlreadyProcessed();
        void RemoveDeliveredContainer(bool removeIceBinContent);
        void UnlockContainer();
        void ShowAlreadyProcessedDialog();
        Task<bool> ShowAlreadyDeliveredDialog();
        void ShowNotForDeliverDialog();
        void ShowNotForReturnDialog();
        void ShowNotForDeliveryDialog();
        void ShowNotForClaimDialog();
        void ShowNotForComponentDialog();
        Task<bool> IsForTransaction();
        bool IsForDelivery();
        void ShowNotForTransactionDialog();
        DeliveryItemType DeliveryItemType { get; }
    }
}
