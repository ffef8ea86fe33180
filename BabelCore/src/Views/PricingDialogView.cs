/*
 * Builds a dialog with three price rows placed above the base dialog's message, followed by
 * buttons built from caller tuples. The constructor creates the price grid once. Setup clears and
 * refills the grid and the buttons, so calling Setup again does not stack rows. Each button waits
 * for its press animation, runs its action on a thread-pool thread and then closes the dialog.
 * Setup also records a DialogDefinition that holds the same values.
 */
using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Dialog;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Views
{
    /// <summary>
    /// Dialog with the net, tax and gross price of a delivery, a message below them and the
    /// buttons side by side; the first button confirms.
    /// </summary>
    public class PricingDialogView : ABaseDialogView
    {
        /// <summary>
        /// Three columns: the caption column stretches, and the value and currency columns size to
        /// their content.
        /// </summary>
        private readonly Grid priceGrid;

        public PricingDialogView()
        {
            priceGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnSpacing = 10,
                RowSpacing = 5
            };
            // Inserting at the message's index puts the grid directly above the message, which
            // relies on messageScrollView already being a child of contentContainer.
            contentContainer.Children.Insert(contentContainer.Children.IndexOf(messageScrollView), priceGrid);
        }

        /// <summary>
        /// Returns this so the dialog can be built in one expression.
        /// </summary>
        public PricingDialogView Setup(string netValue, string netCurrency, string taxValue, string taxCurrency, string grossValue, string grossCurrency, string message, (string, Action, IDialogService.DialogButtonRole)[] buttons, string messageImageResource = null)
        {
            Message = message;
            SetMessageImage(messageImageResource);

            // Clearing first means that a repeated Setup replaces the rows instead of adding three
            // more.
            priceGrid.Children.Clear();
            AddPriceRow(0, "Net", netValue, netCurrency);
            AddPriceRow(1, "Tax", taxValue, taxCurrency);
            AddPriceRow(2, "Gross", grossValue, grossCurrency);

            buttonContainer.Children.Clear();
            for (int i = 0; i < buttons.Length; i++)
            {
                // Copied into a local so each click handler captures its own action and not the
                // changing loop index.
                Action buttonAction = buttons[i].Item2;
                var button = new Button
                {
                    Text = buttons[i].Item1,
                    AutomationId = "DialogPricingButton" + i,
                    BackgroundColor = i == 0 ? defaultButtonColor : Colors.Gray,
                    TextColor = buttonTextColor,
                    FontAttributes = FontAttributes.Bold,
                    CornerRadius = 8,
                    MinimumWidthRequest = 80,
                    MinimumHeightRequest = 40
                };
                // Only the first button is tagged as the OK/yes button, matching its default
                // colour; the rest are gray.
                if (i == 0)
                {
                    button.ClassId = OKYES_BUTTON_CLASSID;
                }
                // The click waits for the animation, then for the action if there is one, then
                // closes; a null action goes straight to closing.
                button.Clicked += async (s, e) =>
                {
                    await AnimateButtonClick(button);
                    if (buttonAction != null)
                    {
                        // Task.Run runs the action on a thread-pool thread, not on the UI thread.
                        await Task.Run(buttonAction);
                    }
                    await Close();
                };
                buttonContainer.Children.Add(button);
            }

            IsVisible = true;
            // The fade-in is not awaited, so Setup returns before the 500 ms animation ends.
            _ = this.FadeTo(1, 500, Easing.CubicOut);
            UpdateScrollIndicator();

            // Each Action is wrapped as a Func<Task> that invokes it synchronously and returns a
            // completed task; a null action becomes a no-op. Title is read at this moment.
            DialogDefinition = new DialogDefinition(
                IDialogService.DialogType.Pricing, Title, message,
                buttons.Select(b => (b.Item1, (Func<Task>)(() => { b.Item2?.Invoke(); return Task.CompletedTask; }), b.Item3)).ToArray(),
                null, null, netValue, netCurrency, taxValue, taxCurrency, grossValue, grossCurrency, messageImageResource);

            return this;
        }

        /// <summary>
        /// Setup passes rows 0 to 2; each call puts the caption, the bold right-aligned value and
        /// the currency into columns 0, 1 and 2 of that row.
        /// </summary>
        private void AddPriceRow(int row, string caption, string value, string currency)
        {
            var captionLabel = new Label { Text = caption, FontSize = 16, TextColor = Colors.Black };
            var valueLabel = new Label { Text = value, FontSize = 16, FontAttributes = FontAttributes.Bold, TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.End };
            var currencyLabel = new Label { Text = currency, FontSize = 16, TextColor = Colors.Black };
            priceGrid.Add(captionLabel, 0, row);
            priceGrid.Add(valueLabel, 1, row);
            priceGrid.Add(currencyLabel, 2, row);
        }
    }
}
