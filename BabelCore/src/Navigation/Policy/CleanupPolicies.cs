/*
 * Maps each cleanup kind to one shared policy instance, created once in static fields, so repeated
 * lookups return the same object.
 */
namespace Vallalor.Babel.Navigation.Policy;

public static class CleanupPolicies
{
    static readonly INavCleanupPolicy none = new NoCleanupPolicy();
    static readonly INavCleanupPolicy loginOnly = new LoginOnlyCleanupPolicy();
    static readonly INavCleanupPolicy keepCore = new KeepCorePagesPolicy();
    static readonly INavCleanupPolicy delivery = new DeliveryFlowCleanupPolicy();
    static readonly INavCleanupPolicy deliveryKeepMainView = new DeliveryKeepMainViewPolicy();

    /// <summary>
    /// An unlisted kind value falls back to the keep-every-page policy rather than throwing.
    /// </summary>
    public static INavCleanupPolicy Get(CleanupKind kind) => kind switch
    {
        CleanupKind.None => none,
        CleanupKind.LoginOnly => loginOnly,
        CleanupKind.KeepCore => keepCore,
        CleanupKind.DeliveryFlow => delivery,
        CleanupKind.DeliveryKeepMainView => deliveryKeepMainView,
        _ => none
    };
}
