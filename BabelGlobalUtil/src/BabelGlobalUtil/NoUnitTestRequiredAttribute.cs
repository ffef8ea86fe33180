/*
 * Marks a class or method, once and without being inherited, with a required reason; a null, empty
 * or whitespace-only reason throws when the attribute is constructed.
 */
using System;

namespace BabelGlobalUtil
{
    [AttributeUsage(
    AttributeTargets.Class | AttributeTargets.Method,
    Inherited = false,
    AllowMultiple = false)]
    public sealed class NoUnitTestRequiredAttribute : Attribute
    {
        public string Reason { get; }

        public NoUnitTestRequiredAttribute(string reason)
        {
            if (string.IsNullOrWhiteSpace(reason))
                throw new ArgumentException("Reason must be non-empty", nameof(reason));
            Reason = reason;
        }
    }
}
