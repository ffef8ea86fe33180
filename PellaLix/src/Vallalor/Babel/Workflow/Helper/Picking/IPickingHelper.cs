namespace Vallalor.Babel.Workflow.Helper.Picking;

/// <summary>
/// Schnittstelle für den Kommissionieren-Helfer.
/// </summary>
/// <remarks>
/// Es überprüft, ob ein Behälter den Daten vom Server entspricht.
/// </remarks>
public interface IPickingHelper: IHelper {
    /// <summary>
    /// Prüfung, ob der Container bereits der Kommissionierliste hinzugefügt wurde.
    /// </summary>
    /// <returns><c>true</c> - der Container war schon der Kommissionierliste hinzugefügt.</returns>
    bool ContainerIsAlreadyPicked();

    /// <summary>
    /// Löscht den bereits der Kommissionierliste hinzugefügten Container.
    /// </summary>
    void RemovePickedContainer();

    /// <summary>
    /// Hebt die Sperre des Behälters auf.
    /// </summary>
    void UnlockContainer();

    /// <summary>
    /// Zeigt den Hinweis an, dass der Behälter schon kommissioniert wurde.
    /// </summary>
    Task<bool> ShowAlreadyPickedDialog();

    /// <summary>
    /// Prüfung, ob der Paletten-Status zu den definierten Stati gehört.
    /// </summary>
    /// <param name="status">Paletten-Status.</param>
    Task CheckPalletisedContainerState(string status);

    /// <summary>
    /// Prüfung, ob der Behälter-Status zu den definierten Stati gehört.
    /// </summary>
    /// <param name="status">Behälter-Status.</param>
    Task CheckContainerState(string status);

    /// <summary>
    /// Prüfung, ob der Behälter-Typ in der Liefererung enthalten ist.
    /// </summary>
    /// <returns>
    /// <c>true</c> - der Behälter-Typ ist in der Liefererung enthalten.
    /// <c>false</c> - der Behälter-Typ ist nicht Bestandteil der Liefererung, 
    /// Aktualisierung der Liefererung notwendig.
    /// </returns>
    bool IsCorrectContainerType();

    /// <summary>
    /// Prüfung, ob der Behälter dem Divisionslager zugewiesen ist.
    /// </summary>
    /// <returns>
    /// <c>true</c> - der Behälter ist dem Divisionslager zugewiesen.
    /// </returns>
    bool IsCorrectDivision();

    /// <summary>
    /// Prüfung, ob der Kundenstamm zu den angegebenen Daten passt.
    /// </summary>
    /// <returns>
    /// <c>true</c> die Firma, der Verkaufsbereich und Division entsprechen dem Behälter-Eigentümer.
    /// </returns>
    bool IsCorrectCustomer();
}
