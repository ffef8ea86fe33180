/*
 * Internal command that keeps a ContainerMessage and a delete flag and gives both to
 * SetContainerMessageOperation.Operate when executed. The flag is passed through and not
 * interpreted here.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{

  internal class SetContainerMessage : ICommand
  {
    #region Fields
    #region Private

    private SetContainerMessageOperation operation;
    private ContainerMessage message;
    private bool delete;
    #endregion
    #endregion

    #region Constructors
    #region Public

    public SetContainerMessage(SetContainerMessageOperation operation, ContainerMessage message, bool delete)
    {
      this.operation = operation;
      this.message = message;
      this.delete = delete;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(message, delete);
    }

    #endregion
    #endregion
  }
}
