/*
 * Handles the errors of one container asynchronously, given a Hashtable of errors and a
 * Configuration that can be read or replaced.
 */
using Vallalor.Babel.BO;
using System.Collections;
using System.Threading.Tasks;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    public interface IValidationErrorHandler
    {
        Task Handle(IContainer container, Hashtable errors);
        Configuration Configuration { get; set; }
    }
}
