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
        /// <summary>
        /// Prüfung, ob der Behälter zur Division passt.
        /// </summary>
        /// <returns>
        /// <c>true</c> - der Behälter gehört zur Division.
        /// </returns>
        bool IsCorrectDivision();
        Task CheckDeliveryItemWorkflow();
        /// <summary>
        /// Prüfung, ob der Kundenstamm zu den angegebenen Daten passt.
        /// </summary>
        /// <returns>
        /// <c>true</c> die Firma, der Verkaufsbereich und Division entsprechen dem Behälter-Eigentümer.
        /// </returns>
        bool IsCorrectCustomer();
        ContainerItemMapping MapContainerList2Items(Delivery delivery, System.Collections.Generic.List<IContainer> list, DeliveryItemType deliveryItemType);
        /// <summary>
        /// Prüfung, ob der Container bereits ausgeliefert wurde.
        /// </summary>
        /// <returns><c>true</c> - der Container wurde bereits ausgeliefert.</returns>
        bool ContainerIsAlreadyDelivered();
        /// <summary>
        /// Prüfung, ob der Container nicht zum ersten Mal dem Lieferschein hinzugefügt wird.
        /// </summary>
        /// <returns><c>true</c> - der Container war schon dem Lieferschein hinzugefügt.</returns>
        bool ContainerIsAlreadyProcessed();
        /// <summary>
        /// Löscht den bereits dem Lieferschein hinzugefügten Container.
        /// </summary>
        /// <param name="removeIceBinContent">
        /// <c>true</c> der IceBin-Inhalt soll gelöscht werden.
        /// </param>
        void RemoveDeliveredContainer(bool removeIceBinContent);
        /// <summary>
        /// Hebt die Sperre des Behälters auf.
        /// </summary>
        void UnlockContainer();
        /// <summary>
        /// Zeigt den Hinweis an, dass der Behälter schon hinzugefügt wurde.
        /// </summary>
        void ShowAlreadyProcessedDialog();
        /// <summary>
        /// Zeigt den Hinweis an, dass der Behälter schon ausgeliefert wurde.
        /// </summary>
        Task<bool> ShowAlreadyDeliveredDialog();
        /// <summary>
        /// Zeigt den Hinweis an, dass der Behälter nicht ausliefeurbar ist.
        /// </summary>
        void ShowNotForDeliverDialog();
        /// <summary>
        /// Zeigt den Hinweis an, dass der Behälter für den Rückgabe nicht geeignet ist.
        /// </summary>
        void ShowNotForReturnDialog();
        /// <summary>
        /// Zeigt den Hinweis an, dass die Seriennummer nicht für den Lieferschein geeignet ist.
        /// </summary>
        void ShowNotForDeliveryDialog();
        /// <summary>
        /// Zeigt den Hinweis an, dass der Behälter für den Reklamation nicht geeignet ist.
        /// </summary>
        void ShowNotForClaimDialog();
        void ShowNotForComponentDialog();
        /// <summary>
        /// Prüfung, ob der Seriennummer-Content für die Transaktion geeignet ist.
        /// </summary>
        /// <returns>
        /// <c>true</c> der Content darf noch nicht im Bestand sein und die Seriennummer darf noch nicht existieren.
        /// </returns>
        Task<bool> IsForTransaction();
        /// <summary>
        /// Prüfung, ob die Seriennummer für den Lieferschein geeignet ist.
        /// </summary>
        /// <returns>
        /// <c>true</c>, wenn die Seriennummer für den Lieferschein verwendet werden kann.
        /// </returns>
        bool IsForDelivery();
        /// <summary>
        /// Zeigt den Hinweis an, dass der Seriennummer nicht für eine Transaktion geeignet ist.
        /// </summary>
        void ShowNotForTransactionDialog();
        /// <summary>
        /// Behälter-Liefermodus.
        /// </summary>
        DeliveryItemType DeliveryItemType { get; }
    }
}
