/*
 * Checks whether a batchable object is a container that passes master-data maintenance validation,
 * for analysis actions built on the container action base. The outcome comes back as a bool, while
 * GotoMdmException is always rethrown to the caller.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using PellaLix.Data.Objects;
using Vallalor.Babel.BO;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Validating.Validators.Exceptions;
using BabelGlobalInterface.Interface;

namespace PellaLix.Action.Abstract;

public abstract class AAnalyseMainAction : AContainerAction
{
    protected AAnalyseMainAction(IHardwareType hardwareType, ActionConfig actionConfig) : base(hardwareType, actionConfig)
    {
    }
    /// <summary>
    /// Returns the result of ErrorsHandled when the validator reports errors. Returns true after a
    /// clean validation, or after every incomplete cylinder's errors have been handed on.
    /// </summary>
    protected async Task<bool> CheckContainer(Vallalor.Babel.BO.IBatchable chargeable)
    {
        var container = chargeable as Vallalor.Babel.BO.IContainer;
        if (container is not null)
        {
            // Validate container
            var validator = ValidatorFactory.instance.GetValidator(container);
            try
            {
                validator.Validate(Transactions.MasterdataMaintenance);
                if (validator.HasErrors)
                {
                    // Container can not be accepted, because the container type is not yet defined.
                    return await ErrorsHandled(this, validator.Errors, Transactions.MasterdataMaintenance, container);
                }
            }
            catch (IncompleteChildException icex)
            {
                // Container is incomplete because one of the matrix cylinders in not yet defined.
                // Relevant for Delta rotation bundle
                foreach (CylinderValidator matrixCylValidator in icex.Validators)
                {
                    // Each cylinder validator carries its own container, so errors are reported
                    // against that cylinder rather than the outer container.
                    IContainer cylinderContainer = matrixCylValidator.Container;
                    try
                    {
                        // The result of each call is discarded so every cylinder is processed, and
                        // the method then returns true.
                        await ErrorsHandled(this, matrixCylValidator.Errors, Transactions.MasterdataMaintenance,
                            cylinderContainer);
                    }
                    catch (GotoMdmException)
                    {
                        // rethrow exception for the cax screen.
                        throw;
                    }
                }
            }
            catch (GotoMdmException)
            {
                // rethrow exception for the cax screen.
                throw;
            }
            catch (Exception)
            {
                // Waits synchronously for the queued OK dialog before reporting failure.
                dialog.QueueDialog(IDialogService.DialogType.OK, null, manager.GetString("ERROR_UNEXPECTED")).GetAwaiter().GetResult();
                return false;
            }

            return true;
        }
        // Any input that is not an IContainer, including null, gives false without validation.
        return false;
    }
}
