/*
 * Runs the print button flow for a delivery. ExecuteAsync first checks that a delivery is ready
 * for printing and that a signer name is given when a signature is to be printed. It then calls
 * the platform hook EnsurePlatformPreconditionsAsync and, if that passes, runs the print inside a
 * spinner. The print step copies the signer name and free text onto the delivery through context
 * callbacks, then hands the delivery and language to a workflow controller. PrintClickContext
 * carries every callback, flag and service the strategies read, so the strategies keep no state of
 * their own.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Vallalor.Babel;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Workflow;
using PellaLix.Session;

namespace PellaLix.Printing.ESign.Strategy
{
    /// <summary>
    /// Subclasses supply only the platform check; the order of the click sequence is fixed here.
    /// </summary>
    public abstract class APrintClickStrategyBase : IPrintClickStrategy
    {
        protected readonly PrintClickContext ctx;

        public APrintClickStrategyBase(PrintClickContext ctx)
            => this.ctx = ctx;

        // Plattform-spezifische Vorprüfungen
        protected abstract Task<bool> EnsurePlatformPreconditionsAsync();

        public async Task ExecuteAsync()
        {
            // With no delivery to print, the method returns silently, with no alert and no
            // spinner.
            if (!ctx.hasDeliveryForPrinting) return;

            // Wer mit Signatur drucken will, muss einen Namen angeben
            if (ctx.printSignature && string.IsNullOrWhiteSpace(ctx.signerName))
            {
                await ctx.alertAsync("ERROR_ENTER_NAME");
                return;
            }

            // Plattform-spezifische Pflichten erfüllen (Android: E-Signature etc.)
            if (!await EnsurePlatformPreconditionsAsync())
                return;

            // The spinner wraps only the print step, so the alerts from the checks above appear
            // without it.
            await ctx.withSpinnerAndImageAsync(async () =>
            {
                // The rejection is cleared before any print attempt, even when the print later
                // fails.
                ctx.clearRejection();
                await ExecutePrintinngCommandAsync();
                await Task.CompletedTask;
            }, "icon_zebra_printer_animation.gif");

        }

        public async Task ExecutePrintinngCommandAsync()
        {
            try
            {
                // Both a language and Delivery4Printing are needed; without either, only an alert
                // is queued and nothing is printed.
                if (!string.IsNullOrEmpty(ctx.language) && ctx.session.Delivery4Printing != null)
                {
                    // The signer name and free text are written onto the delivery before the
                    // operation is built, so the printout carries them.
                    ctx.setDeliverySignerName();
                    ctx.setDeliveryFreeText();
                    IWorkflowController workflowController = new PellaLix.Workflow.WorkflowController(
                        new Vallalor.Babel.Workflow.Command.PrintDelivery(
                            new Vallalor.Babel.Workflow.Operation.PrintDeliveryOperation(ctx.manager, ctx.session, ctx.languages, ctx.printerFactory, ctx.printLayoutFactory, ctx.persistenceConnection),
                            ctx.session.Delivery4Printing,
                            ctx.language
                        ));

                    // Process runs synchronously on this thread, so its exceptions land in the
                    // catch below.
                    workflowController.Process();
                }
                else
                {
                    await ctx.dialog.QueueDialog(IDialogService.DialogType.ALERT, null, ctx.manager.GetString("PRINT_NO_LANGUAGE_SELECTED"), null, null);
                }
            }
            catch (Exception ex)
            {
                // Any failure from the setters, the constructors or Process is shown as an alert
                // with the raw exception message and logged; it is not rethrown.
                await ctx.dialog.QueueDialog(IDialogService.DialogType.ALERT, null, ex.Message, null, null);
                ctx.log.Error(this, "DeliverySelectPrintLanguageAction - PrintClicked", ex);
            }
        }
    }

    /// <summary>
    /// Every member is required, so an object initializer must set all of them; the class holds
    /// values and callbacks but no logic.
    /// </summary>
    public sealed class PrintClickContext
    {
        // UI / Host Callbacks
        public required Func<string, Task> alertAsync;
        public required Func<Func<Task>, Task> withSpinnerAsync;
        public required Func<Func<Task>, string, Task> withSpinnerAndImageAsync;
        public required Func<string, string> t; // Resource lookup ("BTN_PRINT", ...)

        // Status
        public required bool hasDeliveryForPrinting;
        public required bool printSignature;
        public required string signerName;
        public required string language;

        public required ILanguages languages;
        public required bool isBabelPc;
        public required bool isGmDelivery;
        public required ISession session;
        public required IESignFactory eSignFactory;
        public required Vallalor.Babel.BO.Persistence.IPersistenceConnection persistenceConnection;
        public required Vallalor.Babel.Printing.Layout.IPrintLayoutFactory printLayoutFactory;
        public required Vallalor.Babel.Printing.Printer.IPrinterFactory printerFactory;

        // Services
        public required IBabelResourceManager manager;
        public required IDialogService dialog;
        public required ILoggingService log;
        public required System.Action clearRejection;

        // ViewModel-Helfer zum Setzen von Feldern, bevor gedruckt wird
        public required System.Action setDeliveryFreeText;
        public required System.Action setDeliverySignerName;
    }
}
