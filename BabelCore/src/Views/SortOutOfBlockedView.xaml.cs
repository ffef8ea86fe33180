/*
 * Content page that hands the injected action and keyboard and event services to its base page,
 * binds its XAML to the action, and passes the OK click on to the action.
 */
using Vallalor.Babel.Util;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
namespace Vallalor.Babel.Views;

public partial class SortOutOfBlockedView : ABaseContentPage
{

    private SortOutOfBlockedAction action;

    [Inject]
    public SortOutOfBlockedView(SortOutOfBlockedAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, Prism.Events.IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // The action is the binding context, so XAML bindings resolve against its members.
        BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        // The handler holds no logic of its own, so the action alone decides what the OK click
        // does.
        action.OutOfBlockedClicked();
    }
}
