/*
 * Applies a page's keyboard and initial-focus policy on Android: it sets the soft-input mode,
 * finds a control in the page's visual tree to focus, and optionally hides the keyboard
 * afterwards. ExecutePolicy runs these steps in that order and calls TryFocusAsync, which picks a
 * target through the depth-first FindFirst search and, for an Entry, focuses it on its dispatcher
 * after EnsureHandler has created a platform view.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using Java.Lang.Reflect;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using Object = Java.Lang.Object;
using Method = Java.Lang.Reflect.Method;
using System.Collections.Concurrent;
using Vallalor.Babel.Platforms.Android.Util.Keyboard;
using EditText = Android.Widget.EditText;

namespace Vallalor.Babel.Platforms.Android.Util.Keyboard;

public class AndroidFocusKeyboardPolicyProvider : IKeyboardFocusPolicyProvider
{
    private readonly IKeyboardHelper keyboardHelper;

    public AndroidFocusKeyboardPolicyProvider(IKeyboardHelper keyboardHelper)
    {
        this.keyboardHelper = keyboardHelper ?? throw new ArgumentNullException(nameof(keyboardHelper));
    }

    public async Task ExecutePolicy(
        object pageObj,
        FocusPolicyOptions options,
        CancellationToken ct = default)
    {
        // Anything other than a ContentPage gets no policy beyond hiding the keyboard.
        if (pageObj is not ContentPage page)
        {
            keyboardHelper.HideKeyboard();
            return;
        }

        // 1) Keyboard configuration
        switch (options.KeyboardMode)
        {
            case KeyboardMode.Resize:
                keyboardHelper.EnableResizeMode();
                break;

            case KeyboardMode.Pan:
                keyboardHelper.EnablePanMode();
                break;

            case KeyboardMode.LeaveUnchanged:
                // leave it as-is
                break;
        }

        // 2) Initial focus
        if (!options.DisableInitialFocus && page.Content is not null)
        {
            await TryFocusAsync(
                page.Content,
                options.AutoFocus,
                showImeOnFocus: options.Android.ShowImeOnProgrammaticFocus);
        }

        // 3) Optional: hide after policy
        if (options.HideKeyboardAfterPolicy)
        {
            keyboardHelper.HideKeyboard();
        }
    }

    public async Task<bool> TryFocusAsync(
        object rootObj,
        AutoFocusRequest request,
        bool showImeOnFocus)
    {
        if (rootObj is not VisualElement root) return false;

        // FirstEntry and FirstFocusable accept only enabled, visible views, while AutomationId and
        // ClassId take the first view with an equal id whatever its state.
        var target = request.Kind switch
        {
            AutoFocusKind.None => null,
            AutoFocusKind.FirstEntry => FindFirst(
                    root,
                    v => v is Entry { IsEnabled: true, IsVisible: true }),
            AutoFocusKind.FirstFocusable => FindFirstFocusable(root),
            AutoFocusKind.AutomationId => FindFirst(root, v => v.AutomationId == request.Id),
            AutoFocusKind.ClassId => FindFirst(root, v => v.ClassId == request.Id),
            _ => null
        };

        if (target is null) return false;

        if (target is Entry entry)
        {
            if (entry.Dispatcher is not null)
            {
                await entry.Dispatcher.DispatchAsync(() =>
                {
                    // Make sure we have a platform view
                    EnsureHandler(entry);

                    var platformObj = entry.Handler?.PlatformView;
                    if (platformObj is EditText et)
                    {
                        // ShowSoftInputOnFocus is overridden only around the programmatic focus,
                        // so the IME shows or stays hidden as the options ask; the previous value
                        // is restored on the dispatcher after 250 ms.
                        var prev = et.ShowSoftInputOnFocus;
                        et.ShowSoftInputOnFocus = showImeOnFocus;

                        entry.Focus(); // triggers Android focus inside platform handler

                        // restore the original behavior shortly after
                        _ = Task.Delay(250).ContinueWith(_ =>
                            entry.Dispatcher.Dispatch(() => et.ShowSoftInputOnFocus = prev));
                    }
                    else
                    {
                        entry.Focus();
                    }
                });
            }
            else
            {
                // Very unlikely, but as a last resort:
                entry.Focus();
            }

            // True means focus was requested on a found target, not that the control actually took
            // focus.
            return true;
        }

        // Targets other than Entry are focused directly on the calling thread, without the
        // dispatcher or IME handling.
        target.Focus();
        return true;
    }
    static void EnsureHandler(VisualElement v)
    {
        if (v.Handler is not null) return;

        // Try to find a mauiContext from this element or its parents
        var ctx = v.Handler?.MauiContext;
        if (ctx is null)
        {
            // walk up logical parents
            Element? node = v;
            // The walk starts at the element itself and climbs Parent links until a handler with a
            // MauiContext is found, then falls back to the application's; with no context at all
            // no handler is created and the Entry is focused without an EditText.
            while (ctx is null && node is not null)
            {
                ctx = node.Handler?.MauiContext;
                node = node.Parent;
            }
        }

        // last resort: any application/page context
        ctx ??= Microsoft.Maui.Controls.Application.Current?.Handler?.MauiContext;

        if (ctx is not null)
            v.Handler = v.ToHandler(ctx); // triggers handler connect and PlatformView creation
    }
    

    private static View? FindFirst(VisualElement root, Func<View, bool> predicate)
    {
        // Pre-order depth-first: the root is tested before its children, and children are visited
        // in visual order, so the first match in tree order wins.
        if (root is View rootView && predicate(rootView))
        {
            return rootView;
        }

        if (root is IVisualTreeElement vtee)
        {
            foreach (var child in vtee.GetVisualChildren().OfType<VisualElement>())
            {
                var hit = FindFirst(child, predicate);
                if (hit is not null)
                {
                    return hit;
                }
            }
        }

        return null;
    }

    private static View? FindFirstFocusable(VisualElement root)
    {
        // Only enabled, visible Entry, Editor, Picker and Button controls count as focusable.
        static bool IsFocusable(View v) =>
            v is Entry { IsEnabled: true, IsVisible: true }
            || v is Editor { IsEnabled: true, IsVisible: true }
            || v is Picker { IsEnabled: true, IsVisible: true }
            || v is Button { IsEnabled: true, IsVisible: true };

        return FindFirst(root, IsFocusable);
    }

}
