/*
 * Prints a delivery note. It takes the delivery printer from the factory, builds the layout named
 * in the user's settings for the culture of the given language, fills the layout with the delivery
 * and prints it. When the session is offline, the delivery is then stored through the persistence
 * connection.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Printing.Layout;
using Vallalor.Babel.Printing.Printer;
using PellaLix.Session.Service;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Interface;
using PellaLix.Session;

namespace Vallalor.Babel.Workflow.Operation;

//-----------------------------------------------------------------
public class PrintDeliveryOperation
{
    //-------------------------------------------------------
    private IBabelResourceManager manager;
    private ISession session;
    private ILanguages languages;
    private IPrinterFactory printerFactory;
    private IPrintLayoutFactory printLayoutFactory;
    private IPersistenceConnection persistence;
    //-------------------------------------------------------
    public PrintDeliveryOperation(
       IBabelResourceManager manager,
       ISession session,
       ILanguages languages,
       IPrinterFactory printerFactory,
       IPrintLayoutFactory printLayoutFactory,
       IPersistenceConnection persistence
   )
    {
        this.manager = manager;
        this.session = session;
        this.languages = languages;
        this.printerFactory = printerFactory;
        this.printLayoutFactory = printLayoutFactory;
        this.persistence = persistence;
    }

    public void Operate(Delivery delivery, string lang)
    {
        IPrinter printer = printerFactory.GetDeliveryPrinter();

        string printLayoutString = session.User.PrintLayout;
        IPrintLayout printLayout = printLayoutFactory.GetPrintLayout(printLayoutString, languages.GetCultureInfo(lang));

        // The layout is filled before printing, and printing comes before the offline save, so an
        // exception from Print skips the save.
        printLayout.FillWithContent(delivery);
        printer.Print(printLayout);

        if (!session.BabelIsOnline)
        {
            persistence.UpdateDelivery(delivery);
        }
    }
}
