/*
 * Command that captures a date, a time, a distance with its unit, a rest value, an end plant and a
 * Shipment, then passes them to SetEndPerformanceDataOperation.Operate on Execute.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
  public class SetEndPerformanceData : ICommand
  {
    #region Fields
    #region Private

        private SetEndPerformanceDataOperation operation;
    private string date;
    private string time;
    private decimal distance;
    private string distanceUnit;
    private decimal rest;
    private string endPlant;
    private Shipment shipment;
    #endregion
    #endregion

    #region Constructors
    #region Public

    /// <summary>
    /// Date and time stay strings, and nothing is parsed or checked here.
    /// </summary>
    public SetEndPerformanceData(SetEndPerformanceDataOperation operation, string date, string time, decimal distance, string distanceUnit, decimal rest, string endPlant, Shipment shipment)
    {
      this.operation = operation;
      this.date = date;
      this.time = time;
      this.distance = distance;
      this.distanceUnit = distanceUnit;
      this.shipment = shipment;
      this.rest = rest;
      this.endPlant = endPlant;
    }

    #endregion
    #endregion

    #region Methods
    #region Public

    public void Execute()
    {
      // The shipment moves from last place in the constructor to first place in the Operate call.
      operation.Operate(shipment, date, time, distance, distanceUnit, rest, endPlant);
    }

    #endregion
    #endregion
  }
}
