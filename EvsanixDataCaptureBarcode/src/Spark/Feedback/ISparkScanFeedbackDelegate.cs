/*
 * Public callback contract: for each scanned Barcode, return the SparkScanBarcodeFeedback to give
 * for it.
 */
namespace Evsanix.DataCapture.Barcode.Spark.Feedback
{
    public interface ISparkScanFeedbackDelegate
    {
        SparkScanBarcodeFeedback GetFeedbackForBarcode(global::Evsanix.DataCapture.Barcode.Data.Barcode barcode);
    }
}
