/*
 * Turns a layout into one label made of text commands, one per item at growing vertical positions.
 * The label is sent through the native PSExternal entry point as many times as Quantity asks.
 * Copies go out in batches of ten with long pauses between batches. A setup string goes first, and
 * its character set depends on the language captured at construction. The first failed write stops
 * all further batches and shows one print-error dialog.
 */
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.Layout;
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

namespace Vallalor.Babel.Printing.Printer.Type
{
    public class ZebraTlp2844 : IPrinter
    {
        /// <summary>
        /// Copies per print, default 1. The setter stores any value, and zero or negative values
        /// print no label.
        /// </summary>
        private int quantity = 1;
        private readonly ILoggingService log;
        private readonly IDialogService dialog;
        private readonly IBabelResourceManager manager;
        private CultureInfo cultureInfo;

        [DllImport("prtlib.dll", SetLastError = false, CharSet = CharSet.Auto, ExactSpelling = false)]
        private static extern int PSExternal(int commandNumber, string data);

        public ZebraTlp2844(ILoggingService log, IDialogService dialog, IBabelResourceManager manager, ILanguages languages)
        {
            this.log = log;
            this.dialog = dialog;
            this.manager = manager;
            // The culture is read once here, so a language switched later is not reflected in
            // GetEncoding.
            this.cultureInfo = languages.ActualCultureInfo;
        }

        public string ControlCommand => "0000E10";

        public int Quantity
        {
            set
            {
                this.quantity = value;
            }
        }

        public void Print(IPrintLayout layout)
        {
            string endOfLine = "\n";
            // Ten copies form one batch. Print sends the full batches of ten and then one batch
            // with the remainder.
            int partitionSize = 10; ////maximum is 7200 bytes in buffer about 10. labels for zebra printer

            bool printerError = false;
            PSExternal(261, this.ControlCommand);

            string encoding = this.GetEncoding();
            string command = "N" + endOfLine;
            string commands = string.Empty;
            string lastCommands = string.Empty;
            string textSpecification = "A";
            // x stays 50 for every line; only the vertical position moves.
            int x = 50;

            try
            {
                // y is the base step between lines (20), and lineSpace is the running vertical
                // position of the next line.
                int y = 20;
                int lineSpace = 20;
                string separator = ",";
                string textSize = "1,1";
                // Every item becomes a line, including items whose IsText is false.
                for (int i = 0; i < layout.Count; i++)
                {
                    int lineSpaceModifier = y;
                    string fontType = "1";
                    // The font type picks the font and size. The step after this line is 15 for
                    // AdbroadBreak, 35 for BiggerNormalFont and 20 otherwise. Unlisted types use
                    // font 1 with the size left by the previous item.
                    switch (layout.GetItem(i).FontType)
                    {
                        case FontType.Normal:
                            fontType = "3";
                            textSize = "1,1";
                            break;
                        case FontType.AdbroadBreak:
                            lineSpaceModifier -= 5;
                            fontType = "2";
                            textSize = "1,1";
                            break;
                        case FontType.BiggerNormalFont:
                            lineSpaceModifier += 15;
                            fontType = "4";
                            textSize = "2,2";
                            break;
                        case FontType.CommunicationTextBody:
                            fontType = "3";
                            textSize = "1,1";
                            break;
                    }

                    string actualText = layout.GetItem(i).Text;
                    // Appends a line of the form A50,<y>,0,<font>,<size>,N,"<text>". For example,
                    // Normal, BiggerNormalFont, Normal land at y = 20, 40 and 75.
                    command += textSpecification + x.ToString() + separator + lineSpace.ToString() + separator + "0" + separator + fontType.ToString() + separator +
                               textSize + ",N,\"" + actualText + "\"" + endOfLine;
                    lineSpace += lineSpaceModifier;
                }

                // Closes the label. After a build error, only the lines built so far are sent,
                // without this terminator.
                command += "P1" + endOfLine;
            }
            catch (System.Exception exception)
            {
                this.log.Error(this, "error while printing", exception);
            }

            // Setup is sent once per print, before any copies; its result is not checked.
            PSExternal(266, "\r\nN\r\n" + encoding + "\r\nD15\r\n");

            // Example: Quantity 23 fills commands with 10 label copies, sent twice, and
            // lastCommands with 3 copies, sent once. Quantity 7 leaves commands empty and sends
            // only the 7-copy remainder.
            if ((this.quantity / partitionSize) > 0)
            {
                for (int i = 0; i < partitionSize; i++)
                {
                    commands += command;
                }
            }

            for (int i = 0; i < (this.quantity % partitionSize); i++)
            {
                lastCommands += command;
            }

            // Pause after setup before the first batch. Each full batch is followed by a 10 second
            // pause, including the last one.
            Thread.Sleep(3200);
            for (int i = 0; i < (this.quantity / partitionSize); i++)
            {
                if (PSExternal(266, commands) != 0)
                {
                    printerError = true;
                    break;
                }

                Thread.Sleep(10000);
            }

            // The remainder batch is skipped after a failed full batch, or when Quantity is a
            // multiple of ten.
            if (!printerError && !lastCommands.Equals(string.Empty))
            {
                if (PSExternal(266, lastCommands) != 0)
                {
                    printerError = true;
                }
            }

            if (printerError)
            {
                this.log.Debug(this, "no printer available");
                this.dialog.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.OK, null, this.manager.GetString("DELIVERY_CUSTOMERDETAILS_BUTTON_PRINTERROR"), null, null, false);
            }
        }

        /// <summary>
        /// Maps the culture's two-letter language code, upper-cased, to a character-set line ending
        /// in CRLF. Several languages share one value, and unlisted languages get the default.
        /// </summary>
        protected string GetEncoding()
        {
            switch (this.cultureInfo.TwoLetterISOLanguageName.ToUpperInvariant())
            {
                case "DE":
                    return "I8,B,049" + "\r\n";

                case "PL":
                    return "I8,B,044" + "\r\n";

                case "FI":
                    return "I8,B,358" + "\r\n";

                case "FR":
                    return "I8,B,033" + "\r\n";

                case "SK":
                    return "I8,B,044" + "\r\n";

                case "EN":
                    return "I8,B,044" + "\r\n";

                case "HU":
                    return "I8,B,044" + "\r\n";

                case "HR":
                    return "I8,B,044" + "\r\n";

                case "IT":
                    return "I8,B,039" + "\r\n";

                case "NL":
                    return "I8,B,031" + "\r\n";

                case "CS":
                    return "I8,B,044" + "\r\n";

                default:
                    return "I8,B,044" + "\r\n";
            }
        }
    }
}
