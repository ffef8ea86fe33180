/*
 * Shows processing information from an action object, which is both the page's binding source and
 * the receiver of its close button.
 */
using System;

namespace Vallalor.Babel.Views
{
    public partial class MdmShowProcessingInfoView : ABaseContentPage
    {
        PellaLix.Action.MdmShowProcessingInfoAction action;

        public MdmShowProcessingInfoView(PellaLix.Action.MdmShowProcessingInfoAction action,
            BabelGlobalInterface.Interface.IKeyboardHelper keyboardHelper,
            BabelGlobalInterface.Interface.IKeyListener keyListener,
            BabelGlobalInterface.Interface.IKeyboardFocusPolicyProvider keyboardPolicyProvider,
            Prism.Events.IEventAggregator eventAggregator)
            : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            InitializeComponent();

            // Set after InitializeComponent, so the bindings loaded from XAML resolve against the
            // action's properties.
            this.BindingContext = action;
            this.action = action;
        }

        private void OnCloseClicked(object sender, EventArgs e)
        {
            // Closing is left entirely to the action.
            action.CloseClicked();
        }
    }
}
