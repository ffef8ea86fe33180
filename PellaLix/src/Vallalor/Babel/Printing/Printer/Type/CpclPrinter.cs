/*
 * Rewrites a generic print layout into CPCL label commands in place, then passes it on to the
 * serial printer base. Items are copied out, the layout is emptied, and each item is emitted again
 * as a text, underline, barcode or graphics command at a running vertical offset. When that offset
 * would reach the label size threshold, the commands collected so far are closed as one label: a
 * header goes in front of them and PRINT after them, and counting restarts. Offsets and label
 * boundaries are instance fields reset at each Print, so one instance must not convert two layouts
 * at once.
 */
using System;
using Vallalor.Babel.Printing.Layout;
using Vallalor.Babel.BO;
using Vallalor.Babel.Printing.Printer.Type;
using Vallalor.Babel.Util;
using BabelGlobalInterface.Interface;
using PellaLix.Session;

namespace Vallalor.Babel.Printing.Printer.Type
{
    /// <summary>
    /// CpclPrinter
    /// Implements commands for a printer supporting cpcl language.
    /// For reference:
    /// https://www.a-max.de/download/prog_man/R420_ProgrammManual.pdf	
    /// </summary>
    public class CpclPrinter : SerialPortPrinter
    {

        /// <summary>
        /// The layout being rewritten. Convert2Cpcl sets it and every Add method writes into it, so
        /// those methods rely on a conversion having started.
        /// </summary>
        private IPrintLayout layout;
        protected int fontSizeSmall = 0;
        /// <summary>
        /// Vertical threshold in dots. Once the running offset plus the next step reaches it, the
        /// current label is closed.
        /// </summary>
        protected int labelSize = 52354;
        protected string usedFont = defaultFont;
        protected int fontSizeBig = defaultFontSizeBig;
        protected int underlineOffset = 2;
        /// <summary>
        /// These are static, so changing a step size affects every instance and the public
        /// LineFeedNormal and LineFeedHuge values.
        /// </summary>
        protected static int linefeed = 24;
        protected static int linefeedHuge = 48;
        /// <summary>
        /// Vertical position in dots of the next command within the current label. EndLabel also
        /// writes it into the header as the label height.
        /// </summary>
        private int actualOffset = 0;
        protected static String defaultFont = "7";
        protected static String bulgarianFont = "Cyrill01.cpf";
        protected static int defaultFontSizeBig = 1;
        protected static int bulgarianFontSizeBig = 0;
        /// <summary>
        /// Index in the layout where the current label's commands begin; EndLabel inserts the
        /// header there.
        /// </summary>
        private int lastLabelEnd = 0;
        /// <summary>
        /// Sum of the heights of all labels closed during the current conversion.
        /// </summary>
        private int completeOffset = 0;

        private const string commandStart = "!";
        private const string commandDelimiter = " ";
        public const string commandTerminate = "PRINT";
        private const string commandForm = "FORM";
        private const string commandText = "T";
        private const string commandMultiLine = "ML";
        private const string commandEndMultiLine = "ENDML";
        private const string commandBarcode = "B";
        private const string commandGraphics = "EG";
        private const string commandCountry = "COUNTRY";
        private const string commandUtilities = "UTILITIES";
        private const string commandSetFf = "SETFF";
        protected const string countryFrance = "FRANCE";
        protected const string countryGermany = "GERMANY";
        protected const string countryUSA = "USA";
        protected const string countryBulgaria = "BULGARIA";
        private const string barcodeType39 = "39";
        private const string barcodeType128 = "128";
        private const string barcodeWidth = "1";
        private const string barcodeRatio = "2";
        private const string unitInDots = "IN-DOTS";
        private const string unitInMillimeters = "IN-MILLIMETERS";
        private const string resolution = "200";
        /// <summary>
        /// Passed to SETFF, which reads it in millimetres because SetFf switches units just before.
        /// </summary>
        private const string formFeedValue = "300 2.5";



        public CpclPrinter(ISerialPort serialPort, IDialogService dialogService, ILoggingService log, Interface.IBabelResourceManager manager, ISession session) : base(serialPort, dialogService, log, manager, session)
        {
        }

        public override void Print(Printing.Layout.IPrintLayout layout)
        {
            // The conversion must come first because base.Print receives the same layout object,
            // which by then holds CPCL commands.
            Convert2Cpcl(layout);
            base.Print(layout);
        }

        private void Convert2Cpcl(IPrintLayout layout)
        {
            // A BULGARIA layout switches to the bulgarianFont file with big size 0. Every other
            // country resets to the defaults, so a previous Bulgarian print does not carry over
            // into the next.
            if (layout.Country.Equals(countryBulgaria))
            {
                usedFont = bulgarianFont;
                fontSizeBig = bulgarianFontSizeBig;
            }
            else
            {
                usedFont = defaultFont;
                fontSizeBig = defaultFontSizeBig;
            }

            completeOffset = 0;
            actualOffset = 0;
            lastLabelEnd = 0;
            this.layout = layout;
            // Items are copied to an array before RemoveContent, so the loop can read the
            // originals while the same layout is refilled with commands.
            IPrintItem[] content = this.layout.Items.ToArray();
            this.layout.RemoveContent();
            for (int i = 0; i < content.Length; i++)
            {
                // Graphics is tested before barcode, so an item flagged as both becomes graphics.
                if (content[i].IsGraphics)
                {
                    AddGraphics(content[i].GraphicsSize, content[i].Text, content[i].HOffset, content[i].VOffset);
                }
                else if (content[i].IsBarcode)
                {
                    AddBarcode(content[i].Text, content[i].BarcodeHeight, content[i].HOffset, content[i].VOffset);
                }
                else
                {
                    AddLine(content[i]);
                }
            }
            // The last label is always closed, with quantity 1 and no extra offset. A form feed is
            // added only when the user's OFFLINE_PRINT_FORM_FEED parameter is active.
            EndLabel(0, 1, session.User.ParameterActive("OFFLINE_PRINT_FORM_FEED"));

        }

        private void AddLine(IPrintItem item)
        {
            if (item != null)
            {
                // A blank or whitespace-only line prints nothing and only advances the offset by
                // one normal line feed.
                if (item.Text.Trim().Length > 0)
                {
                    // Big variants advance by linefeedHuge (48) and small ones by linefeed (24).
                    // The Completely variants also underline spaces, and an unrecognised font type
                    // falls back to plain small text.
                    if (FontType.Big.Equals(item.FontType))
                    {
                        AddText(item.Text, usedFont, fontSizeBig, layout.HorizontalOffset, linefeedHuge); // 49 is the next higher value that gives no line-feeds but an additional empty line

                    }
                    else if (FontType.Big_Underlined.Equals(item.FontType))
                    {
                        AddUnderlinedText(item.Text, usedFont, fontSizeBig, layout.HorizontalOffset, linefeedHuge, false);
                    }
                    else if (FontType.Small_Underlined.Equals(item.FontType))
                    {
                        AddUnderlinedText(item.Text, usedFont, fontSizeSmall, layout.HorizontalOffset, linefeed, false);
                    }
                    else if (FontType.Big_CompletelyUnderlined.Equals(item.FontType))
                    {
                        AddUnderlinedText(item.Text, usedFont, fontSizeBig, layout.HorizontalOffset, linefeedHuge, true);
                    }
                    else if (FontType.Small_CompletelyUnderlined.Equals(item.FontType))
                    {
                        AddUnderlinedText(item.Text, usedFont, fontSizeSmall, layout.HorizontalOffset, linefeed, true);
                    }
                    else
                    {
                        AddText(item.Text, usedFont, fontSizeSmall, layout.HorizontalOffset, linefeed);
                    }
                }
                else
                {
                    LineFeed();
                }

            }
        }

        private void CheckLabelSize(int offset)
        {
            // Example: at offset 52340 with a 24-dot step, 52364 reaches 52354. The label is
            // closed with height 52340, and the new command starts at 0 on a new label.
            if ((actualOffset + offset) >= labelSize)
            {
                EndLabel(0, 1, false);
                // The reset comes after EndLabel because EndLabel writes the current height into
                // the header and adds it to completeOffset.
                actualOffset = 0;
            }
        }

        protected void EndLabel(int offset, int qty, bool performFormFeed)
        {
            // All three lines go in at the same index, so they end up in reverse order: first the
            // "!" line with offset, both 200 resolutions, height and quantity, then IN-DOTS, then
            // COUNTRY. For example, height 96 and quantity 1 give "! 0 200 200 96 1".
            layout.InsertLine(lastLabelEnd, new PrintItem(commandCountry + " " + layout.Country));
            layout.InsertLine(lastLabelEnd, new PrintItem(unitInDots));
            layout.InsertLine(lastLabelEnd, new PrintItem(commandStart + " " + offset.ToString() + " " + resolution + " " + resolution + " " + actualOffset.ToString() + " " + qty.ToString()));
            if (performFormFeed)
            {
                // The utilities block goes at the very start of the layout, ahead of every label,
                // and FORM is appended before the closing PRINT.
                SetFf(formFeedValue);
                layout.AddText(commandForm);
            }
            layout.AddText(commandTerminate);
            // The next label's header will be inserted after everything emitted so far, including
            // this PRINT.
            lastLabelEnd = layout.Items.Count;
            completeOffset += actualOffset;
        }

        protected void AddText(string text, string font, int size, int hOffset, int vOffset)
        {
            CheckLabelSize(vOffset);
            // Produces "T font size x y text", where y is the offset before advancing. For
            // example, small text at offset 48 gives "T 7 0 x 48 text" and moves the offset to 72.
            layout.AddText(commandText + " " + font + " " + size.ToString() + " " + hOffset.ToString() + " " + actualOffset.ToString() + " " + text);
            actualOffset += vOffset;
        }

        protected void AddUnderlinedText(string text, string font, int size, int hOffset, int vOffset, bool completely)
        {
            // The text is written first, which may start a new label. The underline is then placed
            // relative to the advanced offset, so it lands on the same label as the text.
            AddText(text, font, size, hOffset, vOffset);
            char[] c = text.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // When completely is false, spaces are kept so only the words are underlined; for
                // example, "AB C" becomes "__ _".
                if (completely || !c[i].Equals(' '))
                {
                    c[i] = '_';
                }
            }
            // y is the text's own position plus underlineOffset. Text written at 48 with step 24
            // leaves the offset at 72, so the underline goes at 72 - 24 + 2 = 50. This line is not
            // checked against the label size.
            layout.AddText(commandText + " " + font + " " + size.ToString() + " " + hOffset.ToString() + " " + (actualOffset - vOffset + underlineOffset).ToString() + " " + new String(c));
        }

        protected void AddGraphics(IGraphicsSize size, string graphics, int hOffset, int vOffset)
        {
            CheckLabelSize(vOffset);
            // Emits "EG width height x y data". The step vOffset comes from the item, not from the
            // graphic's height.
            layout.AddText(commandGraphics + " " + size.Width.ToString() + " " + size.Height.ToString() + " " + hOffset.ToString() + " " + actualOffset.ToString() + " " + graphics);
            actualOffset += vOffset;
        }

        protected void LineFeed()
        {
            CheckLabelSize(linefeed);
            actualOffset += linefeed;
        }

        protected void SetFf(string formFeed)
        {
            // Each line is inserted at index 0, so they end up reversed: "! UTILITIES",
            // IN-MILLIMETERS, the SETFF line, then PRINT at the top of the layout.
            layout.InsertLine(0, new PrintItem(commandTerminate)); // command 'UTILITIES' needs PRINT afterwards
            layout.InsertLine(0, new PrintItem(commandSetFf + " " + formFeed));
            layout.InsertLine(0, new PrintItem(unitInMillimeters));
            layout.InsertLine(0, new PrintItem(commandStart + " " + commandUtilities));
        }

        public static int LineFeedNormal { get { return linefeed; } }
        public static int LineFeedHuge { get { return linefeedHuge; } }

        protected void AddBarcode(string barcode, int height, int hOffset, int vOffset)
        {
            CheckLabelSize(vOffset);
            // Always emits a code 128 barcode with width 1 and ratio 2: "B 128 1 2 height x y
            // data".
            layout.AddText(commandBarcode + " " + barcodeType128 + " " + barcodeWidth + " " + barcodeRatio + " " + height.ToString() + " " + hOffset.ToString() + " " + actualOffset.ToString() + " " + barcode);
            actualOffset += vOffset;
        }
    }
}
