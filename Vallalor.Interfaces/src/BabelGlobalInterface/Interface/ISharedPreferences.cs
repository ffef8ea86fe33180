/*
 * Key-value store for booleans and strings; each read takes a fallback default, and Remove deletes
 * an entry by name.
 */
namespace BabelGlobalInterface.Interface
{
    public interface ISharedPreferences
    {
        bool GetBool(string name, bool defaultValue);

        string GetString(string name, string defaultValue);
        void SetBool(string name, bool value);
        void SetString(string name, string value);
        void Remove(string name);
    }
}
