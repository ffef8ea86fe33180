using System;
using System.Threading.Tasks;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Analysing = Vallalor.Babel.Process.Analysing;

namespace Vallalor.Babel.Workflow.Operation
{
    /// <summary>
    /// Links a scanned batchable container to the analysis in session.Analysing. Scanning a
    /// container that is already listed offers to remove it instead.
    /// </summary>
    public class AnalyseContainerOperation
    {
        private readonly IBabelResourceManager manager;
        private readonly IDialogService dialog;
        private readonly ISession session;

        public AnalyseContainerOperation(IBabelResourceManager manager, IDialogService dialog, ISession session)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
        }

        public void Operate(IBatchable chargeable)
        {
            Analysing analysing = session.Analysing;
            // Without an analysis in progress there is nothing to link the container to.
            if (analysing == null)
            {
                throw new ActionAbortedException();
            }

            if (analysing.IsValidContainer(chargeable.Barcode))
            {
                // The dialog is waited on synchronously, so the list is final when Operate
                // returns. The first callback removes the container; the second leaves it listed.
                dialog.QueueDialog(
                    IDialogService.DialogType.Question,
                    IDialogService.DialogButtons.OkCancel,
                    null,
                    manager.GetString("BARCODE_ALREADY_SCANNED"),
                    new Func<Task>[]
                    {
                        async () =>
                        {
                            analysing.RemoveValidContainer(chargeable);
                            // The analysed container, whose barcode the booking sends, must stay a listed one.
                            if (analysing.ScannedContainer?.Barcode == chargeable.Barcode)
                                analysing.ScannedContainer = analysing.ValidContainer.FirstOrDefault() as IContainer;
                            await Task.CompletedTask;
                        },
                        async () =>
                        {
                            await Task.CompletedTask;
                        }
                    }).GetAwaiter().GetResult();

                return;
            }

            analysing.AddValidContainer(chargeable);
        }
    }
}
