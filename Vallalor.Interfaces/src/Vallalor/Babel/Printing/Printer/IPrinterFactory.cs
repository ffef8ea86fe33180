/*
 * Hands out printers: a delivery printer, a label printer, or one chosen by key.
 */
namespace Vallalor.Babel.Printing.Printer
{
    public interface IPrinterFactory
    {
        /// <summary>
        /// Printer key strings; GetPrinterByKey takes a key as a string.
        /// </summary>
        const string ZebraTlp2844 = "ZEBRA_TLP2844";
        const string EpsonU590 = "EPSON_U590";
        const string EpsonU590Fr = "EPSON_U590_FR";
        const string ZebraRw420 = "ZEBRA_RW420";
        const string ZebraCameo3 = "ZEBRA_CAMEO3";
        const string FilePrinter = "FILEPRINTER";
        const string SerialPrinter = "SERIAL_PRINTER";
        const string StarDp8340 = "STAR_DP8340";

        /// <summary>
        /// Printer keys as a list of strings.
        /// </summary>
        List<string> AvailablePrinters { get; }

        IPrinter GetDeliveryPrinter();

        IPrinter GetLabelPrinter();

        IPrinter GetPrinterByKey(string key);
    }
}
