/*
 * Command that stores an ExtendedTesting and an ITestable and hands them to
 * TestAddTestableOperation.Operate on Execute, with the testing first, as in the constructor.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class TestAddTestable : ICommand
  {
    #region Fields
    #region Private

    private TestAddTestableOperation operation;
    private ExtendedTesting extendedTesting;
    private ITestable testable;
    #endregion
    #endregion

    #region Constructors
    #region Public

    public TestAddTestable(TestAddTestableOperation operation, ExtendedTesting extendedTesting, ITestable testable)
    {
      this.operation = operation;
      this.extendedTesting = extendedTesting;
      this.testable = testable;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(extendedTesting, testable);
    }

    #endregion
    #endregion
  }
}
