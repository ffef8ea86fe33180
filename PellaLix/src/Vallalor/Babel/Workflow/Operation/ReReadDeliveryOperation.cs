/*
 * Asks the caller-supplied persistence connection to roll back its undo transaction; Operate does
 * nothing else and returns no result.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;

namespace Vallalor.Babel.Workflow.Operation
{
    internal class ReReadDeliveryOperation
    {
        private readonly IPersistenceConnection connection;

        public ReReadDeliveryOperation(IPersistenceConnection connection)
        {
            this.connection = connection;
        }

        public void Operate()
        {
            connection.RollbackUndoTransaction();
        }
    }
}
