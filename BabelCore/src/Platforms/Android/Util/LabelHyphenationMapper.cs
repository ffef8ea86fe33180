/*
 * Adds a step to the MAUI Label handler mapping. On Android 6.0 and later, labels with the
 * TextHyphenation flag enabled get full hyphenation and balanced line breaking on their native
 * text view. Labels mapped after Apply runs are affected.
 */
using Android.OS;

using Microsoft.Maui;
using Microsoft.Maui.Handlers;

using Vallalor.Babel.Util;


namespace Vallalor.Babel.Platforms.Android.Util
{
    internal static class LabelHyphenationMapper
    {
        public static void Apply()
        {

        LabelHandler.Mapper.AppendToMapping("Hyphenation",
                (handler, view) =>
                {
                    if (view is not Microsoft.Maui.Controls.Label lbl)
                        return;

                    // Labels without the flag keep the platform's default line breaking.
                    if (!TextHyphenation.GetEnable(lbl))
                    {
                        return;
                    }

                    // HyphenationFrequency and BreakStrategy exist only from API 23 (M), so older
                    // devices return here unchanged.
                    if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                        return;

                    if (handler.PlatformView is { } tv)
                    {
                        // 1) ask for a certain hyphen frequency
                        tv.HyphenationFrequency = global::Android.Text.HyphenationFrequency.Full;

                        // 2) allow the line‑breaking algorithm to actually insert hyphens
                        tv.BreakStrategy = global::Android.Text.BreakStrategy.Balanced;
                    }
                });
        }
    }
}
