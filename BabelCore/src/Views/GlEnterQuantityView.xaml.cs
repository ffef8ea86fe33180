/*
 * Hosts a quantity entry page that uses the injected GlEnterQuantityAction as its binding context
 * and passes add, remove and batch-number completion events to it; the remaining dependencies go
 * only to the base page.
 */
using Vallalor.Babel.Util;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class GlEnterQuantityView : ABaseContentPage
{
    private GlEnterQuantityAction action;

    [Inject]
    public GlEnterQuantityView(GlEnterQuantityAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator) : base(action: action, keyboardHelper: keyboardHelper, keyboardPolicyProvider: keyboardPolicyProvider, keyListener: keyListener, eventAggregator: eventAggregator)
    {
        InitializeComponent();
        // XAML bindings on this page read and write the action's properties.
        BindingContext = action;
        // The action is also kept in a field so the event handlers below can call it.
        this.action = action;
    }

    private void OnRemoveClicked(object sender, EventArgs e)
    {
        action.RemoveClicked();
    }

    private void OnAddClicked(object sender, EventArgs e)
    {
        action.AddClicked();
    }

    /// <summary>
    /// Zwungene Aktualisierung der Batch-Nummer bim Verlassen des Feldes, da die Aktualisierung bei TextChanged nicht immer zuverlässig funktioniert.
    /// </summary>
    private void OnBatchEntryCompleted(object? sender, EventArgs e)
    {
        var entry = (Entry)sender;
        string newBatchNumber = entry.Text;

        // Empty or whitespace-only text is ignored, so completing a cleared field keeps the
        // previous batch number.
        if (!string.IsNullOrWhiteSpace(newBatchNumber))
        {
            action.BatchNumber = newBatchNumber;
        }
    }
}
