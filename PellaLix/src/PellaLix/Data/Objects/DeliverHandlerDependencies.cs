/*
 * Collects the twelve services a delivery handler uses into one object, filled through the
 * constructor marked Inject. Each argument is checked for null before it is stored. A null
 * argument therefore fails at construction, with an ArgumentNullException naming that parameter,
 * rather than at first use.
 */
using System;
using Vallalor.Babel;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Util;
using BabelGlobalInterface.Interface;
using PellaLix.Session.Service;
using PellaLix.Session.Util;


namespace PellaLix.Data.Objects
{
    public class DeliverHandlerDependencies
    {
        /// <summary>
        /// Get-only auto properties are assigned only in the constructor, so none can be swapped
        /// afterwards.
        /// </summary>
        public IESignFactory ESignFactory { get; }
        public IPersistenceConnection PersistenceConnection { get; }
        public IHardwareType HardwareType { get; }
        public INavigator Navigator { get; }
        public ISessionManager SessionManager { get;  }
        public IBabelSessionService SessionService { get; }
        public IDialogService Dialog { get; }
        /// <summary>
        /// This property holds the resource manager, under the name Manager.
        /// </summary>
        public IBabelResourceManager Manager { get; }
        public ILoggingService Log { get; }
        public IBabelConfig BabelConfig { get; }
        public ILanguages Languages { get; }
        public IScannerService ScannerService { get; }

        [Inject]
        public DeliverHandlerDependencies(
            IESignFactory eSignFactory,
            IPersistenceConnection persistenceConnection,
            IHardwareType hardwareType,
            INavigator navigator,
            ISessionManager sessionManager,
            IBabelSessionService sessionService,
            IDialogService dialog,
            IBabelResourceManager manager,
            ILoggingService log,
            IBabelConfig babelConfig,
            ILanguages languages,
            IScannerService scannerService)
        {
            // Unlike ActionConfig, which relies on required init properties, this type rejects
            // null values. Every property is therefore non-null for the lifetime of the object.
            ESignFactory = eSignFactory ?? throw new ArgumentNullException(nameof(eSignFactory));
            PersistenceConnection = persistenceConnection ?? throw new ArgumentNullException(nameof(persistenceConnection));
            HardwareType = hardwareType ?? throw new ArgumentNullException(nameof(hardwareType));
            Navigator = navigator ?? throw new ArgumentNullException(nameof(navigator));
            SessionManager = sessionManager ?? throw new ArgumentNullException(nameof(sessionManager));
            SessionService = sessionService ?? throw new ArgumentNullException(nameof(sessionService));
            Dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
            Manager = manager ?? throw new ArgumentNullException(nameof(manager));
            Log = log ?? throw new ArgumentNullException(nameof(log));
            BabelConfig = babelConfig ?? throw new ArgumentNullException(nameof(babelConfig));
            Languages = languages ?? throw new ArgumentNullException(nameof(languages));
            ScannerService = scannerService ?? throw new ArgumentNullException(nameof(scannerService));
        }
    }
}
