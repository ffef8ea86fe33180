using BabelGlobalInterface.Interface;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Dialog;

/// <summary>
/// Default implementation of ISpinnerTextProvider that builds spinner text from resources.
/// </summary>
public class SpinnerTextProvider : ISpinnerTextProvider
{
    private readonly IBabelResourceManager rm;

    [Inject]
    public SpinnerTextProvider(IBabelResourceManager rm)
    {
        this.rm = rm;
    }

    /// <summary>
    /// Builds spinner text from elapsed time and an optional suffix line.
    /// </summary>
    public string GetPleaseWait(TimeSpan elapsed, string? prefix = null)
    {
        // Localized base text; anything from the resource manager is used as is.
        var rawText = rm.GetString("SPINNER_DIALOG_TEXT");
        // Seconds are shown only from 3 s on, rounded to whole numbers, e.g. 4.6 s gives a line
        // "5s".
        if (elapsed >= TimeSpan.FromSeconds(3))
            rawText = $"{rawText}\n{elapsed.TotalSeconds:0}s";

        // A null, empty or whitespace-only extra line is dropped; otherwise it goes on its own
        // last line.
        return string.IsNullOrWhiteSpace(prefix)
            ? rawText
            : rawText + "\n" + prefix;
    }
}
