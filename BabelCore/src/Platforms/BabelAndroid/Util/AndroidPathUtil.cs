using Android.OS;
using Android.Util;

using Microsoft.Maui.Storage;

using Vallalor.Babel.Util;

using System.IO.Abstractions;
using System.Text;

namespace Vallalor.Babel.Platforms.BabelAndroid.Util
{
    /// <summary>
    /// AndroidPathUtil provides utility methods for handling file paths on the Android platform.
    /// Implements the IPathUtil interface.
    /// </summary>
    public class AndroidPathUtil : IPathUtil
    {
        private const string UpdateFileName = "com.vallalor.babel.apk";
        private IFileSystem fileSystem;

        /// <summary>
        /// Initializes a new instance of the AndroidPathUtil class with the specified IFileSystem.
        /// </summary>
        /// <param name="fileSystem">The file system to use for path operations.</param>
        [Inject]
        public AndroidPathUtil(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
        }

        /// <summary>
        /// Returns the path to the Data folder where the database is stored.
        /// </summary>
        /// <returns>The path to the Data folder.</returns>
        public string GetDbFolderPath()
        {
            string fullPath = GetFilePath("Data", string.Empty);

            return fullPath;
        }

        /// <summary>
        /// Returns the path to the ImageCylinder directory on the external document folder.
        /// </summary>
        /// <returns>The path to the ImageCylinder directory.</returns>
        public string GetImageCylinderDirectory()
        {
            string androidDocumentFolder = GetAndroidDocumentFolder();
            string imageCylinderFolder = System.IO.Path.Combine(androidDocumentFolder, "Babel", "ImageCylinder");

            if (!Directory.Exists(imageCylinderFolder))
            {
                Directory.CreateDirectory(imageCylinderFolder);
            }

            return imageCylinderFolder;
        }

        /// <summary>
        /// Returns the fallback log FILE path
        /// </summary>
        public string GetLogFallbackFilePath()
        {
            try
            {
                string androidDocumentFolder = GetAndroidDocumentFolder();
                string loggerFolder = System.IO.Path.Combine(androidDocumentFolder, "Babel", "Logging");
                var logFilePath = System.IO.Path.Combine(loggerFolder, "fallback-babel.log");

                if (!Directory.Exists(loggerFolder))
                {
                    Directory.CreateDirectory(loggerFolder);
                }

                return logFilePath;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the log FILE path
        /// </summary>
        public string GetLogFilePath()
        {
            try
            {
                string androidDocumentFolder = GetAndroidDocumentFolder();
                string loggerFolder = System.IO.Path.Combine(androidDocumentFolder, "Babel", "Logging");
                var logFilePath = System.IO.Path.Combine(loggerFolder, $"babel.log");

                if (!Directory.Exists(loggerFolder))
                {
                    Directory.CreateDirectory(loggerFolder);
                }

                return logFilePath;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the path to the database file in the application data directory.
        /// </summary>
        /// <returns>The full path to the database file.</returns>
        public string GetDbFilePath()
        {
            string androidDocumentFolder = GetAndroidDocumentFolder();
            string dataFolder = System.IO.Path.Combine(androidDocumentFolder, "Babel", "Data");
            string dbFile = System.IO.Path.Combine(dataFolder, "Babel.db");

            if (!Directory.Exists(dataFolder))
            {
                Directory.CreateDirectory(dataFolder);
            }

            return dbFile;
        }

        /// <summary>
        /// Returns the external document folder path for the Android application.
        /// </summary>
        /// <returns>The path to the external document folder.</returns>
        /// <exception cref="InvalidOperationException">Thrown when the external files directory cannot be accessed.</exception>
        private string GetAndroidDocumentFolder()
        {
            string? androidDocumentFolder = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, global::Android.OS.Environment.DirectoryDocuments);

            if (androidDocumentFolder == null)
            {
                throw new InvalidOperationException("Unable to get the external files directory.");
            }

            return androidDocumentFolder;
        }

        /// <summary>
        /// Returns the full file path for a given folder and file name,
        /// ensuring the directories exist.
        /// </summary>
        /// <param name="folder">The folder name within the document folder. Can be null to use the base directory.</param>
        /// <param name="file">The file name.</param>
        /// <returns>The full path to the file.</returns>
        private string GetFilePath(string folder, string file)
        {
            var localFolder = GetAndroidDocumentFolder();

            localFolder = fileSystem.Path.Combine(localFolder, "Babel");

            string directoryPath = string.IsNullOrEmpty(folder)
                ? localFolder
                : fileSystem.Path.Combine(localFolder, folder);

            // Ensure the directory exists.
            if (!fileSystem.Directory.Exists(directoryPath))
            {
                fileSystem.Directory.CreateDirectory(directoryPath);
            }

            // Combine the directory and file name to form the complete path.
            string fullPath = fileSystem.Path.Combine(directoryPath, file);
            return fullPath;
        }

        /// <summary>
        /// Returns the directory used for update operations, ensuring it exists.
        /// </summary>
        /// <returns>The path to the update directory.</returns>
        public string GetUpdateDirectory()
        {
            string androidDocumentFolder = GetAndroidDocumentFolder();
            string dataFolder = System.IO.Path.Combine(androidDocumentFolder, "Babel", "Update");

            if (!Directory.Exists(dataFolder))
            {
                Directory.CreateDirectory(dataFolder);
            }

            return dataFolder;
        }

        /// <summary>
        /// Returns the full path for an e‑sign resource file using the given folder.
        /// </summary>
        /// <param name="eSignFolder">The e‑sign folder name.</param>
        /// <returns>The full path to the e‑sign folder.</returns>
        public string GetESignFilePath(string eSignFolder)
        {
            return GetFilePath(eSignFolder, string.Empty);
        }

        /// <summary>
        /// Moves the specified source file to the destination.
        /// If the move fails and a file already exists at the destination, the source file is deleted; otherwise the original exception is thrown.
        /// </summary>
        /// <param name="fileInfo">The source file.</param>
        /// <param name="destination">The destination path.</param>
        public void FileMoveTo(FileInfo fileInfo, string destination)
        {
            try
            {
                if (fileInfo.Exists)
                {
                    fileInfo.MoveTo(destination);
                }
            }
            catch (Exception ex)
            {
                FileInfo destinationFileInfo = new FileInfo(destination);
                if (destinationFileInfo.Exists)
                {
                    fileInfo.Delete();
                }
                else
                    throw ex;
            }
        }

        /// <summary>
        /// Returns the update file path by combining the update directory and the file name.
        /// </summary>
        /// <returns>The full path to the update file.</returns>
        public string GetUpdateFilePath()
        {
            return GetFilePath(GetUpdateDirectory(), UpdateFileName);
        }

        /// <summary>
        /// Returns the path to the file that indicates the update file should not be installed.
        /// </summary>
        /// <returns>The path to the update file not-install flag.</returns>
        public string GetUpdateFileNotInstallFlagPath()
        {
            return GetFilePath(GetUpdateDirectory(), "_.txt");
        }

        /// <summary>
        /// Get the zebra profile directory 
        /// 
        /// Documentation:
        /// 1.	Transfer the Datawedge profile (dwprofile_Zebra_Babel_VX.db) from the downloads folder to /storage/emulated/0/Download.
        /// 2.	Execute the MDM command: adb shell am broadcast -a com.symbol.datawedge.api.ACTION --es EXTRA_PROFILE_IMPORT  \"/storage/emulated/0/Download/dwprofile_Zebra_Babel_VX.db\".
        /// 3.	Check the PCG folder to confirm the file has been successfully copied to this folder.
        /// 
        /// </summary>
        /// <returns>The zebra profile directory.</returns>
        public async Task<string> GetUpdateZebraProfileDirectory()
        {
            try
            {
                var packageFileToOpen = $"dwprofile_Zebra_Babel_Profile_V20250210.db";
                using var inStream = await Microsoft.Maui.Storage.FileSystem.OpenAppPackageFileAsync($"raw/{packageFileToOpen}");

                var updateDir = GetUpdateDirectory();
                Directory.CreateDirectory(updateDir);

                var targetPath = System.IO.Path.Combine(updateDir, packageFileToOpen);
                await using var outStream = File.Create(targetPath);
                await inStream.CopyToAsync(outStream);

                return updateDir;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the download folder path for the Android application.
        /// </summary>
        /// <returns>The path to the Download folder on the external storage.</returns>
        public string GetDownloadDirectory()
        {
            string basePath = global::Android.OS.Environment.ExternalStorageDirectory?.AbsolutePath ?? "/storage/emulated/0";
            return System.IO.Path.Combine(basePath, global::Android.OS.Environment.DirectoryDownloads);
        }

        /// <summary>
        /// Returns the path to the Honeywell update profile file.
        /// </summary>
        /// <returns>The path to the Honeywell update profile XML file.</returns>
        public async Task<string> GetUpdateHoneywellProfilePath()
        {
            try
            {
                var packageFileToOpen = $"Honeywell_Babel_Profile_V20250722.xml";
                using var inStream = await Microsoft.Maui.Storage.FileSystem.OpenAppPackageFileAsync($"raw/{packageFileToOpen}");

                var updateDir = GetUpdateDirectory();
                Directory.CreateDirectory(updateDir);

                var targetPath = System.IO.Path.Combine(updateDir, "DataCollectionService.xml");
                await using (var outStream = File.Create(targetPath))
                {
                    await inStream.CopyToAsync(outStream);
                }

                string xmlText = await File.ReadAllTextAsync(targetPath, Encoding.UTF8);
                await File.WriteAllTextAsync(targetPath, xmlText, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));

                return targetPath;
            }
            catch
            {
                return null;
            }
        }
    }
}
