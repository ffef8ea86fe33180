using Vallalor.Babel.Navigation.Policy;
using Vallalor.Babel.Views;
using Microsoft.Maui.Controls;

namespace Vallalor.Babel.Navigation;

/// <summary>
/// Specifies a navigation cleanup policy that determines which pages to retain during navigation cleanup operations.
/// </summary>
/// <remarks>The DeliveryKeepMainViewPolicy is designed for scenarios where
/// certain critical pages must be preserved while others are removed. This policy ensures that login, application
/// selection, main, and delivery number entry pages are not cleaned up, which may be necessary to maintain a valid
/// user session or ongoing workflow.</remarks>
internal class DeliveryKeepMainViewPolicy : INavCleanupPolicy
{
    /// <summary>
    /// Determines whether the specified page should be retained during navigation cleanup operations.
    /// </summary>
    /// <remarks>This method is typically used in navigation policies to prevent certain pages, such as login
    /// or main views, from being removed during cleanup.</remarks>
    /// <param name="p">The page to evaluate for retention.</param>
    /// <returns>true if the page is a login, application selection, delivery number entry, or main view page; otherwise, false.</returns>
    public bool Keep(Page p)
    {
        // Same set as the delivery flow policy plus DeliveryMainView, so a cleanup leaves the main
        // delivery screen in place.
        return p is GlLoginView or
               GlSelectApplicationView or
               DeliveryEnterDeliveryNumberView or
               DeliveryMainView;
    }
}
