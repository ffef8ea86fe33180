/*
 * Handles a scanned container in the check-filling process, based on whether it is already listed
 * and on its FillCounter. A listed container triggers a yes/no dialog that can remove it and set
 * its counter to -1. A counter of -1 triggers a dialog that can register it, add it and set the
 * counter to 0. Any other container is added directly. In both dialogs the first callback does the
 * work and the second does nothing, and each dialog is waited on synchronously before Operate
 * returns.
 */
using System.Collections.Generic;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Workflow.Operation
{
    /// <summary>
    /// Sets container FillCounter or adds container to list for registration
    /// depends on container FillCounter
    /// </summary>
    public class CheckFillingAddContainerOperation
    {
        private readonly IBabelResourceManager manager;
        private ISession session;
        private readonly IDialogService dialog;
        private readonly IBabelSessionService sessionService;

        public CheckFillingAddContainerOperation(IBabelResourceManager manager, ISession session,
                                                 IDialogService dialog, IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.session = session;
            this.dialog = dialog;
            this.sessionService = sessionService;
        }

        public void Operate(IBatchable container)
        {
            // The item is newly built, so ContainsItem can only find an existing entry through the
            // equality defined for CheckFillingItem.
            var checkFillingItem = new CheckFillingItem(container);

            if (session.CheckFillingProcess.ContainsItem(checkFillingItem))
            {
                HandleExistingItem(container, checkFillingItem);
            }
            else if (container.FillCounter == -1)
            {
                ShowRegisterDialog(container, checkFillingItem);
            }
            else
            {
                session.CheckFillingProcess.AddItem(checkFillingItem);
            }
        }

        private void HandleExistingItem(IBatchable container, CheckFillingItem checkFillingItem)
        {
            // A positive counter gives the already-scanned message. Zero or less gives the state
            // message with the counter value, so a counter of 3 takes the first text and 0 takes
            // the second.
            string message = container.FillCounter > 0
                ? manager.GetString("BARCODE_ALREADY_SCANNED_FOR_FILLCOUNTER", checkFillingItem.Barcode)
                : manager.GetString("CONTAINER_FILLCOUNTER_SATET", checkFillingItem.Barcode, container.FillCounter);

            ShowDialog(container, checkFillingItem, message);
        }

        private void ShowRegisterDialog(IBatchable container, CheckFillingItem checkFillingItem)
        {
            this.dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.YesNo, null,
                                    manager.GetString("DIALOG_REGISTER_FOR_FILLCOUNTER"),
                new []
                {
                    new System.Func<System.Threading.Tasks.Task>(async () =>
                     {
                         // The item is added to the session list first, and then the service
                         // counter is set to 0.
                         session.CheckFillingProcess.AddItem(checkFillingItem);
                         SetFillingCounter(container, 0);
                         await System.Threading.Tasks.Task.CompletedTask;
                     }),
                    new System.Func<System.Threading.Tasks.Task>(async () =>
                     {
                         await System.Threading.Tasks.Task.CompletedTask;
                     })
                }).GetAwaiter().GetResult();
        }

        private void ShowDialog(IBatchable container, CheckFillingItem checkFillingItem, string message)
        {
            this.dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.YesNo, null,
                                    message, new []
        {
           new System.Func<System.Threading.Tasks.Task>(async () =>
             {
                 // Removing the item and setting the counter to -1 returns the container to the
                 // unregistered state, which Operate recognises on the next scan.
                 session.CheckFillingProcess.RemoveItem(checkFillingItem);
                 SetFillingCounter(container, -1);
                 await System.Threading.Tasks.Task.CompletedTask;
             }),
             new System.Func<System.Threading.Tasks.Task>(async () =>
             {
                 await System.Threading.Tasks.Task.CompletedTask;
             })
        }).GetAwaiter().GetResult();
        }

        private void SetFillingCounter(IBatchable container, int counter)
        {
            // The service takes a list, so the single container is wrapped in one.
            sessionService.SetFillingCounter(new List<IBatchable> { container }, counter);
        }
    }
}
