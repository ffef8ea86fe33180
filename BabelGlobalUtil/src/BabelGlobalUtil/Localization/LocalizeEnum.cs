using System;

namespace BabelGlobalUtil.Localization
{
    /// <summary>
    /// Localization of enum values: each value names its resource key.
    /// </summary>
    public static class LocalizeEnum
    {
        /// <summary>
        /// The resource key of the text shown for an enum value.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field)]
        public sealed class LocalizableNameAttribute : Attribute
        {
            public LocalizableNameAttribute(string name)
            {
                this.Name = name;
            }

            public string Name { get; }
        }
    }
}
