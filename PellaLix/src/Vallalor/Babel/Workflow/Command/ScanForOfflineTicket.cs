/*
 * Command that stores a ticket number and an unloading flag and passes them unchanged to
 * ScanForOfflineTicketOperation.Operate each time Execute is called.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{

  public class ScanForOfflineTicket : ICommand
  {
    #region Fields
    #region Private

    private ScanForOfflineTicketOperation operation;
    private string number;
    private bool forUnloading;

    #endregion
    #endregion

    #region Constructors
    #region Public

    /// <summary>
    /// Nothing is validated here; a null operation fails only at Execute.
    /// </summary>
    public ScanForOfflineTicket(ScanForOfflineTicketOperation operation, string number, bool forUnloading)
    {
      this.operation = operation;
      this.number = number;
      this.forUnloading = forUnloading;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      operation.Operate(number, forUnloading);
    }

    #endregion
    #endregion
  }
}
