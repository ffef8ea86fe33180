using BabelGlobalInterface.Interface;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Navigation.Policy;
using Vallalor.Babel.Navigation.Services;
using Vallalor.Babel.Navigation.Strategy;
using Vallalor.Babel.Navigation.Strategy.BackNavigationStrategy;
using Vallalor.Babel.Util;
using Vallalor.Babel.Views;

namespace Vallalor.Babel.Navigation
{
    /// <summary>
    /// The MAUI navigator. ANavigator reads navigation.xml and checks each move; this class turns a
    /// view name into its page (the class the view definition names, resolved from the container),
    /// puts it on App.MainView and keeps the history. A view already on the stack is returned to
    /// instead of opened twice. Back goes through LinearBackStrategy, modal closing through
    /// SimpleModalCloseStrategy.
    /// </summary>
    public class Navigator : ANavigator
    {
        /// <summary>
        /// The first view and the view a broken session returns to.
        /// </summary>
        private const string LoginView = "glLoginView";

        private readonly IPageLifecycleManager pageLifecycleManager;
        private readonly IBackNavigationStrategy backNavigationStrategy = new LinearBackStrategy();
        private readonly IModalCloseStrategy modalCloseStrategy = new SimpleModalCloseStrategy();

        [Inject]
        public Navigator(IBabelResourceManager manager, IUIDispatcherService uIDispatcherService, ILoggingService logging, IPageLifecycleManager pageLifecycleManager)
            : base(manager, uIDispatcherService, logging)
        {
            this.pageLifecycleManager = pageLifecycleManager;
            StackController = new StackController();
            CreateNavigation(typeof(ANavigator).Assembly);
        }

        public IStackController StackController { get; }

        public override object? CurrentView => StackController.ModalStack.LastOrDefault() ?? StackController.NavStack.LastOrDefault();

        public override async Task Call(string nextView, IDictionary<string, object>? parameters = null)
        {
            await base.Call(nextView, parameters);
            // An invalid move was already reported by the base, which also ends the application.
            if (!viewDef!.IsValidTarget(nextView))
            {
                return;
            }

            await uiDispatcherService!.BeginInvokeOnMainThreadAsync(async () =>
            {
                Page? existing = StackController.NavStack.LastOrDefault(p => ViewNameOf(p) == nextView);
                if (existing != null)
                {
                    await ReturnToAsync(existing, nextView);
                    return;
                }

                Page page = CreatePage(nextView);
                if (parameters != null && page.BindingContext is INavigationAware navigationAware)
                {
                    navigationAware.OnNavigatedTo(parameters);
                }
                SetView(nextView);
                SetAction(nextView);
                await StackController.PushAsync(page);
            });
        }

        /// <summary>
        /// Opens the login page as the root of a new App.MainView.
        /// </summary>
        public override void FirstCall()
        {
            Reset();
            Page loginPage = CreatePage(LoginView);
            SetView(LoginView);
            SetAction(LoginView);
            App.MainView = new NavigationPage(loginPage);
            if (Application.Current?.Windows.Count > 0)
            {
                Application.Current.Windows[0].Page = App.MainView;
            }
        }

        /// <summary>
        /// Marks the current view, so BackToLastMark can return to it.
        /// </summary>
        public override void SetMark()
        {
            HistoryEntry? current = historyStack.Peek();
            if (current != null)
            {
                current.IsReturnMark = true;
            }
        }

        public override bool HasReturnMark()
        {
            return HistoryEntries().Any(e => e.IsReturnMark);
        }

        /// <summary>
        /// Returns to the newest marked view and clears its mark; without a mark nothing happens.
        /// </summary>
        public override void BackToLastMark()
        {
            HistoryEntry? mark = HistoryEntries().LastOrDefault(e => e.IsReturnMark);
            if (mark == null)
            {
                return;
            }
            mark.IsReturnMark = false;

            uiDispatcherService!.BeginInvokeOnMainThread(async () =>
            {
                Page? page = StackController.NavStack.LastOrDefault(p => ViewNameOf(p) == mark.Target);
                if (page != null)
                {
                    await ReturnToAsync(page, mark.Target);
                }
            });
        }

        public override void HistoryStepBack()
        {
            uiDispatcherService!.BeginInvokeOnMainThread(async () =>
            {
                IReadOnlyList<Page> stack = StackController.NavStack;
                if (stack.Count < 2 || viewDef == null)
                {
                    return;
                }

                Page current = stack[^1];
                Page previous = stack[^2];
                await backNavigationStrategy.ExecuteAsync(StackController, viewDef, previous,
                    name =>
                    {
                        // The current entry goes; the previous one is taken off as SetView adds it
                        // again as the current view.
                        historyStack.Pop();
                        historyStack.Pop();
                        SetView(name);
                    },
                    SetAction);
                // With no matching back node the strategy leaves the current page on the stack.
                if (!StackController.NavStack.Contains(current))
                {
                    pageLifecycleManager.DisposePage(current);
                }
            });
        }

        public override void OnBackButtonPressed()
        {
            HistoryStepBack();
        }

        /// <summary>
        /// Passes a back press to the current view, unless the session is broken.
        /// </summary>
        public override void SendBackButtonPressed()
        {
            if (sessionBroken)
            {
                return;
            }

            try
            {
                (CurrentView as Page)?.SendBackButtonPressed();
            }
            catch (Exception ex)
            {
                logging?.Error(this, "SendBackButtonPressed failed", ex);
            }
        }

        /// <summary>
        /// Closes every modal and every page but the login page, and starts the history anew there.
        /// </summary>
        protected override void NavigateToLoginPage()
        {
            uiDispatcherService!.BeginInvokeOnMainThread(async () =>
            {
                while (StackController.ModalStack.Count > 0)
                {
                    await StackController.PopModalAsync();
                }

                INavCleanupPolicy policy = CleanupPolicies.Get(CleanupKind.LoginOnly);
                List<Page> removed = StackController.NavStack.Where(p => !policy.Keep(p)).ToList();
                Page top = StackController.NavStack.LastOrDefault();
                await StackController.RemovePagesAsync(removed.Where(p => p != top));
                if (top != null && removed.Contains(top))
                {
                    await StackController.PopAsync();
                }
                removed.ForEach(pageLifecycleManager.DisposePage);

                Reset();
                SetView(LoginView);
                SetAction(LoginView);
            });
        }

        public override async Task NavigateToModalView(object view)
        {
            await uiDispatcherService!.BeginInvokeOnMainThreadAsync(() => StackController.PushModalAsync((Page)view));
        }

        /// <summary>
        /// Closes the top modal; with closeSpinner, the spinner page when it is on top.
        /// </summary>
        public override async Task CloseModalView(bool closeSpinner = false)
        {
            await uiDispatcherService!.BeginInvokeOnMainThreadAsync(async () =>
            {
                INavigation navigation = StackController.GetNavigation();
                if (modalCloseStrategy.CanHandle(navigation, closeSpinner))
                {
                    await modalCloseStrategy.ExecuteAsync(this, navigation, closeSpinner);
                }
                else if (closeSpinner && navigation.ModalStack.LastOrDefault() is SpinnerDialogPage)
                {
                    await StackController.PopModalAsync();
                }
            });
        }

        /// <summary>
        /// A dialog is active while a page that is not a screen (dialog overlay, spinner) is on the
        /// modal stack.
        /// </summary>
        public override bool IsDialogInNavigationActive()
        {
            return StackController.ModalStack.Any(p => p is not ABaseContentPage);
        }

        public override void ExitApplication()
        {
            logging?.Debug(this, "ExitApplication");
            Application.Current?.Quit();
        }

        public override string GetCurrentView()
        {
            return CurrentView?.GetType().Name ?? string.Empty;
        }

        public override int GetStackCount()
        {
            return StackController.NavStack.Count;
        }

        public override bool IsInNavigationStack(string viewName)
        {
            return pageLifecycleManager.IsInNavigationStack(viewName, StackController.NavStack);
        }

        /// <summary>
        /// Resolves the page of a view from the container by the class its view definition names.
        /// </summary>
        private Page CreatePage(string viewName)
        {
            string className = viewDefs[viewName].ClassName;
            Type pageType = typeof(Navigator).Assembly.GetType(className)
                ?? throw new InvalidOperationException("No page class " + className + " for view " + viewName);
            return pageLifecycleManager.CreatePage(pageType);
        }

        private string? ViewNameOf(Page page)
        {
            string className = page.GetType().FullName;
            return viewDefs.FirstOrDefault(v => v.Value.ClassName == className).Key;
        }

        /// <summary>
        /// Pops the pages above the given one and the history entries above its view.
        /// </summary>
        private async Task ReturnToAsync(Page page, string viewName)
        {
            List<Page> above = StackController.NavStack.SkipWhile(p => p != page).Skip(1).ToList();
            if (above.Count > 1)
            {
                await StackController.RemovePagesAsync(above.Take(above.Count - 1));
            }
            if (above.Count > 0)
            {
                await StackController.PopAsync();
            }
            above.ForEach(pageLifecycleManager.DisposePage);

            while (historyStack.Count > 0 && historyStack.Peek()!.Target != viewName)
            {
                historyStack.Pop();
            }
            historyStack.Pop();
            SetView(viewName);
            SetAction(viewName);
        }

        /// <summary>
        /// The history entries, oldest first; HistoryStack itself only shows its newest entry.
        /// </summary>
        private List<HistoryEntry> HistoryEntries()
        {
            var entries = new List<HistoryEntry>();
            while (historyStack.Count > 0)
            {
                entries.Insert(0, historyStack.Pop()!);
            }
            entries.ForEach(historyStack.Add);
            return entries;
        }
    }
}
