/*
 * Reuses the inherited Epson U590 layout with wider line and column settings, continuous paper and
 * seven line feeds at the end. The delivery date it shows is the current date and time at the
 * moment of rendering.
 */
using System;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.Util;
using PellaLix.Session.Service;
using PellaLix.Session;
using PellaLix.Session.Util;

namespace Vallalor.Babel.Printing.Layout
{
    public class StarDp8340PrintLayout : AEpsonU590PrintLayout
    {
        public StarDp8340PrintLayout(ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, IBabelConfig babelConfig,
            IHardwareType hardwareType, IPrinter printer, ILoggingService logging) : 
            base(session, sessionService, manager, babelConfig, hardwareType, printer, logging)
        {
            lineLength = 58;
            lineEnd = 59;
            tableColQuantity = 52;
            tableColDate = 42;
            continuousPaper = true;
            linefeedsAtEnd = 7;
        }

        /// <summary>
        /// Read from the clock on each access, so the value includes the time and reflects when the
        /// note is rendered.
        /// </summary>
        protected override String DeliveryDate
        {
            get { return StringUtil.GetDateTimeString(DateTime.Now); }
        }
    }
}
