/*
 * Binds the Java SparkScanFeedbackDelegate interface into .NET for Android. The Register
 * attributes map the interface and its method to Java names and JNI signatures. Java calls then
 * reach the managed side through the named invoker type, and barcodes and feedback cross the
 * boundary as proxy objects.
 */
using Android.Runtime;
using Java.Interop;

namespace Evsanix.DataCapture.Barcode.Spark.Feedback.Platform.Android;

[global::Android.Runtime.Register("com/evsanix/datacapture/barcode/spark/feedback/SparkScanFeedbackDelegate", "", "Evsanix.DataCapture.Barcode.Spark.Feedback.Platform.Android.ISparkScanFeedbackDelegateProxyInvoker")]
internal interface ISparkScanFeedbackDelegateProxy : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
{
	/// <summary>
	/// The JNI signature takes a Java Barcode and returns a Java SparkScanBarcodeFeedback. The
	/// connector string names the handler on the invoker that dispatches the call.
	/// </summary>
	[global::Android.Runtime.Register ("getFeedbackForBarcode", "(Lcom/evsanix/datacapture/barcode/data/Barcode;)Lcom/evsanix/datacapture/barcode/spark/feedback/SparkScanBarcodeFeedback;", "GetGetFeedbackForBarcode_Lcom_evsanix_datacapture_barcode_data_Barcode_Handler:Evsanix.DataCapture.Barcode.Spark.Feedback.Platform.Android.ISparkScanFeedbackDelegateProxyInvoker, BraleNia")]
	SparkScanBarcodeFeedbackProxy GetFeedbackForBarcode (global::Evsanix.DataCapture.Barcode.Data.Platform.Android.BarcodeProxy barcode);
}
