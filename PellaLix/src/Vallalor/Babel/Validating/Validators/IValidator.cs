/*
 * Validates a container for a transaction code and exposes the resulting errors. Container can
 * only be set through this interface, never read.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Transaction;
using System.Collections;

namespace Vallalor.Babel.Validating.Validators
{
    public interface IValidator
    {
        void Validate(Transactions code);
        bool IsError(ValidatingError error);
        string GetErrorMessage(ValidatingError error);
        IContainer Container { set; }
        bool HasErrors { get; }
        Hashtable Errors { get; }
    }
}
