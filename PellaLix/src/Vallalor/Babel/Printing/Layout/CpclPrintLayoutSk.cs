using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.Util;
using PellaLix.Session;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Printing.Layout
{
    public class CpclPrintLayoutSk : CpclPrintLayoutFr
    {
        public CpclPrintLayoutSk(IESignFactory eSignFactory, ISession session, IBabelResourceManager manager, IBabelConfig babelConfig, IHardwareType hardwareType, IBabelSessionService sessionService, IPrinter printer, ILoggingService logging)
            : base(eSignFactory, session, manager, babelConfig, hardwareType, sessionService, printer, logging)
        {
            // These values replace whatever the base constructor set, because they are assigned
            // after it has run.
            tabQuantity = 52; // more space for the quantity and uom columns
            tabQuantityEnd = 56;
            printUnits = true;
            printSummaryContent = false;
        }

        protected override void AddHeader(bool plantAddress, bool userInfo)
        {
            // For Slovakia the Plant Address is printed, the user info is not.
            base.AddHeader(true, false);
        }

        /// <summary>
        /// adrInfo4Empties is always true here, whatever the caller passes.
        /// </summary>
        protected override void AddSummaries(bool adrInfo4Empties) {
            base.AddSummaries(true);
        }

        /// <summary>
        /// Only customer passes through: footer and the user signature are always on, footerLast
        /// always off.
        /// </summary>
        protected override void AddSignature(bool customer, bool footer, bool footerLast, bool userSignature) {
            // This is a different Form than in France. Because of this a different AddSignature is needed.
            base.AddSignature(customer, true, false, true);
        }
    }
}
