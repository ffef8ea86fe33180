using System;

using PellaLix.Action;

using Prism.Events;

using BabelGlobalInterface.Interface;

using Vallalor.Babel.Util;

namespace Vallalor.Babel.Views;

/// <summary>
/// UI for entering the booking date.
/// </summary>
public partial class SortAreaEnterBookingDateView : ABaseContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SortAreaEnterBookingDateView"/> class.
    /// </summary>
    /// <param name="action">The action object that implements the user interaction for entering a booking date.</param>
    /// <param name="keyboardHelper">The <see cref="IKeyboardHelper"/> instance used to show/hide the software keyboard.</param>
    /// <param name="keyListener">The <see cref="IKeyListener"/> instance used to get key presses from the hardware keyboard.</param>
    /// <param name="keyboardPolicyProvider">The <see cref="IKeyboardFocusPolicyProvider"/> instance used to get key focus policy for an ABaseContentPage instance.</param>
    /// <param name="eventAggregator">The <see cref="IEventAggregator"/> instance that manages publishing and subscribing to events.</param>
    [Inject]
    public SortAreaEnterBookingDateView(SortAreaEnterBookingDateAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // InitializeComponent must run before the binding context is set, so the XAML-created
        // label, entry and button exist when the bindings to the action resolve.
        InitializeComponent();
        // The action is the binding source, so the label and button texts come from it and the
        // entry writes the typed date back to BookingDate.
        this.BindingContext = action;
        this.action = action;
    }

    /// <summary>
    /// Handles events for clicking on the ok button.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void OnOkClicked(Object sender, EventArgs e)
    {
        // The typed date is already on the action through the two-way binding, so the click only
        // forwards to the action.
        action.OkClicked();
    }
}
