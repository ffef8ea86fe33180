namespace Vallalor.Babel.Printing.Layout
{
    /// <summary>
    /// The underlined variants are separate values, not flags, so no combination of styles is
    /// possible.
    /// </summary>
    public enum FontType
    {
        Normal,
        Small,
        Medium,
        Large,
        NormalUnderlined,
        LargeUnderlined,
        NormalUnderlinedCompletely,
        LargeUnderlinedCompletely,
    }
}
