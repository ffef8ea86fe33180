namespace Vallalor.Babel.Platforms.Windows.Printing;

#region using directives

using System;
using PellaLix.Session.Service;
using PellaLix.Session.Util;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Util;

#endregion

/// <summary>
/// Windows implementation of the <see cref="IESignFactory" /> interface
/// </summary>
/// <seealso cref="Vallalor.Babel.Printing.ESign.AESignFactory" />
public class WindowsESignFactory : AESignFactory {
  /// <summary>
  /// Lazy so the path utility is resolved only when GetESignPath is first called.
  /// </summary>
  private readonly Lazy<IPathUtil> pathUtil;

  /// <summary>
  /// Initializes a new instance of the <see cref="WindowsESignFactory" /> class.
  /// </summary>
  /// <param name="sessionManager">The session manager.</param>
  /// <param name="manager">The global resource manager.</param>
  /// <param name="babelConfig">The Babel configuration</param>
  [InjectAttribute]
  public WindowsESignFactory(ISessionManager sessionManager, IBabelResourceManager manager, 
                             IBabelConfig babelConfig, Vallalor.Babel.Interface.IHardwareType hardwareType, ILoggingService log, Lazy<IPathUtil> pathUtil) : 
    base(sessionManager, babelConfig, log, manager, hardwareType) {
    this.pathUtil = pathUtil;
  }

  /// <summary>
  /// Gets the e sign instance
  /// </summary>
  /// <param name="sessionService">The session service</param>
  /// <param name="name">The name</param>
  /// <param name="delivery">The delivery</param>
  /// <param name="cultureInfo">The culture info</param>
  /// <returns>No e sign implementation on windows</returns>
  public override IESign GetESign(IBabelSessionService sessionService, string name, Delivery delivery,
                                  System.Globalization.CultureInfo cultureInfo) {
    // Returns null, so callers must handle the missing e-sign on Windows.
    return null;
  }

  /// <summary>
  /// Gets the e signature class
  /// </summary>
  /// <param name="deliveryNumber">The delivery number</param>
  /// <returns></returns>
  public override IESignature GetESignature(string deliveryNumber) { return null; }

  /// <summary>
  /// Gets the path from the e sign
  /// </summary>
  /// <returns>A path in string</returns>
  public override string GetESignPath() { return $"{this.pathUtil.Value.GetESignFilePath(eSignFolder)}{Path.DirectorySeparatorChar}"; }
}
