/*
 * Keep answers true only for login pages, false for others.
 */
namespace Vallalor.Babel.Navigation.Policy;

internal class LoginOnlyCleanupPolicy : INavCleanupPolicy
{
    public bool Keep(Microsoft.Maui.Controls.Page p)
    {
        return p is Vallalor.Babel.Views.GlLoginView;
    }

}
