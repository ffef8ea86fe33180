/*
 * Fills the base dialog with one full-width button per choice and an optional cancel button. Every
 * button runs through OnButtonClicked: the press animation, then the button's action, then Close.
 * Setup also fades the dialog in and stores a DialogDefinition built from its own arguments. The
 * same instance can be set up again, because Setup clears the buttons first.
 */
using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Dialog;

namespace Vallalor.Babel.Util
{
    /// <summary>
    /// Dialog with one button per choice, stacked vertically, and an optional cancel button below
    /// them. The first choice is the confirming button.
    /// </summary>
    public class MultipalButtonsDialogView : ABaseDialogView
    {
        public MultipalButtonsDialogView()
        {
            // Turns the base class's right-aligned horizontal row into a full-width column.
            buttonContainer.Orientation = StackOrientation.Vertical;
            buttonContainer.HorizontalOptions = LayoutOptions.Fill;
        }

        /// <summary>
        /// Returns this so the dialog can be built in one expression. A button's action runs on a
        /// pool thread, then the dialog closes.
        /// </summary>
        public MultipalButtonsDialogView Setup(string title, string message, string cancelText, Action onCancel, bool hideCancel, string messageImageResource, (string, Action, IDialogService.DialogButtonRole)[] buttons)
        {
            Title = title;
            Message = message;
            SetMessageImage(messageImageResource);

            // Without this, a second Setup on the same instance would append to the old buttons
            // instead of replacing them.
            buttonContainer.Children.Clear();
            for (int i = 0; i < buttons.Length; i++)
            {
                // A per-iteration copy. A handler reading buttons[i] would run after the loop,
                // when i equals buttons.Length (3 for three choices), and index past the array.
                Action buttonAction = buttons[i].Item2;
                Button button = CreateButton(buttons[i].Item1, "DialogChoiceButton" + i, defaultButtonColor);
                if (i == 0)
                {
                    // Only the first choice gets the class id that Enter looks for. With an empty
                    // array no button has it, so Enter presses nothing.
                    button.ClassId = OKYES_BUTTON_CLASSID;
                }
                button.Clicked += async (s, e) => await OnButtonClicked(button, buttonAction);
                buttonContainer.Children.Add(button);
            }

            if (!hideCancel)
            {
                // The gray cancel button never gets the confirming class id, so Enter never
                // presses it.
                Button cancelButton = CreateButton(cancelText, "DialogCancelButton", Colors.Gray);
                cancelButton.Clicked += async (s, e) => await OnButtonClicked(cancelButton, onCancel);
                buttonContainer.Children.Add(cancelButton);
            }

            IsVisible = true;
            // Not awaited, so Setup returns while the dialog fades in from the zero opacity set by
            // the base constructor.
            _ = this.FadeTo(1, 500, Easing.CubicOut);
            UpdateScrollIndicator();

            DialogDefinition = new DialogDefinition(
                type: IDialogService.DialogType.MultipleChoice,
                title: title,
                message: message,
                buttons: buttons,
                cancelText: cancelText,
                onCancel: onCancel,
                messageImageResource: messageImageResource);

            return this;
        }

        private Button CreateButton(string text, string automationId, Color backgroundColor)
        {
            return new Button
            {
                Text = text,
                AutomationId = automationId,
                BackgroundColor = backgroundColor,
                TextColor = buttonTextColor,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 8,
                MinimumHeightRequest = 40,
                HorizontalOptions = LayoutOptions.Fill
            };
        }

        private async Task OnButtonClicked(Button button, Action action)
        {
            await AnimateButtonClick(button);
            // With no action, the button only animates and closes the dialog.
            if (action != null)
            {
                // The dialog stays open until the action finishes. If the action throws, the
                // exception comes out of this await and Close is not reached.
                await Task.Run(action);
            }
            await Close();
        }
    }
}
