/*
 * Fetches LIMS process orders for a process order, sales order and item, selects the first one
 * that matches, and builds a fresh LIMS fill batch in the session from it. A null or empty result
 * clears the selected order and queues an error dialog. When candidates exist but none match, the
 * session is left as it was.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Workflow.Operation
{
    public class ReadLimsDocumentOperation
    {
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;

        public ReadLimsDocumentOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            // Null dependencies are rejected at construction, so later calls use them without
            // further checks.
            this.manager = manager ?? throw new ArgumentNullException(nameof(manager));
            this.dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.sessionService = sessionService ?? throw new ArgumentNullException(nameof(sessionService));
        }

        public void Operate(string processOrderNumber, string salesOrderNumber, string salesItem)
        {
            var processOrders = sessionService.GetLimsDocument(processOrderNumber, salesOrderNumber, salesItem);

            if (processOrders == null || processOrders.Count == 0)
            {
                session.LimsSelectedOrder = null;
                // The dialog task is queued but not awaited, so Operate returns right away.
                dialog.QueueDialog(IDialogService.DialogType.White, null, manager.GetString("FILLING_ERROR_READ_PROCESSORDER"));
                return;
            }

            // Find the matching ProcessOrder directly
            string position = StringUtil.ConvertOrderPositionToInternalFormat(salesItem);

            // A candidate matches on the process order number alone, or on sales order number plus
            // position, where the caller's item was first converted to the internal position
            // format. The first match wins and ends the method.
            foreach (var po in processOrders)
            {
                if (po?.ProcessOrderNumber == processOrderNumber ||
                    (po?.OrderNumber == salesOrderNumber && po?.OrderPosition == position))
                {
                    session.LimsSelectedOrder = po;
                    SetLimsFillBatch(po, salesOrderNumber, salesItem);
                    return;
                }
            }
        }

        private void SetLimsFillBatch(ProcessOrder po, string salesOrderNumber, string salesItem)
        {
            // Replaces any earlier LIMS fill batch with a new one bound to this session before
            // filling it in.
            session.LimsFillBatch = new Process.LimsFillBatch(session);

            // Set ProcessOrder properties
            session.LimsFillBatch.Filling.ProcessOrder = po;

            // Set sales order and item numbers
            if (!string.IsNullOrEmpty(po.OrderNumber))
            {
                // Sales data comes from the order when it carries an order number; otherwise the
                // caller's values are used, with the item in its unconverted form.
                session.LimsFillBatch.Filling.SalesOrderNumber = po.OrderNumber;
                session.LimsFillBatch.Filling.SalesItem = po.OrderPosition;
            }
            else
            {
                session.LimsFillBatch.Filling.SalesOrderNumber = salesOrderNumber;
                session.LimsFillBatch.Filling.SalesItem = salesItem;
            }

            // Get Product
            var product = sessionService.GetProduct(po.MaterialNumber);
            // The product is looked up by the order's material number.
            session.LimsFillBatch.Filling.Product = product;
        }
    }
}
