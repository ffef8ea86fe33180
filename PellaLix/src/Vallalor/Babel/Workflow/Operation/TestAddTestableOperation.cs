/*
 * Toggles a testable in an extended testing by product. When a testable with an equal Product is
 * already listed, a confirmation dialog is shown whose first callback removes that earlier entry.
 * Otherwise the new testable is appended. Operate blocks on RunAsync until the dialog task
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Workflow.Operation
{
    public class TestAddTestableOperation
    {
        private IBabelResourceManager manager;
        private IDialogService dialog;

        public TestAddTestableOperation(IBabelResourceManager manager, IDialogService dialog)
        {
            this.manager = manager;
            this.dialog = dialog;
        }
        public void Operate(ExtendedTesting extendedTesting, ITestable testable)
        {
            try
            {
                RunAsync(extendedTesting, testable).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private async Task RunAsync(ExtendedTesting extendedTesting, ITestable testable)
        {
            ITestable testable2Remove = null;
            // Only the first entry whose Product equals the scanned one is considered.
            foreach (ITestable t in extendedTesting.Testables)
            {
                if (t.Product.Equals(testable.Product))
                {
                    testable2Remove = t;
                    break;
                }
            }
            if (testable2Remove != null)
            {
                await dialog.QueueDialog(IDialogService.DialogType.Confirmation, IDialogService.DialogButtons.YesNo, null, String.Format(manager.GetString("SERVICE_ALREADY_SCANNED"), testable.Product.ProductNumber),
                    new Func<Task>[] {
                    async () => {
                        extendedTesting.Testables.Remove(testable2Remove);
                        await Task.CompletedTask;
                    },
                    async () => {
                        await Task.CompletedTask;
                    } });
                // In the duplicate case the scanned testable is never added, whichever callback
                // runs.
                return;
            }
            extendedTesting.Testables.Add(testable);
        }
    }
}
