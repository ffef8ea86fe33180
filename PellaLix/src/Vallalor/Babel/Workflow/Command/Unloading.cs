/*
 * Command wrapper that holds an UnloadingOperation and calls its parameterless Operate on every
 * Execute.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class Unloading : ICommand
  {
    #region Fields
    #region Private
    private UnloadingOperation operation;
    #endregion
    #endregion

    #region Constructors
    #region Public

    public Unloading(UnloadingOperation operation)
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
