/*
 * Looks up a process order by number and attaches the first match to the session's fill batch. The
 * match must be for a mass product, allowed at the batch's filling station and, for batch-managed
 * products, carry a best-before date. A temporary Filling holding only the order number serves as
 * the query for the session service. Each failed check shows an error dialog and returns without
 * throwing, and the batch's process order is set only when every check passes.
 */
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using System;

namespace Vallalor.Babel.Workflow.Operation
{
    public class FindProcessOrderOperation
    {
        private IBabelResourceManager manager;
        private ISession session;
        private IDialogService dialog;
        private IBabelSessionService sessionService;

        public FindProcessOrderOperation(IBabelResourceManager manager, ISession session, IDialogService dialog, IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.session = session;
            this.dialog = dialog;
            this.sessionService = sessionService;
        }

        public void Operate(String processOrderNumber)
        {
            // This Filling only carries the search criteria; ProcessOrder is set to null so the
            // query holds nothing but the number.
            Filling filling = new Filling(this.session, this.sessionService);
            filling.ProcessOrderNumber = processOrderNumber;
            filling.ProcessOrder = null;

            var processOrders = this.sessionService.GetProcessOrders(filling);

            if (processOrders == null || processOrders.Count == 0)
            {
                this.dialog.QueueDialog(IDialogService.DialogType.ERROR, null, this.manager.GetString("FILLING_ERROR_READ_PROCESSORDER"), null, null, false).GetAwaiter().GetResult();
                return;
            }

            // Only the first returned order is used, and its material number decides the product
            // for all later checks.
            Product product = this.sessionService.GetProduct(processOrders[0].MaterialNumber);

            if (!product.IsMassproduct)
            {
                this.dialog.QueueDialog(IDialogService.DialogType.ERROR, null, String.Format(this.manager.GetString("FILL_MASS_PRODUCTS_UNVALID_PRODUCT"), product.ProductNumber, processOrderNumber), null, null, false).GetAwaiter().GetResult();
                return;
            }

            // The checks below read the product back from the batch, and this assignment is not
            // undone when one of them fails.
            this.session.FillBatch.SetProduct(product);

            if (!this.session.FillBatch.IsSelectedProductAllowedAtFillstation)
            {
                String text = String.Format(this.manager.GetString("ERROR_FILLSTATION_PRODUCT"), this.session.FillBatch.Product.ProductNumber, this.session.FillBatch.FillingStation.FillStation);
                this.dialog.QueueDialog(IDialogService.DialogType.ERROR, null, text, null, null, false).GetAwaiter().GetResult();
                return;
            }


            if (this.session.FillBatch.Product.IsBatchManaged)
            {
                // A best-before date is required only for batch-managed products; both null and an
                // empty string count as missing.
                if (filling.BestBeforeDate == null || filling.BestBeforeDate.Equals(String.Empty))
                {
                    this.dialog.QueueDialog(IDialogService.DialogType.ERROR, null, String.Format(this.manager.GetString("FILLING_ERROR_BEST_BEFORE_DATE"), this.session.FillBatch.Product.ProductNumber), null, null, false).GetAwaiter().GetResult();
                    return;
                }
            }

            // Setting the order is the only sign of success, since it is reached only after every
            // check above has passed.
            this.session.FillBatch.GetFilling().ProcessOrder = processOrders[0];
        }
    }
}
