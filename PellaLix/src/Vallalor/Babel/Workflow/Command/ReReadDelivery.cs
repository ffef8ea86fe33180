/*
 * Command wrapper that holds a ReReadDeliveryOperation and runs its parameterless Operate on each
 * Execute call.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{

  internal class ReReadDelivery : ICommand
  {
    #region Fields
    #region Private

    private ReReadDeliveryOperation operation;

    #endregion
    #endregion

    #region Constructors
    #region Public

    /// <summary>
    /// The operation is not checked here; a null one fails only when Execute runs.
    /// </summary>
    public ReReadDelivery(ReReadDeliveryOperation operation)
    {
      this.operation = operation;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate();
    }

    #endregion
    #endregion
  }
}
