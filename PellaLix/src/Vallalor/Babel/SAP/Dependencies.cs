using BabelGlobalInterface.Interface;
using PellaLix.Session.Util;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.SAP;

/// <summary>Non-UI dependencies for SAP core (no Dispatcher).</summary>
public sealed record SapCoreDeps(
    ILoggingService Logger,
    ILanguages Languages,
    IBabelConfig Config,
    IBabelResourceManager ResourceManager,
    IWirelessConnection WirelessConnection,
    INavigator Navigator,
    ISessionManager SessionManager);

/// <summary>UI helpers used by the SAP core (dialogs, dispatcher, spinner text).</summary>
public sealed record SapUiDeps(
    IDialogService Dialog,
    IUIDispatcherService UiDispatcher,
    ISpinnerTextProvider SpinnerTextProvider);
