/*
 * Controls a scanner through initialize, start, stop and dispose, and reports its state and device
 * type.
 */
namespace Vallalor.Babel.Interface
{
    public interface IScannerService
    {
        void Dispose();

        void InitializeScanner();

        ScannerStates ScannerState();

        /// <summary>
        /// Scanning counts as automatic unless isManualScanning is passed as true.
        /// </summary>
        void StartScanning(bool isManualScanning = false);

        void StopScanning();

        DeviceType GetDeviceType();

        /// <summary>
        /// The states that ScannerState reports.
        /// </summary>
        public enum ScannerStates
        {
            Idle,
            Scanning,
            Disabled,
            Error,
            Unknow,
            NotConnected,
        }
    }
}
