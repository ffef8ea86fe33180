/*
 * Gives business objects lazily resolved access to shared services. Each field wraps a lookup in
 * the DIRegistration container that runs only when its protected property is first read; the
 * result is then cached for the life of that object. Constructing an object therefore never
 * touches the container.
 */
using System;
using Autofac;
using PellaLix.Session;
using PellaLix.Session.Service;
using PellaLix.Session.Util;
using BabelGlobalUtil;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.BO;

/// <summary>
/// Abstract class for all businiess objects.
/// Contains properties and methods that all BOs are commonly inherit from.
/// </summary>
public abstract class ABoObject
{
    private readonly Lazy<IBabelResourceManager> _manager;
    private readonly Lazy<IBabelSessionService> _sessionService;
    private readonly Lazy<ISession> _session;
    private readonly Lazy<ILoggingService> _loggingService;
    private readonly Lazy<IHardwareType> _hardwareType;
    private readonly Lazy<ILanguages> _languages;

    protected ABoObject()
    {
        _manager = new Lazy<IBabelResourceManager>(() => DIRegistration.Container.Resolve<IBabelResourceManager>());
        _sessionService = new Lazy<IBabelSessionService>(() => DIRegistration.Container.Resolve<IBabelSessionService>());
        // GetSession is called once, on first use; the session returned then is kept for all later
        // reads.
        _session = new Lazy<ISession>(() => DIRegistration.Container.Resolve<ISessionManager>().GetSession());
        _loggingService = new Lazy<ILoggingService>(() => DIRegistration.Container.Resolve<ILoggingService>());
        _hardwareType = new Lazy<IHardwareType>(() => DIRegistration.Container.Resolve<IHardwareType>());
        _languages = new Lazy<ILanguages>(() => DIRegistration.Container.Resolve<ILanguages>());
    }

    /// <summary>
    /// Lazy&lt;T&gt; built this way is thread-safe by default, so concurrent first reads resolve
    /// the service only once.
    /// </summary>
    protected IBabelResourceManager manager => _manager.Value;
    protected IBabelSessionService sessionService => _sessionService.Value;
    protected ISession session => _session.Value;
    protected ILoggingService loggingService => _loggingService.Value;
    protected IHardwareType hardwareType => _hardwareType.Value;
    protected ILanguages languages => _languages.Value;
}
