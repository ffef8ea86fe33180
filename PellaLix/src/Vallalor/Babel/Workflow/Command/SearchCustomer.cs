/*
 * Command that captures a search term and a partner function and forwards them to
 * SearchCustomerOperation.Operate whenever Execute runs. Repeated calls search again with the same
 * values.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class SearchCustomer : ICommand
  {
    #region Fields
    #region Private

    private SearchCustomerOperation operation;
    private string searchTerm;
    private string partnerFunction;

    #endregion
    #endregion

    #region Constructors
    #region Public

    public SearchCustomer(SearchCustomerOperation operation, string searchTerm, string partnerFunction)
    {
      this.operation = operation;
      this.searchTerm = searchTerm;
      this.partnerFunction = partnerFunction;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(searchTerm, partnerFunction);
    }

    #endregion
    #endregion
  }
}
