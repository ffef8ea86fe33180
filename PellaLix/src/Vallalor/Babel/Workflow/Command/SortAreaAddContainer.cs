/*
 * Command that keeps a container, a sorting area and a container action and hands all three to
 * SortAreaAddContainerOperation.Operate when Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class SortAreaAddContainer : ICommand
  {
    #region Fields
    #region Private

    private IContainer container;
    private SortAreaAddContainerOperation operation;
        private SortingArea sortingArea;
        private IContainerAction action;
    #endregion
    #endregion

    #region Constructors
    #region Public

    public SortAreaAddContainer(SortAreaAddContainerOperation operation, IContainer container, SortingArea sortingArea, IContainerAction action)
    {
      this.operation = operation;
      this.container = container;
            this.sortingArea = sortingArea;
            this.action = action;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      // The argument order differs from the constructor: the sorting area comes first, then the
      // container.
      operation.Operate(sortingArea, container, action);
    }

    #endregion
    #endregion
  }
}
