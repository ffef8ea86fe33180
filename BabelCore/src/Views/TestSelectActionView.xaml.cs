/*
 * Code-behind for a page that hands its injected action, with keyboard, key-listener and event
 * services, to the ABaseContentPage base, binds to that action, and forwards OK clicks to it.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views
{
    public partial class TestSelectActionView : ABaseContentPage
    {
        private TestSelectActionAction action;

        [Inject]
        public TestSelectActionView(TestSelectActionAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            InitializeComponent();
            // One action instance is both the binding source and the click target, so bound values
            // and OKClicked act on the same object.
            this.BindingContext = action;
            this.action = action;
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            action.OKClicked();
        }
    }
}
