/*
 * Command that captures a pallet and a cylinder at construction and hands both to
 * RemoveContainerFromPalletOperation.Operate when Execute runs. Each call repeats the operation
 * with the same two objects.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class RemoveContainerFromPallet : ICommand
  {
    #region Fields
    #region Private

    private RemoveContainerFromPalletOperation operation;
    private Pallet pallet;
    private Cylinder cylinder;

    #endregion
    #endregion

    #region Constructors
    #region Public

    public RemoveContainerFromPallet(RemoveContainerFromPalletOperation operation, Pallet pallet, Cylinder cylinder)
    {
      this.operation = operation;
      this.pallet = pallet;
      this.cylinder = cylinder;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(pallet, cylinder);
    }

    #endregion
    #endregion
  }
}
