using Vallalor.Babel.Util;
using Microsoft.Maui.Controls; // for ContentPage, Entry, etc.
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Platform;
#if WINDOWS
using Microsoft.UI.Xaml; // TextBox is Microsoft.UI.Xaml.Controls
#endif
using System;
using BabelGlobalInterface.Interface;
using AutoFocusKind = BabelGlobalInterface.Interface.AutoFocusKind;

namespace Vallalor.Babel.Platforms.Windows.Util.Keyboard;

#nullable enable

/// <summary>
/// Applies the page's initial-focus policy on Windows. Pages that are not a ContentPage, and pages
/// without content, are left alone.
/// </summary>
public sealed class WindowsKeyboardFocusPolicyProvider : IKeyboardFocusPolicyProvider {
  public async Task ExecutePolicy(object pageObj, FocusPolicyOptions options, CancellationToken ct = default) {
    if (pageObj is not ContentPage page) return;

    if (!options.DisableInitialFocus && page.Content is not null) {
      // give XAML a chance to build platform views
      if (options.Windows.DeferUntilNativeLoaded) {
        // Waiting for the native Loaded event means the platform views exist before the tree is
        // searched. Cancelling ct ends the wait with a TaskCanceledException.
        await EnsureNativeLoadedAsync(page, ct);
      }

      await TryFocusAsync(page.Content, options.AutoFocus, showImeOnFocus: true);
    }
  }

  /// <summary>
  /// Returns false when the root is not a VisualElement, the kind is None or unrecognised, or
  /// nothing matches. Otherwise it returns true once focus was requested.
  /// </summary>
  public Task<bool> TryFocusAsync(object rootObj, AutoFocusRequest request, bool showImeOnFocus) {

    if (rootObj is not VisualElement root) return Task.FromResult(false);

    // FirstEditable accepts only enabled, visible Entry controls. ById matches AutomationId and
    // ByClassId matches ClassId, with no enabled or visible check.
    var candidate = request.Kind switch {
      AutoFocusKind.None => null,
      AutoFocusKind.FirstEditable => FindFirst(root, v => v is Entry { IsEnabled: true, IsVisible: true }),
      AutoFocusKind.FirstFocusable => FindFirstFocusable(root),
      AutoFocusKind.ById => FindFirst(root, v => v is View vv && vv.AutomationId == request.Id),
      AutoFocusKind.ByClassId => FindFirst(root, v => v is View vv && vv.ClassId == request.Id),
      _ => null
    };

    if (candidate is null) return Task.FromResult(false);

    // An Entry is focused through its dispatcher so the native TextBox is touched on the UI
    // thread.
    if (candidate is Entry entry) {
      Func<bool> focusEntry = () => {
        entry.Focus();
        // platform focus  
        EnsureHandler(entry);

#if WINDOWS
        // avoid cast + focus issues; use the WinUI TextBox
        if (!string.IsNullOrEmpty(entry.Text) &&
            entry.Handler?.PlatformView is Microsoft.UI.Xaml.Controls.TextBox tb) {
          try {
            tb.SelectAll(); // select the existing text
          }
          catch {
            // ignore
          }
        }
#endif
        return true;
      };

      if (entry.Dispatcher is not null) {
        return entry.Dispatcher.DispatchAsync(focusEntry);
      }

      return Task.FromResult(focusEntry());
    }
    else {
      candidate.Focus();
    }

    return Task.FromResult(true);
  }

  /// <summary>
  /// Depth-first pre-order search: the root is tested before its children, and children in visual
  /// order, so the first match in that order wins. Children that are not VisualElements are not
  /// searched.
  /// </summary>
  private static View? FindFirst(VisualElement root, Func<View, bool> predicate) {
    if (root is View rv && predicate(rv)) return rv;
    if (root is not IVisualTreeElement vt) return null;

    foreach (var child in vt.GetVisualChildren().OfType<VisualElement>()) {
      if (FindFirst(child, predicate) is { } found) return found;
    }
    return null;
  }
  private static View? FindFirstFocusable(VisualElement root) {
    return FindFirst(root, v =>
        v is Entry { IsEnabled: true, IsVisible: true }
        || v is Editor { IsEnabled: true, IsVisible: true }
        || v is Picker { IsEnabled: true, IsVisible: true }
        || v is Button { IsEnabled: true, IsVisible: true });
  }


  /// <summary>
  /// Completes when the page's native element has loaded, or at once if it already has. The handler
  /// is detached on both load and cancel, so it runs at most once.
  /// </summary>
  private static async Task EnsureNativeLoadedAsync(Page page, CancellationToken ct) {
    // Without a native FrameworkElement there is no Loaded event to wait on, so a 50 ms delay is
    // used instead.
#if WINDOWS
    if (page.Handler?.PlatformView is FrameworkElement fe) {
      if (fe.IsLoaded) return;

      var tcs = new TaskCompletionSource();
      RoutedEventHandler? onLoaded = null;
      onLoaded = (_, __) => { fe.Loaded -= onLoaded; tcs.TrySetResult(); };
      fe.Loaded += onLoaded;

      using var reg = ct.Register(() => { fe.Loaded -= onLoaded; tcs.TrySetCanceled(ct); });
      await tcs.Task;
    }
    else
#endif
    {
      // tiny delay is usually fine 
      await Task.Delay(50, ct);
    }
  }

  /// <summary>
  /// Gives an element without a handler one, built from the nearest ancestor's MauiContext or else
  /// the application's.
  /// </summary>
  private static void EnsureHandler(VisualElement v) {
    if (v.Handler is not null) return;

    var ctx = v.Handler?.MauiContext;
    if (ctx is null) {
      Element? parent = v;
      while (ctx is null && parent is not null) {
        ctx = parent.Handler?.MauiContext;
        parent = parent.Parent;
      }
    }

    ctx ??= Microsoft.Maui.Controls.Application.Current?.Handler?.MauiContext;

    if (ctx is not null) {
      v.Handler = v.ToHandler(ctx);
    }
  }

}
