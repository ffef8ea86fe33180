namespace Vallalor.Babel.Navigation
{
    /// <summary>
    /// Stack operations on the main window's NavigationPage (App.MainView) and its modal stack.
    /// </summary>
    public class StackController : IStackController
    {
        public IReadOnlyList<Page> NavStack => GetNavigation()?.NavigationStack ?? Array.Empty<Page>();

        public IReadOnlyList<Page> ModalStack => GetNavigation()?.ModalStack ?? Array.Empty<Page>();

        public INavigation GetNavigation() => App.MainView?.Navigation;

        public Task PushAsync(Page page, bool animated = false) => GetNavigation().PushAsync(page, animated);

        public Task PopAsync(bool animated = false) => GetNavigation().PopAsync(animated);

        public Task PushModalAsync(Page page, bool animated = false) => GetNavigation().PushModalAsync(page, animated);

        public Task PopModalAsync(bool animated = false) => GetNavigation().PopModalAsync(animated);

        /// <summary>
        /// Removes pages below the top of the navigation stack; the top page itself can only be
        /// popped.
        /// </summary>
        public Task RemovePagesAsync(IEnumerable<Page> pages, bool animated = false)
        {
            INavigation navigation = GetNavigation();
            foreach (Page page in pages.ToList())
            {
                navigation.RemovePage(page);
            }
            return Task.CompletedTask;
        }
    }
}
