/*
 * Backs up the database folder into a Backup folder that sits beside it. It first rotates the
 * existing slots and then copies the database folder's files into the new slot. A null or empty
 * folder path from pathUtil skips the backup, and an IOException is logged instead of thrown.
 */
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using System.IO.Abstractions;

namespace Vallalor.Babel.Persistence.Persistence.Backup.Database;

public class DatabaseBackupManager : ABackup
{
    private const string backupDirectory = "Backup";
    private readonly IPathUtil pathUtil;

    [Inject]
    public DatabaseBackupManager(IPathUtil pathUtil, IFileSystem fileSystem, ILoggingService loggingService) : base(fileSystem,
        loggingService)
    {
        this.pathUtil = pathUtil;
    }

    public override void Backup()
    {
        var dbDir = pathUtil.GetDbFolderPath();

        if (!string.IsNullOrEmpty(dbDir))
        {
            try
            {
                // Example: a database folder /data/app/db gives /data/app/Backup as the backup
                // folder, and the copy lands in /data/app/Backup/new.
                var parentDirDbPath = fileSystem.Path.GetDirectoryName(dbDir);

                var backupDirPath = fileSystem.Path.Combine(parentDirDbPath, backupDirectory);

                if (!fileSystem.Directory.Exists(backupDirPath))
                {
                    fileSystem.Directory.CreateDirectory(backupDirPath);
                }

                RotateBackups(backupDirPath);

                backupDirPath = fileSystem.Path.Combine(backupDirPath, ABackup.nameDirectoryNewBackup);

                BackupDirectoryCopy(dbDir, backupDirPath);
            }
            catch (IOException e)
            {
                log.Error(this, $"BackupAppDirectory for Database failed: {{0}}{e.Message}", e,
                    DatabaseBackupManager.backupDirectory);
            }
        }
    }
}
