namespace Vallalor.Babel.Navigation
{
    /// <summary>
    /// Provides a unified abstraction for managing both navigation and modal page stacks.
    /// </summary>
    public interface IStackController
    {
        /// <summary>
        /// Gets the current snapshot of the NavigationPage stack.
        /// Excludes pages on ModalNavigation.
        /// </summary>
        IReadOnlyList<Page> NavStack { get; }

        /// <summary>
        /// Gets the current snapshot of the ModalPage stack.
        /// </summary>
        IReadOnlyList<Page> ModalStack { get; }

        /// <summary>
        /// Gets the current NavigationPage Interface.
        /// </summary>
        INavigation GetNavigation();

        /// <summary>
        /// Pushes a NavigationPage onto the navigation stack.
        /// </summary>
        Task PushAsync(Page page, bool animated = false);

        /// <summary>
        /// Pops a NavigationPage from the navigation stack.
        /// </summary>
        Task PopAsync(bool animated = false);

        /// <summary>
        /// Pushes a ModalPage into the modal stack.
        /// </summary>
        Task PushModalAsync(Page page, bool animated = false);

        /// <summary>
        /// Pops the top-most ModalPage from the modal stack.
        /// </summary>
        Task PopModalAsync(bool animated = false);

        /// <summary>
        /// Removes one or more pages from the navigation stack.
        /// </summary>
        Task RemovePagesAsync(IEnumerable<Page> pages, bool animated = false);
    }
}
