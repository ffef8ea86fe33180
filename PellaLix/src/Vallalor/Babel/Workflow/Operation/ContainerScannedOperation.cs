/*
 * Resolves a scanned barcode into the session's scanned-object slots. It clears every slot,
 * formats the barcode and looks up containers, with an offline fallback. Lock, not-found and
 * legacy-mapping failures are recorded as flags instead of thrown at once. Unless only containers
 * are wanted, the raw barcode is also checked as a product, which can turn the scan into an
 * untracked mass product, possibly after asking the user. Recorded failures are then reported, and
 * the first container found is stored in the slot matching the requested type or rejected as the
 * wrong type.
 */
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Process;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Workflow.Operation
{
    public class ContainerScannedOperation
    {
        private Interface.IBabelResourceManager manager = null!;
        private PellaLix.Session.ISession session = null!;
        private PellaLix.Session.Service.IBabelSessionService sessionService = null!;
        private BabelGlobalInterface.Interface.IDialogService dialog = null!;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainerScannedOperation" /> class.
        /// </summary>
        /// <param name="manager">The resource manager.</param>
        /// <param name="dialog">The dialog service.</param>
        /// <param name="session">The session.</param>
        /// <param name="sessionService">The session service.</param>
        public ContainerScannedOperation(Interface.IBabelResourceManager manager, BabelGlobalInterface.Interface.IDialogService dialog, PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.session = session;
            this.sessionService = sessionService;
            this.dialog = dialog;
        }

        /// <summary>
        /// type selects which session slot receives the result. activeFlag and getLastMovement go
        /// to GetContainer. scanForContainerOnly skips the product lookup, and
        /// allowTrackedUntracked lets tracked products count as untracked.
        /// </summary>
        public void Operate(string barcode, BO.ContainerType type, string activeFlag, bool scanForContainerOnly, bool allowTrackedUntracked, bool getLastMovement)
        {
            BO.Product? product;
            // All slots are reset first, so a failed scan leaves no earlier result behind, even
            // when there is no user and the method returns at once.
            session.ScannedContainer = null;
            session.ScannedBundle = null;
            session.ScannedCylinder = null;
            session.ScannedGenericContainer = null;
            session.ScannedIceBin = null;
            session.ScannedPallet = null;
            session.ScannedUntracked = null;
            session.ScannedTemporaryContainer = null;
            // The unformatted barcode is kept because the product lookup below uses the raw scan,
            // not the formatted one.
            string oldbarcode = barcode;
            if (session.User == null)
            {
                return;
            }
            session.Barcode = barcode = session.BarcodeFormatter.GetFormattedBarcode(barcode);
            bool isLocked = false;
            bool notFound = false;
            bool legacyMappingError = false;
            ContainerLockedException? lockedException = null;
            LegacyMappingException? legacyMappingException = null;
            // Checked after formatting, so a barcode the formatter reduces to empty is rejected
            // too.
            if (string.IsNullOrEmpty(barcode))
            {
                throw new EmptyBarcodeException();
            }
            List<BO.IContainer> containers = [];
            try
            {
                if (type == BO.ContainerType.Offline)
                {
                    try
                    {
                        // Offline lookups never request the last movement, and only a single match
                        // is stored in ScannedContainer here.
                        containers = sessionService.GetContainer(barcode, string.Empty, activeFlag, false);
                        if (containers.Count == 1)
                        {
                            session.ScannedContainer = containers[0];
                        }
                    }
                    catch (NoContainerFoundException)
                    {
                        // Fallback when the regular lookup finds nothing: a container is built
                        // from the service's offline data. If none results, the exception thrown
                        // below is caught by the outer handler and becomes notFound.
                        session.ScannedContainer = BO.Util.ContainerCreator.GetContainer(session, sessionService.GetOfflineContainer(barcode));
                        if (session.ScannedContainer == null)
                        {
                            throw new NoContainerFoundException();
                        }
                        containers.Add(session.ScannedContainer);
                    }
                }
                else
                {
                    containers = sessionService.GetContainer(barcode, string.Empty, activeFlag, getLastMovement);
                }
            }
            catch (ContainerLockedException exc)
            {
                // These three failures are only recorded, so the product check below can still
                // run; they are reported after it.
                lockedException = exc;
                isLocked = true;
            }
            catch (NoContainerFoundException)
            {
                notFound = true;
            }
            catch (LegacyMappingException exc)
            {
                legacyMappingException = exc;
                legacyMappingError = true;
            }
            catch (WasConnectionErrorException)
            {
                // Connection errors propagate at once, as do any exceptions not caught above.
                throw;
            }

            // A locked container skips the product check, so its lock is reported below.
            if (!scanForContainerOnly && !isLocked)
            {
                product = sessionService.GetProduct(oldbarcode);
                bool isMassProduct = product != null && product.IsMassproduct;
                bool isIceBinContent = product != null && product.IsIceBinContent;
                bool isTrackedGoods = product != null && product.IsTracked && allowTrackedUntracked;

                // A tracked product qualifies only when allowTrackedUntracked is set and either
                // ALLOW_UNTRACKED_TRACKED_EMPTY is active, or that parameter has any value and the
                // product is customer owned.
                bool isAllowUntrackedTrackedEmptyAll = product != null && session.User.ParameterActive("ALLOW_UNTRACKED_TRACKED_EMPTY");
                bool isAllowUntrackedTrackedEmptyCustomOwned = product != null && !session.User.GetParameterValue("ALLOW_UNTRACKED_TRACKED_EMPTY").Equals(string.Empty) && product.IsCustomerOwned;
                bool isAllowUntrackedTracked = (isTrackedGoods && (isAllowUntrackedTrackedEmptyAll || isAllowUntrackedTrackedEmptyCustomOwned));

                if (product != null && (isMassProduct || isIceBinContent || isAllowUntrackedTracked))
                {
                    // When containers were also found, BARCODE_SCAN_HANDLING decides. "A" or an
                    // empty value asks the user, "M" takes the mass product, and any other value
                    // keeps only the container. In the first two cases container resolution still
                    // continues below, so both an untracked product and a container slot can end
                    // up set.
                    if (containers.Count > 0 || isLocked)
                    {
                        if (session.User.GetParameterValue("BARCODE_SCAN_HANDLING").Equals("A") || session.User.GetParameterValue("BARCODE_SCAN_HANDLING").Equals(string.Empty))
                        {
                            // Blocks until the user answers. The first callback changes nothing;
                            // the second also sets the mass product.
                            dialog.QueueDialog(
                                    IDialogService.DialogType.Question,
                                    IDialogService.DialogButtons.YesNo,
                                    null,
                                    manager.GetString("DIALOG_BARCODE_TYPE_SELECTION"),
                                    new Func<Task>[]
                                    {
                                        async () =>
                                        {
                                            await Task.CompletedTask;
                                        },
                                        async () =>
                                        {
                                            session.ScannedUntracked = new BO.MassProduct(product);
                                            await Task.CompletedTask;
                                        }
                                    }).GetAwaiter().GetResult();
                        }
                        else if (session.User.GetParameterValue("BARCODE_SCAN_HANDLING").Equals("M"))
                        {
                            session.ScannedUntracked = new BO.MassProduct(product);
                        }
                    }
                    else
                    {
                        // With no container found, the product alone defines the scan and the
                        // method returns here. A recorded not-found or legacy-mapping failure is
                        // then not reported.
                        session.ScannedUntracked = new BO.MassProduct(product);
                        return;
                    }
                }
            }
            if (isLocked)
            {
                // The lock message is shown before the stored exception is rethrown to the caller.
                dialog.QueueDialog(IDialogService.DialogType.Success, null, lockedException != null ? lockedException.Message : null).GetAwaiter().GetResult();
                if (lockedException != null)
                {
                    throw lockedException;
                }
            }
            if (legacyMappingError)
            {
                // Shows the messages from the stored exception's Returns, then throws a new
                // LegacyMappingException rather than the stored one.
                dialog.QueueDialog(IDialogService.DialogType.Success, null, StringUtil.FormatMessages(legacyMappingException!.Returns)).GetAwaiter().GetResult();
                throw new LegacyMappingException();
            }
            if (notFound)
            {
                if (type == BO.ContainerType.Offline)
                {
                    // For offline scans, a nine-character barcode that parses as an integer gets a
                    // format error instead of not-found. For example, "123456789" raises
                    // InvalidBarcodeException, while "12345678A" fails to parse and falls through
                    // to NoContainerFoundException.
                    if (barcode.Length.Equals(9))
                    {
                        try
                        {
                            int.Parse(barcode);
                            // Thrown inside the try, but only FormatException is caught, so this
                            // exception leaves the method.
                            throw new InvalidBarcodeException(string.Format(manager.GetString("WRONG_BARCODE_FORMAT"), barcode));
                        }
                        catch (FormatException)
                        {
                            // Continue
                        }
                    }
                }

                throw new NoContainerFoundException();
            }
            // Covers lookups that returned an empty list without throwing.
            if (containers == null || containers.Count == 0)
            {
                throw new NoContainerFoundException();
            }

            if (type == BO.ContainerType.Offline)
            {
                ;//nothing to do. At this point session.ScannedContainer is already set.
            }
            else if (type == BO.ContainerType.Any)
            {
                // Any type takes the first container as it is.
                session.ScannedContainer = containers[0];
            }
            else
            {
                // Only the first container is checked against the requested type. A mismatch, or a
                // type not listed below, raises WrongContainerTypeException with the container's
                // name.
                string containerName = containers[0].GetNameString();
                switch (type)
                {
                    case BO.ContainerType.Bundle:
                        if (containers[0] is BO.Bundle)
                        {
                            session.ScannedBundle = containers[0] as BO.Bundle;
                            break;
                        }
                        throw new WrongContainerTypeException(containerName);
                    case BO.ContainerType.Cylinder:
                        if (containers[0] is BO.Cylinder)
                        {
                            session.ScannedCylinder = containers[0] as BO.Cylinder;
                            break;
                        }
                        throw new WrongContainerTypeException(containerName);
                    case BO.ContainerType.Generic:
                        if (containers[0] is BO.GenericContainer)
                        {
                            session.ScannedGenericContainer = containers[0] as BO.GenericContainer;
                            break;
                        }
                        throw new WrongContainerTypeException(containerName);
                    case BO.ContainerType.IceBin:
                        if (containers[0] is BO.IceBin)
                        {
                            session.ScannedIceBin = containers[0] as BO.IceBin;
                            break;
                        }
                        throw new WrongContainerTypeException(containerName);
                    case BO.ContainerType.Pallet:
                        if (containers[0] is BO.Pallet)
                        {
                            session.ScannedPallet = containers[0] as BO.Pallet;
                            break;
                        }
                        throw new WrongContainerTypeException(containerName);
                    default:
                        throw new WrongContainerTypeException(containerName);
                }
            }
        }
    }
}
