/*
 * Command wrapper that holds an UploadOfflineTicketOperation and runs its parameterless Operate
 * each time Execute is called.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class UploadOfflineTicket : ICommand
  {
    #region Fields
    #region Private

    private UploadOfflineTicketOperation operation;

    #endregion
    #endregion

    #region Constructors
    #region Public

    public UploadOfflineTicket(UploadOfflineTicketOperation operation)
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
