/*
 * Manages per-delivery signature image files under a base folder that subclasses supply through
 * GetESignPath. GetFileName builds every path inside the Actual subfolder and creates that folder
 * when needed; existence checks, deletion and reading all go through it. BackupImages rotates
 * files from Actual to New to Old to Oldest and discards the oldest generation.
 */
using PellaLix.Session.Service;
using PellaLix.Session.Util;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using System;
using System.Globalization;
using System.IO;

namespace Vallalor.Babel.Printing.ESign;

public abstract class AESignFactory : IESignFactory
{
    protected readonly ILoggingService log;
    protected readonly IBabelResourceManager manager;

    /// <summary>
    /// Subfolders under the base path: Actual holds the current files, and the others hold three
    /// backup generations.
    /// </summary>
    protected static string eSignFolder = "eSign";
    protected const string eSignActualFolder = "Actual";
    protected static string eSignNewFolder = "New";
    protected static string eSignOldFolder = "Old";
    protected static string eSignOldestFolder = "Oldest";

    private readonly IHardwareType hardwareType;
    private readonly IBabelConfig babelConfig;
    protected PellaLix.Session.ISession session;

    public abstract IESign GetESign(IBabelSessionService sessionService, string name, Vallalor.Babel.BO.Delivery delivery, CultureInfo cultureInfo);

    public abstract string GetESignPath();

    public abstract IESignature GetESignature(string deliveryNumber);

    protected const string @extension = ".JPG";
    protected const int destSignatureWidth = 266;
    protected const int destSignatureHeight = 127;

    /// <summary>
    /// The signature variant of a file name gets this prefix, so each delivery can have two files,
    /// one with the prefix and one without.
    /// </summary>
    private const string signatureFileNamePrefix = "Sign_";


    protected AESignFactory(ISessionManager sessionManager, IBabelConfig babelConfig, ILoggingService log, IBabelResourceManager manager, IHardwareType hardwareType)
    {
        this.babelConfig = babelConfig;
        // The session is fetched once here; its User and online state are read from this instance
        // later.
        this.session = sessionManager.GetSession();
        this.log = log;
        this.manager = manager;
        this.hardwareType = hardwareType;
    }

    public virtual bool ESignatureExists(string deliveryNumber)
    {
        // Checks only the Sign_ file. GetFileName may create the Actual folder as a side effect.
        return new FileInfo(GetFileName(deliveryNumber, true)).Exists;
    }

    public bool DeleteSignature(string deliveryNumber)
    {
        try
        {
            var filePath = GetFileName(deliveryNumber, false);
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return false;
            }

            var signatureFile = new FileInfo(filePath);
            // Returns true once the unprefixed file is deleted, whether or not a Sign_ file
            // existed. If the unprefixed file is missing, the Sign_ file stays and the result is
            // false.
            if (signatureFile.Exists)
            {
                signatureFile.Delete();
                var miniSignatureFile = new FileInfo(GetFileName(deliveryNumber, true));
                if (miniSignatureFile.Exists)
                {
                    miniSignatureFile.Delete();
                    return true;
                }
                else
                {
                    return true;
                }
            }

        }
        catch (Exception e)
        {
            // Any IO failure is logged at debug level and reported as false.
            this.log.Debug(this, "AESign: DeleteSignature failed: ", e);
        }

        return false;
    }

    public virtual string GetFileName(string deliveryNumber, bool isSignature)
    {
        // Base path "/data/eSign/", delivery "8000123" and isSignature true give
        // "/data/eSign/Actual/Sign_8000123.JPG".
        var filename = isSignature ? signatureFileNamePrefix : "";
        var path = GetESignPath();
        if (path == null) return string.Empty;

        // The folder name is appended directly, so GetESignPath must return a path that ends in a
        // separator.
        var signaturesPath = path + eSignActualFolder + Path.DirectorySeparatorChar;

        DirectoryInfo directory = new DirectoryInfo(signaturesPath);
        if (!directory.Exists)
        {
            directory.Create();
        }

        return signaturesPath + filename + deliveryNumber + extension;
    }

    protected virtual void MoveFile(FileInfo fileInfo, string target)
    {
        // A missing source is skipped. FileInfo.MoveTo throws if the target already exists.
        if (fileInfo.Exists)
        {
            fileInfo.MoveTo(target);
        }
    }

    public virtual byte[] GetImageAsByteArray(string deliveryNumber, bool isReplenishmentDelivery)
    {
        // Returns null for an empty number, for ".", and on non-Android hardware.
        if (string.IsNullOrEmpty(deliveryNumber) || deliveryNumber.Equals(".") || !hardwareType.IsAndroid)
        {
            return null;
        }
        var fileName = GetFileName(deliveryNumber, false);
        if (!File.Exists(fileName))
        {
            this.log.Debug(this, "AESign: image not found -> " + fileName);
            return null;
        }

        try
        {
            using var fileStream = File.OpenRead(fileName);
            var bytes = new byte[fileStream.Length];
            fileStream.Read(bytes, 0, bytes.Length);
            return bytes;
        }
        catch (Exception e)
        {
            // Read failures are logged only when the user must sign and e-sign is enabled in
            // config; null is returned either way.
            if (this.session.User.IsESignMandatory(this.session.BabelIsOnline, isReplenishmentDelivery) && this.babelConfig.IsESignAvailable)
            {
                this.log.Debug(this, "AESign: GetImageAsByteArray failed: ", e);
            }
            return null;
        }
    }

    public string ActualFolder => eSignActualFolder;

    public void BackupImages()
    {
        var path = GetESignPath();
        var oldestFolderPath = path + eSignOldestFolder + Path.DirectorySeparatorChar;
        var oldFolderPath = path + eSignOldFolder + Path.DirectorySeparatorChar;
        var newFolderPath = path + eSignNewFolder + Path.DirectorySeparatorChar;
        var signFolderPath = path + eSignActualFolder + Path.DirectorySeparatorChar;
        try
        {
            var folderToCheck = new DirectoryInfo(signFolderPath);
            // Nothing rotates unless Actual exists and holds at least one file.
            if (!(folderToCheck.Exists && folderToCheck.GetFiles().Length > 0))
            {
                return;
            }

            this.log.Debug(this, "AESign: image backup");
            var oldestFolderInfo = new DirectoryInfo(oldestFolderPath);
            if (!oldestFolderInfo.Exists)
            {
                oldestFolderInfo.Create();
            }

            var oldFolderInfo = new DirectoryInfo(oldFolderPath);
            if (!oldFolderInfo.Exists)
            {
                oldFolderInfo.Create();
            }

            var newFolderInfo = new DirectoryInfo(newFolderPath);
            if (!newFolderInfo.Exists)
            {
                newFolderInfo.Create();
            }

            // Order matters here. Oldest is emptied first, then each generation moves one step
            // older, so every move lands in a folder that is already clear and MoveTo never meets
            // an existing name.
            var oldestFolder = oldestFolderInfo.GetFiles();
            foreach (var info in oldestFolder)
            {
                info.Delete();
            }

            var oldFolder = oldFolderInfo.GetFiles();
            foreach (var file in oldFolder)
            {
                var targetOldest = oldestFolderPath + file.Name;
                MoveFile(file, targetOldest);
            }

            var newFolder = newFolderInfo.GetFiles();
            foreach (var file in newFolder)
            {
                var targetOld = oldFolderPath + file.Name;
                MoveFile(file, targetOld);
            }

            var actualFolder = folderToCheck.GetFiles();
            foreach (var file in actualFolder)
            {
                var targetNew = newFolderPath + file.Name;
                MoveFile(file, targetNew);
            }
        }
        catch (Exception e)
        {
            // A failure midway leaves the rotation partly done and is only logged.
            this.log.Debug(this, "AESign: image backup failed: ", e);
        }
    }

    public virtual string GetBatchTerm(Vallalor.Babel.BO.Product product, string alternativeResource, CultureInfo cultureInfo)
    {
        string batchTerm = string.Empty;
        // The product group's term in the culture's two-letter language is preferred, for example
        // "de" for de-DE.
        Vallalor.Babel.BO.ProductGroup productGroup = Vallalor.Babel.BO.ProductGroupUtil.Instance.GetProductGroup(product);
        if (productGroup != null)
        {
            batchTerm = productGroup.GetBatchTerm(cultureInfo.TwoLetterISOLanguageName); ;
        }

        // An empty term falls back to the resource text, and a missing resource gives an empty
        // string.
        if (batchTerm.Equals(string.Empty))
        {
            batchTerm = manager.GetString(alternativeResource, cultureInfo) ?? string.Empty;
        }

        return batchTerm;
    }

    public virtual void SetNewDeliveryNumber(string deliveryNumber)
    {
    }
}
