/*
 * A page that hands its injected keyboard and event services to the base page and uses the action
 * as its binding source. Three click handlers forward button clicks to that same action without
 * logic of their own.
 */
using PellaLix.Action;

using BabelGlobalInterface.Interface;

using Vallalor.Babel.Util;

using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class MdmContainerMessagesView : ABaseContentPage
{
    private MdmContainerMessagesAction action;

    [Inject]
    public MdmContainerMessagesView(
        MdmContainerMessagesAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator
    ) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // XAML bindings on this page resolve against the action, the same instance the click
        // handlers call.
        BindingContext = action;
        this.action = action;
    }

    /// <summary>
    /// Sender and event data are not passed on, so the action alone decides what to delete.
    /// </summary>
    private void OnDeleteMessageClicked(object sender, EventArgs e)
    {
        action.DeleteMessageClicked();
    }

    private void OnAssignStandardMessageClicked(object sender, EventArgs e)
    {
        action.AssignStandardMessage();
    }

    private void OnAssignFreeTextMessageClicked(object sender, EventArgs e)
    {
        action.AssignFreeTextMessage();
    }
}
