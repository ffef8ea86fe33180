/*
 * Adds a service to a ContainerServices process, treating services with the same product number as
 * duplicates. A duplicate triggers an OkCancel question whose confirm branch removes the existing
 * service. Either answer ends the call without adding the new service, so scanning it again works
 * as a removal.
 */
namespace Vallalor.Babel.Workflow.Operation
{
    public class ContainerServicesAddServiceOperation
    {
        private Interface.IBabelResourceManager manager = null!;
        private BabelGlobalInterface.Interface.IDialogService dialog = null!;

        public ContainerServicesAddServiceOperation(Interface.IBabelResourceManager manager, BabelGlobalInterface.Interface.IDialogService dialog)
        {
            this.manager = manager;
            this.dialog = dialog;
        }

        public void Operate(Process.ContainerServices containerServices, BO.IService service, bool askForRemoval)
        {
            BO.IService? service2Remove = null;
            // Only the first match is taken. The list is not changed during this loop, because
            // removal happens later in the dialog callback.
            foreach (BO.IService currentService in containerServices.Services)
            {
                if (currentService.Product.ProductNumber.Equals(service.Product.ProductNumber))
                {
                    service2Remove = currentService;
                    break;
                }
            }

            if (service2Remove != null)
            {
                dialog.QueueDialog(
                          BabelGlobalInterface.Interface.IDialogService.DialogType.Question,
                          BabelGlobalInterface.Interface.IDialogService.DialogButtons.OkCancel,
                          null,
                          string.Format(manager.GetString("SERVICE_ALREADY_SCANNED"), service.Product.ProductNumber),
                          new Func<Task>[]
                          {
                              async () =>
                              {
                                  containerServices.Services.Remove(service2Remove);
                                  await Task.CompletedTask;
                              },
                              async () =>
                              {
                                  await Task.CompletedTask;
                              }
                          }).GetAwaiter().GetResult();

                // The dialog has already been waited for, so any removal is done by the time this
                // returns.
                return;
            }
            containerServices.Services.Add(service);
        }
    }
}
