/*
 * Page with a process-order entry field that binds to the injected action and, when OK is clicked,
 * hands the field's current text to that action.
 */
namespace Vallalor.Babel.Views {
    public partial class FillEnterProcessOrderView : global::Vallalor.Babel.Views.ABaseContentPage {
        private global::PellaLix.Action.FillEnterProcessOrderAction action;

        [global::Vallalor.Babel.Util.Inject()]
        public FillEnterProcessOrderView(global::PellaLix.Action.FillEnterProcessOrderAction action, global::BabelGlobalInterface.Interface.IKeyboardHelper keyboardHelper, global::BabelGlobalInterface.Interface.IKeyListener keyListener, global::BabelGlobalInterface.Interface.IKeyboardFocusPolicyProvider keyboardPolicyProvider, global::Prism.Events.IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator) {
            this.InitializeComponent();
            // The same injected action is both the binding source for the page's markup and the
            // target of the OK click, so both work on one instance.
            this.BindingContext = action;
            this.action = action;
        }

        private void OnOkClicked(object sender, global::System.EventArgs e) {
            // The text is passed as is, without trimming or checks, so whatever the field holds
            // reaches OkClicked unchanged.
            string value = this.processOrderValue.Text;
            action.OkClicked(value);
        }
    }
}
