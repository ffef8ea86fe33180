/*
 * Sizes of the mini preview, with numeric values pinned explicitly so that reordering the members
 * keeps them.
 */
namespace Evsanix.DataCapture.Barcode.Spark.UI
{
    public enum SparkScanMiniPreviewSize
    {
        Regular = 0,
        Expanded = 1
    }
}
