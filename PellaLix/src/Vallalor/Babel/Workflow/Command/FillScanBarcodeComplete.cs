/*
 * Hands a list of IBatchable items to FillScanBarcodeCompleteOperation.Operate when Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;
using System.Collections.Generic;

namespace Vallalor.Babel.Workflow.Command
{
    public class FillScanBarcodeComplete : ICommand
    {
        private FillScanBarcodeCompleteOperation operation;
        /// <summary>
        /// Holds the whole list, not one container. Only the reference is stored, so items the
        /// caller adds before Execute are included.
        /// </summary>
        private List<IBatchable> container;

        public FillScanBarcodeComplete(FillScanBarcodeCompleteOperation operation, List<IBatchable> container)
        {
            this.operation = operation;
            this.container = container;
        }

        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(container);
        }
    }
}
