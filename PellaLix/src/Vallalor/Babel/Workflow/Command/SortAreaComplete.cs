/*
 * Command that stores a SortingArea and passes it to SortAreaCompleteOperation.Operate on each
 * Execute call; nothing is checked before the call.
 */
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class SortAreaComplete : ICommand
  {
    #region Fields
    #region Private

    private SortAreaCompleteOperation operation;
        private SortingArea sortingArea;
    #endregion
    #endregion

    #region Constructors
    #region Public

    public SortAreaComplete(SortAreaCompleteOperation operation, SortingArea sortingArea)
    {
      this.operation = operation;
      this.sortingArea = sortingArea;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(sortingArea);
    }

    #endregion
    #endregion
  }
}
