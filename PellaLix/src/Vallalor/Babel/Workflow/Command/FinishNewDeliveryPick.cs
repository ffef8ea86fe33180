/*
 * Pairs a delivery with the operation that processes it, and defers that work until Execute is
 * called.
 */
namespace Vallalor.Babel.Workflow.Command;

using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

public class FinishNewDeliveryPick : ICommand
{
    private FinishNewDeliveryPickOperation operation;
    private Delivery delivery;

    public FinishNewDeliveryPick(FinishNewDeliveryPickOperation operation, Delivery delivery)
    {
        this.operation = operation;
        this.delivery = delivery;
    }

    public void Execute()
    {
        // The delivery given to the constructor is passed on as it is, each time.
        this.operation.Operate(this.delivery);
    }
}
