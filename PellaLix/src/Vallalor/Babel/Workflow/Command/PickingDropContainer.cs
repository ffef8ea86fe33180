/*
 * Holds a deliverable and the operation to apply to it, and runs that operation only when Execute
 * is called.
 */
namespace Vallalor.Babel.Workflow.Command;

using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

/// <summary>
/// Sealed, so no subclass can change what Execute does.
/// </summary>
public sealed class PickingDropContainer : ICommand
{
    private PickingDropContainerOperation operation;
    private IDeliverable deliverable;

    public PickingDropContainer(PickingDropContainerOperation operation, IDeliverable deliverable)
    {
        this.operation = operation;
        this.deliverable = deliverable;
    }

    public void Execute()
    {
        this.operation.Operate(this.deliverable);
    }
}
