/*
 * Standard delivery-note layout that adds no printing logic of its own: it passes its services to
 * AEpsonU590PrintLayout and only changes the page length, to 40 lines against 55 in the French
 * layout.
 */
using Vallalor.Babel.Interface;

using PellaLix.Session;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Printing.Layout
{
	public class EpsonU590PrintLayout : AEpsonU590PrintLayout
	{
		#region Constructor

        public EpsonU590PrintLayout(ISession session, IBabelSessionService sessionService,
                                    IBabelResourceManager manager, Vallalor.Babel.Config.IBabelConfig babelConfig, IHardwareType hardwareType,
                                    Vallalor.Babel.Printing.Printer.IPrinter printer, Vallalor.Babel.ILoggingService logging)
            : base(session, sessionService, manager, babelConfig, hardwareType, printer, logging)
        {
            this.linesPerPage = 40;
        }

       #endregion
	}
}
