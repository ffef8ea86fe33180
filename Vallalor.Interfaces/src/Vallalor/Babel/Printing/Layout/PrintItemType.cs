/*
 * Kinds of print item; the upper-case aliases share each kind's value.
 */
namespace Vallalor.Babel.Printing.Layout
{
    public enum PrintItemType
    {
        Text,
        Graphics,
        Barcode,

        // Names used by PrintItem.
        TEXT = Text,
        GRAPHIC = Graphics,
        BARCODE = Barcode,
    }
}
