/*
 * Single versus continuous scanning, each given an explicit underlying value.
 */
namespace Evsanix.DataCapture.Barcode.Spark.UI
{
    public enum SparkScanScanningBehavior
    {
        Single = 0,
        Continuous = 1
    }
}
