/*
 * Gives backup classes a shared three-slot rotation under a backup folder, using the subfolders
 * new, old and oldest. RotateBackups moves old into oldest and then new into old. A subclass then
 * copies fresh files into new with BackupDirectoryCopy, so the order matters: rotating after
 * copying would push the fresh copy straight into old.
 */
using Vallalor.Babel.Interface;
using System.IO.Abstractions;

namespace Vallalor.Babel.Persistence.Persistence.Backup;

public abstract class ABackup : IBackup
{
    protected const string nameDirectoryNewBackup = "new";
    private const string nameDirectoryOldBackup = "old";
    private const string nameDirectoryOldestBackup = "oldest";

    protected readonly IFileSystem fileSystem;

    protected readonly ILoggingService log;

    protected ABackup(IFileSystem fileSystem, ILoggingService log)
    {
        this.fileSystem = fileSystem;
        this.log = log;
    }

    public abstract void Backup();

    protected void BackupDirectoryCopy(string sourceDirName, string destDirName)
    {
        if (!fileSystem.Directory.Exists(destDirName))
        {
            fileSystem.Directory.CreateDirectory(destDirName);
        }

        // Only files at the top level of the source are copied, subfolders are skipped, and an
        // existing file with the same name is overwritten.
        string[] files = fileSystem.Directory.GetFiles(sourceDirName);
        foreach (string file in files)
        {
            string temppath = fileSystem.Path.Combine(destDirName, fileSystem.Path.GetFileName(file));
            fileSystem.File.Copy(file, temppath, true);
        }
    }

    protected void RotateBackups(string backupDirPath)
    {
        var newBackupDir = fileSystem.Path.Combine(backupDirPath, nameDirectoryNewBackup);
        var oldBackupDir = fileSystem.Path.Combine(backupDirPath, nameDirectoryOldBackup);
        var oldestBackupDir = fileSystem.Path.Combine(backupDirPath, nameDirectoryOldestBackup);

        // Oldest is filled first so that the files in old are moved out before the files from new
        // replace them. Example: a file db present in all three slots ends with new's copy in old
        // and old's copy in oldest, and the previous oldest copy is deleted.
        MoveBackup(oldBackupDir, oldestBackupDir);
        MoveBackup(newBackupDir, oldBackupDir);
    }

    private void MoveBackup(string sourceDirPath, string destDirPath)
    {
        if (fileSystem.Directory.Exists(sourceDirPath))
        {
            if (!fileSystem.Directory.Exists(destDirPath))
            {
                fileSystem.Directory.CreateDirectory(destDirPath);
            }

            string[] files = fileSystem.Directory.GetFiles(sourceDirPath);
            foreach (var filePath in files)
            {
                var destFilePath = fileSystem.Path.Combine(destDirPath, fileSystem.Path.GetFileName(filePath));

                if (fileSystem.File.Exists(destFilePath))
                {
                    fileSystem.File.Delete(destFilePath);
                }

                fileSystem.File.Move(filePath, destFilePath);
            }
        }
    }
}
