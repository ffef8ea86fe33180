using System.Threading;
using System.Threading.Tasks;

namespace BabelGlobalInterface.Interface;

/// <summary>
/// Platform-Abstraktion fuer die Benutzer-Notifikation via Toast-Nachrichten.
/// </summary>
public interface IToastService
{
    /// <summary>
    /// Zeigt einen Toast mit der angegebenen Nachricht an.
    /// </summary>
    /// <param name="message">Die Nachricht die angezeigt wird.</param>
    /// <param name="cancellationToken">Optionales Token fuer Cancellation.</param>
    Task ShowToastAsync(string message, CancellationToken cancellationToken = default);

    /// <summary>
    /// Zeigt einen Toast mit expliziter Dauer an.
    /// </summary>
    /// <param name="message">Die Nachricht die angezeigt wird.</param>
    /// <param name="duration">Dauer: Short oder Long.</param>
    /// <param name="cancellationToken">Optionales Token fuer Cancellation.</param>
    Task ShowToastAsync(string message, ToastDuration duration, CancellationToken cancellationToken = default);
}

/// <summary>
/// Dauer fuer Toast-Nachrichten.
/// </summary>
public enum ToastDuration
{
    /// <summary>
    /// Kurz.
    /// </summary>
    Short,

    /// <summary>
    /// Lang.
    /// </summary>
    Long
}
