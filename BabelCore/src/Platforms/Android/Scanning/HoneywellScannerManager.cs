/*
 * Drives a Honeywell scanner through Android broadcasts and, while the profile is not marked
 * installed, installs a data collection profile file for the device's configuration service.
 * Initialize may start ImportDataProfileAsync in the background. It then sends a claim broadcast
 * that turns the trigger on, and then runs the caller's action. The import copies the profile to
 * external storage and asks the configuration service to import it with an ordered broadcast.
 * ImportResultReceiver then reports the outcome through onProfileInstallationComplete and queues a
 * reboot dialog. Concurrent imports share the isInstalled flag and importLock, so only one copy
 * and broadcast runs at a time.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.Platforms.Android.Permission;
using Vallalor.Babel.Platforms.Android.Scanning.Zebra;
using Vallalor.Babel.Platforms.Android.Zebra;
using Vallalor.Babel.Util;
using AEnvironment = Android.OS.Environment;

namespace Vallalor.Babel.Platforms.Android.Scanning;

public sealed class HoneywellScannerManager : ABaseScannerManager
{
    /// <summary>
    /// Package and class of the service component that the import intent is addressed to
    /// explicitly, so only that service receives the request.
    /// </summary>
    private const string EzServicePackage = "com.honeywell.tools.ezconfigservice";
    private const string EzServiceClass = "com.honeywell.tools.ezconfigservice.EzConfigService";

    /// <summary>
    /// Serializes ControlScanner, so enable and disable claim broadcasts go out one at a time.
    /// </summary>
    private readonly object controlScannerLock = new();
    private readonly IDialogService dialog;
    /// <summary>
    /// Called with true when the profile is found in place or imported. Called with false when the
    /// source is missing, an exception is thrown, or the import result is not OK. It is handed to
    /// ImportResultReceiver, which reports the result of a sent import.
    /// </summary>
    private readonly Action<bool>? onProfileInstallationComplete;
    /// <summary>
    /// Set only by the constructor; when true, Initialize never starts an import. It is separate
    /// from the isInstalled flag that the import itself updates.
    /// </summary>
    private readonly bool installed;

    #region Init

    /// <summary>
    /// Creates a new Honeywell scanner manager.
    /// </summary>
    /// <param name="installed">Indicates whether the Honeywell profile is already installed.</param>
    /// <param name="onProfileInstallationComplete">Optional callback invoked after the profile installation attempt, with success flag.</param>
    public HoneywellScannerManager(bool installed = false, Action<bool>? onProfileInstallationComplete = null)
    {
        // Resolved here because ImportResultReceiver later needs it to queue the reboot dialog;
        // this throws if the container is null.
        dialog = DIRegistration.Container!.Resolve<IDialogService>();
        this.installed = installed;
        this.onProfileInstallationComplete = onProfileInstallationComplete;
    }

    /// <summary>
    /// Both overrides pass straight through to the base manager.
    /// </summary>
    public override void StartScanning(bool isManualScanning = false)
    {
        base.StartScanning(isManualScanning);
    }

    public override void StopScanning()
    {
        base.StopScanning();
    }

    public override void Initialize(System.Action? action = null)
    {
        // The import starts only when the profile is not marked installed, the device runs API
        // level 30 (R) or later, and the app holds all-files access, which is needed to write
        // under the external storage root.
        if (!installed && Build.VERSION.SdkInt >= BuildVersionCodes.R
                       && AEnvironment.IsExternalStorageManager)
        {
            // Fire-and-forget; import happens in background
            _ = ImportDataProfileAsync();
        }

        // The trigger is enabled right after the import task starts, without waiting for the
        // import to finish.
        ControlScanner(ScannerPluginAction.Enable);

        action?.Invoke();
    }

    #endregion

    #region Honeywell Import

    /// <summary>
    /// Ensures that the Honeywell EZConfig profile (DataCollectionService.xml) is installed.
    /// </summary>
    private async Task ImportDataProfileAsync()
    {
        // This check runs before taking the lock, so the common already-installed case returns at
        // once without waiting.
        if(isInstalled)
        {
            logging?.Debug(this, "Honeywell profile already installed. Skipping import.", null, nameof(ImportDataProfileAsync));
            onProfileInstallationComplete?.Invoke(true);
            return;
        }
        
        // Because of ConfigureAwait(false), the copy and broadcast that follow may run on a
        // thread-pool thread.
        await importLock.WaitAsync().ConfigureAwait(false);

        try
        {
            // This second check covers a concurrent import that set isInstalled while this call
            // waited for the lock.
            if(isInstalled)
            {
                logging?.Debug(this, "Honeywell profile already installed after waiting for lock. Skipping import.", null, nameof(ImportDataProfileAsync));
                onProfileInstallationComplete?.Invoke(true);
                return;
            }
            
            IPathUtil pathUtil = DIRegistration.Container!.Resolve<IPathUtil>();
            var sourcePath = await pathUtil.GetUpdateHoneywellProfilePath().ConfigureAwait(false);

            // A null, empty or nonexistent source path reports false and leaves the destination
            // untouched.
            if (string.IsNullOrEmpty(sourcePath) || !File.Exists(sourcePath))
            {
                logging?.Debug(this, "Honeywell profile not found or path is empty. Path: " + sourcePath, null, nameof(ImportDataProfileAsync));
                onProfileInstallationComplete?.Invoke(false);
                return;
            }

            // Builds the path <external storage root>/Honeywell/persist/DataCollectionService.xml.
            // The same path is handed to the service in the intent's path extra.
            var destPath = Path.Combine(
                AEnvironment.ExternalStorageDirectory!.AbsolutePath,
                "Honeywell", "persist", "DataCollectionService.xml");

            // If identical already installed → treat as success, no dialog
            if (!NeedsCopy(sourcePath, destPath))
            {
                logging?.Debug(this, "Honeywell profile already up-to-date. No copy required.", null, nameof(ImportDataProfileAsync));
                isInstalled = true;
                onProfileInstallationComplete?.Invoke(true);
                return;
            }

            // Ensure directories exist
            Directory.CreateDirectory(Path.GetDirectoryName(destPath)!);
            // overwrite: true replaces an existing profile that NeedsCopy found to differ in size.
            File.Copy(sourcePath, destPath, overwrite: true);
            logging?.Debug(this, "Honeywell profile copied to " + destPath, null, nameof(ImportDataProfileAsync));

            var intent = new Intent("com.honeywell.ezconfig.intent.action.IMPORT_XML")
                .SetComponent(new ComponentName(EzServicePackage, EzServiceClass))
                .AddFlags(ActivityFlags.NewTask);
            intent.PutExtra("path", destPath);
            intent.PutExtra("overwrite", true); // visible hint we want overwriting

            // ordered broadcast reduces background limitations on modern Android
            Application.Context.SendOrderedBroadcast(
                intent,
                receiverPermission: null,
                resultReceiver: new ImportResultReceiver(logging!, dialog, onProfileInstallationComplete),
                scheduler: null,
                initialCode: (Result)(-1), // RESULT_OK
                initialData: null,
                initialExtras: null);

            // Set as soon as the broadcast is sent, before the receiver reports a result, so later
            // calls in this process skip the import.
            isInstalled = true;
        }
        catch (Exception ex)
        {
            // Any exception from the path lookup, directory creation, copy or broadcast is logged,
            // clears isInstalled and reports false. Nothing is rethrown, and Initialize discards
            // the task anyway.
            logging?.Error(this, "Importing Honeywell profile failed", ex, nameof(ImportDataProfileAsync));
            isInstalled = false;
            onProfileInstallationComplete?.Invoke(false);
        }
        finally
        {
            // Released in finally, so an early return or an exception never leaves later imports
            // waiting on the lock.
            importLock.Release();
        }
    }

    /// <summary>
    /// Returns true when the destination is missing or its length differs from the source. For
    /// example, 2048 against 2050 bytes gives true, while two 2048-byte files with different
    /// content give false.
    /// </summary>
    private static bool NeedsCopy(string src, string dst)
    {
        if (File.Exists(dst) == false)
            return true;

        // Cheap size check is good enough for a rewritten XML template.
        var a = new FileInfo(src);
        var b = new FileInfo(dst);
        return a.Length != b.Length;
    }

    /// <summary>
    /// Enable and any other action send the same claim broadcast for the imager under the app's
    /// profile; only TRIG_ENABLE differs, true for Enable and false otherwise. Failures are logged,
    /// not thrown.
    /// </summary>
    protected override void ControlScanner(ScannerPluginAction action)
    {
        lock(controlScannerLock)
        {
            try
            {
                bool enable = action == ScannerPluginAction.Enable;

                Intent claimIntent = new Intent("com.honeywell.aidc.action.ACTION_CLAIM_SCANNER");
                claimIntent.PutExtra("com.honeywell.aidc.extra.EXTRA_SCANNER", "dcs.scanner.imager");
                claimIntent.PutExtra("com.honeywell.aidc.extra.EXTRA_PROFILE", "com.vallalor.babel");

                Bundle properties = new Bundle();
                properties.PutBoolean("TRIG_ENABLE", enable);
                claimIntent.PutExtra("com.honeywell.aidc.extra.EXTRA_PROPERTIES", properties);

                Application.Context.SendBroadcast(claimIntent);
                logging?.Debug(this, "Honeywell scanner " + (enable ? "enabled" : "disabled") + " via AIDC broadcast.", null, nameof(ControlScanner));
            }
            catch(Exception ex)
            {
                logging?.Error(this, "Failed to control Honeywell scanner.", ex, nameof(ControlScanner));
            }
        }
    }
    #endregion
}

/// <summary>
/// Receiver for the result of the EZConfig IMPORT_XML operation.
/// </summary>
internal sealed class ImportResultReceiver : BroadcastReceiver
{
    private readonly ILoggingService? log;
    private readonly IDialogService dialog;
    private readonly Action<bool>? onComplete;

    /// <summary>
    /// Holds the dependencies passed by ImportDataProfileAsync, so the result can still be reported
    /// after that method has returned.
    /// </summary>
    public ImportResultReceiver(ILoggingService log, IDialogService dialog, Action<bool>? onComplete)
    {
        this.log = log;
        this.dialog = dialog;
        this.onComplete = onComplete;
    }

    public override void OnReceive(Context? context, Intent? intent)
    {
        // GoAsync keeps the broadcast result pending after OnReceive returns, so HandleAsync can
        // await and must call Finish. When it returns null, false is reported at once.
        var pending = GoAsync();
        if (pending == null)
        {
            log?.Debug(this, "PendingResult was null in ImportResultReceiver.OnReceive.");
            onComplete?.Invoke(false);
            return;
        }

        _ = HandleAsync(pending);
    }

    private async Task HandleAsync(PendingResult pending)
    {
        var success = false;
        try
        {
            // Starts as the -1 passed as initialCode in the ordered broadcast; only -1 (RESULT_OK)
            // counts as success.
            var rc = pending.ResultCode;
            if (rc == (Result)(-1)) // RESULT_OK
            {
                log?.Debug(this, "EZConfig IMPORT_XML succeeded.");
                success = true;

                // Waits 25 seconds with the pending result still open before queuing the reboot
                // dialog. onComplete runs only after this wait and the dialog call.
                await Task.Delay(TimeSpan.FromSeconds(25)).ConfigureAwait(false);
                dialog.QueueDialog(
                    IDialogService.DialogType.Important,
                    null,
                    "The Honeywell PDA profile has been installed. To use it, the PDA must be rebooted.",
                    null
                );
            }
            else
            {
                log?.Debug(this, $"EZConfig IMPORT_XML failed, rc = {(int)rc}");
            }
        }
        catch (Exception ex)
        {
            log?.Error(this, "Error while handling EZConfig IMPORT_XML result.", ex);
        }
        finally
        {
            // Runs on every path, so onComplete gets the outcome once and Finish always releases
            // the pending broadcast.
            onComplete?.Invoke(success);
            pending.Finish();
        }
    }
}
