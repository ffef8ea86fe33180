/*
 * Bundles the services an action needs into one object built with an object initializer. The nine
 * required init-only properties must all be assigned or the code does not compile. Required only
 * forces assignment, not a non-null value. The key listener and event aggregator may be left out
 * and are then null. No property can change after initialization.
 */
using Autofac;
using Vallalor.Babel.Config;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Interface;
using Vallalor.Babel;
using BabelGlobalInterface.Interface;
using Prism.Events;
using PellaLix.Session.Service;
using PellaLix.Session.Util;

namespace PellaLix.Data.Objects
{
    public class ActionConfig
    {
        #region early Validation
        public required IBabelResourceManager ResourceManager { get; init; }
        public required ISessionManager SessionManager { get; init; }
        public required ILoggingService Log { get; init; }
        public required IDialogService Dialog { get; init; }
        public required IBabelConfig BabelConfig { get; init; }
        public required ILanguages Languages { get; init; }
        public required INavigator Navigator { get; init; }
        public required IBabelSessionService SessionService { get; init; }
        public required IScannerService ScannerService { get; init; }
        public IKeyListener? KeyListener { get; init; }
        public IEventAggregator? EventAggregator { get; init; }

        #endregion early Validation

    }
}
