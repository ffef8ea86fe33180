/*
 * Looks up strings by key, optionally for a given culture and optionally formatted with arguments.
 */
namespace Vallalor.Babel.Interface
{
    using System.Globalization;

    public interface IBabelResourceManager
    {
        string GetString(string param);

        string GetString(string param, params object?[]? args);

        string GetString(string param, CultureInfo cultureInfo);

        string GetString(string param, CultureInfo cultureInfo, params object?[]? args);
    }
}
