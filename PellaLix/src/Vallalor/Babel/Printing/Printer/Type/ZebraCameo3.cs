/*
 * CpclPrinter variant that keeps the base constructor's setup and then sets the inherited
 * labelSize to 1958, replacing any value the base set.
 */
namespace Vallalor.Babel.Printing.Printer.Type
{
    using PellaLix.Session;
    using BabelGlobalInterface.Interface;
    using Vallalor.Babel;
    using Vallalor.Babel.Interface;

    public class ZebraCameo3 : CpclPrinter
    {
        public ZebraCameo3(ISerialPort serialPort, IDialogService dialogService, ILoggingService log, IBabelResourceManager manager, ISession session)
            : base(serialPort, dialogService, log, manager, session)
        {
            this.labelSize = 1958;
        }
    }
}
