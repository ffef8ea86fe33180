/*
 * Command that stores a delivery number and an online flag and passes them, in that order, to
 * SelectDeliveryOperation.Operate on Execute.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{

  public class SelectDelivery : ICommand
  {
    #region Fields
    #region Private

    private SelectDeliveryOperation operation;
    private string number;
    private bool online;
    #endregion
    #endregion

    #region Constructors
    #region Public

    public SelectDelivery(SelectDeliveryOperation operation, string number, bool online)
    {
      this.operation = operation;
      this.number = number;
      this.online = online;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(number, online);
    }

    #endregion
    #endregion
  }
}
