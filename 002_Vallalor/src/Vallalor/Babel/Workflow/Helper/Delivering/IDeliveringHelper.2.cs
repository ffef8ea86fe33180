using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Helper.Delivering;

/// <summary>
/// Schnittstelle für den Liefern-Helfer.
/// </summary>
public interface IDeliveringHelper: IHelper {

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
    /// Zeigt den Hinweis an, dass der Behälter schon hinzugefügt wurde.
    /// </summary>
    void ShowAlreadyProcessedDialog();
    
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
    /// Prüfung, ob der Behälter zur Division passt.
    /// </summary>
    /// <returns>
    /// <c>true</c> - der Behälter gehört zur Division.
    /// </returns>
    bool IsCorrectDivision();

    /// <summary>
    /// Prüfung, ob der Kundenstamm zu den angegebenen Daten passt.
    /// </summary>
    /// <returns>
    /// <c>true</c> die Firma, der Verkaufsbereich und Division entsprechen dem Behälter-Eigentümer.
    /// </returns>
    bool IsCorrectCustomer();

    /// <summary>
    /// Hebt die Sperre des Behälters auf.
    /// </summary>
    void UnlockContainer();

    /// <summary>
    /// Behälter-Liefermodus.
    /// </summary>
    DeliveryItemType DeliveryItemType { get; }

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
    /// Zeigt den Hinweis an, dass der Behälter für den Reklamation nicht geeignet ist.
    /// </summary>
    void ShowNotForClaimDialog();

    /// <summary>
    /// Zeigt den Hinweis an, dass der Seriennummer nicht für eine Transaktion geeignet ist.
    /// </summary>
    void ShowNotForTransactionDialog();
    
    /// <summary>
    /// Zeigt den Hinweis an, dass die Seriennummer nicht für den Lieferschein geeignet ist.
    /// </summary>
    void ShowNotForDeliveryDialog();
}
