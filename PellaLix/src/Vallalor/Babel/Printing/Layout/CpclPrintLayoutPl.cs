/*
 * Acts as a Polish variant of the French CPCL layout: it keeps all of the base behaviour and only
 * overrides three hooks to change the arguments they pass on. The header and signature flags are
 * fixed here, and a seller legend line is added ahead of any non-empty company info.
 */
using System.Text;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.Util;
using PellaLix.Session;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Printing.Layout
{
    public class CpclPrintLayoutPl : CpclPrintLayoutFr
    {
        public CpclPrintLayoutPl(IESignFactory eSignFactory, ISession session, IBabelResourceManager manager, IBabelConfig babelConfig, IHardwareType hardwareType, IBabelSessionService sessionService, IPrinter printer, ILoggingService logging)
            : base(eSignFactory, session, manager, babelConfig, hardwareType, sessionService, printer, logging)
        {
        }

        /// <summary>
        /// Both caller flags are ignored, so the user info is also always printed, whatever the
        /// caller requests.
        /// </summary>
        protected override void AddHeader(bool plantAddress, bool userInfo)
        {
            // Poland wants to print the Plant Address in the Header
            base.AddHeader(true, true);
        }

        protected override void AddSignature(bool customer, bool footer, bool footerLast, bool userSignature)
        {
            // Only customer and footerLast pass through; the footer is always on and the user
            // signature always off.
            base.AddSignature(customer, true, footerLast, false);
        }

        /// <summary>
        /// Prints the company info lines.
        /// </summary>
        protected override void AddCompanyInfoLines(string companyText)
        {
            // Null or empty company text skips the seller line, but the base method still runs
            // below.
            if (!string.IsNullOrEmpty(companyText))
            {
                // for Poland a Seller line is added before the company info
                InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_LEGEND_SELLER", CultureInfo));
            }
            base.AddCompanyInfoLines(companyText);
        }

    }
}
