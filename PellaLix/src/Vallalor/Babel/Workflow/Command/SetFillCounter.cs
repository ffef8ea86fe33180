/*
 * Command that holds a list of IBatchable containers and a counter value and forwards both to
 * SetFillCounterOperation.Operate on Execute.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;
using System.Collections.Generic;

namespace Vallalor.Babel.Workflow.Command
{
  public class SetFillCounter : ICommand
  {
    #region Fields
    #region Private

    private SetFillCounterOperation operation;
    private List<IBatchable> containers;
    private int counter;
    #endregion
    #endregion

    #region Constructors
    #region Public

    public SetFillCounter(SetFillCounterOperation operation, List<IBatchable> containers, int counter)
    {
      this.operation = operation;
      // The list is kept by reference, so items added or removed after construction are seen when
      // Execute runs.
      this.containers = containers;
      this.counter = counter;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(containers, counter);
    }

    #endregion
    #endregion
  }
}
