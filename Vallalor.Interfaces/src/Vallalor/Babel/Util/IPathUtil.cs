/*
 * Resolves file and folder paths for logs, the database, cylinder images, updates, downloads and
 * e-signature files.
 */
namespace Vallalor.Babel.Util
{
    public interface IPathUtil
    {
        /// <summary>
        /// Folder and file names, such as the Babel base directory and the database file Babel.db.
        /// </summary>
        const string BaseDirectory = "Babel";
        const string LoggingDirectory = "Logging";
        const string FallbackLogFileName = "fallback-babel.log";
        const string LogFileName = "babel.log";
        const string ImageCylinderFolder = "ImageCylinder";
        const string DbFileFolder = "Data";
        const string DbFileName = "Babel.db";
        const string ValidationFileFolder = "Validation";
        const string ValidationFileName = "Validation.xml";
        const string UpdateFolder = "Update";

        string GetLogFilePath();

        string GetLogFallbackFilePath();

        string GetDbFolderPath();

        string GetImageCylinderDirectory();

        string GetDbFilePath();

        string GetUpdateDirectory();

        /// <summary>
        /// The e-signature folder comes from the caller, not from a constant here.
        /// </summary>
        string GetESignFilePath(string eSignFolder);

        /// <summary>
        /// Moves the given file to the target path.
        /// </summary>
        void FileMoveTo(FileInfo fileInfo, string target);

        string GetUpdateFilePath();

        /// <summary>
        /// The not-install flag has its own path, apart from the update file path.
        /// </summary>
        string GetUpdateFileNotInstallFlagPath();

        /// <summary>
        /// Unlike the other getters, the Zebra and Honeywell profile paths are resolved
        /// asynchronously, so callers must await them.
        /// </summary>
        Task<string> GetUpdateZebraProfileDirectory();

        Task<string> GetUpdateHoneywellProfilePath();

        string GetDownloadDirectory();
    }
}
