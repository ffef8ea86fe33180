/*
 * Immutable option records for a page's keyboard mode and initial focus, with platform flags
 * nested under Android and Windows; the presets and AsPan make variants through with-expressions.
 */
namespace BabelGlobalInterface.Interface;

public sealed record AndroidFocusOptions
{
    public bool ShowImeOnProgrammaticFocus { get; init; } = false;
}

public sealed record WindowsFocusOptions
{
    public bool DeferUntilNativeLoaded { get; init; } = false;

    public bool SelectAllTextWhenEntryFocused { get; init; } = true;
}

public sealed record FocusPolicyOptions
{
    /// <summary>
    /// Builds a fresh instance on every read, so a with-copy made by one caller never changes
    /// another caller's preset.
    /// </summary>
    public static FocusPolicyOptions DataEntryDefault => new()
    {
        KeyboardMode = KeyboardMode.Resize,
        AutoFocus = AutoFocusRequest.FirstEntry(),
        SelectAllOnEntryFocus = true,
    };

    /// <summary>
    /// Matches the data-entry preset except that KeyboardMode is Pan.
    /// </summary>
    public static FocusPolicyOptions NonDataEntryDefault => new()
    {
        KeyboardMode = KeyboardMode.Pan,
        AutoFocus = AutoFocusRequest.FirstEntry(),
        SelectAllOnEntryFocus = true,
        HideKeyboardAfterPolicy = false,
    };

    /// <summary>
    /// Returns a copy in which every other setting, including the nested platform records, carries
    /// over unchanged.
    /// </summary>
    public FocusPolicyOptions AsPan() => this with { KeyboardMode = KeyboardMode.Pan };

    public bool DisableInitialFocus { get; init; } = false;
    public KeyboardMode KeyboardMode { get; init; } = KeyboardMode.Resize;
    public AutoFocusRequest AutoFocus { get; init; } = AutoFocusRequest.FirstEntry();
    public bool SelectAllOnEntryFocus { get; init; } = true;
    public bool HideKeyboardAfterPolicy { get; init; } = false;

    public AndroidFocusOptions Android { get; init; } = new();
    public WindowsFocusOptions Windows { get; init; } = new();
}
