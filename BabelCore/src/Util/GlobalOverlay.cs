using Autofac;
using PellaLix.Action.Abstract;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using BabelGlobalUtil.Dialog;
using Vallalor.Babel;
using Vallalor.Babel.Views;
#if WINDOWS
using UI = Microsoft.UI;
#endif

namespace Vallalor.Babel.Util
{
    using Microsoft.Maui.ApplicationModel;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Devices;
    using Microsoft.Maui.Graphics;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    /// <summary>
    /// Static host for one shared modal overlay page; Initialize must run before ShowDialog, which
    /// otherwise throws InvalidOperationException.
    /// </summary>
    public static class GlobalOverlay
    {
        private static INavigator navigator;
        private static IKeyboardHelper keyboardHelper;
        private static IKeyListener keyListener;
        private static ContentPage overlayPage;
        private static View currentDialogView;
        /// <summary>
        /// Cleared on every show and set on close, so the Android ModalPopped handler can tell an
        /// intended close from a back-button pop.
        /// </summary>
        private static bool allowDialogClose = false;
        /// <summary>
        /// True only while the overlay page exists, is visible and is still on the main view's
        /// modal stack.
        /// </summary>
        public static bool IsDialogDisplayed => overlayPage != null && overlayPage.IsVisible && Vallalor.Babel.App.MainView.Navigation.ModalStack.Contains(overlayPage);
        /// <summary>
        /// One slot, so ShowDialog and CloseDialog never interleave their modal stack pushes and
        /// pops.
        /// </summary>
        private static readonly SemaphoreSlim overlaySemaphore = new SemaphoreSlim(1, 1);
        private static View overlayView;
        private static bool overlayDisplayed;

        public static void Initialize()
        {
            navigator = BabelGlobalUtil.DIRegistration.Container.Resolve<INavigator>();
            keyboardHelper = BabelGlobalUtil.DIRegistration.Container.Resolve<IKeyboardHelper>();
            keyListener = BabelGlobalUtil.DIRegistration.Container.Resolve<IKeyListener>();

            // The #40000000 background gives the dimmed look behind every dialog; this page is
            // reused, only its Content is swapped per dialog.
            overlayPage = new ContentPage
            {
                AutomationId = "GlobalOverlayPage",
                BackgroundColor = Color.FromArgb("#40000000"),
                Content = new Grid { AutomationId = "GlobalOverlayRoot"}
            };

            // Subscribes before the watcher so an emptied modal stack closes the dialog through
            // CloseDialog.
            BlockAndroidBackButton();
            ModalStackWatcher.Initialize();
            ModalStackWatcher.ModalStackEmpty += GlobalOverlay.CloseDialog;
        }

        /// <summary>
        /// Adds a dim BoxView over the first window's page without pushing a modal; repeated calls
        /// add nothing while one is shown.
        /// </summary>
        public static void ShowOverlayOnly()
        {
            if (overlayDisplayed)
            {
                return;
            }

            var page = Microsoft.Maui.Controls.Application.Current.Windows[0].Page as Microsoft.Maui.Controls.ContentPage;
            // Only a ContentPage whose Content is a Layout can host the box; otherwise nothing is
            // added and the flag stays false.
            if (page?.Content is Microsoft.Maui.Controls.Layout parent)
            {
                var box = new Microsoft.Maui.Controls.BoxView
                {
                    Color = Microsoft.Maui.Graphics.Color.FromRgba(0, 0, 0, 0.4),
                    VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Fill,
                    HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Fill,
                    AutomationId = "GlobalOverlayOnly"
                };
                overlayView = box;
                parent.Add(overlayView);
                overlayDisplayed = true;
            }
        }

        public static void HideOverlayOnly()
        {
            if (!overlayDisplayed)
            {
                return;
            }

            // The flag is reset even when the page or layout is no longer found, so a later show
            // can add a fresh box.
            var page = Microsoft.Maui.Controls.Application.Current.Windows[0].Page as Microsoft.Maui.Controls.ContentPage;
            if (page?.Content is Microsoft.Maui.Controls.Layout parent && overlayView != null)
            {
                parent.Remove(overlayView);
                overlayView = null;
            }

            overlayDisplayed = false;
        }

        /// <summary>
        /// Shows a dialog on the shared overlay page; at least one button is required, Confirmation
        /// and Pricing need two.
        /// </summary>
        public static async Task ShowDialog(
                IDialogService.DialogType dialogType,
                string title,
                string message,
                (string, Action, IDialogService.DialogButtonRole)[] buttons,
                string cancelButtonText = "",
                Action onCancel = null,
                string netValue = "",
                string netCurrency = "",
                string taxValue = "",
                string taxCurrency = "",
                string grossValue = "",
                string grossCurrency = "",
                string messageImageResource = null)
        {
            await overlaySemaphore.WaitAsync();
            try
            {
                // Checked before waiting on anything visible so a bad call fails without touching
                // the keyboard or the stack.
                if (buttons == null || buttons.Length == 0)
                {
                    throw new ArgumentException("At least one button is required for the dialog.");
                }

                keyboardHelper.HideKeyboard();

                if (overlayPage == null)
                {
                    throw new InvalidOperationException("GlobalOverlay is not initialized.");
                }

                var lastPage = Vallalor.Babel.App.MainView?.Navigation?.NavigationStack.LastOrDefault();
                // Marks the page beneath so it skips its own initialization once when the dialog
                // closes and it reappears.
                if (lastPage is { BindingContext: AAction action })
                {
                    action.SkipInitializationOnce = true;
                }

                allowDialogClose = false;
                currentDialogView = GetDialogView(dialogType, title, message, buttons, cancelButtonText, onCancel, netValue, netCurrency, taxValue, taxCurrency, grossValue, grossCurrency, messageImageResource);

                // A fresh grid per dialog replaces the previous dialog's content instead of
                // stacking it.
                var grid = new Grid { AutomationId = "GlobalOverlayRoot" };

                var gestureRecognizer = new TapGestureRecognizer();
                grid.GestureRecognizers.Add(gestureRecognizer);
                grid.Children.Add(currentDialogView);
                overlayPage.Content = grid;

                // If the overlay is already pushed, only its content changes; it is not pushed
                // twice and focus is not reset.
                if (!Vallalor.Babel.App.MainView.Navigation.ModalStack.Contains(overlayPage))
                {
                    overlayPage.IsVisible = true;
                    await navigator.NavigateToModalView(overlayPage);

                    SetFocusOnDialog();
                }
            }
            finally
            {
                overlaySemaphore.Release();
            }
        }

        /// <summary>
        /// async void, so exceptions here are not observed by ShowDialog; focus is attempted on the
        /// OK button first, then the dialog's platform element.
        /// </summary>
        private static async void SetFocusOnDialog()
        {
           await MainThread.InvokeOnMainThreadAsync(() =>
           {
               if (currentDialogView is ABaseDialogView dialogView)
               {
                   var okButton = dialogView.FindOkButton();
                   if (okButton?.Focus() == true)
                   {
                       return;
                   }
               }

#if WINDOWS
               if (currentDialogView?.Handler?.PlatformView is UI.Xaml.UIElement uiElement)
               {
                   try
                   {
                       // The native focus call can throw; failure only means no initial focus.
                       uiElement.Focus(UI.Xaml.FocusState.Programmatic);
                   }
                   catch
                   {

                   }
               }
#endif
           });
        }

        /// <summary>
        /// async void so it can be an Action handler for ModalStackEmpty; callers cannot await its
        /// completion.
        /// </summary>
        public static async void CloseDialog()
        {
            await overlaySemaphore.WaitAsync();
            try
            {
                // Set before popping so the Android handler does not push the overlay straight
                // back.
                allowDialogClose = true;

                if (Vallalor.Babel.App.MainView.Navigation.ModalStack.Contains(overlayPage))
                {
                    await navigator.CloseModalView();
                    await SafeSetVisible(overlayPage, false);
                }
            }
            finally
            {
                overlaySemaphore.Release();
            }
        }

        /// <summary>
        /// Sets IsVisible directly on the main thread and marshals the set otherwise.
        /// </summary>
        public static async Task SafeSetVisible(VisualElement element, bool value)
        {
            if (MainThread.IsMainThread)
            {
                element.IsVisible = value;
            }
            else
            {
                await MainThread.InvokeOnMainThreadAsync(() => element.IsVisible = value);
            }
        }

        private static View GetDialogView(
                IDialogService.DialogType dialogType,
                string title,
                string message,
                (string, Action, IDialogService.DialogButtonRole)[] buttons,
                string cancelButtonText = "",
                Action onCancel = null,
                string netValue = "",
                string netCurrency = "",
                string taxValue = "",
                string taxCurrency = "",
                string grossValue = "",
                string grossCurrency = "",
                string messageImageResource = null)
        {
            if (buttons == null || buttons.Length == 0)
            {
                throw new ArgumentException("At least one button is required for the dialog.");
            }

            // Alert and Confirmation actions are wrapped in Task.Run, so those callbacks run off
            // the UI thread.
            View dialogView = dialogType switch
            {
                IDialogService.DialogType.Multible => string.IsNullOrWhiteSpace(cancelButtonText)
                    ? new MultipalButtonsDialogView { IsVisible = true }.Setup(title, message, null, null, true, messageImageResource, buttons)
                    : new MultipalButtonsDialogView { IsVisible = true }.Setup(title, message, cancelButtonText, onCancel, false, messageImageResource, buttons),

                IDialogService.DialogType.Alert or IDialogService.DialogType.Prism => new AlertDialogView { IsVisible = true, KeyListener = keyListener }.Setup(title, message, buttons[0].Item1,() => Task.Run(buttons[0].Item2), messageImageResource),

                IDialogService.DialogType.Confirmation when buttons.Length >= 2 => new ConfirmationDialogView { IsVisible = true, KeyListener = keyListener }.Setup(title, message, buttons[0].Item1, () => Task.Run(buttons[0].Item2), buttons[1].Item1, () => Task.Run(buttons[1].Item2), messageImageResource),

                IDialogService.DialogType.Pricing when buttons.Length >= 2 => new Vallalor.Babel.Views.PricingDialogView { IsVisible = true }.Setup(netValue, netCurrency, taxValue, taxCurrency, grossValue, grossCurrency, message, buttons, messageImageResource),

                _ => throw new ArgumentException("Invalid Dialog Type or insufficient buttons provided.")
            };

            return dialogView;
        }

        /// <summary>
        /// Any pop of the overlay not flagged by CloseDialog, such as the Android back button,
        /// pushes the overlay again.
        /// </summary>
        private static void BlockAndroidBackButton()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                Microsoft.Maui.Controls.Application.Current.ModalPopped += async (sender, e) =>
                {
                    if (e.Modal == overlayPage && !allowDialogClose)
                    {
                        await MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            if (!Vallalor.Babel.App.MainView.Navigation.ModalStack.Contains(overlayPage))
                            {
                                await navigator.NavigateToModalView(overlayPage);
                            }
                        });
                    }
                };
            }
        }
    }
}
