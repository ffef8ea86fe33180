/*
 * Page code that shows its XAML bound to the injected action and forwards the OK click to that
 * action, which is also passed to the base page with the keyboard and event services.
 */
using Vallalor.Babel.Util;
using BabelGlobalInterface.Interface;
using PellaLix.Action;
using Prism.Events;

namespace Vallalor.Babel.Views
{
    public partial class TollDisplayPoDetailsView : ABaseContentPage
    {
        private TollDisplayPoDetailsAction action;

        [Inject]
        public TollDisplayPoDetailsView(TollDisplayPoDetailsAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            InitializeComponent();
            // The action becomes the data context, so XAML bindings resolve against its members.
            this.BindingContext = action;
            this.action = action;
        }

        private void OnOkClicked(System.Object sender, System.EventArgs e)
        {
            // All OK handling lives in the action.
            this.action.OkClicked();
        }
    }
}
