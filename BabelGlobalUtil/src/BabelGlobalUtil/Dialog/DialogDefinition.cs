using BabelGlobalInterface.Interface;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BabelGlobalUtil.Dialog
{
    /// <summary>
    /// Definition of a dialog to be displayed.
    /// </summary>
    /// <param name="DialogType">The type of the dialog.</param>
    /// <param name="Title">The title of the dialog.</param>
    /// <param name="Message">The message of the dialog.</param>
    /// <param name="Buttons">The buttons of the dialog.</param>
    /// <param name="CancelButtonText">The text of the cancel button.</param>
    /// <param name="OnCancel">(Optional) Action to execute on dialog cancel.</param>
    /// <param name="NetValue">Specified net value.</param>
    /// <param name="NetCurrency">Specified net currency.</param>
    /// <param name="TaxValue">Specified tax value.</param>
    /// <param name="TaxCurrency">Specified tax currency.</param>
    /// <param name="GrossValue">Specified gross value.</param>
    /// <param name="GrossCurrency">Specified gross currency.</param>
    /// <param name="MessageImageResource">Specified message image.</param>
    public record DialogDefinition(IDialogService.DialogType DialogType, string Title, string Message,
        (string text, Func<Task> action, IDialogService.DialogButtonRole role)[] Buttons, string CancelButtonText,
        Func<Task>? OnCancel, string? NetValue, string? NetCurrency, string? TaxValue, string? TaxCurrency, string? GrossValue,
        string? GrossCurrency, string? MessageImageResource = null)
    {
        /// <summary>
        /// For dialogs whose buttons and cancel carry plain actions; the price fields stay empty.
        /// </summary>
        public DialogDefinition(IDialogService.DialogType type, string title, string message,
            (string text, Action action, IDialogService.DialogButtonRole role)[] buttons, string? cancelText = null,
            Action? onCancel = null, string? messageImageResource = null)
            : this(type, title, message, buttons.Select(b => (b.text, ToFunc(b.action), b.role)).ToArray(), cancelText,
                  ToFunc(onCancel), null, null, null, null, null, null, messageImageResource)
        {
        }

        private static Func<Task>? ToFunc(Action? action) => action == null ? null : () => { action(); return Task.CompletedTask; };
    }
}
