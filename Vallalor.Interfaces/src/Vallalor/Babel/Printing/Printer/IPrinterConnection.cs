/*
 * Printer connection that is opened with a COM port, given as a string or an object, writes text
 * line by line and is closed explicitly.
 */
namespace Vallalor.Babel.Printing.Printer
{
    public interface IPrinterConnection
    {
        void Init(string comPort);

        void WriteLine(string line);

        void CloseComPort();

        void EjectPaper();

        void Init(object comPort);
    }
}
