/*
 * Binds a container id and a temporary barcode and passes them to
 * MapContainerHistoryOperation.Operate when Execute runs.
 */
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class MapContainerHistory : ICommand
    {
        private string containerid;
        private string tempBarcode;
        private MapContainerHistoryOperation operation;

        public MapContainerHistory(MapContainerHistoryOperation operation, string containerid, string tempBarcode)
        {
            this.operation = operation;
            this.containerid = containerid;
            this.tempBarcode = tempBarcode;
        }

        /// <summary>
        /// Executes the Operate method
        /// </summary>
        public void Execute()
        {
            // Both values are strings. The id goes first, as in the constructor, and a swap here
            // would compile unnoticed.
            this.operation.Operate(this.containerid, this.tempBarcode);
        }
    }
}
