using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Platforms.Windows.Services;
/// <summary>
/// Windows premission service class
/// </summary>
public class WindowsPremissionService : IPremissionService {
  /// <summary>
  /// Checks the and request storage premission
  /// </summary>
  /// <returns>An async task of bool</returns>
  public Task<bool> CheckAndRequestStoragePermission() { return Task.FromResult(true); }

  /// <summary>
  /// Handle ther premission denied
  /// </summary>
  /// <returns>An async task</returns>
  public Task HandlePermissionDenied() {
    // Every permission check on Windows reports granted (true).
    return Task.CompletedTask;
  }

  public async Task<bool> CheckAllRequiredPermissions() { return await Task.FromResult(true); }

  public async Task<bool> CheckAndRequestUnknownAppSourcesPermission() { return await Task.FromResult(true); }

  public async Task<bool> CheckAndRequestBluetoothConnectPermission() { return await Task.FromResult(true); }

}
