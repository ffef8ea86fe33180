/*
 * Implements ISharedPreferences by passing each string and bool read, write and removal straight
 * to MAUI's Preferences store under the given key.
 */
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Util
{
    using Microsoft.Maui.Storage;

    public class SharedPreferences : ISharedPreferences
    {
        public string GetString(string name, string defaultValue)
        {
            // Preferences returns defaultValue when nothing is stored under name.
            return Preferences.Get(name, defaultValue);
        }

        public bool GetBool(string name, bool defaultValue)
        {
            return Preferences.Get(name, defaultValue);
        }

        public void SetBool(string name, bool value)
        {
            Preferences.Set(name, value);
        }

        public void SetString(string name, string value)
        {
            Preferences.Set(name, value);
        }

        public void Remove(string name)
        {
            Preferences.Remove(name);
        }
    }
}
