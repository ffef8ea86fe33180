using System;

namespace BabelGlobalInterface.Interface;

/// <summary>
/// Übersetzt App-Lifecycle-Events in C#-Events.
/// </summary>
public interface IAppLifecycleService
{
    /// <summary>
    /// True wenn die App im Vordergrund ist.
    /// </summary>
    bool IsInForeground { get; }

    /// <summary>
    /// Wird aufgerufen, wenn die App in den Hintergrund wechselt.
    /// </summary>
    void OnAppBackgrounded();

    /// <summary>
    /// Wird aufgerufen, wenn die App in den Vordergrund wechselt.
    /// </summary>
    void OnAppForegrounded();

    /// <summary>
    /// Dieses Event wird gefeuert wenn die App in den Hintergrund wechselt.
    /// </summary>
    event EventHandler AppBackgrounded;

    /// <summary>
    /// Dieses Event wird gefeuert wenn die App in den Vordergrund wechselt.
    /// </summary>
    event EventHandler AppForegrounded;
}
