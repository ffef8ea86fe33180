/*
 * Command that holds a container and an ExtendedTesting and passes them to
 * TestAddContainerOperation.Operate when Execute is called, container first.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class TestAddContainer : ICommand
  {
    #region Fields
    #region Private

    private TestAddContainerOperation operation;
    private IContainer container;
        private ExtendedTesting testing;

    #endregion
    #endregion

    #region Constructors
    #region Public

    public TestAddContainer(TestAddContainerOperation operation, IContainer container, ExtendedTesting testing)
    {
      this.operation = operation;
      this.container = container;
            this.testing = testing;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(container, testing);
    }

    #endregion
    #endregion
  }
}
