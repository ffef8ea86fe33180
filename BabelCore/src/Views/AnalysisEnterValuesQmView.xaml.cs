/*
 * Shows a page bound to an injected action object and passes its keyboard and event services to
 * the base page. The OK click handler hands the work on to that same action.
 */
using System;
using Vallalor.Babel.Util;
using BabelGlobalInterface.Interface;
using Prism.Events;
using PellaLix.Action;

namespace Vallalor.Babel.Views
{
    public partial class AnalysisEnterValuesQmView : ABaseContentPage
    {
        private AnalysisEnterValuesQmAction action;

        [Inject]
        public AnalysisEnterValuesQmView(
            AnalysisEnterValuesQmAction action,
            IKeyboardHelper keyboardHelper, 
            IKeyListener keyListener, 
            IKeyboardFocusPolicyProvider keyboardPolicyProvider,
            IEventAggregator eventAggregator)
            : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            // The XAML controls are built first, then bound to the action instance the base page
            // also received.
            this.InitializeComponent();
            this.BindingContext = action;
            this.action = action;
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            // Only forwards the click, so all handling happens in the action.
            action.OkClicked();
        }
    }
}
