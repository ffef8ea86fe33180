using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Navigation.Services
{
    /// <summary>
    /// Creates pages from the container and disposes them when they leave navigation: the page's
    /// action (its BindingContext) is disposed and detached, and a page that holds resources of its
    /// own (the e-signature page) is disposed too.
    /// </summary>
    public class PageLifecycleManager : IPageLifecycleManager
    {
        private readonly HashSet<Page> trackedPages = new();

        [Inject]
        public PageLifecycleManager()
        {
        }

        public Page CreatePage(Type pageType)
        {
            var page = (Page)DIRegistration.Container.Resolve(pageType);
            lock (trackedPages)
            {
                trackedPages.Add(page);
            }
            return page;
        }

        public void OnPageRemoved(string viewName)
        {
            lock (trackedPages)
            {
                trackedPages.RemoveWhere(p => string.Equals(p.GetType().Name, viewName, StringComparison.OrdinalIgnoreCase));
            }
        }

        public void DisposePage(Page page)
        {
            if (page == null)
            {
                return;
            }

            lock (trackedPages)
            {
                trackedPages.Remove(page);
            }

            object context = page.BindingContext;
            page.BindingContext = null;
            (context as IDisposable)?.Dispose();
            (page as IDisposable)?.Dispose();
        }

        public bool IsPageTracked(Page page)
        {
            lock (trackedPages)
            {
                return trackedPages.Contains(page);
            }
        }

        public bool IsInNavigationStack(string viewName, IReadOnlyList<Page> navigationStack)
        {
            return navigationStack.Any(p => string.Equals(p.GetType().Name, viewName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
