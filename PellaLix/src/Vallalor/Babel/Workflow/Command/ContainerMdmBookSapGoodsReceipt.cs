/*
 * Stores an operation and the container it acts on, so a caller can queue the pair and run the
 * work later.
 */
namespace Vallalor.Babel.Workflow.Command;

using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

public class ContainerMdmBookSapGoodsReceipt : ICommand
{
    private ContainerMdmBookSapGoodsReceiptOperation operation;
    private IContainer container;

    public ContainerMdmBookSapGoodsReceipt(ContainerMdmBookSapGoodsReceiptOperation operation, IContainer container)
    {
        this.operation = operation;
        this.container = container;
    }

    public void Execute()
    {
        // Every call reruns the operation on the same stored container.
        this.operation.Operate(this.container);
    }
}
