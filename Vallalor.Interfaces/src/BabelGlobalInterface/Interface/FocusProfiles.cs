/*
 * Chooses a FocusPolicyOptions preset for a page object from its runtime type name. A match in the
 * data-entry stem list switches to the resize preset, a small screen then forces pan mode, and a
 * match in the IME stem list turns on Android's ShowImeOnProgrammaticFocus. Matching is a
 * case-insensitive substring test, and both lists start out as the same built-in array.
 */
using System;

namespace BabelGlobalInterface.Interface;

/// <summary>
/// Resolves default focus policy options based on page type. Cross-platform DTOs and lists only.
/// </summary>
public static class FocusProfiles
{
    // Callers can register additional stems at startup via public property setters.
    private static readonly string[] defaultImeOnFocusStems =
    [
        "TollEnterPoNumber",
        "TollEnterBatch",
        "TestSelectAction",
        "SortReturnClaimFromPlant",
        "SortChangeEmptyProduct",
        "PickEnterSapDocNumber",
        "MdmSearchContainer",
        "MdmInputPalletData",
        "MdmInputIcebinData",
        "MdmInputGenericData",
        "MdmInputCylinderData",
        "MdmInputBundleData",
        "GlLogin",
        "GlEnterQuantity",
        "GlChangePasswd",
        "AnalysisEnterValuesQm",
        "AnalysisDowngrade",
    ];

    /// <summary>
    /// Holds the same array instance as GlobalImeOnFocusStems until a setter assigns a new one.
    /// </summary>
    public static string[] GlobalDataEntryStems { get; set; } = defaultImeOnFocusStems;

    public static string[] GlobalImeOnFocusStems { get; set; } = defaultImeOnFocusStems;

    /// <summary>
    /// Example: a type named MdmInputPalletDataPage contains the stem MdmInputPalletData, so it
    /// gets the data-entry preset, then Pan if IsSmallScreen is true, then the Android IME flag.
    /// </summary>
    public static FocusPolicyOptions ResolveDefaultFor(object pageObj, bool IsSmallScreen = false)
    {
        var defaultOptions = FocusPolicyOptions.NonDataEntryDefault;

        if (pageObj is null)
        {
            // A null page skips the small-screen step, and its empty name never matches a stem, so
            // the result is the plain non-data-entry preset.
            return ApplyImeFlagIfMatched(defaultOptions, typeName: string.Empty);
        }

        var pageName = pageObj.GetType().Name;

        if (ContainsStem(GlobalDataEntryStems, pageName))
        {
            defaultOptions = FocusPolicyOptions.DataEntryDefault;
        }

        // Runs after the preset choice so that a small screen overrides the data-entry preset's
        // Resize mode.
        if (IsSmallScreen)
        {
            defaultOptions = defaultOptions.AsPan();
        }

        return ApplyImeFlagIfMatched(defaultOptions, pageName);
    }

    private static FocusPolicyOptions ApplyImeFlagIfMatched(FocusPolicyOptions baseOptions, string typeName)
    {
        // The nested with keeps any other Android settings and changes only the IME flag.
        return ContainsStem(GlobalImeOnFocusStems, typeName)
            ? baseOptions with
            {
                Android = baseOptions.Android with { ShowImeOnProgrammaticFocus = true },
            }
            : baseOptions;
    }

    private static bool ContainsStem(string[] stems, string typeName)
    {
        if (string.IsNullOrEmpty(typeName) || stems is null || stems.Length == 0)
        {
            return false;
        }

        for (int i = 0; i < stems.Length; i++)
        {
            // Substring match, so GlLogin also matches a longer name such as GlLoginView, in any
            // letter case.
            if (typeName.IndexOf(stems[i], StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
        }

        return false;
    }
}
