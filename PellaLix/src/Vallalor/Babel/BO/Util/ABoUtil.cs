using Autofac;
using BabelGlobalInterface.Interface;
using PellaLix.Session.Service;
using PellaLix.Session;
using PellaLix.Session.Util;
using BabelGlobalUtil;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.BO.Util
{
    /// <summary>
    /// This is the util class for BO project.
    /// We can use it to define namespace alias, etc.
    /// </summary>
    public abstract class ABoUtil
    {

        /// <summary>
        /// Protected so that only subclasses are created; they use the shared static services
        /// below.
        /// </summary>
        protected ABoUtil() { }

        // the static variables are intentionally not readonly because of timing-issues.
        // In particular the Dependency-Injection-service may not be initialized yet when this class is already used.
        /// <summary>
        /// Global resource manager for all child classes of ABoUtil.
        /// </summary>
        protected static IBabelResourceManager manager = DIRegistration.Container.Resolve<IBabelResourceManager>();
        /// <summary>
        /// Global DialogService for all child classes of ABoUtil.
        /// </summary>
        protected static IDialogService dialog = DIRegistration.Container.Resolve<IDialogService>();
        /// <summary>
        /// Global Session for all child classes of ABoUtil.
        /// </summary>
        protected static ISession session = DIRegistration.Container.Resolve<ISessionManager>().GetSession();
        /// <summary>
        /// Like the fields above, this is resolved from the container when the type is first
        /// initialized, so the container must already have this registration by then or Resolve
        /// throws.
        /// </summary>
        protected static ILoggingService log = DIRegistration.Container.Resolve<ILoggingService>();
        protected static IBabelSessionService sessionService = DIRegistration.Container.Resolve<IBabelSessionService>();
    }
}
