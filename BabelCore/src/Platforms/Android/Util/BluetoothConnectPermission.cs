/*
 * Defines a MAUI permission type that requests Android's BLUETOOTH_CONNECT permission through
 * Permissions.CheckStatusAsync and RequestAsync.
 */
using Microsoft.Maui.ApplicationModel;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace Vallalor.Babel.Platforms.Android.Util
{
    public class BluetoothConnectPermission : BasePlatformPermission
    {
        /// <summary>
        /// The true flag marks it as a runtime permission that needs a user prompt.
        /// </summary>
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions
            => new (string, bool)[]
            {
                    (global::Android.Manifest.Permission.BluetoothConnect, true)
            };
    }

}
