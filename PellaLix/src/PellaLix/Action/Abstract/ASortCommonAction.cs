using Vallalor.Babel.BO;
using Newtonsoft.Json;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel;
using BabelGlobalInterface;

namespace PellaLix.Action.Abstract {
    /// <summary>
    /// Defines common functions for sorting actions.
    /// </summary>
    public abstract class ASortCommonAction : AAction {

        private string oKButtonText;

        protected abstract void InitStorageLocations();

        public ASortCommonAction(ActionConfig actionConfig)
            : base(actionConfig) { }

        /// <summary>
        /// Sets requiresTasksOnInitialization so TasksOnInitialization runs, and clears any sorting
        /// title left over in the session.
        /// </summary>
        public override void Perform() {
            requiresTasksOnInitialization = true;
            NavigationFormTitle = manager.GetString("SORTING");
            OKButtonText = manager.GetString("OK");
            session.SortingTitle = string.Empty;
        }

        /// <summary>
        /// <para>Defines the order in which things should be executed when the view
        /// is connected with a view model.</para>
        /// 
        /// <para>This method should be overwritten in inherited classes. In your inherited implementation,
        /// call this implemenation first, because this overwritten function makes sure the container's 
        /// session objects are inited correctly. May may do this inside of ChildActionPerform().</para>
        /// 
        /// <para>To continue the initialization process, after your child-class specific 
        /// operations, call the base implementation of TasksOnInitialization().</para>
        /// </summary>
        protected virtual void ChildActionPerform() { }

        protected virtual void BarcodeScanned(String barcode) { }

        /// <summary>
        /// Order matters here: the child's hook runs first, then base initialization. Locks are
        /// released last, and only for the Sorting transaction; other transactions keep theirs.
        /// </summary>
        protected async override Task TasksOnInitialization() {
            ChildActionPerform();
            await base.TasksOnInitialization();
            if (session.Transaction.Transaction == Vallalor.Babel.Transaction.Transactions.Sorting) {
                sessionService.UnlockAll();   
            }
            await Task.CompletedTask;
        }

        public string OKButtonText {
            get => oKButtonText;
            set {
                oKButtonText = value;
                OnPropertyChanged("OKButtonText");
            }
        }
    }
}
