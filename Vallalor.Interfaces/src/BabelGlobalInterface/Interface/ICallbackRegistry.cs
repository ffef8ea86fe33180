namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// Token-keyed registry for in-memory callbacks.
    /// </summary>
    public interface ICallbackRegistry
    {
        /// <summary>Stores <paramref name="callback"/>; returns an opaque token.</summary>
        string Register(System.Action callback);

        /// <summary>
        /// Returns the stored callback if any matching token.
        /// </summary>
        bool TryConsume(string id, out System.Action? callback);

        /// <summary>
        /// Typed callbacks take one argument of type T. Like the untyped form, they are keyed by an
        /// opaque string token.
        /// </summary>
        string Register<T>(System.Action<T> callback);
        bool TryConsume<T>(string id, out System.Action<T>? callback);
    }
}
