/*
 * Code-behind for a login page that binds to the injected login action, keeps the password entry's
 * masking in step with a bindable flag, hides a revealed password again after three seconds, and
 * colors the version label from the profile validation result. The action's modal-request event is
 * subscribed in the constructor and again in OnAppearing, and detached in OnDisappearing. The eye
 * toggle, OK button and page exit share one auto-hide cancellation source, which each path cancels
 * and disposes before any new one is created.
 */
using System.ComponentModel;
using Autofac;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Vallalor.Babel.Util;
using Microsoft.Maui.Graphics;
using Prism.Events;

namespace Vallalor.Babel.Views;

/// <summary>
/// Login view providing credential entry, password visibility toggling, and optional
/// product reload.
/// </summary>
public partial class GlLoginView : ABaseContentPage
{
    private readonly GlLoginAction action;
    private CancellationTokenSource? autoHideCts;
    private const int AutoHideMs = 3000;

    /// <summary>
    /// Defaults to true. The change callback pushes the new value into the entry's IsPassword and
    /// swaps the eye button image, with null checks in case the named controls do not exist yet.
    /// </summary>
    public static readonly BindableProperty IsPasswordHiddenProperty =
        BindableProperty.Create(
            nameof(IsPasswordHidden),
            typeof(bool),
            typeof(GlLoginView),
            true,
            propertyChanged: (b, o, n) =>
            {
                var view = (GlLoginView)b;
                if (view.glLoginEditTextPassword != null)
                    view.glLoginEditTextPassword.IsPassword = (bool)n;
                if (view.PasswordEyeButton != null)
                    view.PasswordEyeButton.Source = view.EyeIcon;
                // EyeIcon is computed rather than stored, so its change notice has to be raised
                // here for bindings to it to refresh.
                view.OnPropertyChanged(nameof(EyeIcon));
            });

    public bool IsPasswordHidden
    {
        get => (bool)GetValue(IsPasswordHiddenProperty);
        set => SetValue(IsPasswordHiddenProperty, value);
    }

    /// <summary>
    /// The default is read once, when the static field is set up: the app resource "fenvovan-blue"
    /// if it exists then, otherwise the hex literal.
    /// </summary>
    public static readonly BindableProperty VersionTextColorProperty =
        BindableProperty.Create(
            nameof(VersionTextColor),
            typeof(Color),
            typeof(GlLoginView),
            Application.Current?.Resources.TryGetValue("fenvovan-blue", out var defaultColor) == true
                ? (Color)defaultColor
                : Color.FromArgb("#013b88"),
            propertyChanged: (b, o, n) => ((GlLoginView)b).OnPropertyChanged(nameof(VersionTextColor)));

    /// <summary>
    /// Active text color for the clickable profile/version label (turns red or amber
    /// when the device profile has validation errors or warnings).
    /// </summary>
    public Color VersionTextColor
    {
        get => (Color)GetValue(VersionTextColorProperty);
        set => SetValue(VersionTextColorProperty, value);
    }

    public string EyeIcon => IsPasswordHidden ? "eye_closed.png" : "eye_open.png";

    [Inject]
    public GlLoginView(GlLoginAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();

        BindingContext = action;
        this.action = action;
        // Subscribing here and again in OnAppearing stays single because OnAppearing removes the
        // handler before adding it.
        action.ShowProfileValidationModalRequested += OnShowProfileValidationModalRequested;

        IsPasswordHidden = true;
        glLoginEditTextPassword.PropertyChanged += PasswordEntryPropertyChanged;
    }

    /// <summary>
    /// Re-entrancy flag for PasswordEntryPropertyChanged while it queues a correction.
    /// </summary>
    private bool enforcing;
    private void PasswordEntryPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(Entry.IsPassword))
            return;
        if (enforcing)
            return;

        // If anything else flips IsPassword so it disagrees with IsPasswordHidden, the flag's
        // value is queued back onto the entry. The flag is cleared as soon as the work is queued,
        // so it only blocks re-entry during this call. When the queued assignment runs, the values
        // match and the handler returns early.
        if (glLoginEditTextPassword.IsPassword != IsPasswordHidden)
        {
            enforcing = true;
            Dispatcher.Dispatch(() =>
            {
                glLoginEditTextPassword.IsPassword = IsPasswordHidden;
            });
            enforcing = false;
        }
    }


    protected override async void OnAppearing()
    {
        HeaderControl.IsFromGlLogin = true;
        performPending = true;

        base.OnAppearing();

        // Removing a delegate that is not attached does nothing, so remove-then-add leaves exactly
        // one handler however often the page appears.
        action.ShowProfileValidationModalRequested -= OnShowProfileValidationModalRequested;
        action.ShowProfileValidationModalRequested += OnShowProfileValidationModalRequested;

        // Reapplies masking, icon and color on every appearance, so the page shows the current
        // state after returning from elsewhere.
        glLoginEditTextPassword.IsPassword = IsPasswordHidden;
        PasswordEyeButton.Source = EyeIcon;
        UpdateVersionColor();

        await AnimationHelper.ScaleInWithPulseAsync(glLoginButtonOk);
    }


    private async void OnOkClicked(object? sender, EventArgs e)
    {
        // Stops the pending auto-hide so it cannot change the flag while login runs.
        CancelAutoHideTimer();
        await AnimationHelper.AnimateButtonPressBounceAsync(glLoginButtonOk);
        await action.StartLoginAsync();
    }


    protected override void OnDisappearing()
    {
        // Cancels the timer first so no hide callback is dispatched after the page has left.
        CancelAutoHideTimer();
        glLoginEditTextPassword.PropertyChanged -= PasswordEntryPropertyChanged;
        action.ShowProfileValidationModalRequested -= OnShowProfileValidationModalRequested;

        base.OnDisappearing();

        keyboardHelper?.EnableResizeMode();
    }

    private void OnTogglePasswordVisibilityClicked(object? sender, EventArgs e)
    {
        IsPasswordHidden = !IsPasswordHidden;
        // Revealing starts the 3000 ms auto-hide; hiding by hand cancels it.
        if (!IsPasswordHidden)
            StartAutoHideTimer();
        else
            CancelAutoHideTimer();
    }

    private void StartAutoHideTimer()
    {
        // Cancelling any earlier timer means repeated reveals each get a full three seconds
        // instead of an early hide.
        CancelAutoHideTimer();
        autoHideCts = new CancellationTokenSource();
        var token = autoHideCts.Token;
        _ = Task.Run(async () =>
        {
            try
            {
                await Task.Delay(AutoHideMs, token);
                // Cancellation that arrives just after the delay ends is still honored. The flag
                // is set through the Dispatcher because the delay runs off the UI thread.
                if (!token.IsCancellationRequested)
                    Dispatcher.Dispatch(() => IsPasswordHidden = true);
            }
            catch (TaskCanceledException)
            {
            }
        }, token);
    }

    private void CancelAutoHideTimer()
    {
        // Exceptions from Cancel are ignored so that disposal and clearing always run.
        try { autoHideCts?.Cancel(); } catch { }
        autoHideCts?.Dispose();
        autoHideCts = null;
    }

    private async Task OnShowProfileValidationModalRequested()
    {
        try
        {
            // View and navigator are resolved anew on each request. Any failure is swallowed so
            // the handler never throws back into the action.
            var view = DIRegistration.Container.Resolve<ProfileValidationTestView>();
            var navigator = DIRegistration.Container.Resolve<INavigator>();
            await navigator.NavigateToModalView(view);
        }
        catch (Exception)
        {
        }
    }

    private async void OnVersionLabelTapped(object? sender, EventArgs e)
    {
        await action.OnVersionClickedAsync();
        // Recolors once the action has finished, so the label shows the validation result as it
        // stands then.
        UpdateVersionColor();
    }

    /// <summary>
    /// Forwards the user-label tap to the action.
    /// </summary>
    private void OnUserLabelTapped(object? sender, EventArgs e)
    {
        action.OnUserLabelClicked();
    }

    /// <summary>
    /// Updates the VersionTextColor to red if validation has failure results,
    /// to amber if there are only warnings, or to default blue if valid.
    /// </summary>
    private void UpdateVersionColor()
    {
        try
        {
            var validationService = DIRegistration.Container.Resolve<IProfileValidationService>();
            var result = validationService?.GetValidationResult();
            var defaultColor = GetResourceColor("fenvovan-blue");
            var errorColor = GetResourceColor("Error", Colors.Red);
            var warningColor = GetResourceColor("Warning", Color.FromRgb(255, 200, 0));
            // A failure wins over warnings. For example, IsFailed and HasWarnings both true gives
            // the error color, and a null result gives the default blue.
            VersionTextColor = result?.IsFailed == true &&
                errorColor != null
                ? errorColor
                : result?.HasWarnings == true && warningColor != null
                    ? warningColor
                : defaultColor;
        }
        catch (Exception)
        {
            // Any exception from resolving or validating leaves the label in the default blue.
            VersionTextColor = GetResourceColor("fenvovan-blue");
        }
    }

    private Color GetResourceColor(string key, Color? fallback = null)
    {
        // The resource must exist and be a Color. A key holding another type falls through to the
        // fallback, then to the hex literal.
        if (Application.Current?.Resources.TryGetValue(key, out var value) == true &&
            value is Color colorValue)
        {
            return colorValue;
        }

        return fallback ?? Color.FromArgb("#013b88");
    }
}
