/*
 * One printable entry: text in a font, a sized graphic, or a barcode with a height, each placed by
 * offsets.
 */
namespace Vallalor.Babel.Printing.Layout
{
    public interface IPrintItem
    {
        bool IsText { get; }

        string Text { get; }

        FontType FontType { get; }

        bool IsGraphics { get; }

        IGraphicsSize? GraphicsSize { get; }

        bool IsBarcode { get; }

        int BarcodeHeight { get; }

        int HOffset { get; }

        int VOffset { get; }
    }
}
