/*
 * Builds the app's file locations under the user's Documents folder in a Babel subfolder, and
 * creates each folder on request so callers can write to it at once. The data, image and update
 * folders are checked for existence through the injected file system, but they are created with
 * System.IO directly. The log folders are both checked and created with System.IO. The update
 * paths go through GetUpdateDirectory, so asking for an update file path also creates the Update
 * folder.
 */
using Vallalor.Babel.Util;
using System.IO.Abstractions;

namespace Vallalor.Babel.Platforms.Windows.Util;

public class WindowsPathUtil : IPathUtil
{
    private IFileSystem fileSystem;
    private const string UpdateFileName = "BabelInstall.msix";

    [Inject]
    public WindowsPathUtil(IFileSystem fileSystem)
    {
        this.fileSystem = fileSystem;
    }

    /// <summary>
    /// The body is empty, so the file stays where it is.
    /// </summary>
    public void FileMoveTo(FileInfo fileInfo, string target)
    {
    }

    public string GetESignFilePath(string eSignFolder)
    {
        // Unlike the other folders, this one is not created here. For eSignFolder "Sign" the
        // result is Documents\Babel\Sign.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Babel", eSignFolder);
    }

    public string GetDbFilePath()
    {
        // GetDbFolderPath returns a rooted path, so Path.Combine drops the Documents part that
        // comes before it. The result is Documents\Babel\Data\Babel.db, and the Data folder is
        // created as a side effect.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), GetDbFolderPath(), "Babel.db");
    }

    public string GetDbFolderPath()
    {
        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Babel", "Data");
        if (!fileSystem.Directory.Exists(path))
        {
            // The existence check goes through fileSystem, but the folder is created on the real
            // disk through System.IO.
            Directory.CreateDirectory(path);
        }

        return path;
    }

    public string GetImageCylinderDirectory()
    {
        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Babel", "ImageCylinder");
        if (!fileSystem.Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }

    public string GetLogFallbackFilePath()
    {
        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Babel", "Logging");
        // The fallback log and the main log share the same Logging folder and differ only in file
        // name.
        var path = Path.Combine(folder, "fallback-babel.log");
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }

        return path;
    }

    public string GetLogFilePath()
    {
        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Babel", "Logging");
        var path = Path.Combine(folder, "babel.log");
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }

        return path;
    }

    public string GetUpdateDirectory()
    {
        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Babel", "Update");
        if (!fileSystem.Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }

    public string GetUpdateFilePath()
    {
        // For example, this gives Documents\Babel\Update\BabelInstall.msix.
        return Path.Combine(GetUpdateDirectory(), UpdateFileName);
    }
    public string GetUpdateFileNotInstallFlagPath()
    {
        // The flag file sits beside the installer package in the same Update folder.
        return Path.Combine(GetUpdateDirectory(), "_.txt");
    }

    public Task<string> GetUpdateZebraProfileDirectory()
    { return null; }
    public string GetDownloadDirectory() { return null; }
    public Task<string> GetUpdateHoneywellProfilePath() { return null; }
}
