namespace Vallalor.Babel.Workflow;

/// <summary>
/// Schnittstelle für den Fertigungsauftrags-Controller.
/// </summary>
public interface IWorkflowController {

    /// <summary>
    /// Verarbeitet die Daten, ohne eine Transaktion zu starten.
    /// </summary>
    void Process();

    /// <summary>
    /// Verarbeitet die Daten,
    /// mit Setzen von <c>Transaction</c>-Objekten gemäß <c>SetTransaction</c>.
    /// </summary>
    /// <param name="SetTransaction">
    /// Wenn <c>true</c>, dann Transaktion starten und Daten in Server schreiben.
    /// </param>
    void Process(bool SetTransaction);

}
