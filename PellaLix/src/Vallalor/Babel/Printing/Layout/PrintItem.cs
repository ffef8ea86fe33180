using System;

namespace Vallalor.Babel.Printing.Layout
{
    /// <summary>
    /// Holds one printable line, barcode or graphic. The constructor fixes the kind of item, and
    /// only the text can change afterwards.
    /// </summary>
    public class PrintItem : IPrintItem
    {
        private string text;
        private FontType fontType;
        private PrintItemType printItemType;
        /// <summary>
        /// Starts as 0 x 0, so GraphicsSize is not null for text and barcode items.
        /// </summary>
        private IGraphicsSize graphicsSize = new GraphicsSize(0, 0);
        private bool isPageNumber = false;
        private int hOffset = 0;
        private int vOffset = 0;
        private int barcodeHeight = 0;

        /// <summary>
        /// PrintItem constructor for text print item
        /// </summary>
        /// <param name="text">the text to print</param>
        /// <param name="fontType">the used font type</param>
        public PrintItem(string text, FontType fontType)
        {
            // Text constructors never set printItemType, so it keeps the enum's default value.
            // Offsets and barcode height stay 0.
            this.text = text;
            this.fontType = fontType;
        }

        /// <summary>
        /// PrintItem constructor for text print item of default size
        /// </summary>
        /// <param name="text">the text to print</param>
        public PrintItem(string text)
        {
            // fontType also keeps its default enum value here.
            this.text = text;
        }

        /// <summary>
        /// Barcode item. fontType is left at its default value.
        /// </summary>
        public PrintItem(String text, int barcodeHeight, int hOffset, int vOffset)
        {
            this.text = text;
            this.barcodeHeight = barcodeHeight;
            this.printItemType = PrintItemType.BARCODE;
            this.hOffset = hOffset;
            this.vOffset = vOffset;
        }

        /// <summary>
        /// Graphic item. The text is kept with the size and offsets, and fontType stays at its
        /// default value.
        /// </summary>
        public PrintItem(string text, GraphicsSize graphicsSize, int hOffset, int vOffset)
        {
            printItemType = PrintItemType.GRAPHIC;
            this.text = text;
            this.graphicsSize = graphicsSize;
            this.hOffset = hOffset;
            this.vOffset = vOffset;
        }

        /// <summary>
        /// PrintItem constructor for text print item with pagenumber switch
        /// </summary>
        /// <param name="text">the text to print</param>
        /// <param name="fontType">the used font type</param>
        /// <param name="isPageNumber">true to enable automatic page numbering</param>
        public PrintItem(string text, FontType fontType, bool isPageNumber)
        {
            this.text = text;
            this.fontType = fontType;
            this.isPageNumber = isPageNumber;
        }

        public FontType FontType
        {
            get { return this.fontType; }
        }

        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public bool IsGraphics
        {
            get { return printItemType.Equals(PrintItemType.GRAPHIC); }
        }

        public bool IsBarcode
        {
            get { return printItemType.Equals(PrintItemType.BARCODE); }
        }

        public bool IsText
        {
            get { return printItemType.Equals(PrintItemType.TEXT); }
        }

        public IGraphicsSize GraphicsSize
        {
            get { return graphicsSize; }
        }

        public int HOffset
        {
            get { return hOffset; }
        }

        public int VOffset
        {
            get { return vOffset; }
        }

        public int BarcodeHeight
        {
            get { return barcodeHeight; }
        }

        public bool IsPageNumber
        {
            get
            {
                return isPageNumber;
            }
        }
    }
}
