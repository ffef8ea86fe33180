/*
 * Shows a pricing dialog from the command's title, message, image and pricing payload, together
 * with the buttons built by the base class.
 */
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Dialog.Presenters
{
    /// <summary>
    /// Presents a pricing dialog (uses pricing payload from the command).
    /// </summary>
    internal sealed class PricingPresenter : ADialogPresenterBase
    {
        protected override Task ShowAsync(
            DialogCommand cmd,
            IUiFacade ui,
            (string Text, Action Tap, IDialogService.DialogButtonRole Role)[] buttons,
            TaskCompletionSource done)
        {
            // A command without Pricing throws before anything is shown, and the exception
            // surfaces from PresentAsync.
            if (cmd.Pricing == null)
                throw new ArgumentNullException(nameof(cmd.Pricing));

            return ui.ShowPricingDialogAsync(cmd.Title, cmd.Message, cmd.Pricing.Value, buttons, cmd.MessageImageResource);
        }
    }
}
