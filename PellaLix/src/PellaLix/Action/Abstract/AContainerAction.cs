/*
 * Base class for actions that work on a scanned container. It turns validation failures and
 * unknown barcodes into either navigation to master data maintenance or release of the container's
 * lock. ErrorsHandled gets a handler for the reference and transaction and runs it. A
 * HandleValidationErrorException from it is mapped by error type to GotoMDM, SearchMDM or an
 * unlock. Both MDM helpers set container state on the session before calling the navigator and
 * then throw GotoMdmException. SearchMDM and HandleNoContainerFound may set a navigator mark, and
 * NavigateBack returns to that mark in preference to a history step.
 */
using System.Collections;
using PellaLix.Data.Objects;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.ErrorHandler;
using Vallalor.Babel.Validating.Validators;

namespace PellaLix.Action.Abstract;

public abstract class AContainerAction : AAction, IContainerAction
{
    #region PROPERTIES
    /// <summary>
    /// Set once by the constructor and protected, so derived actions read it.
    /// </summary>
    protected IHardwareType hardwareType;
    private bool isKeyboardVisible = false;

    public bool IsKeyboardVisible
    {
        get => isKeyboardVisible;
        // Raises the change notification only when the value really changes, so setting the same
        // value twice notifies once.
        set
        {
            if (isKeyboardVisible != value)
            {
                isKeyboardVisible = value;
                this.OnPropertyChanged(nameof(IsKeyboardVisible));
            }
        }
    }
    #endregion

    #region CONSTRUCTORS
    protected AContainerAction(IHardwareType hardwareType, ActionConfig actionConfig)
             : base(actionConfig)
    {
        this.hardwareType = hardwareType;
    }
    #endregion

    #region METHODS
    /// <summary>
    /// Returns true when the handler finishes without a HandleValidationErrorException and false
    /// after such an exception has been acted on. Other exceptions from the handler propagate. When
    /// a branch calls GotoMDM or SearchMDM, their GotoMdmException is thrown from inside the catch
    /// block, so the method ends with that exception instead of returning false.
    /// </summary>
    public async Task<bool> ErrorsHandled(object reference, Hashtable errors, Transactions transaction, IContainer container)
    {
        IValidationErrorHandler handler = ErrorHandlerFactory.Instance.GetHandler(reference, transaction);

        try
        {
            await handler.Handle(container, errors);
        }
        catch (HandleValidationErrorException eException)
        {
            // trigger action depending on error type
            switch (eException.Error)
            {
                // Both errors share one path. MDM is entered only if the dialog was confirmed and
                // the user may run MasterdataMaintenance. Otherwise the container is unlocked only
                // if it has a non-empty ContainerId.
                case ValidatingError.IncompleteClientData:
                case ValidatingError.OwnershipMismatch:
                    // to MasterData Maintenance? If transaction is allowed for user
                    if (eException.DialogResult && session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                    {
                        GotoMDM(container);
                    }
                    else if (!container.ContainerId.Equals(string.Empty))
                    {
                        // Release container if has permanent barcode (sending of transaction will handle this for temporary)
                        sessionService.UnlockContainer(container);
                    }
                    break;
                // The mark set before SearchMDM lets NavigateBack later return to this point.
                case ValidatingError.TemporaryContainerScanned:
                    // to MasterData Maintenance? If transaction is allowed for user
                    if (eException.DialogResult && session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                    {
                        navigator.SetMark();
                        SearchMDM(container);
                    }
                    else if (!container.ContainerId.Equals(string.Empty))
                    {
                        // Release container if has permanent barcode (sending of transaction will handle this for temporary)
                        sessionService.UnlockContainer(container);
                    }
                    break;
                // Unlike the cases above, the dialog result is not consulted. MDM needs the
                // Filling transaction, the FILLING_CORRECT_TEST_DATE parameter and MDM rights, and
                // any other combination unlocks the container.
                case ValidatingError.ExpiredTestDate:
                    // during the production the scanned container gets a temp. barcode and the data is inputted (correct test date parameter must be activated for user)
                    if (session.Transaction.Transaction == Transactions.Filling && session.User.ParameterActive("FILLING_CORRECT_TEST_DATE") && session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                    {
                        GotoMDM(container);
                    }
                    else
                    {
                        // Release container in any case
                        sessionService.UnlockContainer(container);
                    }
                    break;
                // This error leaves the container locked and navigation unchanged, and the method
                // still returns false.
                case ValidatingError.ExistingManufDataCylinder:
                    break;
                default:
                    // Release container in any case
                    sessionService.UnlockContainer(container);
                    break;
            }

            return false;
        }

        // all errors are handled
        return true;
    }

    /// <summary>
    /// Navigates to Masterdata Maintenance after showing an MDM Dialog
    /// </summary>
    /// <param name="container"></param>
    /// <exception cref="GotoMdmException"></exception>
    protected void GotoMDM(IContainer container)
    {
        // The barcode is stored before the type check, so it is set even when none of the five
        // types matches.
        session.Barcode = container.Barcode;
        if (container is Bundle)
        {
            session.SelectedContainerType = ContainerType.Bundle;
            session.ScannedBundle = container as Bundle;
            navigator.Call($"mdmInputBundleDataView", null);
        }
        else if (container is Cylinder)
        {
            session.SelectedContainerType = ContainerType.Cylinder;
            session.ScannedCylinder = container as Cylinder;
            navigator.Call($"mdmInputCylinderDataView", null);
        }
        else if (container is IceBin)
        {
            session.SelectedContainerType = ContainerType.IceBin;
            session.ScannedIceBin = container as IceBin;
            navigator.Call($"mdmInputIcebinDataView", null);
        }
        else if (container is Pallet)
        {
            session.SelectedContainerType = ContainerType.Pallet;
            session.ScannedPallet = container as Pallet;
            navigator.Call($"mdmInputPalletDataView", null);
        }
        else if (container is GenericContainer)
        {
            session.SelectedContainerType = ContainerType.Generic;
            session.ScannedGenericContainer = container as GenericContainer;
            navigator.Call($"mdmInputGenericDataView", null);
        }
        // Reached on every path, including one where no type matched and no navigation happened.
        // Callers therefore never get a normal return.
        throw new GotoMdmException();
    }
    /// <summary>
    /// Unlike GotoMDM, the container is stored as a generic temporary container and one decision
    /// view is used for all types. An unmatched type leaves SelectedContainerType unchanged.
    /// </summary>
    protected void SearchMDM(IContainer container)
    {
        if (container is Bundle)
        {
            session.SelectedContainerType = ContainerType.Bundle;
        }
        else if (container is Cylinder)
        {
            session.SelectedContainerType = ContainerType.Cylinder;
        }
        else if (container is IceBin)
        {
            session.SelectedContainerType = ContainerType.IceBin;
        }
        else if (container is Pallet)
        {
            session.SelectedContainerType = ContainerType.Pallet;
        }
        else if (container is GenericContainer)
        {
            session.SelectedContainerType = ContainerType.Generic;
        }
        session.ScannedTemporaryContainer = container;
        navigator.Call($"mdmDecideSearchOrMdmView", null);
        throw new GotoMdmException();
    }

    /// <summary>
    /// A null or empty barcode returns false with no dialog. With MDM rights the method navigates
    /// and returns true. Without them it shows an error naming the barcode and returns false.
    /// </summary>
    public virtual bool HandleNoContainerFound(string barcode)
    {
        if (string.IsNullOrEmpty(barcode))
            return false;

        if (session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
        {
            // With no container type chosen yet, the user picks one first, and a mark is set so
            // NavigateBack can return here.
            if (session.SelectedContainerType.Equals(ContainerType.None))
            {
                navigator.SetMark();
                this.navigator.Call("mdmSelectContainerTypeView", null);
            }
            else
            {
                this.navigator.Call("mdmDecideSearchOrMdmView", null);
            }

            return true;
        }

        // Blocks until the queued dialog call completes, which keeps this method synchronous.
        dialog.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.Error, null, string.Format(manager.GetString("OFFLINE_ERROR_NO_CONTAINER_FOR_BARCODE"), barcode), null, null, false).GetAwaiter().GetResult();
        return false;
    }

    /// <summary>
    /// Each flag is changed independently, and only from "X" to "M". Any other value is left as it
    /// is.
    /// </summary>
    protected void ResetTempBCFlag(IContainer container)
    {
        // check if flag can be reset
        if (container.CheckResult.TempBarcodeFlag.Equals("X"))
            container.CheckResult.TempBarcodeFlag = "M";

        // reset container flag
        if (container.CheckResult.TempContFlag.Equals("X"))
            container.CheckResult.TempContFlag = "M";
    }

    /// <summary>
    /// A mark set by SearchMDM's caller or HandleNoContainerFound takes priority over a plain
    /// history step.
    /// </summary>
    protected void NavigateBack()
    {
        if (navigator.HasReturnMark())
        {
            // back to mark with scanned temporary barcode
            navigator.BackToLastMark();
        }
        else
        {
            // go back through history steps
            navigator.HistoryStepBack();
        }
    }

    /// <summary>
    /// An empty ContainerId is treated as a container that is not saved yet, so it can always be
    /// edited. A saved one needs MdmChangeMaterial rights.
    /// </summary>
    protected bool CanEditProduct(IContainer container)
    {
        // Product can be edited when container is not saved or user is allowed to change product
        return container.ContainerId.Equals(string.Empty) || session.User.Credentials.IsValidTransaction(Transactions.MdmChangeMaterial);
    }
    #endregion
}
