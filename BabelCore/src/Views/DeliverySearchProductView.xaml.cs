/*
 * Product search page. The search text, card taps, and the load-more, OK and cancel buttons are
 * each forwarded to the action, which is also the binding context. FrameTappedCommand is created
 * before InitializeComponent, so a binding that reads it while the page is being built finds it
 * already set.
 */
using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using PellaLix.Action.Abstract;

namespace Vallalor.Babel.Views;

public partial class DeliverySearchProductView : ABaseContentPage
{
    private readonly DeliverySearchProductAction action;

    [Inject]
    public DeliverySearchProductView(DeliverySearchProductAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        FrameTappedCommand = new Command<global::ProductList>(OnFrameTapped);
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    public ICommand FrameTappedCommand { get; }

    /// <summary>
    /// A tapped card selects its product; the first detail row holds the product number.
    /// </summary>
    private void OnFrameTapped(global::ProductList product)
    {
        // A null parameter, such as a tap that carries no item, is ignored. Otherwise the whole
        // Details list is passed, not only the product number.
        if (product != null)
        {
            action.SelectProductClicked(product.Details);
        }
    }

    private void OnSearchButtonPressed(object sender, EventArgs e)
    {
        // The text is read when the button is pressed and passed unchanged, even if it is empty.
        action.SearchExecuted(searchBar.Text);
    }

    private void OnLoadMoreClicked(object sender, EventArgs e)
    {
        action.LoadMoreClicked();
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        action.OkClicked();
    }

    private async void OnCancelClicked(object sender, EventArgs e)
    {
        // Because the handler is async void, an exception from CancelClicked is raised on the UI
        // context rather than returned to any caller.
        await action.CancelClicked();
    }
}
