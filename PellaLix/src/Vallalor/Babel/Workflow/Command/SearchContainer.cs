/*
 * Command that holds a container number and manufCylNumber and passes both, in the order given, to
 * SearchContainerOperation.Operate on each Execute. Either value may be null; the command itself
 * checks neither.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class SearchContainer : ICommand
  {
    #region Fields
    #region Private

    private SearchContainerOperation operation;
    private string containerNumber;
    private string manufCylNumber;

    #endregion
    #endregion

    #region Constructors
    #region Public

    public SearchContainer(SearchContainerOperation operation, string containerNumber, string manufCylNumber)
    {
      this.operation = operation;
      this.containerNumber = containerNumber;
      this.manufCylNumber = manufCylNumber;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(containerNumber, manufCylNumber);
    }

    #endregion
    #endregion
  }
}
