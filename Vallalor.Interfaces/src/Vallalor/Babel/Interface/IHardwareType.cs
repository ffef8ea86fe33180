/*
 * Describes the device: Android or not, its Android version, printer, print layout and COM port.
 */
namespace Vallalor.Babel.Interface
{
    public interface IHardwareType
    {
        bool IsAndroid { get; }

        public string Printer { get; }

        public string PrintLayout { get; }

        public string ComPort { get; set; }

        AndroidVersion GetAndroidVersion();
    }
}
