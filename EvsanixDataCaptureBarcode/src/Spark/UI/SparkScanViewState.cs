/*
 * View states. The explicit values make Initial 4 even though it is listed last, so numeric order
 * isn't declaration order.
 */
namespace Evsanix.DataCapture.Barcode.Spark.UI
{
    public enum SparkScanViewState
    {
        Active = 0,
        Error = 1,
        Idle = 2,
        Inactive = 3,
        Initial = 4
    }
}
