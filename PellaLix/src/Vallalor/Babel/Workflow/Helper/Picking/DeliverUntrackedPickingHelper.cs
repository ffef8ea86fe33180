/*
 * Decides whether an untracked material may be delivered on a delivery's division (Spart). The
 * check is skipped and returns true for stock or stock CC deliveries, or when the user's
 * DELIVER_ON_SPART_LEVEL parameter is off. Otherwise, a mismatch between the product's Spart and
 * the delivery's shows an information dialog and yields false.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using System.Threading.Tasks;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Workflow.Helper.Picking
{
    public class DeliverUntrackedPickingHelper : UntrackedPickingHelper
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deliverable">BO.IDeliverable.</param>
        /// <param name="untracked">BO.IUntracked.</param>
        /// <param name="status">Status to set.</param>
        /// <param name="session">Session for user credentials.</param>
        /// <param name="sessionService">Session service to gain access to stocks.</param>
        /// <param name="dialog">Dialog service.</param>
        public DeliverUntrackedPickingHelper(IDeliverable deliverable,
            IUntracked untracked,
            string status,
            ISession session,
            IBabelSessionService sessionService,
            IBabelResourceManager manager,
            IDialogService dialog) : base(deliverable, untracked, status, session, sessionService, manager, dialog)
        {
        }

        public override async Task<bool> IsCorrectDivision()
        {
            // Deliverable is read as a Delivery, and the flags and Spart below come from it.
            Delivery delivery = Deliverable as Delivery;

            // do not check this for stock pos.
            if (delivery.IsStock || delivery.IsStockCC || !session.User.ParameterActive("DELIVER_ON_SPART_LEVEL"))
            {
                return true;
            }

            if (!Untracked.Product.Spart.Equals(delivery.Spart))
            {
                // The format fills in the product number, the product Spart and the delivery
                // Spart, then the localized MATERIAL label and the item description are appended.
                string message = string.Format(manager.GetString("ERROR_WRONG_SPART"),
                    Untracked.ProductNumber,
                    Untracked.Product.Spart,
                    delivery.Spart) + manager.GetString("MATERIAL") + " " + Untracked.Description;

                // The dialog task is waited on synchronously, so it completes before false is
                // returned.
                dialog.QueueDialog(
                        IDialogService.DialogType.Information,
                        null,
                        message
                    ).GetAwaiter().GetResult();

                return await Task.FromResult(false);
            }

            return await Task.FromResult(true);
        }
    }
}
