using System.Threading;
using System.Threading.Tasks;

namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// Pages and roots are typed object, so this contract needs no UI framework reference. Only
    /// ExecutePolicy accepts cancellation.
    /// </summary>
    public interface IKeyboardFocusPolicyProvider
    {
        /// <summary>
        /// Applies the given focus policy to the page.
        /// </summary>
        Task ExecutePolicy(object page, FocusPolicyOptions options, CancellationToken ct = default);

        /// <summary>
        /// Tries to focus the element described by <paramref name="request"/> below <paramref name="rootObj"/>.
        /// </summary>
        Task<bool> TryFocusAsync(object rootObj, AutoFocusRequest request, bool showImeOnFocus);
    }
}
