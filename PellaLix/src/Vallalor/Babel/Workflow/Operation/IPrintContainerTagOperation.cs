using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Operation;

/// <summary>
/// Schnittstelle für das Ausdruck des Behälters.
/// </summary>
public interface IPrintContainerTagOperation {

    /// <summary>
    /// Daten für den Druck des Behälters.
    /// </summary>
    PrintContainerTagData? PrintContainerTagData { get; }

    /// <summary>
    /// Aufbereitung der Behälter-Daten.
    /// </summary>
    /// <param name="deliveryNo">Lieferscheinnummer, falls vorhanden.</param>
    void Operate(string deliveryNo);
}
