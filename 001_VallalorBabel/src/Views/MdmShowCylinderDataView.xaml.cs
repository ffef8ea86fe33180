using Autofac;
using PellaLix.Action;
using PellaLix.Model.Entity.Gas;
using PellaLix.Util;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Resources.resources;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views
{
    public partial class MdmShowCylinderDataView : ABaseContentPage 
    {
        private MdmShowCylinderDataAction action;

        /// <summary>
        /// Built by the container; the same action instance is handed to the base page and kept
        /// here, so bindings, keyboard handling and click handlers all work on one shared state.
        /// </summary>
        [Inject]
        public MdmShowCylinderDataView(MdmShowCylinderDataAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML bindings resolve against the action once
            // the controls exist.
            BindingContext = action;
            this.action = action;
        }

        /// <summary>
        /// Each click handler only forwards to the action; no page-side state changes here.
        /// </summary>
        private void OnOkClicked(object sender, EventArgs e)
        {
            action.OkClicked();
        }

        private void OnChangeBarcodeClicked(object sender, EventArgs e)
        {
            action.ChangeBarcodeClicked();
        }

        private void OnChangeDataClicked(object sender, EventArgs e)
        {
            action.ChangeDataClicked();
        }

        /// <summary>
        /// The working-information button maps to WorkClicked.
        /// </summary>
        private void OnWorkingInfoClicked(object sender, EventArgs e)
        {
            action.WorkClicked();
        }

        private void OnMessageClicked(object sender, EventArgs e)
        {
            action.MaintainMessageClicked();
        }
    }
}
