namespace Vallalor.Babel.Dialog;

using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Color = Microsoft.Maui.Graphics.Color;

using Label = Microsoft.Maui.Controls.Label;

/// <summary>
///     Represents a custom dialog page that displays a spinning image and a message.
/// </summary>
public class SpinnerDialogPage : ContentPage
{
    /// <summary>
    /// Chosen once from the resource argument; decides whether the image spins by rotation or plays
    /// its own GIF animation, both at start and at stop.
    /// </summary>
    private readonly bool isAnimatedGif;
    private readonly IUIDispatcherService uIDispatcherService;
    private CancellationTokenSource? cancellationTokenSource;
    private Label? messageLabel;
    private Image spinnerImage;


    /// <summary>
    ///     Initializes a new instance of the <see cref="SpinnerDialogPage" /> class.
    /// </summary>
    /// <param name="message">The message to display.</param>
    /// <param name="uIDispatcherService">The dispatcher used for UI thread calls.</param>
    /// <param name="spinnerImageResource">Optional path to the spinning image resource.</param>
    public SpinnerDialogPage(string message, IUIDispatcherService uIDispatcherService,
        string? spinnerImageResource = null)
    {
        this.uIDispatcherService = uIDispatcherService;
        // Default to schiffchen_round.png if not specified
        var imageSource = spinnerImageResource ?? "Resources/Images/schiffchen_round.png";
        // Only an explicitly passed ".gif" path counts, compared case-insensitively; the default
        // PNG is always rotated.
        isAnimatedGif = !string.IsNullOrEmpty(spinnerImageResource) && spinnerImageResource.EndsWith(".gif", StringComparison.OrdinalIgnoreCase);
        // Make background semi-transparent.
        BackgroundColor = new Color(0, 0, 0, (float)0.58);

        // The layout assigns spinnerImage and messageLabel, so it must run before the animation is
        // started below.
        var layout = CreateSpinnerLayout(message, imageSource);
        Content = layout;

        // Hides the keyboard so it does not sit over the overlay.
        HideKeyboard();

        // Start the spinner animation only for static rotatable images (e.g. PNG)
        // Animated GIFs animate automatically via IsAnimationPlaying
        cancellationTokenSource = new CancellationTokenSource();
        if (!isAnimatedGif)
        {
            // The rotation touches the view, so it is started on the main thread; the returned
            // task is not awaited and ends when the token is cancelled.
            uIDispatcherService.BeginInvokeOnMainThread(() =>
            {
                StartSpinnerAnimationAsync(cancellationTokenSource.Token);
            });
        }
    }

    private void HideKeyboard()
    {
        // Failures to resolve or call the keyboard helper are swallowed so the dialog still opens.
        try
        {
            var keyboard = DIRegistration.Container.Resolve<IKeyboardHelper>();
            keyboard.HideKeyboard();
        }
        catch { }
    }

    /// <summary>
    ///     Creates the spinner layout with the image and message.
    /// </summary>
    private StackLayout CreateSpinnerLayout(string message, string imageSource)
    {
        spinnerImage = new Image
        {
            Source = imageSource,
            WidthRequest = 100,
            HeightRequest = 100,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            IsAnimationPlaying = isAnimatedGif, // Start GIF animation
        };

        messageLabel = new Label
        {
            Text = message,
            TextColor = Colors.White,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.WordWrap,
            HorizontalOptions = LayoutOptions.Fill,
            AutomationId = "SpinnerMessageLabel",
            FontSize = 16,
            Margin = new Thickness(0, 20, 0, 0),
        };

        // Create vertical StackLayout with the image above the message.
        return new StackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            Padding = new Thickness(20),
            WidthRequest = 320,
            Children =
            {
                spinnerImage,
                messageLabel,
            },
        };
    }

    /// <summary>
    ///     Starts the spinner animation.
    /// </summary>
    private async Task StartSpinnerAnimationAsync(CancellationToken token)
    {
        try
        {
            // Each pass adds 360 degrees relative to the current rotation, so the angle keeps
            // growing while the image looks continuously turning.
            while (!token.IsCancellationRequested)
            {
                // Rotate the image by 360 degrees over 1000 milliseconds
                await spinnerImage.RelRotateTo(360, 1000, Easing.Linear);
                // Cancellation checked after each full turn, so one turn may finish after a stop
                // request unless CancelAnimations ends it sooner.
                token.ThrowIfCancellationRequested();
            }
        }
        catch (OperationCanceledException)
        {
            // Animation was cancelled; no action needed.
        }
        catch (Exception)
        {
            // Handle other potential exceptions gracefully
        }
    }

    /// <summary>
    ///     Stops the spinner animation and allows safe disposal of the dialog.
    /// </summary>
    public void StopSpinnerAnimation()
    {
        // Cancel any ongoing spinner animation
        if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
        {
            // Cancel before Dispose so the running loop observes the request.
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
        }

        // A fresh source replaces the disposed one so a later stop call never touches a disposed
        // instance.
        cancellationTokenSource = new CancellationTokenSource();

        // Ensure spinner stops animation safely
        uIDispatcherService.BeginInvokeOnMainThread(() =>
        {
            if (!isAnimatedGif)
            {
                // Ends the rotation in flight and resets the angle to its upright start.
                spinnerImage.CancelAnimations(); // Stop any remaining animations
                spinnerImage.Rotation = 0;
            }
            else
            {
                spinnerImage.IsAnimationPlaying = false;
            }
        });
    }

    /// <summary>
    ///     Updates the message displayed in the dialog.
    /// </summary>
    [NoUnitTestRequired("Platform-specific calls, no unit tests required")]
    public void UpdateMessage(string newMessage)
        => uIDispatcherService.BeginInvokeOnMainThread(() =>
        {
            // Null only if called before the layout was built; the update is queued to the main
            // thread.
            if (messageLabel != null)
            {
                messageLabel.Text = newMessage;
            }
        });

    /// <summary>
    /// Returning true consumes the back button so the overlay cannot be dismissed by the user.
    /// </summary>
    protected override bool OnBackButtonPressed()
        // Prevent back button action.
        => true;
}
