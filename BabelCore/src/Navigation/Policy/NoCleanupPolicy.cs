/*
 * Keep answers true for every page, whatever its type.
 */
namespace Vallalor.Babel.Navigation.Policy;

internal class NoCleanupPolicy : INavCleanupPolicy
{
    public bool Keep(Microsoft.Maui.Controls.Page b) => true;
}
