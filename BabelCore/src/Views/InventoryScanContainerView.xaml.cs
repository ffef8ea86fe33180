/*
 * Hosts an inventory scan page whose binding context is the scan action. The page forwards barcode
 * input and button clicks to that action. Tapping a product group expands or collapses it, tells
 * the action which headline was viewed, and updates the visibility of each of the group's details.
 */
using PellaLix.Action;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using System.Windows.Input;

namespace Vallalor.Babel.Views;

public partial class InventoryScanContainerView : ABaseContentPage
{
    private readonly InventoryScanContainerAction action;

    [Inject]
    public InventoryScanContainerView(
            InventoryScanContainerAction action,
            IKeyboardHelper keyboardHelper,
            IKeyListener keyListener,
            IKeyboardFocusPolicyProvider keyboardPolicyProvider,
            IEventAggregator eventAggregator
        ) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);

        InitializeComponent();

        // XAML bindings without an explicit source resolve against the action, not against this
        // page's command properties.
        BindingContext = action;
        this.action = action;

        FrameTappedCommand = new Command<ProductList>(group =>
        {
            // A null tap parameter changes nothing.
            if (group != null)
            {
                group.IsExpanded = !group.IsExpanded;
                // The action is told on every tap, whether the group is opening or closing.
                action.MarkAsViewed(group.Headline.Value);
                foreach (var d in group.Details)
                {
                    // When a group collapses, details whose InitialVisibility is true stay visible
                    // and only the others are hidden.
                    ToggleDetailVisibility(d, group.IsExpanded);
                }
            }
        });
    }

    // Hilfsmethode in der Klasse, um die Logik zu kapseln
    private void ToggleDetailVisibility(ToggleHeader detail, bool IsExpanded)
    {
        if (detail != null)
        {
            // Die Sichtbarkeit setzen:
            // Sichtbar, wenn die Gruppe aufgeklappt ist ODER der Eintrag von Anfang an sichtbar ist.
            detail.IsVisible = IsExpanded || detail.InitialVisibility;
        }
    }

    private void OnAssignClicked(object sender, EventArgs e)
    {
        action.AssignClicked();
    }

    public ICommand FrameTappedCommand { get; }

    public ICommand AcceptBarcodeCommand { get; }

    private void OnAcceptBarcode()
    {
        // The barcode text is read when the command runs and passed to OkClicked unchanged.
        var result = barcodeView.BarcodeText;
        action.OkClicked(result);
    }
}
