using System.Threading.Tasks;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;
using ICommand = Vallalor.Babel.Workflow.Command.ICommand;

namespace Vallalor.Babel.Workflow.Helper.Delivering
{
    /// <summary>
    /// Helper Class, um einen Container oder eine Umlaufleihgut bei Abholscheinen zu behandeln,
    /// der verfuegbar sein muss.
    /// </summary>
    class DeliveringComponentHelper : ADeliveringDeliverHelper
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="delivery">Abholschein</param>
        /// <param name="container">Container / Umlaufleihgut</param>
        /// <param name="dialog">Dialog fuer Nachfragen</param>
        public DeliveringComponentHelper(Delivery delivery, IContainer container, IDialogService dialog, ILoggingService logging,
            ISession session, IBabelSessionService sessionService, IBabelResourceManager manager)
            : base(delivery, container, (delivery.IsComponent ? DeliveryItemType.Component : DeliveryItemType.DeliverReturnsPo), dialog, logging, session, sessionService, manager)
        {
        }

        /// <summary>
        /// Zur Umsetzung im Workflow im Bezug zur Transaktion wird geprueft, ob fuer den Abholschein 
        /// noch nicht behandelte Positionen existieren, die in der jeweiligen Transaktion gemacht
        /// werden können.
        /// </summary>
        /// <returns>true wenn Transaktion moeglich</returns>
        public override Task<bool> IsForTransaction()
        {
            // Online, the server decides whether the container may go on this note. The item type
            // is Component or DeliverReturnsPo, as fixed in the constructor from
            // delivery.IsComponent.
            if (session.BabelIsOnline)
                return CheckContainerState(DeliveryItemType);

            // Offline there is no state check, so every container is accepted for the transaction.
            return Task.FromResult(true);
        }

        /// <summary>
        /// Prueft ob Zusatzbeladung bzw. Versandhilfsmittel für den Abholschein gemacht werden darf.
        /// </summary>
        /// <returns>wenn ja <value>true</value> sonst <value>false</value></returns>
        public override bool AllowsContainerAsExtraLoad()
        {
            // Every extra load container must pass; a single container of another type rejects the
            // whole extra load.
            foreach (IContainer container in containerItemMapping.ExtraLoad)
            {
                // Only container types "03" and "04" may be added as extra load on component and
                // returns notes.
                if (!container.ContainerType.Equals("03") && !container.ContainerType.Equals("04"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fuegt den Container als Zusatzbeladung in den Abholschein ein. Falls die Zusatzbeladung
        /// bereits in der Beladungspositionen zu fnden ist, muss ein Bestaetigungsdialog
        /// eingeblendet und die weitere Behandlung abgewartet werden. Wenn es zu den Beladungspositionen
        /// gefunden wird, dann wird die Default-Prozedur durchgefuehrt.
        /// </summary>
        public override async Task AddContainerAsExtraload()
        {
            // On rejection the user sees the information first, and then the action is aborted, so
            // nothing is added.
            if (!AllowsContainerAsExtraLoad())
            {
                await ShowNotNeededInformation(containerItemMapping.ExtraLoad);
                throw new Operation.Exceptions.ActionAbortedException();
            }
            else
            {
                // A new note has no planned positions to conflict with, so the confirmation dialog
                // is skipped.
                if (Deliverable is Delivery del && del.IsNew)
                {
                    sessionService.CheckAvailability(containerItemMapping);
                    await base.AddContainerAsExtraload();
                    return;
                }

                // The first dialog action checks availability and adds the extra load. The second
                // aborts. A false result from the dialog also aborts.
                if (!await ShowNotNeededDialog(containerItemMapping.ExtraLoad, new System.Func<Task>[] { async () => { sessionService.CheckAvailability(containerItemMapping); await base.AddContainerAsExtraload(); }, () => Task.FromException(new Operation.Exceptions.ActionAbortedException()) }))
                {
                    throw new Operation.Exceptions.ActionAbortedException();
                }
            }
        }

        /// <summary>
        /// Zeigt die Meldung, dass die Zusatzbeladung nicht benoetigt wird.
        /// </summary>
        public override async Task ShowNotNeededInformation(System.Func<Task>[] actions)
        {
            // A single extra load that is this very container raises ContainerNotNeededException
            // instead of the information. This needs a component note, the
            // ALLOW_PRODUCT_CHANGE_COMP parameter and the material-change transaction right, and
            // lets the caller react to it.
            if (Delivery.IsComponent && session.User.ParameterActive("ALLOW_PRODUCT_CHANGE_COMP")
                && session.User.Credentials.IsValidTransaction(Vallalor.Babel.Transaction.Transactions.MdmChangeMaterial)
                && containerItemMapping.ExtraLoad.Count == 1
                && Container.Equals(containerItemMapping.ExtraLoad[0]))
                throw new ContainerNotNeededException();
            else
                await ShowNotNeededInformation(containerItemMapping.ExtraLoad, actions);
        }
    }
}
