using System.Threading.Tasks;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Interface;
using PellaLix.Session.Service;
using PellaLix.Session;

namespace Vallalor.Babel.Workflow.Helper.Delivering
{
    /// <summary>
    /// Helper Class, um einen Container oder eine Umlaufleihgut bei Abholscheinen zu behandeln.
    /// </summary>
    public class DeliveringReturnHelper : ADeliveringHelper
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="delivery">Abholschein</param>
        /// <param name="container">Container / Umlaufleihgut</param>
        /// <param name="dialog">Dialog fuer Nachfragen</param>
        public DeliveringReturnHelper(Delivery delivery, IContainer container, ILoggingService logging, ISession session, 
            IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager)
            : base(delivery, container, DeliveryItemType.AnyReturn, logging, session, sessionService, dialog, manager)
        {
        }

        /// <summary>
        /// Zur Umsetzung im Workflow im Bezug zur Transaktion wird geprueft, ob fuer den Abholschein 
        /// noch nicht behandelte Positionen existieren, die in der jeweiligen Transaktion gemacht
        /// werden können.
        /// </summary>
        /// <returns>true wenn Transaktion möglich</returns>
        public override Task<bool> IsForTransaction()
        {
            // A container with stock type "4" is never accepted on a pick-up note.
            if (Container.StockType == "4")
                return Task.FromResult(false);

            return Task.FromResult(true);
        }

        /// <summary>
        /// Prueft ob der Container nur für eine Rücknahme gedacht ist. Dies ist dann der Fall, wenn
        /// der Container schon eine Komisionierung hat.
        /// </summary>
        /// <returns>wenn ja <value>true</value> sonst <value>false</value></returns>
        public override bool IsForDelivery()
        {
            // A container that already has a picking number counts as return only.
            if (!Container.PickingNumber.Equals(string.Empty))
                return false;

            return true;
        }

        /// <summary>
        /// Verarbeitet die Palette. Eine leere Palette in einem Schein wird in Einzelflaschen
        /// verarbeitet.
        /// </summary>
        /// <param name="iContainerAction">IContainerAction</param>
        /// <returns>iWorkflowController</returns>
        public override Task<IWorkflowController> ProcessPallet(IContainerAction iContainerAction)
        {
            // An empty pallet on a Delivery switches the session to single-cylinder processing
            // before the base processing reads that mode. The setting stays on the session after
            // this call.
            if (Container is Pallet && Deliverable is Delivery && ((Container as Pallet).Cylinder.Count == 0))
                session.PalletProcessingMode = PalletDialogResult.Single_Cylinders;

            return base.ProcessPallet(iContainerAction);
        }

        /// <summary>
        /// Zeigt den entsprechenden Dialog, wenn der Container nicht in einem Abholschein behandelt werden darf.
        /// </summary>
        public override void ShowNotForTransactionDialog()
        {
            // Pick-up notes always show the return-specific rejection dialog.
            ShowNotForReturnDialog();
        }
    }
}
