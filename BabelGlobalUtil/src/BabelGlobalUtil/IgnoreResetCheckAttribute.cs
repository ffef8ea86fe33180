using System;

namespace BabelGlobalUtil
{
    /// <summary>
    /// Marks a field by its presence alone; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IgnoreResetCheckAttribute : Attribute
    {
        // This attribute has no properties or constructors with parameters.
    }
}
