/*
 * Code-behind for a page that binds its view to a DeliverySelectProductAction and forwards the OK
 * and Cancel clicks to it. The base page receives the same action and input services.
 */
using PellaLix.Action;
using PellaLix.Action.Abstract;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class DeliverySelectProductView : ABaseContentPage
{
    private readonly DeliverySelectProductAction action = null!;

    [Inject]
    public DeliverySelectProductView(DeliverySelectProductAction action,
        IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener,
        eventAggregator)
    {
        InitializeComponent();
        // The action is the binding context, so bindings in the page's markup resolve against its
        // members.
        BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object? sender, EventArgs e)
    {
        action.OkClicked();
    }

    private async void OnCancelClicked(object? sender, EventArgs e)
    {
        // The handler is async void to match the event signature, and the cancel step is awaited.
        await action.CancelClicked();
    }
}
