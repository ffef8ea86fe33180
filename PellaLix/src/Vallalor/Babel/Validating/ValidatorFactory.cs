/*
 * Builds a validator for a container by matching the container's exact runtime type against five
 * known types, then attaches the container to it. Each validator receives the resource manager,
 * session and session service that were resolved once in the constructor.
 */
using Autofac;
using Vallalor.Babel.BO;
using PellaLix.Session.Util;
using Vallalor.Babel.Validating.Validators;
using BabelGlobalUtil;

namespace Vallalor.Babel.Validating
{
  public class ValidatorFactory
  {
    #region Fields
    #region Private
        private readonly PellaLix.Session.ISession session;
        private readonly PellaLix.Session.Service.IBabelSessionService sessionService;
        private readonly Vallalor.Babel.Interface.IBabelResourceManager manager;
    #endregion
    /// <summary>
    /// Created when the type is initialised, so its services are resolved at that point. Instances
    /// made through the public constructor resolve their own.
    /// </summary>
    public static readonly ValidatorFactory instance = new ValidatorFactory();
    #endregion

    #region Constructors
    #region Public
    public ValidatorFactory()
    {
      // The session is fetched once here, so all validators from this factory share the session
      // that was current at construction.
      session = DIRegistration.Container.Resolve<ISessionManager>().GetSession();
      manager = DIRegistration.Container.Resolve<Vallalor.Babel.Interface.IBabelResourceManager>();
      sessionService = DIRegistration.Container.Resolve<PellaLix.Session.Service.IBabelSessionService>();
    }
    #endregion
    #endregion

    #region Methods
    #region Public
    /// <summary>
    /// Type equality is exact, so a subclass of a listed type, or any other container type, gets
    /// null. A null obj throws at GetType.
    /// </summary>
    public virtual IValidator GetValidator(Vallalor.Babel.BO.IContainer obj)
    {
      var type = obj.GetType();
            IValidator validator = null;

      if (type.Equals(typeof(Cylinder)))
      {
        validator = new CylinderValidator(manager, session, sessionService);
      }
      else if (type.Equals(typeof(Pallet)))
      {
        validator = new PalletValidator(manager, session, sessionService);
      }
      else if (type.Equals(typeof(Bundle)))
      {
        validator = new BundleValidator(manager, session, sessionService);
      }
      else if (type.Equals(typeof(IceBin)))
      {
        validator = new IceBinValidator(manager, session, sessionService);
      }
      else if (type.Equals(typeof(GenericContainer)))
      {
        validator = new GenericContainerValidator(manager, session, sessionService);
      }
      if(validator != null) 
        validator.Container = obj;
      return validator;
    }
    #endregion
    #endregion
  }
}
