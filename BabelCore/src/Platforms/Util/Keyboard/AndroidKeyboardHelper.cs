/*
 * Controls the Android soft keyboard: showing and hiding it, choosing whether the window resizes
 * or pans for it, and reporting when it appears or disappears. Each action is posted to the main
 * thread. Show, hide and start tracking prefer Platform.CurrentActivity and fall back to the
 * injected context when it is an Activity. Tracking installs an insets listener on the window's
 * decor view; the listener updates isKeyboardVisible and raises KeyboardVisibilityChanged only on
 * a change, and the stop call removes it through the decor saved at start.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics;
using AndroidX.Core.View;
using BabelGlobalInterface.Interface;
using Java.Lang;
using Microsoft.Maui.ApplicationModel;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Platforms.Util.Keyboard
{
#pragma warning disable CA1416
    public class AndroidKeyboardHelper : IKeyboardHelper
    {
        private readonly Context context;
        /// <summary>
        /// Saved by StartKeyboardVisibilityTracking so the stop call detaches the listener from the
        /// same view, even if the current activity has changed since then.
        /// </summary>
        private View? decor;
        /// <summary>
        /// Written only by the insets listener, so it stays false until tracking starts and keeps
        /// its last value after tracking stops.
        /// </summary>
        private bool isKeyboardVisible;
        private IOnApplyWindowInsetsListener? insetsListener;
        public bool IsKeyboardVisible => isKeyboardVisible;

        public bool GetIsKeyboardVisible() => isKeyboardVisible;

        public event Action<bool>? KeyboardVisibilityChanged;

        [Inject]
        public AndroidKeyboardHelper(Context context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public void HideKeyboard()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var activity = Platform.CurrentActivity ?? context as Activity;
                if (activity == null) return;

                var input = activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                if (input == null) return;

                // On Android 11 and later the insets controller is tried first, but the
                // token-based fallbacks below still run afterwards.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
                {
                    try
                    {
                        // Preferred modern approach
                        activity.Window?.InsetsController?.Hide(WindowInsets.Type.Ime());
                    }
                    catch { /* ignore and fall back */ }
                }

                // Fallbacks that commonly work on MAUI/WebView/AppShell setups
                var focus = activity.CurrentFocus; // may be null (IME is typically detached)
                // Tokens are tried from the focused view outward to the decor, its root view and
                // the application window token, and the first non-null one is used.
                if (focus?.WindowToken != null)
                {
                    _ = input.HideSoftInputFromWindow(focus.WindowToken, HideSoftInputFlags.None);
                    return;
                }

                var decor = activity.Window?.DecorView;
                if (decor?.WindowToken != null)
                {
                    _ = input.HideSoftInputFromWindow(decor.WindowToken, HideSoftInputFlags.None);
                    return;
                }

                if (decor?.RootView?.WindowToken != null)
                {
                    _ = input.HideSoftInputFromWindow(decor.RootView.WindowToken, HideSoftInputFlags.None);
                    return;
                }

                if (decor?.ApplicationWindowToken != null)
                {
                    _ = input.HideSoftInputFromWindow(decor.ApplicationWindowToken, HideSoftInputFlags.None);
                }
            });
        }

        public void ShowKeyboard()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var activity = Platform.CurrentActivity ?? context as Activity;
                if (activity is null) return;

                var input = activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
                if (input is null) return;

                // Unlike HideKeyboard, this returns right after the controller call, even when the
                // window or controller is null, so the fallbacks run only if Show throws.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
                {
                    try
                    {
                        activity.Window?.InsetsController?.Show(WindowInsets.Type.Ime());
                        return;
                    }
                    catch { /* fall back below */ }
                }

                var focused = activity.CurrentFocus;
                if (focused is not null)
                {
                    _ = input.ShowSoftInput(focused, ShowFlags.Implicit);
                }
                else
                {
                    // With no focused view there is nothing to pass to ShowSoftInput, so the
                    // keyboard is toggled instead.
                    input.ToggleSoftInput(ShowFlags.Implicit, 0);
                }
            });
        }

        private void SetSoftInputMode(SoftInput flags)
        {
            // Captured before posting, so the mode goes to the activity that was current when the
            // method was called.
            var CurrentActivity = Platform.CurrentActivity;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                CurrentActivity?.Window?.SetSoftInputMode(flags);
            });
        }

        /// <summary>
        /// StateHidden also asks for the keyboard to stay hidden when the window gains focus; pan
        /// mode sets the same flag.
        /// </summary>
        public void EnableResizeMode()
            => SetSoftInputMode(
                SoftInput.AdjustResize | // shrink content height
                SoftInput.StateHidden);

        public void EnablePanMode()
            => SetSoftInputMode(
                SoftInput.AdjustPan | // keep height, pan content
                SoftInput.StateHidden);

        public void RestoreSystemDefault()
            => SetSoftInputMode(SoftInput.AdjustUnspecified | SoftInput.StateUnspecified);

        public void StartKeyboardVisibilityTracking()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var activity = Platform.CurrentActivity ?? context as Activity;
                decor = activity?.Window?.DecorView;
                if (decor is null) return;

                // A view holds a single insets listener, so calling start again replaces the
                // earlier one.
                insetsListener = new FuncInsetsListener((v, insets) =>
                {
                    var visible = insets.IsVisible(WindowInsetsCompat.Type.Ime());
                    // Insets are applied for many reasons besides the keyboard, so the event fires
                    // only when IME visibility actually flips.
                    if (visible != isKeyboardVisible)
                    {
                        isKeyboardVisible = visible;
                        KeyboardVisibilityChanged?.Invoke(visible);
                    }
                    return insets;
                });

                ViewCompat.SetOnApplyWindowInsetsListener(decor, insetsListener);
            });
        }

        public void StopKeyboardVisibilityTracking()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Does nothing if tracking never started or was already stopped.
                if (decor is not null)
                {
                    ViewCompat.SetOnApplyWindowInsetsListener(decor, null);
                    insetsListener = null;
                    decor = null;
                }
            });
        }
    }

#pragma warning restore CA1416

    // Tiny adapter: converts a Func<View, WindowInsetsCompat, WindowInsetsCompat> delegate into IOnApplyWindowInsetsListener
    internal sealed class FuncInsetsListener(Func<View, WindowInsetsCompat, WindowInsetsCompat> handler) : Java.Lang.Object, IOnApplyWindowInsetsListener
    {
        /// <summary>
        /// Derives from Java.Lang.Object so Android can call it as a Java listener; a null handler
        /// fails at construction.
        /// </summary>
        private readonly Func<View, WindowInsetsCompat, WindowInsetsCompat> handler = handler ?? throw new ArgumentNullException(nameof(handler));
        public WindowInsetsCompat OnApplyWindowInsets(View v, WindowInsetsCompat insets) => handler(v, insets);
    }

}
