/*
 * Maps session, preferences, persistence, backup and SAP service classes to their interfaces in an
 * Autofac container, choosing for each whether one shared instance or a fresh one per injection is
 * handed out.
 */
using System.IO.Abstractions;
using Autofac;
using PellaLix.Session.Service;
using PellaLix.Session.Util;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Persistence;
using Vallalor.Babel.Persistence.Persistence.Backup.Database;
using Vallalor.Babel.SAP;

namespace Vallalor.Babel.Util.DI;

internal class DataModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // SingleInstance makes every consumer of IBabelSessionService share one object for the
        // container's lifetime.
        builder.RegisterType<BabelSessionService>().As<IBabelSessionService>().SingleInstance();

        // InstancePerDependency builds a new SharedPreferences on each resolve, so consumers share
        // no instance through the container.
        builder.RegisterType<SharedPreferences>().As<
            ISharedPreferences>().InstancePerDependency();
        builder.RegisterType<SessionManager>().As<ISessionManager>().SingleInstance();

        // Persistence: Datenbank und Backup
        builder.RegisterType<PersistenceConnection>().As<IPersistenceConnection>().SingleInstance();
        // FileSystem from System.IO.Abstractions forwards to the real disk, and consumers depend
        // only on IFileSystem.
        builder.RegisterType<FileSystem>().As<IFileSystem>().SingleInstance();
        builder.RegisterType<DatabaseBackupManager>().As<IBackup>().InstancePerDependency();

        // Each SAP service is built fresh for every resolve.
        builder.RegisterType<SapGetService>().As<ISapGetService>().InstancePerDependency();
        builder.RegisterType<SapSearchMapService>().As<ISapSearchMapService>().InstancePerDependency();
        builder.RegisterType<SapSessionService>().As<ISapSessionService>().InstancePerDependency();
        builder.RegisterType<SapSetService>().As<ISapSetService>().InstancePerDependency();
        builder.RegisterType<SapTransactionService>().As<ISapTransactionService>().InstancePerDependency();
        builder.RegisterType<SapUnlockLockService>().As<ISapUnlockLockService>().InstancePerDependency();
    }
}
