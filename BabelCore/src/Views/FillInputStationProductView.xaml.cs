/*
 * Page for entering a filling station and a product. The action raises FocusReevaluationRequested
 * whenever the cursor should move, and the page answers by focusing either the station entry or
 * the product entry. The search and OK clicks go straight to the action.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class FillInputStationProductView : ABaseContentPage
{
    private readonly FillInputStationProductAction action;

    [Inject]
    public FillInputStationProductView(FillInputStationProductAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
        // Subscribed only after the action field is set, because the handler reads that field and
        // the two entries.
        action.FocusReevaluationRequested += OnFocusReevaluationRequested;
    }

    /// <summary>
    /// Puts the cursor on the station while it is empty, otherwise on the product.
    /// </summary>
    private void OnFocusReevaluationRequested(object sender, EventArgs e)
    {
        // Focus goes through the dispatcher, so it runs on the UI thread. A station that is null,
        // empty or only spaces, such as "  ", counts as empty and keeps the cursor on the station.
        Dispatcher.Dispatch(() =>
        {
            if (string.IsNullOrWhiteSpace(action.FillingStation))
            {
                fillingStationValue.Focus();
            }
            else
            {
                productNumberValue.Focus();
            }
        });
    }

    private void OnSearchClicked(object sender, EventArgs e)
    {
        action.SearchClicked();
    }

    private async void OnOkClicked(object sender, EventArgs e)
    {
        // OK is awaited, so the action finishes its work before the handler ends.
        await action.OkClicked();
    }
}
