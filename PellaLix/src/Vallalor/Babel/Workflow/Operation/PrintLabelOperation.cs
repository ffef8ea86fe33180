/*
 * Prints batch labels for a fill batch on the label printer, using the layout named by the user
 * parameter BATCHLABEL_PRINTER and the culture captured at construction.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Printing.Layout;
using Vallalor.Babel.Printing.Printer;
using PellaLix.Session.Service;
using Vallalor.Babel.Process;
using System.Globalization;
using PellaLix.Session;

namespace Vallalor.Babel.Workflow.Operation;

//-----------------------------------------------------------------
public class PrintLabelOperation
{
    private CultureInfo cultureInfo;
    private ISession session;
    private IPrintLayoutFactory printLayoutFactory;
    private IPrinterFactory printerFactory;

    //-------------------------------------------------------
    public PrintLabelOperation(
       ILanguages languages,
       ISession session,
       IPrintLayoutFactory printLayoutFactory,
       IPrinterFactory printerFactory
   )
    {
        // The culture is read once here, and every later Operate call on this instance uses it.
        this.cultureInfo = languages.ActualCultureInfo;
        this.session = session;
        this.printLayoutFactory = printLayoutFactory;
        this.printerFactory = printerFactory;
    }

    public void Operate(FillBatch fillBatch, int quantity)
    {
        IPrinter printer = printerFactory.GetLabelPrinter();

        string printerIdentification = session.User.GetParameterValue("BATCHLABEL_PRINTER");
        IPrintLayout printLayout = printLayoutFactory.GetPrintLayout(printerIdentification, cultureInfo);

        printLayout.FillWithContent(fillBatch);
        // The quantity is set on the printer before Print so that it applies to this print job.
        printer.Quantity = quantity;
        printer.Print(printLayout);
    }
}
