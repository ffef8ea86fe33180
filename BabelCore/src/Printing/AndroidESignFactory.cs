/*
 * Provides e-signature objects, the signature folder path and printable signature images for
 * deliveries. Shared services go to the base factory, while the path utility and the signature
 * core are resolved lazily on first use. A stored signature file is read back as CPCL data
 * together with its size.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Util;
using PellaLix.Session.Service;
using PellaLix.Session.Util;
using System.Globalization;

namespace Vallalor.Babel.Printing;

public class AndroidESignFactory : AESignFactory
{
    private readonly Lazy<IPathUtil> pathUtil;

    private readonly Lazy<IESignCore> eSignCore;

    [Inject]
    public AndroidESignFactory(ISessionManager sessionManager, IBabelConfig babelConfig,
        ILoggingService log, IBabelResourceManager manager, IHardwareType hardwareType,
        Lazy<IPathUtil> pathUtil, Lazy<IESignCore> eSignCore)
        : base(sessionManager, babelConfig, log, manager, hardwareType)
    {
        this.pathUtil = pathUtil;
        this.eSignCore = eSignCore;
    }

    public override IESign GetESign(IBabelSessionService sessionService, string name, Delivery delivery, CultureInfo cultureInfo)
    {
        // Lazy returns one shared core, so each call reconfigures and returns that same object,
        // and earlier callers see the new delivery.
        IESignCore eSignCore = this.eSignCore.Value;
        eSignCore.SetESign(delivery, name, cultureInfo, this);
        return eSignCore;
    }

    public override string GetESignPath()
    {
        // The trailing separator lets callers append a file name directly.
        return this.pathUtil.Value.GetESignFilePath(eSignFolder) + Path.DirectorySeparatorChar;
    }

    public override IESignature GetESignature(string deliveryNumber)
    {
        string fileName = this.GetFileName(deliveryNumber, true);
        Tuple<string, Tuple<int, int>> imageFileAsCpclString = this.eSignCore.Value.GetImageFileAsCpclString(fileName);
        // Integer division by 8 turns the first size value into CPCL byte width, so 384 gives 48
        // and 390 also gives 48.
        var signature = new ESignature(imageFileAsCpclString.Item1, (imageFileAsCpclString.Item2.Item1 / 8), imageFileAsCpclString.Item2.Item2, fileName);
        return signature;
    }

    protected override void MoveFile(FileInfo fileInfo, string target)
    {
        this.pathUtil.Value.FileMoveTo(fileInfo, target);
    }
}
