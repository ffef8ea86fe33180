/*
 * Keeps the login, application-selection and delivery-number-entry pages; Keep returns false for
 * every other page type.
 */
namespace Vallalor.Babel.Navigation;

internal class DeliveryFlowCleanupPolicy : Policy.INavCleanupPolicy
{
    public bool Keep(Microsoft.Maui.Controls.Page p)
    {
        return p is Vallalor.Babel.Views.GlLoginView ||
       p is Vallalor.Babel.Views.GlSelectApplicationView ||
       p is Vallalor.Babel.Views.DeliveryEnterDeliveryNumberView;
    }
}
