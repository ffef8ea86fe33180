/*
 * Preview behavior options, with explicit numbers fixing each member's underlying value.
 */
namespace Evsanix.DataCapture.Barcode.Spark.UI
{
    public enum SparkScanPreviewBehavior
    {
        Default = 0,
        Persistent = 1
    }
}
