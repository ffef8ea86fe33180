/*
 * Declares a field-less value type with one shared default instance.
 */
namespace Vallalor.Babel.Printing;

public struct Unit
{
    public static readonly Unit value = default;
}
