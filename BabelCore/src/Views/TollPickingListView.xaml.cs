/*
 * Code-behind for a MAUI page that passes user input (checkbox changes, button clicks, barcode
 * acceptance, group taps) to the injected action, which is also the page's binding context.
 * Tapping a group is the one input handled on the page: it flips the group's expanded state and
 * recomputes each detail's visibility.
 */
using System;
using System.Windows.Input;
using PellaLix.Action;
using PellaLix.Data.CardView;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Microsoft.Maui.Controls;
using Prism.Events;

namespace Vallalor.Babel.Views
{
   

    public partial class TollPickingListView : ABaseContentPage
    {
        private readonly TollPickingListAction action;

        [Inject]
        public TollPickingListView(TollPickingListAction action,
                                   IKeyboardHelper keyboardHelper,
                                   IKeyListener keyListener,
                                   IKeyboardFocusPolicyProvider keyboardPolicy, 
                                   IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicy, keyListener,eventAggregator)
        {
            AcceptBarcodeCommand = new Command(OnAcceptBarcode);

            InitializeComponent();
            // Bindings in the XAML resolve against the action, while the field keeps a typed
            // reference for the event handlers.
            BindingContext = action;
            this.action = action;
            FrameTappedCommand = new Command<SelectableProductList>(OnItemTapped);
        }

        public ICommand FrameTappedCommand { get; }

        public ICommand AcceptBarcodeCommand { get; }

    private void OnItemTapped(SelectableProductList? group)
    {
        if (group == null) return;

        // Toggle state
        bool newState = !group.IsExpanded;
        group.IsExpanded = newState;

        // Apply toggle logic to all details
        foreach (var detail in group.Details)
        {
            ToggleDetailVisibility(detail, newState);
        }
    }

    private void ToggleDetailVisibility(ToggleHeader detail, bool isExpanded)
    {
        if (detail == null) return;

        // Expanding shows every detail; collapsing hides only details whose InitialVisibility is
        // false. For example, when collapsing (false), a detail with InitialVisibility true stays
        // visible.
        detail.IsVisible = isExpanded || detail.InitialVisibility;
    }



    private void OnItemCheckedChanged(object? sender, CheckedChangedEventArgs e)
        {
            // Other senders, or a checkbox bound to anything else, are ignored.
            if (sender is CheckBox checkBox &&
                checkBox.BindingContext is SelectableProductList product)
            {
                action.ItemCheck(product, e.Value);
            }
        }

        private void OnBatchClicked(object sender, EventArgs e)
        {
            action.BatchClicked();
        }

        private void OnPalletiseClicked(object sender, EventArgs e)
        {
            action.PalletiseClicked();
        }

        private void OnCompleteClicked(object sender, EventArgs e)
        {
            action.CompleteClicked();
        }

        private void OnAcceptBarcode()
        {
            // The text is read when the command runs, so OkClicked gets whatever the barcode view
            // holds at that moment.
            var barcode = barcodeView.BarcodeText;
            action.OkClicked(barcode);
        }
    }
}
