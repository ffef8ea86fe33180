/*
 * Internal command that keeps a list of containers and a testing date string and passes them to
 * SetScheduledTestingDateOperation.Operate on Execute.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;
using System.Collections.Generic;

namespace Vallalor.Babel.Workflow.Command
{

  internal class SetScheduledTestingDate : ICommand
  {
    #region Fields
    #region Private

    private SetScheduledTestingDateOperation operation;
    private List<IContainer> containers;
    private string testingDate;
    #endregion
    #endregion

    #region Constructors
    #region Public

    public SetScheduledTestingDate(SetScheduledTestingDateOperation operation, List<IContainer> containers, string testingDate)
    {
      this.operation = operation;
      // Stored by reference, so later changes to the list reach the operation.
      this.containers = containers;
      this.testingDate = testingDate;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(containers, testingDate);
    }

    #endregion
    #endregion
  }
}
