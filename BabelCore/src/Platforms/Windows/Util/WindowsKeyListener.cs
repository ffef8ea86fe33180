using BabelGlobalUtil;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
#if WINDOWS
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Windows.System;
#endif

namespace Vallalor.Babel.Platforms.Windows.Util
{
    /// <summary>
    /// Esc, Enter and Tab each have their own hook on the main window's root content, with a
    /// separate attached flag, so each can be added and removed on its own.
    /// </summary>
    public sealed class WindowsKeyListener : IKeyListener
    {
#if WINDOWS
        KeyEventHandler keyDownHandler;
        bool isHandlerAttached;
        UIElement keyTarget;

        Microsoft.UI.Xaml.Window window;
        UIElement escTargetElement;
        KeyEventHandler escHandler;
        bool isEscAttached;
        FrameworkElement accelTargetElement;
        global::Windows.Foundation.TypedEventHandler<UIElement, ProcessKeyboardAcceleratorEventArgs> accelHandler;
#endif

        Action onEsc, onEnter;
        Action onTab;

#if WINDOWS
        UIElement enterTargetElement;
        KeyEventHandler enterPreviewHandler;
        global::Windows.Foundation.TypedEventHandler<UIElement, ProcessKeyboardAcceleratorEventArgs> enterAccelHandler;
        bool isEnterAttached;
#endif

        [Inject]
        public WindowsKeyListener() { }

        /// <summary>
        /// A second call replaces the callback but keeps the hooks already attached.
        /// </summary>
        public void AddEscKeyListener(Action onEscKeyPressed)
        {
            onEsc = onEscKeyPressed;
            AttachEscHandlerIfNeeded();
        }

        public void AddEnterKeyListener(Action onEnterKeyPressed)
        {
            onEnter = onEnterKeyPressed;
            AttachEnterHandlerIfNeeded();
        }

        public void AddTabKeyListener(Action onTabKeyPressed)
        {
            onTab = onTabKeyPressed;
            AttachPageTabHandlerIfNeeded();
        }

        /// <summary>
        /// Unhooks both the preview key and the accelerator handlers, so Esc stops firing from
        /// either path.
        /// </summary>
        public void RemoveEscKeyListener()
        {
            onEsc = null;
            DetachEscHandler();
        }

        /// <summary>
        /// Clears both callbacks before detaching, so a key event already in flight finds null and
        /// does nothing.
        /// </summary>
        public void RemoveEnterTabKeyListener()
        {
            onEnter = null;
            onTab = null;

            DetachPageTabHandler();
            DetachEnterHandler();
        }

        public void RemoveTabKeyListener()
        {
            onTab = null;
            // onTab was just set to null, so this detaches whenever onEnter is also null.
            if (onEnter == null && onTab == null)
                DetachPageTabHandler();
        }

        void AttachEscHandlerIfNeeded()
        {
#if WINDOWS
            if (isEscAttached) return;

            window = BabelCore.WinUI.App.MainWindow;
            // If the window or its content is not ready yet, nothing is attached and the flag
            // stays false, so a later Add call tries again.
            if (window?.Content is not FrameworkElement root) return;

            escHandler = (s, e) =>
            {
                if (e.Key == VirtualKey.Escape && onEsc != null)
                {
                    onEsc();
                    e.Handled = true;
                }
            };
            // Passing true for handledEventsToo makes Esc reach this handler even when a child
            // control has already marked the key handled.
            root.AddHandler(UIElement.PreviewKeyDownEvent, escHandler, true);

            accelHandler = (s, e) =>
            {
                // Accelerator processing covers Esc when the preview path does not receive it;
                // only Esc with no modifiers counts.
                if (e.Key == VirtualKey.Escape && onEsc != null && e.Modifiers == 0)
                {
                    onEsc();
                    e.Handled = true;
                }
            };
            root.ProcessKeyboardAccelerators += accelHandler;

            escTargetElement = root;
            accelTargetElement = root;
            isEscAttached = true;
#endif
        }

        void DetachEscHandler()
        {
#if WINDOWS
            if (!isEscAttached) return;

            if (escTargetElement != null && escHandler != null)
                escTargetElement.RemoveHandler(UIElement.PreviewKeyDownEvent, escHandler);

            if (accelTargetElement != null && accelHandler != null)
                accelTargetElement.ProcessKeyboardAccelerators -= accelHandler;

            escHandler = null;
            accelHandler = null;
            escTargetElement = null;
            accelTargetElement = null;
            // The cached window is dropped as well, so a later attach reads MainWindow again.
            window = null;

            isEscAttached = false;
#endif
        }

        void AttachEnterHandlerIfNeeded()
        {
#if WINDOWS
            if (isEnterAttached) return;

            var content = BabelCore.WinUI.App.MainWindow?.Content;
            if (content is not FrameworkElement root) return;

            enterPreviewHandler = (s, e) =>
            {
                if (e.Key != VirtualKey.Enter || onEnter == null) return;

                var focused = FocusManager.GetFocusedElement(root.XamlRoot) as FrameworkElement;

                if (FindAutoSuggestBoxAncestor(focused) is AutoSuggestBox a)
                {
                    // While an AutoSuggestBox list is open, Enter is left to pick a suggestion
                    // instead of calling onEnter.
                    if (a.IsSuggestionListOpen) return;
                }

                onEnter();
                e.Handled = true;
            };

            root.AddHandler(UIElement.PreviewKeyDownEvent, enterPreviewHandler, true);

            enterAccelHandler = (s, e) =>
            {
                if (e.Key != VirtualKey.Enter || onEnter == null) return;
                // Enter with any modifier, such as Ctrl+Enter, is ignored here.
                if (e.Modifiers != 0) return;

                var focused = FocusManager.GetFocusedElement(root.XamlRoot) as FrameworkElement;

                if (FindAutoSuggestBoxAncestor(focused) is AutoSuggestBox a)
                {
                    if (a.IsSuggestionListOpen) return;
                }

                onEnter();
                e.Handled = true;
            };

            root.ProcessKeyboardAccelerators += enterAccelHandler;

            enterTargetElement = root;
            isEnterAttached = true;
#endif
        }

        void DetachEnterHandler()
        {
#if WINDOWS
            if (!isEnterAttached) return;

            if (enterTargetElement != null && enterPreviewHandler != null)
                enterTargetElement.RemoveHandler(
                    UIElement.PreviewKeyDownEvent,
                    enterPreviewHandler);

            // The accelerator event belongs to UIElement, so the stored target element is enough
            // to remove the handler.
            if (enterTargetElement is FrameworkElement fe &&
                enterAccelHandler != null)
            {
                fe.ProcessKeyboardAccelerators -= enterAccelHandler;
            }

            enterPreviewHandler = null;
            enterAccelHandler = null;
            enterTargetElement = null;
            isEnterAttached = false;
#endif
        }


        void AttachPageTabHandlerIfNeeded()
        {
#if WINDOWS
            if (isHandlerAttached) return;

            var content = BabelCore.WinUI.App.MainWindow?.Content;
            if (content is null) return;

            keyDownHandler = OnKeyDown;
            // This uses the bubbling KeyDown, not preview, and with handledEventsToo it still sees
            // Tab after a control has handled it.
            content.AddHandler(UIElement.KeyDownEvent, keyDownHandler, handledEventsToo: true);
            keyTarget = content;
            isHandlerAttached = true;
#endif
        }

        void DetachPageTabHandler()
        {
#if WINDOWS
            if (!isHandlerAttached || keyTarget is null || keyDownHandler is null) return;
            keyTarget.RemoveHandler(UIElement.KeyDownEvent, keyDownHandler);
            keyDownHandler = null;
            keyTarget = null;
            isHandlerAttached = false;
#endif
        }

#if WINDOWS
        void OnKeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key == VirtualKey.Tab)
            {
                onTab?.Invoke();
                // Tab is marked handled only when a callback exists, so focus moves as normal when
                // none is set.
                e.Handled = onTab != null;
            }
        }
#endif

#if WINDOWS
        static AutoSuggestBox FindAutoSuggestBoxAncestor(DependencyObject d)
        {
            while (d != null)
            {
                if (d is AutoSuggestBox a) return a;
                d = VisualTreeHelper.GetParent(d);
            }
            return null;
        }

        /// <summary>
        /// Depth-first search that returns the first Page found, or null if there is none.
        /// </summary>
        static Page FindPageInVisualTree(DependencyObject root)
        {
            if (root is Page p) return p;

            var count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(root, i);
                var found = FindPageInVisualTree(child);
                if (found is not null) return found;
            }
            return null;
        }
#endif
    }
}
