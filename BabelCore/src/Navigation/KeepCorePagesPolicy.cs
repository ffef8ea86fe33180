/*
 * Keep answers true only for login and application-selection pages, false for all others.
 */
namespace Vallalor.Babel.Navigation;

internal class KeepCorePagesPolicy : Policy.INavCleanupPolicy
{
    public bool Keep(Microsoft.Maui.Controls.Page p)
    {
        return p is Vallalor.Babel.Views.GlLoginView ||
           p is Vallalor.Babel.Views.GlSelectApplicationView;
    }

}
