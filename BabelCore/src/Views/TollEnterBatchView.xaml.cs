/*
 * Page code-behind that binds its XAML to the injected action and passes the OK click handler on
 * to that action, while keyboard and event services go only to the base page.
 */
using System.Diagnostics.CodeAnalysis;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class TollEnterBatchView : ABaseContentPage
{
    private TollEnterBatchAction action;

    [Inject]
    public TollEnterBatchView(TollEnterBatchAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action,
        keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // XAML bindings resolve against the same action instance that OnOkClicked calls.
        BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        action.OkClicked();
    }
}
