/*
 * Lazily created singleton whose construction resolves IBabelConfig and calls its
 * InitConfiguration once. GetHandler then passes handler lookups straight to
 * Configuration.GetHandler.
 */
using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel.Config;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating.ErrorHandler;
using System;
using System.Collections;

namespace Vallalor.Babel.Validating
{
  public class ErrorHandlerFactory
  {
    #region Constants

    private const string defaultKey = "default";

    #endregion

    #region Fields

    private IBabelConfig babelConfig;
    /// <summary>
    /// Lazy&lt;T&gt; in its default mode runs the constructor only once, even when the first
    /// accesses happen concurrently.
    /// </summary>
    private static readonly Lazy<ErrorHandlerFactory> instance =
      new Lazy<ErrorHandlerFactory>(() => new ErrorHandlerFactory());
    private Hashtable handler = new Hashtable();

    #endregion

    #region Constructors

    private ErrorHandlerFactory()
    {
      this.babelConfig = DIRegistration.Container.Resolve<IBabelConfig>();
      this.babelConfig.InitConfiguration();
    }

    #endregion

    #region Properties

    public static ErrorHandlerFactory Instance { get { return instance.Value; } }

    #endregion

    #region Methods

    private object GetKey(Type type, Transactions transactions)
    {
      return type.ToString() + "#" + transactions.ToString();
    }

    /// <summary>
    /// Returns null when Configuration has no matching handler.
    /// </summary>
    public IValidationErrorHandler GetHandler(object obj, Transactions transaction)
    {
      return Configuration.GetHandler(obj, transaction);
    }

    #endregion
  }
}
