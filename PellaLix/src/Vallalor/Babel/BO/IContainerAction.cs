/*
 * Declares one asynchronous callback that takes a reference, a Hashtable of errors, a transaction
 * and a container.
 */
using System.Collections;
using System.Threading.Tasks;

namespace Vallalor.Babel.BO
{
    public interface IContainerAction
    {
        public Task<bool> ErrorsHandled(object reference, Hashtable errors, Transaction.Transactions transaction, IContainer container);
    }
}
