/*
 * Prints a layout through the native PSExternal entry point. Print hands the layout to
 * PrintMotorola, which first groups the layout's text lines into chunks and only then talks to the
 * printer. Each chunk is a StringBuilder paired by position with a FontType in a parallel list, so
 * both lists must always grow together. The layout's content is removed after grouping and before
 * anything is sent, whether or not grouping failed. Sending starts with fixed setup sequences.
 * Each chunk is then written after switching the printer between single and double height as its
 * font type needs, and the print ends with a height reset and a form feed.
 */
namespace Vallalor.Babel.Printing.Printer.Type
{
    using PellaLix.Session;
    using BabelGlobalInterface.Interface;
    using Vallalor.Babel;
    using Vallalor.Babel.Printing.Layout;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using Vallalor.Babel.Interface;

    public class EpsonU590 : IPrinter
    {
        private readonly ILoggingService log;
        private readonly IBabelResourceManager manager;
        private readonly IHardwareType hardwareType;
        private readonly ISession session;
        private readonly IDialogService dialog;

        /// <summary>
        /// Raw ESC-prefixed sequences sent with command number 266. The two height commands differ
        /// only in their last byte, and doublePrint in PrintMotorola tracks which of them was sent
        /// last.
        /// </summary>
        private const string commandSingleHeight = "\x1B" + "!" + "\x0";
        private const string commandDoubleHeight = "\x1B" + "!" + "\x10";
        private const string commandActivatePaperSensor = "\x1B" + "c48";
        private const string commandCodePage858 = "\x1B" + "t" + "\x13";

        /// <summary>
        /// Native entry point for every printer exchange here. The first argument selects the
        /// operation: 261 is used with ControlCommand and 266 with raw data. A nonzero result from
        /// a 266 write is treated as a print failure.
        /// </summary>
        [DllImport("prtlib.dll", SetLastError = false, CharSet = CharSet.Auto, ExactSpelling = false)]
        private static extern int PSExternal(int commandNumber, string data);

        public EpsonU590(ISession session, ILoggingService log, IBabelResourceManager manager, IHardwareType hardwareType, IDialogService dialog)
        {
            this.log = log;
            this.manager = manager;
            this.hardwareType = hardwareType;
            this.session = session;
            this.dialog = dialog;
        }

        /// <summary>
        /// Sent with command number 261 at the start of each print, before any data.
        /// </summary>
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

        /// <summary>
        /// Printing is synchronous and blocks for at least 1.2 seconds per chunk, because of the
        /// pause before each write.
        /// </summary>
        public void Print(IPrintLayout layout)
        {
            this.PrintMotorola(layout);
        }

        private void PrintMotorola(IPrintLayout layout)
        {
            // Tracks whether double height was the last mode sent. It starts false to match the
            // single-height command sent before the chunk loop.
            bool doublePrint = false;
            string endOfLine = "\n";

            PSExternal(261, this.ControlCommand);
            List<StringBuilder> lstOutputStrings = new List<StringBuilder>();
            List<FontType> lstFontTypes = new List<FontType>();
            try
            {
                int from = 0;
                int linesPerPage = layout.LinesPerPage;
                // LinesPerPage bounds each pass only when it is positive and smaller than Count;
                // otherwise the whole layout is one pass. For example, 100 items at 50 per page
                // give passes 0-50 and 50-100, while 0 or 200 per page gives a single pass 0-100.
                int to = linesPerPage < layout.Count && linesPerPage > 0 ? linesPerPage : layout.Count;
                // Not reset between pages, so (i - j) can be negative on a later page. In C# a
                // negative remainder is nonzero, so such a line starts no chunk through the
                // 50-line rule.
                int j = 0; // last row with change of font type */
                StringBuilder output = null;
                FontType lastFontType = layout.DefaultFontSize; /* first font type is set to default*/
                do
                {
                    // Counts text lines within the current pass only; non-text items are skipped
                    // and do not advance it.
                    int i = 0;
                    for (int n = from; n < to; n++)
                    {
                        if (layout.GetItem(n).IsText)
                        {
                            string actualText = layout.GetItem(n).Text;
                            // A new chunk starts whenever the number of text lines since the last
                            // font change is a multiple of 50, including the first text line of
                            // the first pass. With j = 0, chunks start at i = 0 and i = 50; after
                            // a font change at i = 7, the next 50-line split is at i = 57.
                            if ((i - j) % 50 == 0)
                            {
                                /* if there are more than 50 lines with the same font type before text is printed, new text will be printed (problem with Motorola printer)*/
                                output = new StringBuilder();
                                lstOutputStrings.Add(output);
                                lastFontType = layout.GetItem(n).FontType;
                                lstFontTypes.Add(lastFontType);
                            }
                            else if (lastFontType != layout.GetItem(n).FontType)
                            {
                                /* if next font type is not equal last font type, new text will be printed (problem with Motorola printer)*/
                                output = new StringBuilder();
                                lstOutputStrings.Add(output);
                                j = i;
                                lastFontType = layout.GetItem(n).FontType;
                                lstFontTypes.Add(lastFontType);
                            }

                            // Every text line ends with a single line feed. On the first pass
                            // output is set before this point, because the first text line there
                            // satisfies (0 - 0) % 50 == 0.
                            output.Append(actualText);
                            output.Append(endOfLine);
                            i++;
                        }
                    }

                    // Advance one page. The do-while runs at least once, so an empty layout still
                    // makes one empty pass and produces no chunks.
                    from = to;
                    to = from + linesPerPage;
                }
                while (from < layout.Count);
            }
            catch (Exception ex)
            {
                // Grouping errors are only logged; chunks built before the error are still sent
                // below.
                this.log.Error(this, "error while printing (Motorola)", ex);
            }

            // Content is cleared before sending, so a failed write cannot be retried from this
            // layout.
            layout.RemoveContent();

            // Setup sequences are sent once per print, in this order, before the first chunk.
            // Their return values are not checked.
            PSExternal(266, EpsonU590.commandActivatePaperSensor);
            PSExternal(266, EpsonU590.commandCodePage858);
            PSExternal(266, EpsonU590.commandSingleHeight);
            // Index into lstFontTypes kept in step with the foreach over lstOutputStrings. This
            // relies on both lists having been appended together.
            int fontToSwitch = 0;
            foreach (StringBuilder output in lstOutputStrings)
            {
                // Pause before every chunk, including the first.
                Thread.Sleep(1200);
                // Height commands are sent only when the mode changes. Normal and AdbroadBreak
                // need single height, BiggerNormalFont and CommunicationTextBody need double
                // height, and any other font type keeps the mode the previous chunk left.
                switch (lstFontTypes[fontToSwitch++])
                {
                    case FontType.Normal:
                    case FontType.AdbroadBreak:
                        if (doublePrint)
                        {
                            PSExternal(266, EpsonU590.commandSingleHeight);
                            doublePrint = false;
                        }

                        break;
                    case FontType.BiggerNormalFont:
                    case FontType.CommunicationTextBody:
                        if (!doublePrint)
                        {
                            PSExternal(266, EpsonU590.commandDoubleHeight);
                            doublePrint = true;
                        }

                        break;
                    default:
                        break;
                }

                // A nonzero result shows one dialog and ends the loop, dropping the remaining
                // chunks. The closing commands below are still sent.
                if (PSExternal(266, output.ToString()) != 0)
                {
                    this.log.Debug(this, "no printer available");
                    this.dialog.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.OK, null, this.manager.GetString("DELIVERY_CUSTOMERDETAILS_BUTTON_PRINTERROR"), null, null, false);
                    break;
                }
            }

            // Return to single height so the next print starts in the mode doublePrint assumes,
            // then send an ASCII form feed.
            PSExternal(266, EpsonU590.commandSingleHeight);
            PSExternal(266, "\x0C");
        }

        private void PrintPsion(IPrintLayout layout)
        {
            IPrinterConnection printer = null;

            bool doublePrint = false;
            try
            {
                Assembly loadedAssembly = Assembly.Load("PsionControls");
                printer = loadedAssembly.CreateInstance("Vallalor.Babel.Printing.Printer.PsionSerial2PosPrinter") as IPrinterConnection;
                printer.Init(this.session.User.ComPort);
                int linesPerPage = layout.LinesPerPage;
                for (int i = 0; i < layout.Count; i++)
                {
                    IPrintItem item = layout.GetItem(i);
                    if (item.IsText)
                    {
                        /* only print line, if it contains text */
                        if (doublePrint)
                        {
                            if (item.FontType.Equals(FontType.AdbroadBreak) || item.FontType.Equals(FontType.Normal))
                            {
                                printer.WriteLine(EpsonU590.commandSingleHeight);
                                doublePrint = false;
                            }
                        }

                        if (!doublePrint)
                        {
                            if (item.FontType.Equals(FontType.CommunicationTextBody) || item.FontType.Equals(FontType.BiggerNormalFont))
                            {
                                printer.WriteLine(EpsonU590.commandDoubleHeight);
                                doublePrint = true;
                            }
                        }

                        printer.WriteLine(item.Text);
                    }
                }

                printer.WriteLine(EpsonU590.commandSingleHeight);
                if (layout.Count > 0)
                {
                    printer.EjectPaper();
                }
            }
            catch (Exception ex)
            {
                this.log.Error(this, "error while printing (Psion)", ex);
                this.dialog.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.OK, null, this.manager.GetString("DELIVERY_CUSTOMERDETAILS_BUTTON_PRINTERROR"), null, null, false);
            }
            finally
            {
                layout.RemoveContent();
                if (printer != null)
                {
                    printer.CloseComPort();
                }
            }
        }
    }
}
