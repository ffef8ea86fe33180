/*
 * Page code-behind that binds the injected action as its binding context and, on the OK click,
 * hands the raw text of numberValue to the action's OkClicked.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views
{
    public partial class TollEnterPoNumberView :  ABaseContentPage
    {
        private TollEnterPoNumberAction action;
        [Inject]
        public TollEnterPoNumberView(TollEnterPoNumberAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            InitializeComponent();
            // XAML bindings resolve against the action, and the field below keeps it for the click
            // handler.
            BindingContext = action;
            this.action = action;
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            // The text goes on unchanged, with no trimming or checks here.
            string text = numberValue.Text;
            action.OkClicked(text);
        }
    }
}
