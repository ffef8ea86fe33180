using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Helper;

/// <summary>
/// Schnittstelle für den Untracked-Helfer.
/// </summary>
public interface IUntrackedHelper {

    /// <summary>
    /// Objekt, für das ein Untracked-Objekt erstellt werden soll.
    /// </summary>
    IDeliverable Deliverable { get; }

    /// <summary>
    /// Untracked-Objekt für das Objekt <c>Deliverable</c>.
    /// </summary>
    IUntracked? Untracked { get; }

    /// <summary>
    /// Prüfung, ob der zuletzt abgeholte Container in seinem Leben einmal ein virtueller Container war.
    /// </summary>
    /// <returns><c>true</c> - Untracked ist notwendig.</returns>
    bool UntrackedNeeded();

    /// <summary>
    /// Prüft, ob aufgrund der Konfiguration der Tracking-Prozess angestoßen werden muss.
    /// </summary>
    /// <returns>
    /// <c>true</c> - Wenn die Behälter-Bewegung durch das Tracking nachvollzogen werden kann.
    /// </returns>
    /// <remarks>
    /// Hierbei ist die Prüfung notwendig, ob der Demandcode eine Ausnahme von den ansonsten gültigen Regeln ist.
    /// </remarks>
    bool AllowsUntrackedAsExtraLoad();

    /// <summary>
    /// Fügt dem Liefervorgang das Untracked-Objekt hinzu,
    /// mit dem die Erhöhung des Pool-Bestands am Kunden-Standort angestoßen wird.
    /// </summary>
    void AddUntrackedAsExtraload();

    /// <summary>
    /// Fügt dem Lieferung-Objekt das Untracked-Objekt hinzu
    /// und öffnet <c>UntrackedView</c> zum Erfassen von Freitext zu dem Tracking-Event.
    /// </summary>
    void AddUntracked();

    /// <summary>
    /// Zeigt den Hinweis an, dass für den dem Lieferschein hinzugefügten Behälter
    /// kein Untracked notwendig ist.
    /// </summary>
    bool ShowNotNeededDialog();

    /// <summary>
    /// Zeigt den Hinweis an, dass kein Untracked notwendig ist.
    /// </summary>
    void ShowNotNeededInformation();

    /// <summary>
    /// Prüfung, ob die Division stimmt.
    /// </summary>
    /// <returns>
    /// <c>true</c> - Der Behälter gehört zur angegebenen Firma, Division, Organisatorische Einheit - der Mitarbeiter ist.
    /// </returns>
    Task<bool> IsCorrectDivision();
}
