/*
 * Command that stores a container id and an RFID tag, which Execute passes to
 * SetRfidTagOperation.Operate.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{

  public class SetRfidTag : ICommand
  {
    private string containerId;
    private string rfidTag;
    private SetRfidTagOperation operation;

    public SetRfidTag(SetRfidTagOperation operation, string containerId, string rfidTag)
    {
      this.containerId = containerId;
      this.rfidTag = rfidTag;
      this.operation = operation;
    }

    public void Execute()
    {
      operation.Operate(containerId, rfidTag);
    }
  }
}
