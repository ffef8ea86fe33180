/*
 * Supplies the Windows side of the updater. After the user confirms a dialog, it opens a
 * downloaded MSIX package through the shell and exits the app. It also provides the base class's
 * file-system hooks: clearing restrictive attributes across a tree, spotting OneDrive paths by
 * name, and renaming a folder aside with deletion requested at reboot. Failures are logged or
 * swallowed, not thrown.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using PellaLix.Update;
using BabelGlobalInterface;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Platforms.Windows.Update;
public class WindowsUpdater : AUpdater

{
  [InjectAttribute]
  public WindowsUpdater(IBabelConfig config, ILoggingService log, BO.Persistence.IPersistenceConnection connection,
                        IBabelResourceManager manager, IDialogService dialog, IPathUtil pathUtil, INavigator navigator,
                        IWebRequestFactory requestFactory) :
    base(config, log, connection, manager, dialog, pathUtil, navigator, requestFactory) {
  }

 
  /// <summary>
  /// Callers cannot await this method, so every failure is caught and logged here. shouldExit is
  /// set only after the user confirms, so the app exits after any launch attempt, even a failed
  /// one, but not on decline or a missing file.
  /// </summary>
  protected override async void InstallUpdate(FileInfo updateFile) {
    bool shouldExit = false;
    try {
      if (updateFile == null || !updateFile.Exists) {
        log.Debug(this, $"The specified MSIX file was not found: {updateFile?.FullName ?? "null"}");
        return;
      }

      string installationMessage = manager.GetString("APP_INSTALLATION");
      // The two dialog callbacks complete tcs with true or false. TrySetResult keeps the first
      // answer if both fire.
      TaskCompletionSource<bool> tcs = new();

      // Show dialog with callbacks to set the result
      await dialog.QueueDialog(IDialogService.DialogType.Information,
                               null,
                               installationMessage,
                               null,
                               [async () => { tcs.TrySetResult(true); await Task.CompletedTask; },
                                 async () => { tcs.TrySetResult(false); await Task.CompletedTask; }],
                               false,
                               "icon_pc_update.png");

      bool userConfirmed = await tcs.Task; // wait until callback fires

      if (!userConfirmed) {
        return;
      }

      log.Debug(this, $"Starting the installation of the MSIX file: {updateFile.FullName}");
      shouldExit = true;

      // Start the MSIX installation
      using (System.Diagnostics.Process process = new()) {
        // UseShellExecute makes Windows open the package with its registered handler instead of
        // running it as a program.
        process.StartInfo = new() { FileName = updateFile.FullName, UseShellExecute = true };
        process.Start();

        // Give Windows time to initiate the install handoff
        await Task.Delay(1500);
      }

      log.Debug(this, "The MSIX file has been successfully launched.");
    }
    catch (Exception ex) {
      log.Error(this, "An error occurred while launching the MSIX file.", ex);
    }
    finally {
      if (shouldExit)
        base.ExitApplication();
    }
  }

  protected override void PlatformClearAttributesRecursive(string root) {
    if (string.IsNullOrWhiteSpace(root)) return;
    if (!Directory.Exists(root)) return;

    // An explicit stack walks the tree without recursion. A failure on one entry is ignored so the
    // walk goes on.
    Stack<string> stack = new();
    stack.Push(root);

    while (stack.Count > 0) {
      var current = stack.Pop();

      // Files and dirs must be writable
      try {
        FileAttributes attrs = File.GetAttributes(current);
        FileAttributes clean = attrs;
        clean |= FileAttributes.Directory; // never clear directory bit
        clean &= ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
        if (clean != attrs)
          File.SetAttributes(current, clean);
      }
      catch { /* ignore */
      }

      // Descend only into non-reparse directories
      bool isReparse = false;
      try {
        isReparse = (File.GetAttributes(current) & FileAttributes.ReparsePoint) != 0;
      }
      catch {
        /* ignore */
      }

      // Reparse points such as junctions and symbolic links are not entered, which stops the walk
      // from leaving root or looping.
      if (isReparse) continue;

      try {
        // Files
        foreach (var f in Directory.EnumerateFiles(current)) {
          try {
            File.SetAttributes(f, FileAttributes.Normal);
          }
          catch {
            /* ignore */
          }
        }
      }
      catch {
        /* ignore */
      }

      try {
        // Subdirs
        foreach (var d in Directory.EnumerateDirectories(current))
          stack.Push(d);
      }
      catch {
        /* ignore */
      }
    }
  }

  /// <summary>
  /// This is a plain case-insensitive substring test, so a folder named MyOneDriveBackup also
  /// counts.
  /// </summary>
  protected override bool PlatformIsUnderOneDrive(string path) { return path.IndexOf("OneDrive", StringComparison.OrdinalIgnoreCase) >= 0; }

  [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
  static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, int dwFlags);

  const int MOVEFILE_DELAY_UNTIL_REBOOT = 0x00000004;

  protected override void PlatformTryMoveToPendingDelete(string path) {
    try {
      // For example, C:\App\Data\ becomes C:\App\Data.pending_delete_ followed by the UTC time as
      // yyyyMMddHHmmss. Renaming frees the original name for reuse.
      string target = path.TrimEnd(Path.DirectorySeparatorChar) + $".pending_delete_{DateTime.UtcNow:yyyyMMddHHmmss}";
      Directory.Move(path, target);
      // Best-effort: ask Windows to delete after reboot if still locked.
      try {
        // A null new name with MOVEFILE_DELAY_UNTIL_REBOOT asks Windows to delete target at the
        // next restart. The returned result is not checked.
        MoveFileEx(target, null, MOVEFILE_DELAY_UNTIL_REBOOT);
      }
      catch {
        /* ignore */
      }
    }
    catch (Exception) {
    }
  }

}
