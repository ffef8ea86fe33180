/*
 * Holds callbacks under random 32-hex-digit ids, so a string can stand for a callback and be
 * redeemed once. TryConsume removes the entry only when the stored delegate's type matches the
 * type asked for.
 */
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Navigation;

public class CallbackRegistry : ICallbackRegistry {
    private readonly Dictionary<string, object> map = new();
    public string Register(Action callback)
    {
        var id = Guid.NewGuid().ToString("N");
        map[id] = callback;
        return id;
    }

    public bool TryConsume(string id, out Action? callback)
    {
        if (map.TryGetValue(id, out var o) && o is Action a)
        {
            map.Remove(id);
            callback = a;
            return true;
        }
        callback = null;
        return false;
    }

    public string Register<T>(Action<T> callback)
    {
        var id = Guid.NewGuid().ToString("N");
        map[id] = callback;
        return id;
    }

    public bool TryConsume<T>(string id, out Action<T>? callback)
    {
        // If the types differ, for example an Action<int> asked for as Action<string> or as plain
        // Action, this returns false and the entry stays until Remove.
        if (map.TryGetValue(id, out var o) && o is Action<T> a)
        {
            map.Remove(id);
            callback = a;
            return true;
        }
        callback = null;
        return false;
    }

    public void Remove(string id) => map.Remove(id);
}
