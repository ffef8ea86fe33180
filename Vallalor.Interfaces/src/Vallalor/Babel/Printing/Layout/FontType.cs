/*
 * Font styles for printed text. The aliases reuse the values of the base styles: Normal is 0,
 * Small 1, Medium 2 and Large 3, so BOLD_NORMAL and LABEL_BODY both equal Large, 3.
 */
namespace Vallalor.Babel.Printing.Layout
{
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

        // Names used by the layouts and printers.
        NORMAL_NORMAL = Normal,
        SMALL_NORMAL = Small,
        BOLD_NORMAL = Large,
        ITALIC_NORMAL = NormalUnderlined,
        LABEL_BODY = Large,
        AdbroadBreak = Small,
        CommunicationTextBody = Medium,
        BiggerNormalFont = Large,
        Big = Large,
        Big_Underlined = LargeUnderlined,
        Small_Underlined = NormalUnderlined,
        Big_CompletelyUnderlined = LargeUnderlinedCompletely,
        Small_CompletelyUnderlined = NormalUnderlinedCompletely,
    }
}
