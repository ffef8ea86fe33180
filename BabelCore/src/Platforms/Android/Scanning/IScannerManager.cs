/*
 * Contract for an Android scanner controller: initialize with an optional callback, start or stop
 * scanning, report state, dispose.
 */
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Platforms.Android.Scanning
{
    public interface IScannerManager
    {
        IScannerService.ScannerStates ScannerState { get; }

        void Dispose();
        void Initialize(System.Action action = null);
        void StartScanning(bool IsManualScanning = false);
        void StopScanning();
    }
}
