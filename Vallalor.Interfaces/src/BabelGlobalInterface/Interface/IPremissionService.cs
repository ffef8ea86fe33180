using System.Threading.Tasks;

namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// Every check is async and returns a bool. HandlePermissionDenied returns no result.
    /// </summary>
    public interface IPremissionService
    {
        /// <summary>
        /// Requests all required permissions
        /// </summary>
        Task<bool> CheckAllRequiredPermissions();

        /// <summary>
        /// Requests BLUETOOTH_CONNECT permission
        /// </summary>
        Task<bool> CheckAndRequestBluetoothConnectPermission();

        /// <summary>
        /// Handles the denial of permission.
        /// </summary>
        Task HandlePermissionDenied();

        /// <summary>
        /// Requests Storage permission. Android storge including manage external storage.
        /// </summary>
        Task<bool> CheckAndRequestStoragePermission();

        /// <summary>
        /// Requests Unknown App Sources permission. Android below 13.
        /// </summary>
        Task<bool> CheckAndRequestUnknownAppSourcesPermission();
    }
}
