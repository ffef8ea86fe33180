/*
 * Static one-slot broadcast of the last navigation source: Raise stores the value and notifies
 * current handlers, and Subscribe replays a stored value once to the new handler.
 */
using System;

public static class NavReturnBus
{
    private static string? last;                      // ① store it
    public static event Action<string>? ReturnedFrom;

    public static void Raise(string source)
    {
        // The value is stored even when handlers exist, so the next subscriber also receives it.
        last = source;
        ReturnedFrom?.Invoke(source);
    }

    public static void Subscribe(Action<string> handler)
    {
        ReturnedFrom += handler;
        // ② replay only for the newcomer
        if (last is not null)
        {
            var v = last; last = null;
            handler(v);
        }
    }
    public static void Unsubscribe(Action<string> handler)
        => ReturnedFrom -= handler;
}
