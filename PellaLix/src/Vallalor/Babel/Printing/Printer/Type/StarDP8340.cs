/*
 * Serial port printer whose write timeout is five times the layout's total text length. Everything
 * else is inherited, and the factor is set in the constructor after the base constructor runs.
 */
namespace Vallalor.Babel.Printing.Printer.Type
{
    using PellaLix.Session;
    using BabelGlobalInterface.Interface;
    using Vallalor.Babel;
    using Vallalor.Babel.Interface;

    public class StarDp8340 : SerialPortPrinter
    {
        private static int factor = 5;

        public StarDp8340(ISerialPort serialPort, IDialogService dialogService, ILoggingService log, IBabelResourceManager manager, ISession session)
            : base(serialPort, dialogService, log, manager, session)
        {
            this.TimeoutFactor = StarDp8340.factor;
        }
    }
}
