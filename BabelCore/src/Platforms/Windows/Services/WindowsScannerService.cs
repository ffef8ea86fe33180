namespace Vallalor.Babel.Platforms.Windows.Services;

using Vallalor.Babel.Interface;
/// <summary>
/// Scanner service for windows, currently without implementation
/// </summary>
public class WindowsScannerService : IScannerService {

  /// <inheritdoc />
  public void Dispose() {  }

  /// <inheritdoc />
  public IScannerService.ScannerStates ScannerState() {
    // Always reports NotConnected, and the scanning calls do nothing.
    return IScannerService.ScannerStates.NotConnected;
  }

  /// <inheritdoc />
  public DeviceType GetDeviceType() { return DeviceType.CYLINDERSCANNER; }

  /// <inheritdoc />
  public void InitializeScanner() {  }

  /// <inheritdoc />
  public void StartScanning(bool isManualScanning = false) {  }
  /// <inheritdoc />
  public void StopScanning() {  }

}
