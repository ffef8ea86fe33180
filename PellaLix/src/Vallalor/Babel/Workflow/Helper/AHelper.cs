/*
 * Shared base for helpers that decide how a scanned container, either a pallet or a cylinder that
 * may sit on a pallet, joins a deliverable. The constructor resolves the pallet once into the
 * pallet field, which AffectedContainers and CheckPalletisedContainers read and ProcessPallet
 * clears after a remove or break. ProcessPallet asks the user, or reuses the mode already stored
 * in the session, how to treat a palletised scan. It then returns a controller, throws an
 * exception that carries the next step, or returns null. For a full load it calls
 * CheckPalletisedContainers to validate the pallet and its cylinders. The not-needed dialogs queue
 * a question or an information text through the dialog service; the question waits on a
 * TaskCompletionSource that the appended Yes and No actions complete.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Dialog;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static BabelGlobalInterface.Interface.IDialogService;

namespace Vallalor.Babel.Workflow.Helper
{
    public abstract class AHelper : IHelper
    {
        protected readonly IBabelResourceManager manager;
        protected readonly IDialogService dialog;

        /// <summary>
        /// The scanned container; replacing it through the Container setter does not refresh
        /// pallet, which keeps the value resolved at construction.
        /// </summary>
        protected IContainer container;
        /// <summary>
        /// The container itself when it is a Pallet, the cylinder's Pallet when it is a Cylinder,
        /// otherwise null; ProcessPallet sets it to null after a remove or break.
        /// </summary>
        protected Pallet pallet;

        /// <summary>
        /// The same object as dialog, cast once in the constructor; in this class it is used by
        /// ProcessPallet to show the pallet dialog.
        /// </summary>
        protected readonly IPalletDialog palletDialog;

        protected readonly ILoggingService log;
        protected readonly ISession session;
        protected readonly IBabelSessionService sessionService;

        /// <summary>
        /// The constructor assigns through this abstract property, so the subclass setter runs
        /// before the subclass constructor body has executed.
        /// </summary>
        public abstract IDeliverable Deliverable { get; set; }

        /// <summary>
        /// Steps each concrete helper implements: deciding whether the container is needed, and
        /// adding it normally, as extra load, or through a mapping.
        /// </summary>
        public abstract Task<bool> ContainerNeeded();
        public abstract void AddContainer();
        public abstract Task AddContainerAsExtraload();
        public abstract void AddMappedContainer(ContainerItemMapping mapping);

        /// <summary>
        /// Internal, so only types in this assembly can derive from this class and construct it.
        /// </summary>
        internal AHelper(IDeliverable deliverable, IContainer container, ILoggingService log, ISession session,
            IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager)
        {
            this.Deliverable = deliverable;
            this.Container = container;
            // Resolved once here from the constructor argument; see the pallet field for the
            // rules.
            this.pallet = GetPallet(container);
            this.log = log;
            this.session = session;
            this.sessionService = sessionService;
            this.manager = manager;
            this.dialog = dialog;

            // Explicit cast: a non-null dialog service that does not implement IPalletDialog makes
            // construction throw InvalidCastException.
            palletDialog = (IPalletDialog)dialog;
        }

        /// <summary>
        /// Builds a new list on each call: the pallet followed by every cylinder on it, or only the
        /// scanned container when no pallet was resolved; a pallet with three cylinders yields four
        /// entries.
        /// </summary>
        public List<IContainer> AffectedContainers
        {
            get
            {
                List<IContainer> containers = new List<IContainer>();
                if (pallet != null)
                {
                    containers.Add(pallet);
                    foreach (Cylinder c in pallet.Cylinder)
                    {
                        containers.Add(c);
                    }
                }
                else
                {
                    containers.Add(this.container);
                }

                return containers;
            }
        }

        public Pallet Pallet
        {
            get { return pallet; }
        }

        /// <summary>
        /// Combines pallet dialog button flags: OPTION1 always, OPTION3 for a cylinder scan,
        /// OPTION2 when the pallet holds any cylinders, and OPTION4 when the user may run the
        /// Palletisation transaction. It reads the pallet from the current container, not from the
        /// field.
        /// </summary>
        public virtual byte PalletDialogButtons2Display
        {
            get
            {
                Pallet? pallet = this.container as Pallet;
                PalletDialogButtons options = PalletDialogButtons.OPTION1;

                if (this.container is Cylinder)
                {
                    options |= PalletDialogButtons.OPTION3;
                    pallet = (this.container as Cylinder).Pallet;
                }
                if (pallet.Cylinder.Count > 0)
                {
                    options |= PalletDialogButtons.OPTION2;
                }
                if (session.User.Credentials.IsValidTransaction(Transaction.Transactions.Palletisation))
                {
                    options |= PalletDialogButtons.OPTION4;
                }
                // If nothing beyond OPTION1 was added, the result is 0, which ProcessPallet treats
                // as no dialog and answers by returning null; for example, an empty pallet scanned
                // by a user without the palletisation right.
                if (options == PalletDialogButtons.OPTION1)
                {
                    options = 0;
                }
                return (byte)(int)options;
            }
        }

        public IContainer Container
        {
            get { return container; }
            set { container = value; }
        }

        /// <summary>
        /// Returns the container when it is a Pallet, the cylinder's Pallet (which may be null)
        /// when it is a Cylinder, and null for any other container or for null input.
        /// </summary>
        protected Pallet GetPallet(IContainer container)
        {
            Pallet? pallet = container as Pallet;

            if (pallet == null && container is Cylinder)
            {
                pallet = ((Cylinder)container).Pallet;
            }

            return pallet;
        }

        /// <summary>
        /// A Delivery whose AllowsExtraLoad is false blocks extra load outright; any other
        /// deliverable, or a Delivery that allows it, depends on whether the user may run the
        /// ExtraLoad transaction.
        /// </summary>
        public virtual bool AllowsContainerAsExtraLoad()
        {
            if (Deliverable is Delivery && !(Deliverable as Delivery).AllowsExtraLoad)
            {
                return false;
            }
            return session.User.Credentials.
                IsValidTransaction(Transaction.Transactions.ExtraLoad);
        }

        /// <summary>
        /// Queues a Yes/No question naming the container barcode and deliverable number. The
        /// caller's actions come first and the two completion actions are appended last; the
        /// returned task stays pending until one of those two runs.
        /// </summary>
        public virtual async Task<bool> ShowNotNeededDialog(Func<Task>[] actions)
        {
            // Create a TaskCompletionSource to await the result of the dialog
            var tcs = new TaskCompletionSource<bool>();

            // Define the action for 'Yes'
            Func<Task> yesAction = async () =>
            {
                // SetResult throws if the source is already complete, so at most one of the Yes
                // and No actions may run per dialog.
                tcs.SetResult(true);
                await Task.CompletedTask;
            };

            // Define the action for 'No'
            Func<Task> noAction = async () =>
            {
                tcs.SetResult(false);
                await Task.CompletedTask;
            };

            // A null actions array is treated as empty, so the list then holds only the Yes and No
            // actions.
            List<Func<Task>> resultActions = new List<Func<Task>>();
            if (actions != null)
            {
                resultActions.AddRange(actions);
            }
            resultActions.Add(yesAction);
            resultActions.Add(noAction);

            // Queue the dialog
            await dialog.QueueDialog(
                DialogType.INFOQUESTION,
                DialogButtons.YesNo,
                null,
                string.Format(manager.GetString("QUESTION_CONTAINER_NOT_NECESSARY"), container.Barcode, Deliverable.Number),
                resultActions.ToArray()
            );

            // Await the user's response
            return await tcs.Task;
        }

        /// <summary>
        /// Same question as the single-container overload, but the barcode slot holds all given
        /// barcodes joined by a comma and a space.
        /// </summary>
        public async Task<bool> ShowNotNeededDialog(List<IContainer> containers, params Func<Task>[] actions)
        {
            // An empty list puts an empty string in the barcode slot of the message.
            string barcodes = FormatNotNeededBarcodes(containers);
            var tcs = new TaskCompletionSource<bool>();

            // Define the action for 'Yes'
            Func<Task> yesAction = async () =>
            {
                tcs.SetResult(true);
                await Task.CompletedTask;
            };

            // Define the action for 'No'
            Func<Task> noAction = async () =>
            {
                tcs.SetResult(false);
                await Task.CompletedTask;
            };

            List<Func<Task>> resultActions = new List<Func<Task>>();
            if (actions != null)
            {
                resultActions.AddRange(actions);
            }
            resultActions.Add(yesAction);
            resultActions.Add(noAction);

            // Queue the dialog
            await dialog.QueueDialog(
                DialogType.INFOQUESTION,
                DialogButtons.YesNo,
                null,
                string.Format(manager.GetString("QUESTION_CONTAINER_NOT_NECESSARY"), barcodes, Deliverable.Number),
                resultActions.ToArray()
            );

            // Await the user's response
            return await tcs.Task;
        }

        /// <summary>
        /// Queues the information text with the caller's actions; no TaskCompletionSource is used,
        /// so the task finishes when QueueDialog's task does.
        /// </summary>
        public virtual async Task ShowNotNeededInformation(Func<Task>[] actions)
        {
            await dialog.QueueDialog(
                DialogType.INFORMATION,
                null,
                string.Format(manager.GetString("INFO_CONTAINER_NOT_NECESSARY"), container.Barcode, Deliverable.Number),
                null,
                actions
            );
        }

        /// <summary>
        /// Information counterpart of the list-based question, using the joined barcodes in place
        /// of the single container barcode.
        /// </summary>
        public async Task ShowNotNeededInformation(List<IContainer> containers, params Func<Task>[] actions)
        {
            string barcodes = FormatNotNeededBarcodes(containers);
            await dialog.QueueDialog(
                DialogType.INFORMATION,
                null,
                string.Format(manager.GetString("INFO_CONTAINER_NOT_NECESSARY"), barcodes, Deliverable.Number),
                null,
                actions
            );
        }

        /// <summary>
        /// Records the scanned pallet in the session, then resolves a processing mode if any pallet
        /// buttons apply. The dialog is shown only while the session mode is UNDEFINED, so a mode
        /// chosen once is reused for later scans while the session keeps it.
        /// </summary>
        public virtual async Task<IWorkflowController> ProcessPallet(IContainerAction iContainerAction)
        {
            // For a Pallet scan this stores the pallet; for a Cylinder it is overwritten just
            // below with the cylinder's own pallet; for any other container it is null.
            session.ScannedPallet = container as Pallet;

            if (container is Cylinder)
            {
                Cylinder c = container as Cylinder;
                session.ScannedPallet = c.Pallet;
            }

            byte options = PalletDialogButtons2Display;

            if (options != 0)
            {
                try
                {
                    string message = manager.GetString("SCANNED_PALLET");

                    session.PalletProcessingMode = session.PalletProcessingMode == PalletDialogResult.UNDEFINED
                        ? await palletDialog.QueuePalletDialog(options, message)
                        : session.PalletProcessingMode;

                    switch (session.PalletProcessingMode)
                    {
                        // A full load passes, and the method returns null, unless Babel is online
                        // and the pallet check fails; the scan is then turned into MIXEDLOAD
                        // through the exception. Offline, no validation runs.
                        case PalletDialogResult.FULLLOAD:
                            if (session.BabelIsOnline && !(await CheckPalletisedContainers(iContainerAction)))
                            {
                                throw new PalletisedContainerScannedException(PalletDialogResult.MIXEDLOAD);
                            }
                            break;
                        // Expects a Cylinder scan: builds a controller that removes the cylinder
                        // from the session's pallet, then unlinks the cylinder and clears pallet,
                        // so AffectedContainers afterwards returns only the cylinder.
                        case PalletDialogResult.REMOVEFROMPALLET:
                            // Remove single cylinder from pallet
                            Operation.RemoveContainerFromPalletOperation removePalletCommand = new Operation.RemoveContainerFromPalletOperation(
                                dialog, session, sessionService);
                            // The controller receives session.ScannedPallet and the cylinder
                            // before the cylinder's Pallet link is cleared on the next line.
                            WorkflowController removeCylinderOfPalletController = 
                                new WorkflowController(new RemoveContainerFromPallet(removePalletCommand, session.ScannedPallet, container as Cylinder));
                            (container as Cylinder).Pallet = null;
                            pallet = null;
                            return removeCylinderOfPalletController;
                        // Builds a controller that breaks the whole pallet, unlinks a scanned
                        // cylinder and clears pallet, then throws BreakPalletException, which
                        // carries the controller in Wc.
                        case PalletDialogResult.BREAK:
                            // Breaks a whole Pallet (its cylinders)
                            BreakPalletOperation breakPalletCommand = new BreakPalletOperation(sessionService, dialog);
                            WorkflowController breakPalletController = new WorkflowController(
                                new BreakPallet(breakPalletCommand, session.ScannedPallet, false));
                            if (container is Cylinder)
                            {
                                (container as Cylinder).Pallet = null;
                            }
                            pallet = null;
                            throw new BreakPalletException(breakPalletController);
                        // A cancelled dialog propagates as SCANCANCELED; any other mode, below,
                        // becomes MIXEDLOAD.
                        case PalletDialogResult.SCANCANCELED:
                            throw new PalletisedContainerScannedException(PalletDialogResult.SCANCANCELED);
                        default:
                            throw new PalletisedContainerScannedException(PalletDialogResult.MIXEDLOAD);
                    }
                }
                catch (Exception ex)
                {
                    // The two workflow exceptions are rethrown to the caller; any other failure is
                    // logged and swallowed, so the method falls through to return null.
                    if (ex is PalletisedContainerScannedException || ex is BreakPalletException)
                    { //This is an expected situation so handle it here
                        throw ex;
                    }
                    log.Error(this, "AHelper - ProcessPallet", ex, nameof(ProcessPallet), 317);
                }
            }
            // Null result: no dialog applied, the full load was accepted, or a failure was logged.
            return null;
        }

        /// <summary>
        /// Validates against the current session transaction and lets containerAction.ErrorsHandled
        /// decide whether errors are acceptable. It returns false at the first unhandled rejection,
        /// which refuses the whole pallet. For a cylinder scan the pallet is validated first and
        /// the scanned cylinder is skipped in the loop; for a pallet scan every cylinder is
        /// validated.
        /// </summary>
        public async Task<bool> CheckPalletisedContainers(IContainerAction containerAction)
        {
            IValidator v = null;
            
            // Log validation start
            string palletBarcode = this.pallet?.Barcode ?? "N/A";
            int cylinderCount = this.pallet?.Cylinder.Count ?? 0;
            log.Debug(this, $"CheckPalletisedContainers - Start validation for Pallet {palletBarcode} with {cylinderCount} cylinders (Transaction: {session.Transaction.Transaction})");

            // we need a check of the cylinder's pallet as well
            if (this.container is Cylinder)
            {
                v = ValidatorFactory.instance.GetValidator(this.pallet);
                v.Validate(session.Transaction.Transaction);

                if (v.HasErrors)
                {
                    log.Debug(this, $"CheckPalletisedContainers - Pallet {palletBarcode} has validation errors: {FormatValidationErrors(v.Errors)}");
                    if (!await containerAction.ErrorsHandled(Deliverable, v.Errors, session.Transaction.Transaction, this.pallet))
                    {
                        log.Error(this, $"CheckPalletisedContainers - PALLET {palletBarcode} REJECTED by user/system (errors not handled). Entire pallet will NOT be added to delivery {Deliverable.Number}", null);
                        return false;
                    }
                    else
                    {
                        log.Debug(this, $"CheckPalletisedContainers - Pallet {palletBarcode} errors handled by user, continuing with cylinder validation");
                    }
                }
                else
                {
                    log.Debug(this, $"CheckPalletisedContainers - Pallet {palletBarcode} validated successfully");
                }
            }

            int validatedCylinders = 0;
            int rejectedCylinders = 0;
            
            // Reads the pallet field, which must be set; ProcessPallet clears it only in the
            // remove and break branches, and neither of those calls this method.
            foreach (Cylinder cyl in this.pallet.Cylinder)
            {
                // Compared by Equals: a cylinder scanned on a pallet of four cylinders validates
                // the pallet and the other three cylinders.
                if ((this.container is Pallet) ||
                    (!(cyl.Equals((this.container as Cylinder)))))
                {
                    v = ValidatorFactory.instance.GetValidator(cyl);
                    v.Validate(session.Transaction.Transaction);

                    if (v.HasErrors)
                    {
                        log.Debug(this, $"CheckPalletisedContainers - Cylinder {cyl.Barcode} on Pallet {palletBarcode} has validation errors: {FormatValidationErrors(v.Errors)}");
                        if (!await containerAction.ErrorsHandled(Deliverable, v.Errors, session.Transaction.Transaction, cyl))
                        {
                            log.Error(this, $"CheckPalletisedContainers - CYLINDER {cyl.Barcode} REJECTED by user/system (errors not handled). Entire Pallet {palletBarcode} will NOT be added to delivery {Deliverable.Number}", null);
                            rejectedCylinders++;
                            return false;
                        }
                        else
                        {
                            log.Debug(this, $"CheckPalletisedContainers - Cylinder {cyl.Barcode} errors handled by user, continuing");
                            // Cylinders whose errors were handled count as validated, the same as
                            // cylinders without errors.
                            validatedCylinders++;
                        }
                    }
                    else
                    {
                        validatedCylinders++;
                    }
                }
            }
            
            // Log validation success
            log.Debug(this, $"CheckPalletisedContainers - Pallet {palletBarcode} validation COMPLETED: {validatedCylinders} cylinders validated, {rejectedCylinders} rejected. Pallet will be ADDED to delivery {Deliverable.Number}");
            // Reached only when every checked cylinder either had no errors or had its errors
            // handled.
            return true;
        }
        
        /// <summary>
        /// Format validation errors for logging
        /// </summary>
        private string FormatValidationErrors(System.Collections.Hashtable errors)
        {
            // A null or empty table logs as "No errors"; otherwise each entry becomes key=value,
            // joined with "; " in Hashtable enumeration order, which is unspecified.
            if (errors == null || errors.Count == 0)
                return "No errors";
            
            var errorList = new List<string>();
            foreach (System.Collections.DictionaryEntry entry in errors)
            {
                errorList.Add($"{entry.Key}={entry.Value}");
            }
            return string.Join("; ", errorList);
        }

        /// <summary>
        /// Joins barcodes with ", ": for example A1, B2 and C3 give "A1, B2, C3"; an empty list
        /// gives an empty string.
        /// </summary>
        private String FormatNotNeededBarcodes(List<IContainer> containers)
        {
            string barcodes = string.Empty;
            foreach (IContainer container in containers)
            {
                if (barcodes == string.Empty)
                    barcodes = container.Barcode;
                else
                    barcodes += ", " + container.Barcode;
            }

            return barcodes;
        }

        /// <summary>
        /// Asks the delivery about each Cylinder, skipping other containers, and merges every
        /// ContainerNotAllowedForCustomerException into the first one caught, so a single
        /// information dialog lists all refused cylinders. Returns false if any cylinder was
        /// refused, without waiting for the dialog.
        /// </summary>
        protected bool AllowsContainerDelivery(List<IContainer> containers, Delivery delivery)
        {
            ContainerNotAllowedForCustomerException ex = null;
            foreach (IContainer container in containers)
            {
                if (container is Cylinder)
                {
                    try
                    {
                        delivery.AllowsContainerDelivery(container);
                    }
                    catch (ContainerNotAllowedForCustomerException e)
                    {
                        if (ex == null)
                        {
                            ex = e;
                        }
                        else
                        {
                            // AddContainer keeps the earliest production date, with its customer
                            // number, across all merged exceptions.
                            ex.AddContainer(container, e.ProductionDate, e.CustomerNumber);
                        }
                    }
                }
            }
            if (ex != null)
            {
                this.dialog.QueueDialog(DialogType.INFORMATION, ex.Message, null, null, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only a non-empty container of a configurable product, checked while the user's
        /// CONFIGURABLE_NEEDS_ORDER_REF parameter is active, can fail; every other case returns
        /// true. Such a container needs AufNr/PosNr equal to VgBelAcc/VgPosAcc for stock or
        /// deliver-returns-PO items, and to VgBel/VgPos otherwise. For example, AufNr 100 and PosNr
        /// 10 against a non-stock item with VgBel 100 and VgPos 20 gives false.
        /// </summary>
        protected bool CheckSalesOrderAssignment(IContainer c, DeliveryItem item)
        {
            if (!c.IsEmpty && c.FullProduct.IsConfigurable &&
                this.session.User.ParameterActive("CONFIGURABLE_NEEDS_ORDER_REF") &&
                    (
                        ((item.IsStock || item.IsDeliverReturnsPo) && c.AufNr == item.VgBelAcc && c.PosNr == item.VgPosAcc)
                        || (!item.IsStock && !item.IsDeliverReturnsPo && c.AufNr == item.VgBel && c.PosNr == item.VgPos)))
            {
                return true;
            }
            else if (!c.IsEmpty && c.FullProduct.IsConfigurable &&
                this.session.User.ParameterActive("CONFIGURABLE_NEEDS_ORDER_REF"))
            {
                return false;
            }
            else
            {
                return true;
            }

        }
    }
}
