/*
 * Code-behind for a XAML page that binds to the injected action and hands the OK click to it.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class SortChangeEmptyProductView : ABaseContentPage
{
    private readonly SortChangeEmptyProductAction action;
    [Inject]
    public SortChangeEmptyProductView(SortChangeEmptyProductAction action, IKeyboardHelper keyboardHelper,
        IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // One action instance goes to the base page, serves as binding source and is kept for the
        // click handler, so all three share its state.
        BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        action.ChangeEmptyProductClicked();
    }
}
