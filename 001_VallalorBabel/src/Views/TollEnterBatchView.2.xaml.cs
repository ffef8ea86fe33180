using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class TollEnterBatchView : ABaseContentPage
{
    /// <summary>
    /// Held so the click handler reaches the action the bindings use.
    /// </summary>
    private TollEnterBatchAction action;

    [Inject]
    public TollEnterBatchView(TollEnterBatchAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action,
        keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // All bindings on this page read from the action instance.
        BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        // Confirming the entry is left entirely to the action.
        action.OkClicked();
    }
}
