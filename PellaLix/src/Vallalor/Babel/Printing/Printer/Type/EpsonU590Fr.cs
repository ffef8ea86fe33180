/*
 * Groups a layout's text lines into chunks, one per page and one per font change, and puts blank
 * lines before each chunk. The chunks are then sent one by one through the native PSExternal entry
 * point. Chunks and their font types are kept in two parallel lists that are always appended
 * together and read back by the same index. The layout's content is cleared after grouping and
 * before sending. Between chunks the printer is switched between single and double height as each
 * chunk's font type needs, and a form feed ends the print.
 */
namespace Vallalor.Babel.Printing.Printer.Type
{
    using BabelGlobalInterface.Interface;
    using Vallalor.Babel;
    using Vallalor.Babel.Interface;
    using Vallalor.Babel.Printing.Layout;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Variant of <see cref="EpsonU590"/>, adds free lines for printing receipt.
    /// </summary>
    public class EpsonU590Fr : IPrinter
    {
        /// <summary>
        /// Number of blank lines put before the first chunk of the first page. Every other chunk
        /// gets freeLinesEnd + freeLinesStart, that is 4 + 2 = 6.
        /// </summary>
        private const int freeLinesStart = 2;
        private const int freeLinesEnd = 4;

        private readonly ILoggingService log;
        private readonly IBabelResourceManager manager;
        private readonly IDialogService dialog;

        [DllImport("prtlib.dll", SetLastError = false, CharSet = CharSet.Auto, ExactSpelling = false)]
        private static extern int PSExternal(int commandNumber, string data);

        public EpsonU590Fr(ILoggingService log, IBabelResourceManager manager, IDialogService dialog)
        {
            this.log = log;
            this.manager = manager;
            this.dialog = dialog;
        }

        public string ControlCommand
        {
            get
            {
                return "0000S40";
            }
        }

        public int Quantity
        {
            set
            {
                throw new NotImplementedException();
            }
        }

        public void Print(IPrintLayout layout)
        {
            bool doublePrint = false;
            string endOfLine = "\n";

            // Sends ControlCommand with command number 261 before any data.
            PSExternal(261, this.ControlCommand);
            List<StringBuilder> lstOutputStrings = new List<StringBuilder>();
            List<FontType> lstFontTypes = new List<FontType>();
            try
            {
                int from = 0;
                int linesPerPage = layout.LinesPerPage;
                int to = linesPerPage < layout.Count && linesPerPage > 0 ? linesPerPage : layout.Count;
                int j = 0; /* last row with change of font type */
                StringBuilder output = null;
                FontType lastFontType = layout.DefaultFontSize; /* first font type is set to default*/
                do
                {
                    int i = 0;
                    // Reset per page, so the first text line of each page always starts a chunk,
                    // because i - j == 0 there.
                    j = 0;
                    for (int n = from; n < to; n++)
                    {
                        if (layout.GetItem(n).IsText)
                        {
                            string actualText = layout.GetItem(n).Text;
                            // With LinesPerPage 0 the whole layout is one pass, and only its first
                            // text line starts a chunk here. Otherwise a chunk starts when the
                            // lines since the last font change reach a multiple of LinesPerPage. A
                            // page holds at most LinesPerPage items, so that can only happen at
                            // the page's first text line.
                            if (linesPerPage == 0 ? i == 0 : (i - j) % linesPerPage == 0)
                            {
                                /* if there are more lines with the same font type before text is printed, new text will be printed (problem with printer)*/
                                output = new StringBuilder();
                                lstOutputStrings.Add(output);
                                lastFontType = layout.GetItem(n).FontType;
                                lstFontTypes.Add(lastFontType);

                                /* add free lines so the receipt can be torn on number IBabelItem (without drawn on receipt, after tear of receipt) */
                                int linesEnd =
                                    from == 0 ? freeLinesStart : freeLinesEnd + freeLinesStart;
                                for (int linefeeding = 0; linefeeding < linesEnd; linefeeding++)
                                {
                                    // Appending string.Empty adds nothing, so each iteration
                                    // yields just an empty line.
                                    output.Append(string.Empty);
                                    output.Append(endOfLine);
                                }
                            }
                            else if (lastFontType != layout.GetItem(n).FontType)
                            {
                                /* if next font type is not equal last font type, new text will be printed (problem with printer)*/
                                output = new StringBuilder();
                                // A font change within a page starts a new chunk with the full 6
                                // blank lines, and j marks where that chunk began.
                                lstOutputStrings.Add(output);
                                j = i;
                                lastFontType = layout.GetItem(n).FontType;
                                lstFontTypes.Add(lastFontType);

                                /* add free lines so the receipt can be torn on number IBabelItem (without drawn on receipt, after tear of receipt) */
                                for (int linefeeding = 0; linefeeding < freeLinesEnd + freeLinesStart; linefeeding++)
                                {
                                    output.Append(string.Empty);
                                    output.Append(endOfLine);
                                }
                            }

                            output.Append(actualText);
                            output.Append(endOfLine);
                            i++;
                        }
                    }

                    // Advance one page. With LinesPerPage 0, from becomes Count and the loop ends
                    // after one pass.
                    from = to;
                    to = from + linesPerPage;
                }
                while (from < layout.Count);
            }
            catch (Exception ex)
            {
                // Grouping errors are only logged; whatever chunks were built are still sent.
                this.log.Error(this, "error while printing", ex);
            }

            // Cleared before sending, so the content is gone even if every write fails.
            layout.RemoveContent();

            // Setup sequences are sent once per print. No height command is sent before the first
            // chunk, so a first chunk in a single-height font relies on the printer's current
            // mode.
            PSExternal(266, "\x1B" + "c48");
            PSExternal(266, "\x1B" + "t" + "\x13");
            int fontToSwitch = 0;
            foreach (StringBuilder output in lstOutputStrings)
            {
                // Fixed pause before every chunk, including the first, so a print takes at least
                // 1.2 seconds per chunk.
                Thread.Sleep(1200);
                // Normal and AdbroadBreak map to single height, and BiggerNormalFont and
                // CommunicationTextBody to double height. The command goes out only when
                // doublePrint shows the mode differs; other types keep the current mode.
                switch (lstFontTypes[fontToSwitch++])
                {
                    case FontType.Normal:
                    case FontType.AdbroadBreak:
                        if (doublePrint)
                        {
                            PSExternal(266, "\x1B" + "!" + "\x0");
                            doublePrint = false;
                        }

                        break;

                    case FontType.BiggerNormalFont:
                    case FontType.CommunicationTextBody:
                        if (!doublePrint)
                        {
                            PSExternal(266, "\x1B" + "!" + "\x10");
                            doublePrint = true;
                        }

                        break;
                    default:
                        break;
                }

                // A nonzero result shows one dialog and drops the remaining chunks. The form feed
                // below is still sent.
                if (PSExternal(266, output.ToString()) != 0)
                {
                    this.log.Debug(this, "no printer available");
                    this.dialog.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.OK, null, this.manager.GetString("DELIVERY_CUSTOMERDETAILS_BUTTON_PRINTERROR"), null, null, false);
                    break;
                }
            }

            // Ends the print with an ASCII form feed; the height mode is left as the last chunk
            // set it.
            PSExternal(266, "\x0C");
        }
    }
}
