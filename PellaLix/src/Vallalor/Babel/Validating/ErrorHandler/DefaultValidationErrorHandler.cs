/*
 * Turns a table of validation errors for one container into user reactions. Handle walks the
 * configured error kinds in order, finds a method named "Handle" plus the error name by
 * reflection, and invokes it with the container, the table's message, a caption and a shared
 * message list. A handler can take one of three actions. It can queue a dialog and return a
 * HandleValidationErrorException, append its message to the list for a later collecting handler,
 * or repair the container and persist it through the session service. The first non-null exception
 * a handler returns stops the loop and is thrown to the caller.
 */
using System.Collections;
using System.Reflection;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Workflow.Operation;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using PellaLix.Workflow;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;

namespace Vallalor.Babel.Validating.ErrorHandler;

/// <summary>
/// Maps each ValidatingError to a handler method by name, so a subclass can override any handler or
/// add new ones without changing the dispatch code.
/// </summary>
public class DefaultValidationErrorHandler : IValidationErrorHandler
{
    /// <summary>
    /// Joined with the error's name in MethodToInvoke. It is also passed as the extra argument to
    /// log.Error when a handler fails.
    /// </summary>
    private const string methodPrefix = "Handle";

    /// <summary>
    /// Must be set before Handle runs with a non-empty table, because Handle reads Errors, Collects
    /// and GetCollected from it.
    /// </summary>
    private Configuration configuration;

    /// <summary>
    /// Protected so overriding handlers can use the same resources, session, persistence, logging
    /// and dialog queue as the defaults.
    /// </summary>
    protected IBabelResourceManager manager;
    protected ISession session;
    protected IBabelSessionService sessionService;
    protected ILoggingService log;
    protected IDialogService dialog;

    public DefaultValidationErrorHandler(ISession session, IBabelSessionService sessionService, IDialogService dialog, IBabelResourceManager manager, ILoggingService log)
    {
        this.manager = manager;
        this.session = session;
        this.sessionService = sessionService;
        this.log = log;
        this.dialog = dialog;
    }

    public Configuration Configuration { get => configuration; set => configuration = value; }

    /// <summary>
    /// Handlers run one after another in the order of Configuration.Errors and never in parallel,
    /// because each result is awaited before the next error is looked at. A handler exception is
    /// rethrown if it is a HandleValidationErrorException. Any other failure is logged and the loop
    /// moves on to the next error.
    /// </summary>
    public virtual async Task Handle(IContainer container, Hashtable errorTable)
    {
        // Shared by every handler call in this run. Append-only handlers such as
        // HandleMissingWeight add to it, and HandleIncompleteClientData reads it.
        List<string> messages = new List<string>();

        // An empty table returns before Configuration is touched, so no dialogs are queued and
        // nothing is logged.
        if (errorTable.Count == 0)
        {
            return;
        }

        // The order of this array decides which handler runs first. It therefore also decides
        // which exception wins when more than one error would block.
        ValidatingError[] errors = Configuration.Errors;

        HandleValidationErrorException exception = null;
        // Built once and passed to every handler, so all dialogs for this container share the same
        // title.
        string caption = GetCaption(container);
        foreach (ValidatingError error in errors)
        {
            // For a collecting error, the shared list is replaced by a fresh list of the messages
            // of its collected errors. Anything appended earlier is then no longer in the list
            // that later handlers see.
            if (Configuration.Collects(error))
            {
                messages = CollectErrors(errorTable, error, container);
            }

            // Only errors that are keys in the table are dispatched. Configured errors that did
            // not occur are skipped.
            if (errorTable.Contains(error))
            {
                try
                {
                    // Throws InvalidOperationException when no matching method exists. The general
                    // catch below logs it, and the error is skipped.
                    MethodInfo method = MethodToInvoke(error);
                    // The order and types must match the handler signature (IContainer, string,
                    // string, List<string>). A null table value becomes an empty message.
                    object[] parameters = new object[] { container, errorTable[error]?.ToString() ?? String.Empty, caption, messages };
                    // For async handlers this returns the Task without waiting for it. Exceptions
                    // raised inside an async body therefore surface at the await below, not as
                    // TargetInvocationException.
                    object result = method.Invoke(this, parameters);

                    // Handlers may return Task<HandleValidationErrorException>, a plain Task, the
                    // exception itself, or null. Any other return type counts as a handler
                    // failure.
                    if (result is Task<HandleValidationErrorException> task)
                    {
                        exception = await task;
                    }
                    else if (result is Task nonGenericTask)
                    {
                        await nonGenericTask;
                        exception = null;
                    }
                    else if (result is HandleValidationErrorException directException)
                    {
                        exception = directException;
                    }
                    else if (result == null)
                    {
                        exception = null;
                    }
                    else
                    {
                        // Caught by the general catch below. It is logged and the error is skipped
                        // instead of ending the run.
                        throw new InvalidCastException($"Method '{method.Name}' returned unsupported type '{result.GetType()}'.");
                    }
                }
                catch (TargetInvocationException te)
                {
                    // Synchronous handlers that throw are wrapped by reflection. Unwrapping keeps
                    // the original validation exception as what the caller sees.
                    if (te.InnerException is HandleValidationErrorException internalException)
                    {
                        throw internalException;
                    }
                    // Any other failure is logged and the loop moves on. `exception` can only be
                    // null here, because a non-null one would already have been thrown.
                    log.Error(this, "DefaultValidationErrorHandler - Handle", te, methodPrefix);
                    continue;
                }
                catch (Exception e)
                {
                    // An async handler's validation exception arrives unwrapped through the await
                    // and is passed on unchanged.
                    if (e is HandleValidationErrorException)
                    {
                        throw;
                    }
                    log.Error(this, "DefaultValidationErrorHandler - Handle", e, methodPrefix);
                    continue;
                } 

                // The first handler that returns a non-null exception ends processing. Later
                // errors in the configuration are not handled.
                if (exception != null)
                {
                    throw exception;
                }
            }
        }
    }

    /// <summary>
    /// Example: if Configuration.GetCollected(IncompleteClientData) returns MissingWeight and
    /// MissingManufdate, and only MissingWeight is in the table, the result holds just
    /// MissingWeight's message.
    /// </summary>
    protected virtual List<string> CollectErrors(Hashtable errorTable, ValidatingError error, IContainer container)
    {
        List<string> messages = new List<string>();        
        ValidatingError[] collectErrors = Configuration.GetCollected(error);
        foreach (ValidatingError collectError in collectErrors)
        {
            if (errorTable.Contains(collectError))
            {
                // A null table value falls back to the enum name, so each collected error still
                // adds a line.
                messages.Add(errorTable[collectError] != null ? errorTable[collectError].ToString() : collectError.ToString());
            }
        }
        return messages;
    }

    #region Default Handle

    protected virtual async Task<HandleValidationErrorException> HandleUnexpectedError(IContainer container, string message, string caption, List<string> messages)
    {
        return await ShowAndReturnException(message, caption, ValidatingError.UnexpectedError);                
    }

    /// <summary>
    /// Shows the table message as an info dialog and stops processing with the exception
    /// ShowAndReturnException builds.
    /// </summary>
    protected virtual async Task<HandleValidationErrorException> HandleExpiredBestBeforeDate(IContainer container, string message, string caption, List<string> messages)
    {
        return await ShowAndReturnException(message, caption, ValidatingError.BundledCylinderScanned);
    }

    /// <summary>
    /// There are three outcomes. If the parameter is active, the error blocks. If the parameter is
    /// set but not active, an info dialog is queued and processing continues. If the parameter
    /// value is empty, the error is ignored silently.
    /// </summary>
    protected virtual async Task<HandleValidationErrorException> HandleUnderRunMinRemainingShelfLife(IContainer container, string message, string caption, List<string> messages)
    {
       if (session.User.ParameterActive("ALERT_UNDERRUN_MIN_SHELF_LIFE"))
       {
            return await ShowAndReturnException(message, caption, ValidatingError.UnderRunMinRemainingShelfLife);
       }
       else if (!session.User.GetParameterValue("ALERT_UNDERRUN_MIN_SHELF_LIFE").Equals(string.Empty))
       {
            await dialog.QueueDialog(IDialogService.DialogType.Info, caption, message);
       }
       return null;
    }

    /// <summary>
    /// Users without the AlertExpiredTestDate transaction never see this error. Null is returned
    /// and processing continues.
    /// </summary>
    public virtual async Task<HandleValidationErrorException> HandleExpiredTestDate(IContainer container, string message, string caption, List<string> messages)
    {
        // Inside the authorization check, the parameter is read with the same three-way rule as
        // HandleUnderRunMinRemainingShelfLife.
        if (session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate))
        {
            if (session.User.ParameterActive("ALERT_EXPIRED_TEST_DATE"))
            {
                return await ShowAndReturnException(message, caption, ValidatingError.ExpiredTestDate);
            }
            else if (!session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals(string.Empty))
            {
                await dialog.QueueDialog(IDialogService.DialogType.Info, caption, message);
            }
        }
        return null;
    }    

    protected virtual async Task<HandleValidationErrorException> HandleMissingBatchNumber(IContainer container, string message, string caption, List<string> messages)
    {
        return await ShowAndReturnException(message, caption, ValidatingError.MissingBatchNumber);
    }
    
    /// <summary>
    /// Blocks when the user may not change the state for the container's current fullness, or when
    /// an empty container's full product uses batch or split valuation. Otherwise it offers to
    /// switch the container to the opposite state.
    /// </summary>
    public virtual async Task<HandleValidationErrorException> HandleWrongContainerState(IContainer container, string message, string caption, List<string> messages)
    {        
        if (!session.User.IsAllowedToChangeContainerState(container.IsFull) 
            || (!container.IsFull && container.FullProduct.IsBatchOrSplitValuation))
        {
            return await ShowAndReturnException(message, caption, ValidatingError.WrongContainerState);
        }
        else
        {   
            // The format arguments are the barcode, the resource word for the current state and
            // the word for the target state. For a full container this gives FULL and then EMPTY.
            string messageString = string.Format(manager.GetString("QUESTION_WRONG_CONTAINERSTATE"), container.Barcode, (container.IsFull ? this.manager.GetString("FULL") : this.manager.GetString("EMPTY")),  (container.IsFull ? this.manager.GetString("EMPTY") : this.manager.GetString("FULL")));
            var yesClick = new Func<Task<HandleValidationErrorException>>(async () =>
            {                
                // The new status code is chosen by IsFull before the update is sent. A failed
                // UpdateContainer turns the correction into a blocking exception.
                container.Status = container.IsFull ? "01" : "02";
                return await Task.FromResult(!sessionService.UpdateContainer(container, true) ? new HandleValidationErrorException(ValidatingError.WrongContainerState) : null);
            });

            HandleValidationErrorException result = null;
            // Only asks when the alert parameter is active. The first callback applies the
            // correction and the second blocks. The value returned is whatever the chosen callback
            // assigned to `result`, and it stays null if no callback has run when QueueDialog
            // completes.
            if(session.User.ParameterActive("ALERT_CONTAINERSTATE")) {
                await dialog.QueueDialog(IDialogService.DialogType.Question, caption, messageString, null, new Func<Task<Exception>>[] {
                    new Func<Task<Exception>> (async () => result = await yesClick ()), 
                    new Func<Task<Exception>>(async() => result = await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongContainerState)))
                });                
                return result;
            }
            else
            {                
                // Without the alert parameter, the correction is applied without asking.
                result = await yesClick ();
                return result;
            }            
        }
    }

    protected virtual async Task<HandleValidationErrorException> HandleWrongStockType(IContainer container, string message, string caption, List<string> messages)
    {
        return await ShowAndReturnException(message, caption, ValidatingError.WrongStockType);
    }

    protected virtual async Task<HandleValidationErrorException> HandleWrongStorageLocation(IContainer container, string message, string caption, List<string> messages)
    {        
        return await ShowAndReturnException(message, caption, ValidatingError.WrongStorageLocation);        
    }

    /// <summary>
    /// Only users with the CorrectContainerPlant transaction may move the container to the
    /// session's plant. For everyone else the error just blocks.
    /// </summary>
    public virtual async Task<HandleValidationErrorException> HandleWrongPlant(IContainer container, string message, string caption, List<string> messages)
    {
        if (session.User.Credentials.IsValidTransaction(Transactions.CorrectContainerPlant))
        {            
            // Moves the container to the session plant and company code. The incomplete flag is
            // cleared only after a successful update, so a failed update leaves the container
            // flagged and blocks.
            var yesClick = new Func<Task<HandleValidationErrorException>>(async () =>
            {
                container.Plant = session.Plant.Werks;
                container.CompanyCode = session.User.CompanyCode;
                if (!sessionService.UpdateContainer(container))
                {
                    return await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongPlant));
                }
                container.CheckResult.IncompleteFlag = "";
                return null;
            });

            HandleValidationErrorException result = null;
            // In the Analysis transaction the user is always asked, whatever ALERT_WRONG_PLANT
            // says. The prompt is built from ERROR_WRONG_PLANT with the container's current plant.
            if (session.Transaction.Transaction.Equals(Transactions.Analysis))
            { 
                await dialog.QueueDialog(IDialogService.DialogType.Question, caption, string.Format(manager.GetString("ERROR_WRONG_PLANT"), container.Plant), null, new Func<Task<Exception>>[] {
                    new Func<Task<Exception>> (async () => result = await yesClick ()), 
                    new Func<Task<Exception>>(async () => result = await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongPlant)))
                });
                return result;
            }

            // Outside Analysis, the user is asked only when the parameter is active. The question
            // names both the container plant and the session plant, and without the parameter the
            // correction happens silently.
            if (session.User.ParameterActive("ALERT_WRONG_PLANT"))
            {        
                string messageString = string.Format(manager.GetString("QUESTION_WRONG_PLANT"), container.Plant, session.Plant.Werks);
                await dialog.QueueDialog(IDialogService.DialogType.Question, caption, messageString, null, new Func<Task<Exception>>[] {
                    new Func<Task<Exception>> (async () => result = await yesClick ()), 
                    new Func<Task<Exception>>(async () => result = await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongPlant)))
                });                
                return result;
            }
            else
            {
                result = await yesClick ();
                return result;
            }
            
        }
        else
        {
            return await ShowAndReturnException(message, caption, ValidatingError.WrongPlant);
        }
    }
    
    #region Container

    protected virtual async Task<HandleValidationErrorException> HandleBundledCylinderScanned(IContainer container, string message, string caption, List<string> messages)
    {
        return await ShowAndReturnException(message, caption, ValidatingError.BundledCylinderScanned);
    }
    
    /// <summary>
    /// This and the following append-only handlers never block. The message only takes effect if a
    /// later handler in the configured order reads this same list before a collecting error
    /// replaces it.
    /// </summary>
    protected virtual HandleValidationErrorException HandleMissingWorkingpressure(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingWeight(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingWatercapa(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingValvesernumber(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingTextoncyl(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingTestPressure(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingOrigincode(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingManufdate(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingManufcylnumber(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingManufId(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingManufbatch(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingCompletetare(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingCleandate(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingCertifnumber(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingActualtare(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingContainerNumb(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingNextImpdate(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleMissingMaxCylQty(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual async Task<HandleValidationErrorException> HandleMissingAufnr(IContainer container, string message, string caption, List<string> messages)
    {
        return await ShowAndReturnException(message, caption, ValidatingError.MissingAufnr);
    }

    /// <summary>
    /// Same append-and-continue pattern for invalid customer, amount and material data.
    /// </summary>
    protected virtual HandleValidationErrorException HandleNoValidCustomerNumber(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleNoValidActualAmount(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleNoValidContentMaterial(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleNoValidFullMaterial(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleNoValidEmptyMaterial(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    protected virtual HandleValidationErrorException HandleWrongDateTimeFormat(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return null;
    }

    /// <summary>
    /// Returns an already completed task instead of using async. Handle awaits it exactly like the
    /// async handlers.
    /// </summary>
    protected virtual Task<HandleValidationErrorException> HandleTemporaryBarcodeScanned(IContainer container, string message, string caption, List<string> messages)
    {
        messages.Add(message);
        return Task.FromResult<HandleValidationErrorException>(null);
    }

    /// <summary>
    /// The container is auto-completed and its incomplete flag cleared before the OK dialog. The
    /// returned exception still stops processing, and it carries the user's choice in DialogResult.
    /// </summary>
    protected virtual async Task<HandleValidationErrorException> HandleTemporaryContainerScanned(IContainer container, string message, string caption, List<string> messages)
    {
        ContainerDataAutoCompletion.Complete(container);
        container.CheckResult.IncompleteFlag = "";
        return await ShowAndReturnException(message, caption, ValidatingError.TemporaryContainerScanned, IDialogService.DialogButtons.OK);   
    }

    /// <summary>
    /// An empty list means nothing was gathered, so null lets processing continue without a dialog.
    /// </summary>
    protected virtual Task<HandleValidationErrorException> HandleIncompleteClientData(IContainer container, string message, string caption, List<string> messages)
    {
        if (messages.Count == 0)
        {
            return Task.FromResult<HandleValidationErrorException>(null);
        }

        // Example: a message "Incomplete" with list entries "A" and "B" becomes "Incomplete\nA\nB"
        // in the dialog.
        foreach (string msg in messages)
        {
            message += "\n" + msg;
        }
        
        return ShowAndReturnException(message, caption, ValidatingError.IncompleteClientData, IDialogService.DialogButtons.OK);        
    }

    /// <summary>
    /// Offers to auto-complete the container and save it, either after a question when
    /// ALERT_INCOMPLETE_SERVER_DATA is active or without asking otherwise. Declining, or a failed
    /// update, returns a blocking exception.
    /// </summary>
    public virtual async Task<HandleValidationErrorException> HandleIncompleteServerData(IContainer container, string message, string caption, List<string> messages)
    {
        HandleValidationErrorException result = null;
        var yesClick = new Func<Task<HandleValidationErrorException>>(() =>
        {
            ContainerDataAutoCompletion.Complete(container);
            // The pallet's cylinder list is cleared and the flag reset only after the update
            // succeeds.
            if (!sessionService.UpdateContainer(container))
            {
                return Task.FromResult<HandleValidationErrorException>(new HandleValidationErrorException(ValidatingError.IncompleteServerData));
            }

            if (container is Pallet)
            {
                ((Pallet)container).Cylinder.Clear();
            }

            container.CheckResult.IncompleteFlag = "";
            return Task.FromResult<HandleValidationErrorException>(null);
        });

        if (session.User.ParameterActive("ALERT_INCOMPLETE_SERVER_DATA"))
        {
                // The question text is QUESTION_INCOMPLETE_SERVER_DATA_AUTO formatted with the
                // container's company code. The first callback runs the completion and the second
                // blocks.
                await dialog.QueueDialog(IDialogService.DialogType.Question, string.Format(manager.GetString("QUESTION_INCOMPLETE_SERVER_DATA_AUTO"), container.CompanyCode),  caption,
                null, new Func<Task>[] {
                new Func<Task> (async () => result = await yesClick ()), 
                new Func<Task>(async() => result = await Task.FromResult(new HandleValidationErrorException(ValidatingError.IncompleteServerData))) });
            return result;
        }
        else
        {
            result = await yesClick();
            return result;
        }
    }

    protected virtual async Task<HandleValidationErrorException> HandleWrongContainerType(IContainer container, string message, string caption, List<string> messages)
    {
        return await ShowAndReturnException(message, caption, ValidatingError.ContainerOffline);
        
    }
    /// <summary>
    /// Users with the RemoveOfflineLock transaction can clear the offline lock, after a question
    /// when ALERT_OFFLINE_LOCK is active or without asking otherwise. Users without it get a
    /// blocking message.
    /// </summary>
    public virtual async Task<HandleValidationErrorException> HandleContainerOffline(IContainer container, string message, string caption, List<string> messages)
    {
        HandleValidationErrorException result = null;
        if (session.User.Credentials.IsValidTransaction(Transactions.RemoveOfflineLock))
        {
            if (session.User.ParameterActive("ALERT_OFFLINE_LOCK"))
            {
                await dialog.QueueDialog(IDialogService.DialogType.Question, message + " " + manager.GetString("DIALOG_REMOVE_OFFLINE_LOCK"), caption, null, new Func<Task>[] {
                new Func<Task> (async () => result = await DialogRemoveOfflineContainer (container)), 
                new Func<Task>(async() => result = await Task.FromResult(new HandleValidationErrorException(ValidatingError.ContainerOffline))) });
                return result;
            }
            else
            {
                return await DialogRemoveOfflineContainer(container);
            }
        }
        else
        {
            return await ShowAndReturnException(message, caption, ValidatingError.ContainerOffline);
            
        }
    }

    /// <summary>
    /// Clears all four lock fields. A container in stock type "5" is set to "1" before the update
    /// is sent.
    /// </summary>
    private async Task<HandleValidationErrorException> DialogRemoveOfflineContainer (IContainer container) 
    {
        container.LockNumber = String.Empty;
        container.LockType = String.Empty;
        container.LockUser = String.Empty;
        container.LockUserType = String.Empty;        

        if (container.StockType.Equals("5"))
        {
            container.StockType = "1";
        }
        if (!sessionService.UpdateContainer(container))
        {
            return await Task.FromResult(new HandleValidationErrorException(ValidatingError.ContainerOffline));
        }                
        // The offline flag is cleared only after a successful update, so a failed update leaves
        // the container flagged and blocks.
        container.CheckResult.OfflineFlag = "";
        return null;
    }

    /// <summary>
    /// With the CrossBorderMovement transaction, the container is moved to the user's company code,
    /// the session plant and storage location "0001", either after a question or silently. Without
    /// it the error blocks.
    /// </summary>
    public virtual async Task<HandleValidationErrorException> HandleWrongCompanyCode(IContainer container, string message, string caption, List<string> messages)
    {
        if (session.User.Credentials.IsValidTransaction(Transactions.CrossBorderMovement))
        {
            if (session.User.ParameterActive("ALERT_COMPANYCODE"))
            {
                HandleValidationErrorException result = null;
                await dialog.QueueDialog(IDialogService.DialogType.Question, caption, string.Format(manager.GetString("CBM_WRONG_COMPANYCODE"), container.CompanyCode), null, new Func<Task>[] {
                new Func<Task> (async () => result = await CorrectContainerCompanyCode (container, "0001")), 
                new Func<Task>(async() => result = await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongCompanyCode))) });
                return result;
                
            }
            else
            {
                return await CorrectContainerCompanyCode(container, "0001");
            }
        }
        else
        {
            // This path ignores the table message and builds its own text from
            // ERROR_CBM_NOT_ALLOWED and the container's company code.
            return await ShowAndReturnException(string.Format(manager.GetString("ERROR_CBM_NOT_ALLOWED"), container.CompanyCode), caption, ValidatingError.WrongCompanyCode);
        }
    }

    protected virtual async Task<HandleValidationErrorException> HandleContainerPicked(IContainer container, string message, string caption, List<string> messages)
    {
        return await ShowAndReturnException(message, caption, ValidatingError.ContainerPicked);
    }

    protected virtual async Task<HandleValidationErrorException> HandleContainerMessageError(IContainer container, string message, string caption, List<string> messages)
    {
        return await ShowAndReturnException(message, caption, ValidatingError.ContainerMessageError);
    }

    /// <summary>
    /// Info only. The dialog is queued and null keeps processing going.
    /// </summary>
    protected virtual async Task<HandleValidationErrorException> HandleContainerMessageInfo(IContainer container, string message, string caption, List<string> messages)
    {
        await dialog.QueueDialog(IDialogService.DialogType.Info, caption, message);
        return null;
    }

    /// <summary>
    /// The first callback copies data from session.ExistingManufDataCylinder into the scanned
    /// cylinder on a thread-pool thread. The second callback drops that stored cylinder and blocks.
    /// The value returned is the one the chosen callback assigned.
    /// </summary>
    public virtual async Task<HandleValidationErrorException> HandleExistingManufDataCylinder(IContainer container, string message, string caption, List<string> messages)
    {        
        HandleValidationErrorException result = null;
        await dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.YesNo, caption, null, new Func<Task>[] {
            new Func<Task> (async () => result = await Task.Run(() => ActionHandleExistingManufDataCylinder(container))), 
            new Func<Task>(async() => result = await Task.Run(() => 
            {
                session.ExistingManufDataCylinder = null;
                return new HandleValidationErrorException (ValidatingError.ExistingManufDataCylinder);
            })) });
        return result;
    }

    /// <summary>
    /// Expects the container to be a Cylinder and session.ExistingManufDataCylinder to be set. It
    /// consumes the stored cylinder by clearing it at the end.
    /// </summary>
    private HandleValidationErrorException ActionHandleExistingManufDataCylinder(IContainer container)
    {
        Cylinder cylinder = (Cylinder)container;
        bool tempMode = false;
        // When TempContFlag is "M", a MapContainer workflow runs first. An ActionAbortedException
        // from it stops here with an IncompleteClientData exception, and the stored cylinder stays
        // in the session.
        if (cylinder.CheckResult.TempContFlag.Equals("M"))
        {
            tempMode = true;
            MapContainer command = new MapContainer(new MapContainerOperation(session, sessionService), cylinder, session.ExistingManufDataCylinder);
            IWorkflowController workflowController = CreateWorkflowController(command);
            try
            {
                workflowController.Process(false);
            }
            catch (ActionAbortedException)
            {
                return new HandleValidationErrorException(ValidatingError.IncompleteClientData);
            }        
        }
        
        // These fields are cleared first so the copy loop below overwrites them with the existing
        // cylinder's values.
        cylinder.ErDat = String.Empty;
        cylinder.ErNam = String.Empty;
        cylinder.ErType = String.Empty;
        cylinder.Plant =  String.Empty;
        cylinder.CompanyCode = String.Empty;
        // Fills gaps from the existing cylinder. Writable properties are copied when they are
        // empty strings or decimals equal to zero, and CheckResult is copied whatever its value.
        // Example: a Weight of 0 is replaced, while "ABC" and null strings are kept.
        foreach (PropertyInfo pi in cylinder.GetType().GetProperties())
        {
            if (pi.CanWrite)
            {
                object value = pi.GetValue(cylinder, null);
                string valueS = value as string;
                if (valueS != null && string.IsNullOrEmpty(valueS))
                {
                    pi.SetValue(cylinder, pi.GetValue(session.ExistingManufDataCylinder, null), null);
                }
                else if (value is decimal)
                {
                    decimal valueD = (decimal) value;
                    if (valueD == decimal.Zero)
                    {
                        pi.SetValue(cylinder, pi.GetValue(session.ExistingManufDataCylinder, null), null);
                        continue;
                    }
                }
                else if (!(value is string) && !(value is decimal) && !(value is bool) && pi.Name == "CheckResult")
                {
                    pi.SetValue(cylinder, pi.GetValue(session.ExistingManufDataCylinder, null), null);
                }
            }
        }
        // Marks the cylinder as modified once the copied values are in place.
        cylinder.PropertyChanged = true;
        HandleValidationErrorException result = null;
        // In the non-temporary case, the cylinder keeps its own container ID and takes the
        // existing status. It returns IncompleteClientData, so Handle stops after this error.
        if (!tempMode)
        {
            cylinder.CylinderData.CONTAINERID = cylinder.ContainerId;             
			cylinder.Status = session.ExistingManufDataCylinder.Status;
            result = new HandleValidationErrorException(ValidatingError.IncompleteClientData);
        }     
        else
        {            
            // In the temporary case, both data records take the existing container ID and the
            // barcode is set from the TEMP_BC_PREFIX parameter. Null is returned, so processing
            // continues.
            cylinder.ContainerData.CONTAINERID = cylinder.CylinderData.CONTAINERID = session.ExistingManufDataCylinder.ContainerId; 
            cylinder.Barcode = session.User.GetParameterValue("TEMP_BC_PREFIX");
        }
        // Records which barcode the data came from, then clears the session reference so the same
        // data cannot be applied twice.
        cylinder.MappedFromExistingCylinderBarcode = session.ExistingManufDataCylinder.Barcode;
        session.ExistingManufDataCylinder = null;
        return result;
    }

    /// <summary>
    /// Overridable so a subclass can supply a different controller for the MapContainer step.
    /// </summary>
    protected virtual IWorkflowController CreateWorkflowController(MapContainer command)
    {
        return new WorkflowController(command);
    }

    protected virtual async Task<HandleValidationErrorException> HandleContainerScrapped(IContainer container, string message, string caption, List<string> messages)
    {
        return await ShowAndReturnException(message, caption, ValidatingError.ContainerScrapped);
    }

    /// <summary>
    /// Uses the same three-way parameter rule as the shelf-life handler, except that the blocking
    /// dialog has an OK button.
    /// </summary>
    protected virtual async Task<HandleValidationErrorException> HandleOwnershipMismatch(IContainer container, string message, string caption, List<string> messages)
    {
        if (session.User.ParameterActive("ALERT_OWNERSHIP_MISMATCH"))
		{
			return await ShowAndReturnException(message, caption, ValidatingError.OwnershipMismatch, IDialogService.DialogButtons.OK);
		}
        else if (!session.User.GetParameterValue("ALERT_OWNERSHIP_MISMATCH").Equals(string.Empty))
        {
            await dialog.QueueDialog(IDialogService.DialogType.Info, caption, message);
        }
        return null;
    }

    protected virtual async Task<HandleValidationErrorException> HandlePlantChangeWithoutAuth(IContainer container, string message, string caption, List<string> messages)
    {
        return await ShowAndReturnException(message, caption, ValidatingError.PlantChangeWithoutAuth);
    }
    #endregion

    #endregion

    /// <summary>
    /// Always returns a non-null exception. A handler that returns this result therefore always
    /// ends Handle's loop.
    /// </summary>
    protected async Task<HandleValidationErrorException> ShowAndReturnException(string message, string caption, ValidatingError error)
    {
        await dialog.QueueDialog(IDialogService.DialogType.Info, caption, message);
        return new HandleValidationErrorException(error, message);
    }

    /// <summary>
    /// The first callback sets DialogResult to true and the second to false. The exception is
    /// returned whichever was chosen, so processing still stops and the caller reads the choice
    /// from it.
    /// </summary>
    protected async Task<HandleValidationErrorException> ShowAndReturnException(string message, string caption, ValidatingError error, IDialogService.DialogButtons buttons)
    {
        HandleValidationErrorException exception = new HandleValidationErrorException(error, message);
        await dialog.QueueDialog(IDialogService.DialogType.Question, buttons, caption, message, new Func<Task>[] {
            new Func<Task>(async () => 
            {
                exception.DialogResult = true;
                await Task.CompletedTask;
            }),
            new Func<Task>(async () =>
            {
                exception.DialogResult = false;
                await Task.CompletedTask;
            })
        });
        return exception;
    }

    /// <summary>
    /// Example: if the CONTAINER resource is "Container" and the barcode is "A1", the caption is
    /// "Container A1".
    /// </summary>
    private string GetCaption(IContainer container)
    {
        return string.Format(manager.GetString("CONTAINER") + " " + container.Barcode);
    }

    /// <summary>
    /// Moves the container to the user's company code and the session plant, with the given storage
    /// location and stock type "1". A failed update blocks, and on success a pallet's cylinder list
    /// is cleared.
    /// </summary>
    public virtual async Task<HandleValidationErrorException> CorrectContainerCompanyCode(IContainer container, string storageLoc)
    {
        container.CompanyCode = session.User.CompanyCode;
        container.Plant = session.Plant.Werks;
        container.StorageLoc = storageLoc;
        container.StockType = "1";
        if (!sessionService.UpdateContainer(container))
        {
            return await Task.FromResult(new HandleValidationErrorException(ValidatingError.WrongCompanyCode));
        }
        if (container is Pallet)
        {
            ((Pallet)container).Cylinder.Clear();
        }
        return await Task.FromResult<HandleValidationErrorException>(null);
    }
  
    /// <summary>
    /// Example: ValidatingError.WrongPlant resolves to "HandleWrongPlant". The lookup uses the
    /// runtime type, so a subclass's public or protected override is the one found and invoked.
    /// </summary>
    protected virtual MethodInfo MethodToInvoke(ValidatingError error)
    {
        string methodName = methodPrefix + error.ToString();
        MethodInfo results = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        if (results == null)
        {
            throw new InvalidOperationException("Method " + methodName + " not found.");
        }

        return results;
    }
}
