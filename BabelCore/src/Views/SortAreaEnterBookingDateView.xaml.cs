/*
 * Stores the page's action so that OnOkClicked can call its OkClicked.
 */
using Microsoft.Maui.Controls;

namespace Vallalor.Babel.Views;

public partial class SortAreaEnterBookingDateView
{
    /// <summary>
    /// The constructor sets this to the same instance as BindingContext.
    /// </summary>
    private PellaLix.Action.SortAreaEnterBookingDateAction action;
}
