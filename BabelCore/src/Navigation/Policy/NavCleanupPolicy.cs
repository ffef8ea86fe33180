namespace Vallalor.Babel.Navigation.Policy
{
    // -------------------------
    // CleanupKind + INavCleanupPolicy
    // -------------------------
    public enum CleanupKind { None, LoginOnly, KeepCore, DeliveryFlow, DeliveryKeepMainView }

    /// <summary>
    /// Decides page by page which pages survive stack cleanup. The page passed in may be the UI
    /// page or its View/ModalView page, so implementations must handle both.
    /// </summary>
    public interface INavCleanupPolicy
    {
        /// <summary>
        /// Returns the NavigationPageView to Page that should be kept in the nav stack back navigation.
        /// For modalViews the UI-Page can be filtered.
        /// </summary>
        /// <param name="page">The NavigationPageView to Page to evaluate (UI-Page or its architecture-managed View/ModalView page).</param>
        /// <returns>True if the page should be kept in the nav stack; otherwise, false.</returns>
        public bool Keep(Page page);
    }
}
