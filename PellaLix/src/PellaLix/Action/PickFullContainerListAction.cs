/*
 * Shows the picking container list in status "02" mode. Perform sets the status code, the title
 * and the EMPTY button label, then hands over to the base list action. OnCompleteClicked runs the
 * base completion inside ExecuteProtected and a spinner.
 */
using BabelGlobalInterface.Interface;

using System.Threading.Tasks;

using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;

using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;

using static BabelGlobalInterface.Interface.IDialogService;


namespace PellaLix.Action
{
    public class PickFullContainerListAction : APickContainerListAction
    {
        private string emptyContainerButtonText;

        [Vallalor.Babel.Util.Inject]

        public PickFullContainerListAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcherService, ICallbackRegistry callbackRegistry)
            : base(hardwareType, uIDispatcherService, actionConfig, callbackRegistry)
        {
            // Set at construction, so initialisation tasks are requested before Perform runs.
            requiresTasksOnInitialization = true;
        }
        public override void Perform()
        {
            // Assigned before base.Perform, so the value is already in place for everything
            // base.Perform does.
            status = "02";

            NavigationFormTitle = manager.GetString("PICKING");
            EmptyContainerButtonText = manager.GetString("EMPTY");

            base.Perform();

        }

        public async void OnCompleteClicked()
        {
            await ExecuteProtected("CompletePicking", async () =>
            {
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // CompleteClicked is called synchronously inside the spinner task, which
                // ExecuteProtected wraps under the name "CompletePicking".
                CompleteClicked();
                await Task.CompletedTask;
            });
            });
        }



        public string EmptyContainerButtonText
        {
            get => emptyContainerButtonText;
            set { emptyContainerButtonText = value; OnPropertyChanged("EmptyContainerButtonText"); }
        }


    }
}
