using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Helper.SortingArea;

/// <summary>
/// Sortierbereich-Helfer.
/// </summary>
public interface ISortingAreaHelper {

    /// <summary>
    /// Prüft, ob der Behälter noch nicht dem Lieferschein hinzugefügt wurde
    /// und führt die Pool-Umbuchung aus.
    /// </summary>
    void ProcessContainer();

    /// <summary>
    /// Behälter-Daten in Datenbank bereinigen.
    /// </summary>
    void RemoveContainer();

    /// <summary>
    /// Prüft, ob der Behälter mit der Transaktion gescannt werden kann.
    /// </summary>
    /// <param name="sortingArea">
    /// Transaktionstyp.
    /// </param>
    /// <returns>
    /// <c>true</c>, wenn der Behälter mit dem Transaktionstyp gescannt werden kann,
    /// <c>false</c> in allen anderen Fällen.
    /// </returns>
    bool IsScannableTransaction(Vallalor.Babel.Process.SortingArea sortingArea);

    /// <summary>
    /// Prüft, ob der zuletzt gescannte Behälter bereits in dem aktuellen Lieferschein geführt wird.
    /// </summary>
    /// <returns>
    /// <c>true</c> für Behälter, die bereits in dem aktuellen Vorgang geführt werden.
    /// </returns>
    bool IsAlreadyProcessed();

    /// <returns>
    /// Einen Helfer, wenn der behälter zu einem Lieferschein gehört, der als "in Bearbeitung" geführt wird.
    /// </returns>
    ISortingAreaHelper? ProcessedByAnotherTransaction();

    /// <summary>
    /// Prüft, ob der zuletzt gescannte Behälter in den Umlauf gebracht werden kann.
    /// </summary>
    /// <returns>
    /// True - wenn die Behälter-Umlauf Eigenschaft auf false gesetzt werden kann, 
    /// ansonsten muss das Anwendern informiert werden.
    /// </returns>
    bool IsProcessable { get; }

    /// <summary>
    /// Behälter-Position im Lieferschein zu Personalisierung.
    /// </summary>
    ContainerListPosition Clp { get; }

    /// <summary>
    /// Buchungsdatum.
    /// </summary>
    string BookingDate { get; }
}
