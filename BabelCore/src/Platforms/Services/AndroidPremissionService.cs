using Android;
using Android.Content;
using Android.Content.PM;
using Android.OS;

using AndroidX.Core.Content;
using BabelGlobalInterface.Interface;
using Java.Lang;

using Vallalor.Babel.Interface;
using Vallalor.Babel.Platforms.Android.Util;
using Vallalor.Babel.Util;

using Microsoft.Maui.ApplicationModel;

using static BabelGlobalInterface.Interface.IDialogService;

using Manifest = Android.Manifest;
using Permissions = Microsoft.Maui.ApplicationModel.Permissions;


namespace Vallalor.Babel.Platforms.Services
{
    /// <summary>
    /// AndroidPremissionService is responsible for managing and requesting premission on the Android platform
    /// for tasks such as writing to external storage and accessing the location.
    /// 
    /// PREREQUISITE:
    /// - Android device must be Intune enrolled and managed
    /// - Device profile must be provisioned through Intune
    /// 
    /// USAGE:
    /// 
    /// For testing with a managed device profile or managed device onboarding:
    /// 
    /// 1. Push the test flag to the device:
    ///    adb push path_to_file \sdcard\.babel_test_device
    /// 
    /// </summary>
    public class AndroidPremissionService : IPremissionService
    {
        private Lazy<IDialogService> dialogService;
        private IBabelResourceManager manager;
        private readonly bool skipUnknownSourcesCheck;

        [Inject]
        public AndroidPremissionService(Lazy<IDialogService> dialogService, IBabelResourceManager manager)
        {
            this.dialogService = dialogService;
            this.manager = manager;
            this.skipUnknownSourcesCheck = ShouldSkipUnknownSourcesPermission();
        }

        /// <summary>
        /// Checks and requests permission to write to external storage.
        /// For SDK version below 30, uses the WriteExternalStorage permission.
        /// For SDK 30 and above, requests permission via StorageManager.
        /// </summary>
        /// <returns>True if permission is granted; otherwise, false.</returns>
        public async Task<bool> CheckAndRequestStoragePermission()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.R)
            {
                var storageStatus = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
                if (storageStatus != PermissionStatus.Granted)
                {
                    storageStatus = await Permissions.RequestAsync<Permissions.StorageWrite>();
                    if (storageStatus == PermissionStatus.Denied)
                    {
                        return false;
                    }
                }

                return storageStatus == PermissionStatus.Granted;
            }
            else
            {
                if (!global::Android.OS.Environment.IsExternalStorageManager)
                {
                    Intent intent = new Intent(global::Android.Provider.Settings.ActionManageAppAllFilesAccessPermission);
                    intent.SetData(global::Android.Net.Uri.Parse("package:" + global::Android.App.Application.Context.PackageName));
                    intent.AddFlags(ActivityFlags.NewTask);
                    global::Android.App.Application.Context.StartActivity(intent);

                    // User must manually enable the permission on Android 11+
                    // Return false to indicate permission not yet granted (user must grant in settings)

                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Checks and requests location permission.
        /// Uses Permissions.RequestAsync for location access.
        /// </summary>
        /// <returns>True if permission is granted; otherwise, false.</returns>
        public async Task<bool> CheckAndRequestLocationPermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

            if (status == PermissionStatus.Granted)
            {
                return true;
            }

            status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks and requests permission for installing apps from Unknown Sources.
        /// Uses Android.Content.PM with API-level check for O and above.
        /// </summary>
        /// <returns>True if permission is granted; otherwise, false.</returns>
        public async Task<bool> CheckAndRequestUnknownAppSourcesPermission()
        {
            // REQUEST_INSTALL_PACKAGES is only available from API 26 (Android O).
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                if (!global::Android.App.Application.Context.PackageManager.CanRequestPackageInstalls())
                {
                    Intent intent = new Intent(global::Android.Provider.Settings.ActionManageUnknownAppSources);
                    intent.SetData(global::Android.Net.Uri.Parse("package:" + global::Android.App.Application.Context.PackageName));
                    intent.AddFlags(ActivityFlags.NewTask);
                    global::Android.App.Application.Context.StartActivity(intent);

                    // User must manually enable the permission on Android 8.0+
                    // Return false to indicate permission not yet granted (user must grant in settings)
                    return await Task.FromResult(false);
                }
            }

            return true;
        }

        /// <summary>
        /// Checks and requests all required premissions in a sequential manner.
        /// Checks for Intune app first, then Storage, then Location, and finally Unknown Sources.
        /// </summary>
        /// <returns>True if all required premission has been granted; otherwise, false.</returns>
        public async Task<bool> CheckAllRequiredPermissions()
        {
            var context = global::Android.App.Application.Context;
            bool isIntuneInstalled = IsIntuneInstalled(context);
            bool isStoragePermissionGranted = await CheckAndRequestStoragePermission();

            bool isLocationPermissionGranted = await CheckAndRequestLocationPermission();

            bool isUnknownSourcesPermissionGranted = true;

            if (!isIntuneInstalled && !this.skipUnknownSourcesCheck)
            {
                isUnknownSourcesPermissionGranted = await CheckAndRequestUnknownAppSourcesPermission();
                if (!isStoragePermissionGranted || isUnknownSourcesPermissionGranted == false || !isLocationPermissionGranted)
                {
                    await Task.Delay(15000);
                    isStoragePermissionGranted = await CheckAndRequestStoragePermission();
                    isUnknownSourcesPermissionGranted = await CheckAndRequestUnknownAppSourcesPermission();
                    isLocationPermissionGranted = await CheckAndRequestLocationPermission();
                }
            }
            
            return isStoragePermissionGranted & isUnknownSourcesPermissionGranted & isLocationPermissionGranted;
        }

        /// <summary>
        /// Handles the case where premission have been permanently denied.
        /// Queues a dialog informing the user and exits the application.
        /// </summary>
        public async Task HandlePermissionDenied()
        {
            await this.dialogService
            .Value.QueueDialog(DialogType.Warning,
            manager.GetString("PREMISSION_DENIED"),
            manager.GetString("PREMISSION_DENIED_TEXT"),
            new string[] { manager.GetString("OK") },
            [
                () =>
                {
                    System.Environment.Exit(0);
                    return Task.CompletedTask;
                }
            ]);
        }

        /// <summary>
        /// Checks if Intune is installed by verifying the presence of the Company Portal package.
        /// </summary>
        /// <param name="context">The current Android context.</param>
        /// <returns>True if Intune is installed; otherwise, false.</returns>
        private bool IsIntuneInstalled(Context context)
        {
            try
            {
                // The "com.microsoft.windowsintune.companyportal" package name is used by Intune's Company Portal app.
                context.PackageManager.GetPackageInfo("com.microsoft.windowsintune.companyportal", PackageInfoFlags.MetaData);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        public async Task<bool> CheckAndRequestBluetoothConnectPermission()
        {
            // BLUETOOTH_CONNECT is mandatory on API 31+ – before that, Bluetooth really doesn’t need a runtime prompt.
            if (Build.VERSION.SdkInt < BuildVersionCodes.S)
                return true;

            // Check current status
            var status = await Permissions.CheckStatusAsync<BluetoothConnectPermission>();

            if (status != PermissionStatus.Granted)
            {
                // Ask the user
                status = await Permissions.RequestAsync<BluetoothConnectPermission>();
            }

            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// Determines whether the unknown-sources permission check/request should be skipped.
        /// Returns true when any of the following is true:
        /// - System property "debug.babel.skip_unknown_sources" is set to "true"
        /// - Device property "debug.babel.skip_unknown_sources" returns "true" on API 26+
        /// - Test flag file ".babel_test_device" exists on external storage (manual push override)
        /// </summary>
        /// <returns>True when the permission request should be skipped; otherwise, false.</returns>
        private static bool ShouldSkipUnknownSourcesPermission()
        {
            try
            {
                string propVal = JavaSystem.GetProperty("debug.babel.skip_unknown_sources");
                if (string.Equals(propVal, "true", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    var process = Java.Lang.Runtime.GetRuntime().Exec("getprop debug.babel.skip_unknown_sources");
                    using var reader = new Java.IO.BufferedReader(new Java.IO.InputStreamReader(process.InputStream));
                    var line = reader.ReadLine();
                    if (string.Equals(line?.Trim(), "true", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
 
                var flagFile = new Java.IO.File(global::Android.OS.Environment.ExternalStorageDirectory, ".babel_test_device");
                if (flagFile.Exists())
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
