using Android.OS;
using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.Config;
using Vallalor.Babel.Platforms.Android.Scanning.Zebra;
using Vallalor.Babel.Util;
using ScannerState = Vallalor.Babel.Interface.IScannerService.ScannerStates;
using Intent = Android.Content.Intent;
using BabelGlobalInterface.Resource;

namespace Vallalor.Babel.Platforms.Android.Zebra;

/// <summary>
/// Manages DataWedge integration on Android devices to enable barcode scanning functionality.
/// This class handles profile management, scanner configuration, and broadcast communication
/// with the DataWedge scanning service.
/// </summary>
/// <remarks>
/// This class is the main entry point for implementing barcode scanning functionality on Android devices that use DataWedge:
/// - Inherits core scanning functionality from <see cref="ABaseScannerManager"/>
/// - Adds DataWedge-specific profile management and configuration
/// - Provides thread-safe profile import with locking
/// - Implements automatic profile installation and updates
/// - Manages scanner state and configuration through broadcast intents
/// </remarks>
public class ZabraScannerManager : ABaseScannerManager
{
    /// <summary>
    /// The name of the current DataWedge profile used by the application.
    /// This must match the profile name in the DataWedge profile database file.
    /// </summary>
    public const string PROFILE_NAME = "Zebra_Babel_Profile_V20250210";

    /// <summary>
    /// Base prefix used for all DataWedge profile names for this application.
    /// Used when cleaning up older profiles during migration.
    /// </summary>
    private const string PROFILE_PREFIX = "Zebra_Babel_Profile_";

    /// <summary>
    /// Optional callback that will be invoked when the profile installation is complete.
    /// </summary>
    private readonly Action<bool>? onProfileInstallationComplete;

    /// <summary>
    /// Indicates whether the DataWedge profile is already installed.
    /// </summary>
    private readonly bool installed;

    /// <summary>
    /// Initializes a new instance of the <see cref="ZabraScannerManager"/> class.
    /// </summary>
    /// <param name="installed">Indicates whether the DataWedge profile is already installed.</param>
    /// <param name="onProfileInstallationComplete">Optional callback that will be invoked when the profile installation is complete.</param>
    public ZabraScannerManager(bool installed, Action<bool>? onProfileInstallationComplete = null)
    {
        // The constructor only stores its arguments. No broadcast is sent until Initialize runs.
        this.installed = installed;
        this.onProfileInstallationComplete = onProfileInstallationComplete;
    }

    /// <summary>
    /// Starts scanning for barcodes using the device's scanner hardware.
    /// </summary>
    /// <param name="isManualScanning">Specifies whether manual scanning is enabled; if true, scanning continues only 
    /// while the scanner button is held down, and if false, scanning continues until a barcode is detected. The 
    /// default is false.</param>
    /// <remarks>
    /// This override delegates to the base implementation which manages state transitions
    /// and logging for scanning activities.
    /// </remarks>
    public override void StartScanning(bool isManualScanning = false)
    {
        base.StartScanning(isManualScanning);
    }

    /// <summary>
    /// Stops any scanning activity on the DataWedge device.
    /// </summary>
    public override void StopScanning()
    {
        base.StopScanning();
    }

    /// <summary>
    /// Initializes DataWedge profile management, cleaning up and re-importing the profile if override is enabled.
    /// </summary>
    /// <param name="action">An optional callback to invoke after initialization completes.</param>
    public override void Initialize(Action? action = null)
    {
        var config = DIRegistration.Container.Resolve<IBabelConfig>();
        // When the preference is false nothing is sent to DataWedge and the installation callback
        // is never invoked.
        bool overrideProfile = config.GetPreference<bool>("prefZebraProfileOverride");
        
        if (overrideProfile)
        {
            // Clean up old profiles and import the current profile
            CleanupAndDeleteOldProfiles();
            // The cleanup also removes the current profile, so it must be imported again.
            isInstalled = false;
            // Fire-and-forget, but every exception is caught inside the import. The cleanup
            // broadcasts are always sent before the import broadcast.
            _ = ImportDataWedgeProfile();
            logging?.Debug(this, "Zebra profile override is enabled - cleaning and importing profile regardless of installation status.");
        }
        else
        {
            logging?.Debug(this, "Zebra profile override is disabled - skipping profile management.");
        }
    }

    /// <summary>
    /// Disables the default profile (Profile0) to prevent conflicts with custom profiles
    /// and requests the deletion of utility profiles and older application profiles.
    /// </summary>
    private void CleanupAndDeleteOldProfiles()
    {
        try
        {
            if (context == null)
            {
                return;
            }

            // Deactivate the default Profile0. We want only our custom profile active
            // without any other background profile interference.
            Bundle disableDefaultProfile = new Bundle();
            // DataWedge SET_CONFIG takes these values as strings, including "false".
            disableDefaultProfile.PutString("PROFILE_NAME", "Profile0");
            disableDefaultProfile.PutString("PROFILE_ENABLED", "false");
            disableDefaultProfile.PutString("CONFIG_MODE", "UPDATE");

            Intent disableIntent = new Intent();
            disableIntent.SetAction("com.symbol.datawedge.api.ACTION");
            disableIntent.PutExtra("com.symbol.datawedge.api.SET_CONFIG", disableDefaultProfile);
            disableIntent.SetPackage("com.symbol.datawedge");
            context.SendBroadcast(disableIntent);

            // Explicitly switch to Profile0 to ensure DataWedge persists the disabled state correctly.
            Intent switchToDefault = new Intent();
            switchToDefault.SetAction("com.symbol.datawedge.api.ACTION");
            switchToDefault.PutExtra("com.symbol.datawedge.api.SWITCH_TO_PROFILE", "Profile0");
            switchToDefault.SetPackage("com.symbol.datawedge");
            context.SendBroadcast(switchToDefault);

            // Gather all profile names we want to delete to free up space and eliminate utility noise.
            var profilesToDelete = new List<string> { "Launcher", "DWDemo" };

            // This builds 11 × 12 × 31 = 4092 dated names plus Launcher and DWDemo, 4094 in total.
            // Impossible dates are included harmlessly. The range also contains PROFILE_NAME
            // itself, so the current profile is requested for deletion before it is re-imported.
            for (int year = 2020; year <= 2030; year++)
            {
                for (int month = 1; month <= 12; month++)
                {
                    for (int day = 1; day <= 31; day++)
                    {
                        string profileName = $"{PROFILE_PREFIX}V{year}{month:00}{day:00}";
                        profilesToDelete.Add(profileName);
                    }
                }
            }

            Intent deleteIntent = new Intent();
            deleteIntent.SetAction("com.symbol.datawedge.api.ACTION");
            deleteIntent.PutExtra("com.symbol.datawedge.api.DELETE_PROFILE", profilesToDelete.ToArray());
            deleteIntent.SetPackage("com.symbol.datawedge");
            context.SendBroadcast(deleteIntent);
            logging?.Debug(this, $"Requested DataWedge cleanup: Profile0 disabled, switched to Profile0, and requested deletion of {profilesToDelete.Count} profiles (including all {PROFILE_PREFIX}V* versions)");
        }
        catch (Exception ex)
        {
            logging?.Error(this, "Cleaning up and deleting old DataWedge profiles failed.", ex);
        }
    }

    /// <summary>
    /// Imports the DataWedge profile from the Zebra profile update directory to the DataWedge app.
    /// Concurrent imports are serialized by a semaphore.
    /// </summary>
    public async Task ImportDataWedgeProfile()
    {
        // Skip the import if the profile is already installed.
        if (isInstalled)
        {
            // This fast path skips the semaphore and reports the existing result straight away.
            onProfileInstallationComplete?.Invoke(isInstalled);
            return;
        }

        await importLock.WaitAsync();
        try
        {
            // Check the installation status again after acquiring the lock.
            if (isInstalled)
            {
                // The finally block still reports the result and releases the semaphore.
                return;
            }

            var pathUtil = DIRegistration.Container.Resolve<IPathUtil>();
            var importBundle = new Bundle();
            var path = await pathUtil.GetUpdateZebraProfileDirectory();

            // An empty path sends nothing, leaves isInstalled false and reports false.
            if (!string.IsNullOrEmpty(path))
            {
                importBundle.PutString("FOLDER_PATH", path);

                List<string> fileNames =
                [
                    "dwprofile_Zebra_Babel_Profile_V20250210.db",
                ];

                // This file name has to match PROFILE_NAME, or DataWedge imports a different
                // profile from the one the cleanup expects.
                importBundle.PutStringArrayList("FILE_LIST", fileNames);

                var intent = new Intent("com.symbol.datawedge.api.ACTION");
                intent.PutExtra("com.symbol.datawedge.api.IMPORT_CONFIG", importBundle);
                intent.SetPackage("com.symbol.datawedge");
                context?.SendBroadcast(intent);

                // Success here means the broadcast was sent. DataWedge does not confirm the
                // import.
                isInstalled = true;
                logging?.Debug(this, "Zebra profile installed successfully.");
            }
        }
        catch (Exception ex)
        {
            logging?.Error(this, "Importing Zebra DataWedge profile failed.", ex);
            isInstalled = false;
        }
        finally
        {
            // The callback runs before Release, so a waiting import sees the updated flag.
            onProfileInstallationComplete?.Invoke(isInstalled);
            importLock.Release();
        }
    }

    /// <summary>
    /// Enables or disables the DataWedge scanner plugin.
    /// </summary>
    /// <param name="action">The scanner plugin action to perform (Enable or Disable).</param>
    /// <remarks>
    /// Called by StartScanning and StopScanning to control the scanner hardware state.
    /// </remarks>
    protected override void ControlScanner(ScannerPluginAction action)
    {
        // The lock is static and therefore shared by every manager, so enable and disable
        // broadcasts from different instances never interleave.
        lock (scannerControlLock)
        {
            string plugin = action switch
            {
                ScannerPluginAction.Enable => "ENABLE_PLUGIN",
                ScannerPluginAction.Disable => "DISABLE_PLUGIN",
                _ => throw new ArgumentOutOfRangeException(nameof(action), action, null)
            };

            // The application context is used here rather than the injected one.
            global::Android.Content.Context ctx = global::Android.App.Application.Context;

            Intent trigger = new Intent();
            trigger.SetAction("com.symbol.datawedge.api.ACTION");
            trigger.PutExtra("com.symbol.datawedge.api.SCANNER_INPUT_PLUGIN", plugin);
            trigger.SetPackage("com.symbol.datawedge");
            ctx.SendBroadcast(trigger);
        }
    }
}
