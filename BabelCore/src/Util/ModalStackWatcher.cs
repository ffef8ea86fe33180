/*
 * Raises ModalStackEmpty when the first window's modal stack goes from non-empty to empty;
 * GlobalOverlay subscribes CloseDialog to it. Initialize hooks Appearing on the window's root
 * page, or on a NavigationPage's current page at that moment, and each appearance runs
 * CheckModalStack against the count stored last time.
 */
using Autofac;
using PellaLix.Action.Abstract;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Util
{
    using Microsoft.Maui.ApplicationModel;
    using Microsoft.Maui.Controls;
    using System;

    public static class ModalStackWatcher
    {
        public static event Action ModalStackEmpty;
        /// <summary>
        /// -1 means nothing has been checked yet, so the first check never raises the event; counts
        /// 1 then 0 raise it, 0 then 0 do not.
        /// </summary>
        private static int previousCount = -1;

        public static void Initialize()
        {
            if (Application.Current?.Windows?.Count > 0)
            {
                var root = Application.Current.Windows[0].Page;
                if (root is NavigationPage navPage)
                {
                    if (navPage.CurrentPage != null)
                    {
                        navPage.CurrentPage.Appearing += (s, e) => CheckModalStack();
                    }
                }
                else if (root != null)
                {
                    root.Appearing += (s, e) => CheckModalStack();
                }
            }
        }

        public static void CheckModalStack()
        {
            int currentCount = Microsoft.Maui.Controls.Application.Current?.Windows[0].Page?.Navigation.ModalStack.Count ?? 0;

            if (previousCount > 0 && currentCount == 0)
            {
                ModalStackEmpty?.Invoke();
            }

            previousCount = currentCount;
        }
    }
}
