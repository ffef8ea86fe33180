/*
 * Code-behind for a delivery-selection page whose bindings target the action. Both a collection
 * selection and the tap command go through OnFrameTapped, which picks a key from a group of header
 * items and passes it to the action's SelectedDelivery.
 */
using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class DeliverySelectDeliveryView : ABaseContentPage
{
    private readonly DeliverySelectDeliveryAction action;

    public ICommand FrameTappedCommand { get; }

    [Inject]
    public DeliverySelectDeliveryView(DeliverySelectDeliveryAction action,
                                      IKeyboardHelper keyboardHelper,
                                      IKeyListener keyListener,
                                      IKeyboardFocusPolicyProvider keyboardPolicy,
                                      IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicy, keyListener, eventAggregator)
    {
        InitializeComponent();
        this.action = action;
        BindingContext = action;

        FrameTappedCommand = new Command<object>(OnFrameTapped);
    }

    private void OnDeliverySelected(object? sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is HeaderGroup selected)
        {
            OnFrameTapped(selected);
            
            if (sender is CollectionView cv)
            {
                // Clearing the selection lets the same group be chosen again; the resulting
                // empty-selection event fails the HeaderGroup check and does nothing.
                cv.SelectedItem = null;
            }
        }
    }

    private void OnFrameTapped(object parameter)
    {
        if (parameter is IEnumerable<HeaderItem> items)
        {
            var targetLabel = action.DeliveryNumberLabelText;
            // With a non-blank label, the first bold item's key wins, falling back to the first
            // item; for [A, B(bold)] the label "No." gives B and a blank label gives A.
            string? value = items
                .FirstOrDefault(h => !string.IsNullOrWhiteSpace(targetLabel) && h.IsBold)?.Key
                            ?? items.FirstOrDefault()?.Key;

            // An empty group or a blank key never reaches the action.
            if (!string.IsNullOrWhiteSpace(value))
            {
                action.SelectedDelivery(value);
            }
        }
    }
}
