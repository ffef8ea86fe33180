using System;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Vallalor.Babel.Util;

/// <summary>
/// The base class supplies contentContainer, buttonContainer, cornerImage, dialogTitle and
/// messageScrollView; the constructor rearranges them into a header row, a message area and two
/// buttons.
/// </summary>
public class ConfirmationDialogView : ABaseDialogView
{
    // Button for confirming
    private readonly Button confirmButton;

    // Button for canceling
    private readonly Button cancelButton;

    // Action to execute when confirmed
    private System.Action confirmAction;

    // Handler currently subscribed to the cancel button
    private EventHandler cancelHandler;

    /// <summary>
    /// Constructor to set up the ConfirmationDialogView.
    /// </summary>
    public ConfirmationDialogView()
    {
        // Clear the content container to rebuild it with header and message
        contentContainer.Children.Clear();

        // Create header grid with corner image and title
        Grid headerGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };

        // Add corner image and title to header grid
        headerGrid.Children.Add(cornerImage);
        // Column 0 is Auto-sized, so the image takes only its own width.
        Grid.SetColumn(cornerImage, 0);
        Grid.SetRow(cornerImage, 0);

        headerGrid.Children.Add(dialogTitle);
        // Column 1 is Star-sized, so the title fills whatever width the image leaves.
        Grid.SetColumn(dialogTitle, 1);
        Grid.SetRow(dialogTitle, 0);

        // Add header and message scroll view to content container
        contentContainer.Children.Add(headerGrid);
        // The message scroll view goes after the header, so the message always appears below the
        // title row.
        contentContainer.Children.Add(messageScrollView);

        // Setup the confirm button
        confirmButton = new Button
        {
            AutomationId = "ConfirmButton",
            Text = "Yes",
            ClassId = OKYES_BUTTON_CLASSID,
            BackgroundColor = defaultButtonColor,
            TextColor = buttonTextColor,
            FontAttributes = FontAttributes.Bold,
            CornerRadius = 8,
            MinimumWidthRequest = 80,
            MinimumHeightRequest = 40,
            HorizontalOptions = LayoutOptions.End
        };

        // Setup the cancel button with gray styling
        cancelButton = new Button
        {
            AutomationId = "CancelButton",
            Text = "No",
            BackgroundColor = Colors.Gray,
            TextColor = buttonTextColor,
            FontAttributes = FontAttributes.Bold,
            CornerRadius = 8,
            MinimumWidthRequest = 80,
            HorizontalOptions = LayoutOptions.End
        };

        // Clear and configure button container with both cancel and confirm buttons
        buttonContainer.Children.Clear();
        buttonContainer.Orientation = StackOrientation.Horizontal;
        buttonContainer.Spacing = 10;
        buttonContainer.HorizontalOptions = LayoutOptions.End;
        // Cancel is added first, so in the horizontal row it sits to the left of confirm.
        buttonContainer.Children.Add(cancelButton);
        buttonContainer.Children.Add(confirmButton);
    }

    /// <summary>
    /// Method to handle the confirm button click event.
    /// </summary>
    /// <param name="s"></param>
    /// <param name="e"></param>
    public async void OnConfirmClicked(object s, EventArgs e)
    {
        // Check if sender is a button and apply animation effects
        if (s is Button clickedButton)
        {
            // Apply animation effect to the button
            await AnimateButtonClick(clickedButton);
        }

        // Execute the confirm action
        if (confirmAction != null)
        {
            // The action runs on a thread-pool thread, so it must not touch UI elements directly;
            // the dialog closes only after it finishes, and an exception thrown here skips the
            // Close call.
            await Task.Run(() => confirmAction());
        }

        // Close the dialog after confirming
        await Close();
    }

    /// <summary>
    /// Setup with invocation callback.
    /// </summary>
    /// <param name="title">title of the dialog</param>
    /// <param name="message">message of the dialog</param>
    /// <param name="confirmText">label of the confirm button</param>
    /// <param name="confirmAction">action executed when confirmed</param>
    /// <param name="cancelText">label of the cancel button</param>
    /// <param name="cancelAction">action executed when the dialog is cancelled</param>
    /// <param name="messageImageResource">source of the message image</param>
    /// <returns>instance of the ConfirmationDialogView</returns>
    public ConfirmationDialogView Setup(string title, string message, string confirmText, System.Action confirmAction, string cancelText, System.Action cancelAction, string messageImageResource = null)
    {
        // Set the title
        this.Title = title;

        // Set the message
        this.Message = message;

        // Setup the message image if provided
        this.SetMessageImage(messageImageResource);

        // Set the label of the confirm button
        confirmButton.Text = confirmText;

        // Set the label of the cancel button
        cancelButton.Text = cancelText;

        // Set the action to execute when confirmed
        this.confirmAction = confirmAction;

        // Subscribe the confirm and cancel button handler functions
        confirmButton.Clicked -= OnConfirmClicked;
        // Unsubscribes the handler from the previous Setup call so that calling Setup again leaves
        // exactly one cancel handler; on the first call cancelHandler is null and removing it has
        // no effect.
        cancelButton.Clicked -= cancelHandler;

        // The handler captures this call's cancelAction, which is why it is stored in a field: the
        // next Setup needs that same delegate instance to unsubscribe it.
        cancelHandler = async (s, e) =>
        {
            // Check if sender is a button and apply animation effects
            if (s is Button clickedButton)
            {
                // The animation finishes before the action starts, so the press feedback is always
                // visible before any work begins.
                await AnimateButtonClick(clickedButton);
            }

            // Execute the cancel action
            if (cancelAction != null)
            {
                // Same as confirm: the action runs off the UI thread and Close waits for it to
                // complete.
                await Task.Run(() => cancelAction());
            }

            // Close the dialog after cancelling
            await Close();
        };

        // Removing before adding keeps repeated Setup calls from stacking OnConfirmClicked and
        // running the confirm action several times per click.
        confirmButton.Clicked += OnConfirmClicked;
        cancelButton.Clicked += cancelHandler;

        // Show the dialog
        IsVisible = true;
        // The fade is not awaited, so Setup returns while the dialog is still animating in.
        this.FadeTo(1, 500, Easing.CubicOut);

        // Update scroll indicator after layout is set up
        UpdateScrollIndicator();

        // Store dialog definition for export/repeat
        DialogDefinition = new BabelGlobalUtil.Dialog.DialogDefinition(
            type: BabelGlobalInterface.Interface.IDialogService.DialogType.Confirmation,
            title: title,
            message: message,
            buttons: [
                (confirmText, confirmAction, BabelGlobalInterface.Interface.IDialogService.DialogButtonRole.Primary),
                (cancelText, cancelAction, BabelGlobalInterface.Interface.IDialogService.DialogButtonRole.Primary)
            ],
            cancelText: cancelText,
            onCancel: cancelAction,
            messageImageResource: messageImageResource);

        // Returns the same instance so callers can chain Setup onto construction.
        return this;
    }
}
