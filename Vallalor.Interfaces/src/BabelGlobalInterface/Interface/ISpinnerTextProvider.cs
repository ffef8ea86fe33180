using System;

namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// Builds elapsed time / "Please wait" messages.
    /// </summary>
    public interface ISpinnerTextProvider
    {
        /// <summary>
        /// Builds a "Please wait" message with elapsed time.
        /// </summary>
        /// <param name="elapsed">Elapsed time</param>
        /// <param name="prefix">Optional prefix</param>
        string GetPleaseWait(TimeSpan elapsed, string prefix = null);
    }
}
