/*
 * Backs up the cylinder image folder into Backup/CylinderImages under that folder's parent,
 * rotating first and copying second, as the database backup does. Nothing happens when the image
 * path is null or empty, or when the parent folder holds no files and no subfolders. An
 * IOException is logged instead of thrown.
 */
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Util;
using System.IO;
using System.IO.Abstractions;

namespace Vallalor.Babel.Persistence.Persistence.Backup.Images;

public class ImagesBackupManager : ABackup, IImagesBackupManager
{
    private const string backupDirectory = "Backup/CylinderImages";

    private IPathUtil pathUtil;

    [Inject]
    public ImagesBackupManager(IPathUtil pathUtil, ILoggingService loggingService, IFileSystem fileSystem) : base(fileSystem,
        loggingService)
    {
        this.pathUtil = pathUtil;
    }

    public override void Backup()
    {
        var imageDir = pathUtil.GetImageCylinderDirectory();

        if (!string.IsNullOrEmpty(imageDir))
        {
            try
            {
                var parentDirImagePath = fileSystem.Path.GetDirectoryName(imageDir);

                var backupDirPath = fileSystem.Path.Combine(parentDirImagePath,backupDirectory);

                // The emptiness test looks at the parent folder, not the image folder itself. An
                // empty image folder is therefore still processed whenever the parent holds
                // anything, including an earlier Backup folder.
                if (IsDirectoryEmpty(parentDirImagePath))
                {
                    return;
                }

                if (!fileSystem.Directory.Exists(backupDirPath))
                {
                    fileSystem.Directory.CreateDirectory(backupDirPath);
                }

                RotateBackups(backupDirPath);
                
                backupDirPath = fileSystem.Path.Combine(backupDirPath, ABackup.nameDirectoryNewBackup);

                BackupDirectoryCopy(imageDir, backupDirPath);
            }
            catch (IOException e)
            {
                log.Error(this,
                    $"BackupAppDirectory for Image backup failed: {{0}}{e.Message}", e);
            }
        }
    }

    /// <summary>
    /// Checks if given directory is empty (no files and sub directories)
    /// </summary>
    /// <param name="directory">String path of directory to check for</param>
    /// <returns>true if directory is empty, false if not</returns>
    private bool IsDirectoryEmpty(string directory)
    {
        // Both lists cover only direct children. A missing directory makes GetFiles throw
        // DirectoryNotFoundException, which is an IOException, so Backup logs it.
        return fileSystem.Directory.GetFiles(directory).Length == 0 &&
               fileSystem.Directory.GetDirectories(directory).Length == 0;
    }
}
