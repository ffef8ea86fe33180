using Vallalor.Babel.BO;

namespace Vallalor.Babel.Workflow.Operation;

/// <summary>
/// Schnittstelle für das Holen der Transportliste.
/// </summary>
public interface IGetPickingWorklistOperation {

    /// <summary>
    /// Transportliste.
    /// </summary>
    public List<PickWorklistItem> Worklist { get; }

}
