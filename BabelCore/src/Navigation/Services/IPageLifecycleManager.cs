namespace Vallalor.Babel.Navigation.Services
{
    /// <summary>
    /// Manages page lifecycle (creation and disposal) for both NavigationPage and ModalPage.
    /// </summary>
    public interface IPageLifecycleManager
    {
        /// <summary>
        /// Creates a new page instance of the specified type.
        /// </summary>
        /// <param name="pageType">The page type to instantiate.</param>
        /// <returns>The created page instance.</returns>
        Page CreatePage(Type pageType);

        /// <summary>
        /// Handles cleanup when a page is removed from navigation.
        /// </summary>
        /// <param name="viewName">The base name of the view.</param>
        void OnPageRemoved(string viewName);

        /// <summary>
        /// Disposes a page and cleans up its resources.
        /// Detaches the BindingContext from the View.
        /// Disposes ESignature Resources.
        /// </summary>
        /// <param name="page">The page to dispose.</param>
        void DisposePage(Page page);

        /// <summary>
        /// Checks if a page is tracked by the lifecycle manager.
        /// </summary>
        /// <param name="page">The page to check.</param>
        /// <returns>True if the page is tracked; otherwise, false.</returns>
        bool IsPageTracked(Page page);

        /// <summary>
        /// Checks if a view is present in the given navigation stack.
        /// </summary>
        /// <param name="viewName">The base name of the view.</param>
        /// <param name="navigationStack">The navigation stack to search.</param>
        /// <returns>True if the view is in the stack; otherwise, false.</returns>
        bool IsInNavigationStack(string viewName, IReadOnlyList<Page> navigationStack);
    }
}
