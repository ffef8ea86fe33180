/*
 * Command that captures a date, a time, a distance with its unit and a Shipment, and gives them to
 * SetStartPerformanceDataOperation.Operate when Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class SetStartPerformanceData : ICommand
  {
    #region Fields
    #region Private

        private SetStartPerformanceDataOperation operation;
    private string date;
    private string time;
    private decimal distance;
    private string distanceUnit;
    private Shipment shipment;
    #endregion
    #endregion

    #region Constructors
    #region Public

    public SetStartPerformanceData(SetStartPerformanceDataOperation operation, string date, string time, decimal distance, string distanceUnit, Shipment shipment)
    {
      this.operation = operation;
      this.date = date;
      this.time = time;
      this.distance = distance;
      this.distanceUnit = distanceUnit;
      this.shipment = shipment;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      // The shipment is passed first here, although it is the constructor's last argument.
      operation.Operate(shipment, date, time, distance, distanceUnit);
    }

    #endregion
    #endregion
  }
}
