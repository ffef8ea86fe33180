/*
 * Builds a one-button alert on the base dialog's containers and runs the button's action before
 * closing. The constructor replaces the base content with a row of corner image and title above
 * the message scroll view, and replaces the buttons with a single button. Setup then fills in the
 * text, stores the action, wires the click handler and fades the view in. OnActionClicked animates
 * the press, awaits the action on the thread pool, then closes.
 */
namespace Vallalor.Babel.Views
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui;
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Layouts;
    using Microsoft.Maui.Controls.Shapes;
    using Microsoft.Maui.Storage;
    using Microsoft.Maui.Media;
    using EventArgs = System.EventArgs;
    using Microsoft.Maui.Handlers;
    using Microsoft.Maui.Platform;
    using BabelGlobalUtil.Dialog;
    using BabelGlobalInterface.Interface;
    using Vallalor.Babel.Util;
    using GlobalOverlay = Vallalor.Babel.Util.GlobalOverlay;

    public class AlertDialogView : ABaseDialogView
    {
        private readonly Button actionButton;
        private Action buttonAction;

        public AlertDialogView()
        {
            this.contentContainer.Children.Clear();

            var grid = new Grid
            {
                ColumnDefinitions =
                {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // Column 0 is Auto-sized for the image, and the title takes the remaining width.
            grid.Children.Add(this.cornerImage);
            Microsoft.Maui.Controls.Grid.SetColumn(this.cornerImage, 0);
            Microsoft.Maui.Controls.Grid.SetRow(this.cornerImage, 0);

            grid.Children.Add(this.dialogTitle);
            Microsoft.Maui.Controls.Grid.SetColumn(this.dialogTitle, 1);
            Microsoft.Maui.Controls.Grid.SetRow(this.dialogTitle, 0);

            this.contentContainer.Children.Add(grid);
            this.contentContainer.Children.Add(this.messageScrollView);

            // Setup overwrites this text with buttonText.
            this.actionButton = new Button
            {
                Text = "OK",
                AutomationId = "DialogOkButton",
                ClassId = ABaseDialogView.OKYES_BUTTON_CLASSID,
                BackgroundColor = defaultButtonColor,
                TextColor = buttonTextColor,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 8,
                HorizontalOptions = LayoutOptions.End,
                MinimumWidthRequest = 80,
                MinimumHeightRequest = 40
            };

            this.buttonContainer.Children.Clear();
            this.buttonContainer.Children.Add(this.actionButton);
        }

        public AlertDialogView Setup(string title, string message, string buttonText, Action buttonAction = null, string messageImageResource = null)
        {
            this.Title = title;
            this.Message = message;

            this.SetMessageImage(messageImageResource);

            this.actionButton.Text = buttonText;
            this.buttonAction = buttonAction;

            // Removing first keeps a single handler when Setup runs again on the same view, so one
            // click does not run the action twice.
            this.actionButton.Clicked -= this.OnActionClicked;
            this.actionButton.Clicked += this.OnActionClicked;

            this.IsVisible = true;

            // Not awaited, so Setup returns before the 500 ms fade ends.
            _ = this.FadeTo(1, 500, Easing.CubicOut);

            this.UpdateScrollIndicator();

            // Always recorded as Alert, also when GlobalOverlay builds this view for a Prism
            // dialog; the stored action skips a null buttonAction.
            this.DialogDefinition = new DialogDefinition(
                IDialogService.DialogType.Alert,
                title,
                message,
                new[] { (buttonText, new Action(() => buttonAction?.Invoke()), IDialogService.DialogButtonRole.Primary) },
                messageImageResource: messageImageResource
            );

            return this;
        }

        public virtual async void OnActionClicked(object sender, EventArgs e)
        {
            if (sender is Button button && button != null)
            {
                await ABaseDialogView.AnimateButtonClick(button);
            }

            // Close waits only for buttonAction to return; an action that itself starts a task, as
            // GlobalOverlay's wrappers do, may still be running when the dialog closes.
            if (this.buttonAction != null) await Task.Run(this.buttonAction);
            await this.Close();
        }

        /// <summary>
        /// Hides rather than overrides the base Close, so a call through an ABaseDialogView
        /// reference runs the base Close directly.
        /// </summary>
        public new async Task Close()
        {
            await base.Close();
        }
    }
}
