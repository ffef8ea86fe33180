/*
 * Keeps one shared table from printer key to a ready layout, and hands out layouts by printer
 * type. Each layout is built with the current session, the other injected services and the printer
 * that the printer factory returns for a key. GetPrintLayout looks a type up, falls back to the
 * ZebraRW420 layout when the type is unknown, and sets the requested culture on the layout before
 * returning it. AvailableLayouts reports the keys held in the table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using PellaLix.Session.Service;
using PellaLix.Session;
using PellaLix.Session.Util;

namespace Vallalor.Babel.Printing.Layout
{
    /// <summary>
    /// Print layout factory assigns printer types to print layouts. 
    /// Each print layout uses a special type of printer.
    /// </summary>
    public class PrintLayoutFactory : IPrintLayoutFactory
    {
        /// <summary>
        /// These keys serve both as table keys and as keys passed to the printer factory.
        /// </summary>
        private const string ZebraCameo3 = "ZEBRA_CAMEO3";
        private const string EpsonU590FR = "EPSON_U590_FR";
        private const string EpsonU590 = "EPSON_U590";

        private const string ZebraRW420 = "ZEBRA_RW420";
        /// <summary>
        /// The three numbered RW420 variants get the printer under the plain ZebraRW420 key, so
        /// four layouts share one printer and differ only in layout class.
        /// </summary>
        private const string ZebraRW420_02 = "ZEBRA_RW420_2";
        private const string ZebraRW420_03 = "ZEBRA_RW420_3";
        private const string ZebraRW420_04 = "ZEBRA_RW420_4";

        private const string StarDp8340 = "STAR_DP8340";

        private readonly ISession session;
        /// <summary>
        /// Static, so the table is shared by every factory instance and lasts beyond any one of
        /// them.
        /// </summary>
        private static Hashtable printLayouts;

        [Inject]
        public PrintLayoutFactory(ISessionManager sessionManager, IBabelResourceManager manager, IBabelConfig babelConfig, IHardwareType hardwareType,
            IESignFactory eSignFactory, IBabelSessionService sessionService, ILoggingService logging, IPrinterFactory printerFactory)
        {
            
            // The table is created only on the first construction and reused after that.
            if (printLayouts == null)
            {
                printLayouts = new Hashtable();
            }

            // The session is read once here and handed to every layout built below.
            session = sessionManager.GetSession();

            printLayouts.Add(ZebraCameo3, new CpclPrinterLayout001(eSignFactory, session, sessionService, manager, babelConfig, hardwareType, printerFactory.GetPrinterByKey(ZebraCameo3), logging));
            printLayouts.Add(EpsonU590FR, new EpsonU590FrPrintLayout(session, manager, babelConfig, hardwareType, sessionService, printerFactory.GetPrinterByKey(EpsonU590FR), logging));
            printLayouts.Add(EpsonU590, new EpsonU590PrintLayout(session, sessionService, manager, babelConfig, hardwareType, printerFactory.GetPrinterByKey(EpsonU590), logging));
            printLayouts.Add(ZebraRW420, new CpclPrintLayoutFr(eSignFactory, session, manager, babelConfig, hardwareType, sessionService, printerFactory.GetPrinterByKey(ZebraRW420), logging));
            printLayouts.Add(ZebraRW420_02, new CpclPrintLayoutDe(eSignFactory, session, sessionService, manager, babelConfig, hardwareType, printerFactory.GetPrinterByKey(ZebraRW420), logging));
            printLayouts.Add(ZebraRW420_03, new CpclPrintLayoutPl(eSignFactory, session, manager, babelConfig, hardwareType, sessionService, printerFactory.GetPrinterByKey(ZebraRW420), logging));
            printLayouts.Add(ZebraRW420_04, new CpclPrintLayoutSk(eSignFactory, session, manager, babelConfig, hardwareType, sessionService, printerFactory.GetPrinterByKey(ZebraRW420), logging));
            printLayouts.Add(StarDp8340, new StarDp8340PrintLayout(session, sessionService, manager, babelConfig, hardwareType, printerFactory.GetPrinterByKey(StarDp8340), logging));

        }

        public IPrintLayout GetPrintLayout(string type, CultureInfo cultureInfo)
        {
            // The Hashtable indexer gives null for an absent key, and the as-cast gives null for a
            // value that is not an IPrintLayout.
            IPrintLayout layout = printLayouts[type] as IPrintLayout;

            if (layout == null)
            {
                // Fallback example: a type such as "UNKNOWN" finds nothing and gets the layout
                // stored under ZebraRW420, the CpclPrintLayoutFr instance.
                layout = printLayouts[ZebraRW420] as IPrintLayout;
            }

            if (layout == null)
            {
                // Only reached when the fallback entry is missing as well.
                throw new NotSupportedPrinterException("Not supported printer", type);
            }

            // The layout instance is shared, so the culture set here stays on it for later callers
            // until the next call changes it.
            layout.CultureInfo = cultureInfo;
            return layout;
        }

        public List<string> AvailableLayouts
        {
            get
            {
                List<string> layoutList = new List<string>();
                foreach (string key in printLayouts.Keys)
                {
                    layoutList.Add(key);
                }

                // Sorted with the default string comparer, so the order does not depend on the
                // Hashtable's internal order.
                layoutList.Sort();
                return layoutList;
            }
        }
    }
}
