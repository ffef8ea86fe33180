/*
 * Validates a container that has no type-specific rules. It clears the previous errors, runs the
 * inherited mandatory-field checks and then base validation, in that order.
 */
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Validating.Validators
{
    public class GenericContainerValidator : AValidator
    {
        public GenericContainerValidator(IBabelResourceManager manager, PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService) : base(manager, session, sessionService)
        {
        }

        public override void Validate(Transactions code)
        {
            ClearErrors();
            CheckMandatoryFields(code);
            base.Validate(code);
        }
    }
}
