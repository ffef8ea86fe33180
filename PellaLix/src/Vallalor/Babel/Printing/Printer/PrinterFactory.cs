/*
 * Builds a fixed registry of printer drivers, keyed by name strings, once at construction, and
 * hands out instances from it. The drivers share the injected services and the current session.
 * Delivery printing uses the printer key stored on the session user, replaced by the file printer
 * whenever the configuration marks a PC installation. Label printing uses the user's
 * BATCHLABEL_PRINTER parameter. Every lookup for a key returns the same instance, so drivers keep
 * any state between calls.
 */
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Printing.Printer.Type;
using Vallalor.Babel.Util;
using System.Collections.Generic;

namespace Vallalor.Babel.Printing.Printer
{
    public class PrinterFactory : IPrinterFactory
    {
        private readonly PellaLix.Session.ISession session;
        private readonly Config.IBabelConfig babelConfig;

        /// <summary>
        /// Keys are the printer names stored in user settings. Dictionary.Add throws on a duplicate
        /// key, so each name can appear only once.
        /// </summary>
        private Dictionary<string, IPrinter> printers = new Dictionary<string, IPrinter>();

        [InjectAttribute]
        public PrinterFactory(
            ILoggingService log,
            BabelGlobalInterface.Interface.IDialogService dialog,
            Interface.IBabelResourceManager manager,
            Config.ILanguages languages,
            Config.IBabelConfig babelConfig,
            PellaLix.Session.Util.ISessionManager sessionManager,
            Interface.IHardwareType hardwareType,
            ISerialPort serialPort,
            IESignFactory eSignFactory)
        {
            this.babelConfig = babelConfig;
            // The session is fetched once and kept. GetDeliveryPrinter and GetLabelPrinter read
            // its current user on every call.
            session = sessionManager.GetSession();

            printers.Add("ZEBRA_TLP2844", new ZebraTlp2844(log, dialog, manager, languages));
            printers.Add("EPSON_U590", new EpsonU590(session, log, manager, hardwareType, dialog));
            printers.Add("EPSON_U590_FR", new EpsonU590Fr(log, manager, dialog));
            printers.Add("ZEBRA_RW420", new CpclPrinter(serialPort, dialog, log, manager, session));
            printers.Add("ZEBRA_CAMEO3", new ZebraCameo3(serialPort, dialog, log, manager, session));
            printers.Add("FILEPRINTER", new FilePrinter(eSignFactory));
            printers.Add("SERIAL_PRINTER", new SerialPortPrinter(serialPort, dialog, log, manager, session));
            printers.Add("STAR_DP8340", new StarDp8340(serialPort, dialog, log, manager, session));
        }

        public IPrinter GetDeliveryPrinter()
        {
            string printerName = session.User.Printer;
            if (babelConfig.IsBabelPc)
            {
                printerName = "FILEPRINTER";
            }

            // The indexer throws KeyNotFoundException if the user's printer name is not
            // registered, unlike GetPrinterByKey, which throws ArgumentException.
            return printers[printerName];
        }

        public IPrinter GetLabelPrinter()
        {
            string printerName = session.User.GetParameterValue("BATCHLABEL_PRINTER");
            // An unknown BATCHLABEL_PRINTER value makes the indexer throw KeyNotFoundException,
            // and a null value throws ArgumentNullException; neither returns null.
            return printers[printerName];
        }

        public List<string> AvailablePrinters
        {
            get
            {
                List<string> printerList = new List<string>();
                foreach (string k in printers.Keys)
                {
                    // Leaves out the file printer and the first registered label driver, so the
                    // list offers the other six keys, sorted with the default string comparer.
                    if (!k.Equals("FILEPRINTER") && !k.Equals("ZEBRA_TLP2844"))
                    {
                        printerList.Add(k);
                    }
                }
                printerList.Sort();
                return printerList;
            }
        }

        /// <summary>
        /// Returns printer searching the given printername in dictionary, throws
        /// an ArgumentException if printer is not found in our printer dictionary
        /// </summary>
        /// <param name="key">key of the printer</param>
        /// <returns>Printer corresponding to the PrinterName</returns>
        public IPrinter GetPrinterByKey(string key)
        {
            if (printers.ContainsKey(key))
            {
                return printers[key];
            }
            else
            {
                throw new System.ArgumentException("Printer with key '" + key + "' not found.");
            }
        }


    }
}
