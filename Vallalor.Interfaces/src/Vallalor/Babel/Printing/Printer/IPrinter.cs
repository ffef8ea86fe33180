/*
 * Prints a layout; Quantity is write-only and ControlCommand may be null.
 */
namespace Vallalor.Babel.Printing.Printer
{
    using Vallalor.Babel.Printing.Layout;

    public interface IPrinter
    {
        void Print(IPrintLayout layout);

        string? ControlCommand { get; }

        int Quantity { set; }
    }
}
