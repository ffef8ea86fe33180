using System;
using System.Threading;
using System.Threading.Tasks;
using PellaLix.Data.Objects;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Update;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Helper.PO;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Util;
using PellaLix.Action.Abstract;
using PellaLix.Workflow;

namespace PellaLix.Action
{
    /// <summary>
    /// Login Action.
    /// </summary>
    public class GlLoginAction : AAction
    {
        private bool firstCall = true;

        private IUpdater updater;
        private IProfileValidationService profileValidationService;
        private IPersistenceConnection persistenceConnection;

        /// <summary>
        /// Lazy means the background queue is resolved only when an online update is actually
        /// queued.
        /// </summary>
        private readonly System.Lazy<IBackgroundTaskQueue> backgroundTask;

        public event Func<Task> ShowProfileValidationModalRequested;

        // Hidden trigger variables for HHT 65 devices (which don't allow long-press)
        private int versionClickCount = 0;
        private DateTime lastVersionClickTime = DateTime.MinValue;
        private int userLabelClickCount = 0;
        private DateTime lastUserLabelClickTime = DateTime.MinValue;
        private const int FORCE_VALIDATION_ATTEMPT_COUNT = 3;
        private const int FORCE_VALIDATION_TIMEOUT_SECONDS = 5;


        private bool validatatioProfileForSession = false;

        private string userLabelText;
        private string passwdLabelText;
        private string plantLabelText;
        private string okButtonText;
        private string reloadProductsLabelText;
        private bool plantVisible;
        private bool reloadProductsVisible;
        private bool reloadProductsCheckboxChecked;
        private string plant;
        private string user;
        private string passwd;
        private string appVersion;

        /// <summary>
        /// Initialization of the GlLoginAction.
        /// </summary>
        [Inject]
        public GlLoginAction(ActionConfig actionConfig,
        IPersistenceConnection persistenceConnection,
        IUpdater updater,
        System.Lazy<IBackgroundTaskQueue> backgroundTask,
        IProfileValidationService profileValidationService)

            : base(actionConfig)
        {
            this.persistenceConnection = persistenceConnection;
            this.backgroundTask = backgroundTask;
            this.updater = updater;
            this.profileValidationService = profileValidationService;
            requiresTasksOnInitialization = false;

        }



        /// <summary>
        /// Method to be executed when this action gets called from the WorkflowController.
        /// </summary>
        public override void Perform()
        {
            //we want the updater to run only on start of the app
            if (firstCall)
            {
                // RunUpdate returns at its first await, so firstCall flips before the update has
                // finished; a second Perform on this instance never starts another update.
                RunUpdate();
                firstCall = false;
            }

            // Develop and Testing connections add a suffix to the title; any other connection type
            // shows the plain login text.
            if (babelConfig.ConnectionType.Equals(babelConfig.Develop))
            {
                NavigationActionText = manager.GetString("USERLOGIN") + " " + manager.GetString("DEVELOPMENT_SYSTEM");
            }
            else if (babelConfig.ConnectionType.Equals(babelConfig.Testing))
            {
                NavigationActionText = manager.GetString("USERLOGIN") + " " + manager.GetString("TEST_SYSTEM");
            }
            else
            {
                NavigationActionText = manager.GetString("USERLOGIN");
            }
            NavigationFormTitle = string.Empty;

            UserLabelText = manager.GetString("USERNAME");
            PasswdLabelText = manager.GetString("PASSWORD");
            PlantLabelText = manager.GetString("PLANT");
            OkButtonText = manager.GetString("OK");
            ReloadProductsLabelText = manager.GetString("RELOAD_PRODUCTS");

            // Plant entry and product reload are offered only online; the checkbox is reset on
            // every Perform.
            if (session.BabelIsOnline)
            {
                PlantVisible = true;
                ReloadProductsVisible = true;
            }
            else
            {
                PlantVisible = false;
                ReloadProductsVisible = false;
            }
            ReloadProductsCheckboxChecked = false;

            AppVersion = babelConfig.Version;

            // Handle offline ticket startup
            HandleSessionStartup();
        }

        private async void RunUpdate()
        {
            // The user is cleared on the first call even when offline, before the online check
            // returns early.
            session.User = null;

            if (!session.BabelIsOnline)
                return;


            // RunContinuationsAsynchronously keeps the spinner's continuation from running inline
            // on the background worker thread when TrySetResult is called there.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            // The update runs on the background queue; its result or exception is handed to tcs so
            // the spinner below can wait for it, since the queue itself returns nothing to await.
            backgroundTask.Value.QueueBackgroundWorkItem(async ct =>
            {
                try
                {
                    log.Debug(this, "[Background] running updater – current version: " + babelConfig.Version);
                    var r = await updater.RunUpdate(false).ConfigureAwait(false);
                    log.Debug(this, $"[Background] update finished with: {r}");
                    tcs.TrySetResult(r);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });



            // The timeout is 6 * 60000 = 360000, six minutes in milliseconds; update errors are
            // logged and swallowed so startup continues.
            await dialog.ShowSpinnerAndRunTaskAsync(
                async () =>
                {
                    bool r;
                    try { r = await tcs.Task.ConfigureAwait(false); }
                    catch (Exception ex) { log.Error(this, "Exectopn force update", ex); return; }

                    log.Debug(this, $"Background update completed with: {r}");

                },
                manager.GetString("UPDATER_READING_ONLINE"),
                6 * 60000,
                true);

        }


        /// <summary>
        /// This method is called when the OK Button is clicked.
        /// It starts the login procedure asynchronously.
        /// </summary>
        /// <returns>Task</returns>
        public async Task StartLoginAsync()
        {
            // First check if profile validation is needed (cold start only)
            // This shows the modal view for ProfileValidationRequired status
            bool validationShown = !validatatioProfileForSession;
            // The profile check runs only while the session flag is false; when the modal was
            // shown, login stops here and the user has to tap OK again.
            if (validationShown)
            {
                validationShown = await CheckAndShowProfileValidation();
            }

            if (validationShown)
            {
                // Set only when the modal was actually shown; a skipped check, a missing handler
                // or an exception leave it false, so the next OK tap checks again.
                validatatioProfileForSession = true;
                // Validation modal was shown - the login is started again by the user
                return;
            }


            if (!ValidateInputs())
                return;

            // Plant is upper-cased in ExecuteLoginAsync; offline the plant field is hidden and may
            // stay null. User and Passwd are already non-empty after ValidateInputs.
            if (this.Plant == null)
                this.Plant = string.Empty;

            log.Debug(this, "Starting login for user " + User + " at plant " + Plant);

            if (!PreserveOfflineUser())
            {
                // Critical error locked the database -> we need to close the app
                await dialog.QueueDialog(IDialogService.DialogType.Message, IDialogService.DialogButtons.Ok, null, manager.GetString("ERROR_UNEXPECTED"), new Func<Task>[] { () => { navigator.ExitApplication(); return Task.CompletedTask; } });
                return; // UI is blocked intentionally
            }

            // Hand the heavy part (login workflow) over to the dialog service's
            // own Task.Run so that the spinner returns to the calling thread.
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                // The update folder is cleaned inside the spinner task, before every login
                // attempt.
                CleanUpdateFolder();
                // The worker now sits on a ThreadPool thread → UI waits on this
                // thread → no deadlock.
                var (success, poLoginOk) = await ExecuteLoginAsync();
                // Credentials are cleared on every outcome before navigation, so the password does
                // not stay in the bound property.
                ClearCredentials();
                ProcessLoginResult(success, poLoginOk);

                // Post-process credential postback only in the failure path
                if (!success && !session.BabelIsOnline && session.ScannedOfflineTicket?.User != null)
                {
                    User = session.ScannedOfflineTicket.User.UserId;
                }
            }, null, 6 * 60000, true);
        }

        private bool ValidateInputs()
        {
            return !(string.IsNullOrEmpty(this.User) || string.IsNullOrEmpty(this.Passwd));
        }

        private bool PreserveOfflineUser()
        {
            try
            {
                // The ticket is read before StartNewSession and written back afterwards, offline
                // only, so an offline login keeps the scanned ticket in the new session.
                OfflineTicket offlineTicket = session.ScannedOfflineTicket;
                sessionManager.StartNewSession();

                if (!session.BabelIsOnline && offlineTicket != null)
                {
                    session.ScannedOfflineTicket = offlineTicket;
                }
                return true;
            }
            catch (Exception e)
            {
                log.Error(this, "PreserveOfflineUser:", e);
                return false;
            }
        }

        private async Task<(bool success, PoLoginOk poLoginOk)> ExecuteLoginAsync()
        {
            bool success = false;
            PoLoginOk poLoginOk = null;

            try
            {
                // User and plant are upper-cased while the password is passed as typed; the reload
                // flag is read from the backing field.
                poLoginOk = new PoLoginOk(User.ToUpper(), Passwd, Plant.ToUpper(), false, false, reloadProductsCheckboxChecked);
                // The workflow runs synchronously inside the spinner task; its exception type
                // decides the outcome below.
                IWorkflowController workflowController = new WorkflowController(new LoginOk(new LoginOkOperation(persistenceConnection, manager, dialog, session, sessionService, navigator), poLoginOk));
                workflowController.Process();

                success = true;
            }
            catch (WrongUsernamePasswdException)
            {
                // Wrong credentials are only logged; success stays false and the user remains on
                // the login view.
                log.Debug(this, "insert wrong user " + User + " or passwd");
            }
            catch (InvalidUserPlantException)
            {
                sessionService.Close();
            }
            catch (ProductUpdateFailedException)
            {
            }
            catch (InvalidVersionException)
            {
                // Returning here gives the same result as falling through, because
                // ProcessLoginResult does nothing when success is false.
                Navigate("glLoginView");
                return (false, poLoginOk); // navigation called explicitly
            }
            catch (SystemDateTimeException)
            {
            }
            catch
            {
                // Only exceptions not matched above get this dialog; ProductUpdateFailed and
                // SystemDateTime end with success false and no dialog here.
                await dialog.QueueDialog(IDialogService.DialogType.Message, null, manager.GetString("ERROR_UNEXPECTED"));
            }

            return (success, poLoginOk);
        }



        private void ClearCredentials()
        {
            User = string.Empty;
            Passwd = string.Empty;
            Plant = string.Empty;
        }

        private void ProcessLoginResult(bool success, PoLoginOk poLoginOk)
        {
            if (success)
            {
                // ChangePasswd is read after Process, so it reflects what the workflow left on the
                // parameter object.
                if (poLoginOk != null && poLoginOk.ChangePasswd)
                {
                    Navigate("glChangePasswdView");
                }
                else
                {
                    Navigate("glSelectApplicationView");
                }
            }
        }

        /// <summary>
        /// Check if profile validation is needed and show modal view if required
        /// </summary>
        private async Task<bool> CheckAndShowProfileValidation()
        {
            try
            {
                // Check if this is a cold start that needs profile validation
                if (!profileValidationService?.ShouldSkipValidation() ?? false)
                {
                    log?.Debug(this, "Profile validation required on cold start - showing modal view");

                    // Show modal view and wait for validation completion
                    if (ShowProfileValidationModalRequested != null)
                    {
                        // Invoking the event runs every subscriber but awaits only the Task
                        // returned by the last one.
                        await ShowProfileValidationModalRequested();
                        log?.Debug(this, "Profile validation modal closed");
                        // True makes StartLoginAsync stop and wait for the user's next OK tap.
                        return true; // Validation completed, proceed normally
                    }
                    else
                    {
                        log?.Debug(this, "ShowProfileValidationModalRequested event not subscribed");
                        return false; // No handler, proceed normally
                    }
                }
                else
                {
                    log?.Debug(this, "Profile validation skipped - already validated for this version");
                    return false; // Already validated, proceed normally
                }
            }
            catch (Exception ex)
            {
                log?.Error(this, "Failed to check/show profile validation", ex);
                return false; // Error occurred, proceed normally
            }
        }

        private void CleanUpdateFolder()
        {
            updater.CleanUp();
        }

        private void HandleSessionStartup()
        {
            if (!session.BabelIsOnline && session.ScannedOfflineTicket != null && session.ScannedOfflineTicket.User != null)
            {
                User = session.ScannedOfflineTicket.User.UserId;
            }
        }

        public override async Task<bool> CancelClicked()
        {
            // Both buttons resolve the task with false, so CancelClicked returns false whether or
            // not the app exits.
            var tcs = new TaskCompletionSource<bool>();
            await dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.YesNo, null, manager.GetString("CLOSE_APPLICATION"), new Func<Task>[] { async () =>
            {
                // ExitApplication is called before the result is set.
                navigator.ExitApplication();
                tcs.TrySetResult(false);
                await Task.CompletedTask;
            }, async () =>
            {
                tcs.TrySetResult(false);
                await Task.CompletedTask;
            } });
            return await tcs.Task;

        }

        /// <summary>
        /// Navigates to a modal view page. Called from platform-specific code.
        /// </summary>
        /// <param name="view">The view to navigate to</param>
        public async Task NavigateToModalViewAsync(object view)
        {
            await navigator.NavigateToModalView(view);
        }

        /// <summary>
        /// Hidden trigger: Rapid clicking on version information forces profile validation.
        /// This workaround is necessary for HHT 65 devices which don't allow long-press.
        /// Triggers after FORCE_VALIDATION_ATTEMPT_COUNT rapid clicks within FORCE_VALIDATION_TIMEOUT_SECONDS.
        /// </summary>
        public async Task OnVersionClickedAsync()
        {
            // UtcNow keeps the interval free of local time shifts.
            DateTime now = DateTime.UtcNow;
            // On the first click lastClickTime is DateTime.MinValue, so the gap is huge and the
            // counter restarts at 1.
            TimeSpan timeSinceLastClick = now - lastVersionClickTime;

            // Reset counter if too much time has passed
            if (timeSinceLastClick.TotalSeconds > FORCE_VALIDATION_TIMEOUT_SECONDS)
            {
                versionClickCount = 0;
            }

            versionClickCount++;
            lastVersionClickTime = now;

            log?.Debug(this, $"Version click count: {versionClickCount} (within {timeSinceLastClick.TotalSeconds:F1}s)");

            if (versionClickCount >= FORCE_VALIDATION_ATTEMPT_COUNT)
            {
                log?.Debug(this, $"Profile validation cleared after {versionClickCount} rapid version clicks");
                versionClickCount = 0;
                // Resetting to MinValue makes the next click start a fresh sequence.
                lastVersionClickTime = DateTime.MinValue;

                // Clear validation and show notification
                profileValidationService?.ClearValidation();
                await dialog.QueueDialog(IDialogService.DialogType.Message, IDialogService.DialogButtons.Ok, null,
                    "DataWedge-Profil Validierung wurde gelöscht. Die Validierung wird beim nächsten Login erneut geprüft.");
            }
        }

        /// <summary>
        /// Hidden trigger: Rapid clicking on User label displays detailed profile validation result.
        /// This workaround is necessary for HHT 65 devices which don't allow long-press.
        /// Triggers after 3 rapid clicks within 5 seconds.
        /// </summary>
        public void OnUserLabelClicked()
        {
            DateTime now = DateTime.UtcNow;
            TimeSpan timeSinceLastClick = now - lastUserLabelClickTime;

            // Reset counter if too much time has passed
            if (timeSinceLastClick.TotalSeconds > FORCE_VALIDATION_TIMEOUT_SECONDS)
            {
                userLabelClickCount = 0;
            }

            userLabelClickCount++;
            lastUserLabelClickTime = now;

            log?.Debug(this, $"User label click count: {userLabelClickCount} (within {timeSinceLastClick.TotalSeconds:F1}s)");

            if (userLabelClickCount >= FORCE_VALIDATION_ATTEMPT_COUNT)
            {
                log?.Debug(this, $"=== Profile Validation Details (triggered by {userLabelClickCount} rapid clicks) ===");
                userLabelClickCount = 0;
                lastUserLabelClickTime = DateTime.MinValue;

                // Get validation result and log details
                var validationResult = profileValidationService?.GetValidationResult();
                if (validationResult != null)
                {
                    log?.Debug(this, $"Validation Status: {validationResult.Status}");
                    log?.Debug(this, $"Error Code: {validationResult.ErrorCode}");
                    log?.Debug(this, $"Message: {validationResult.Message}");
                    log?.Debug(this, $"Is Success: {validationResult.IsSuccess}");
                    log?.Debug(this, $"Has Warnings: {validationResult.HasWarnings}");
                    log?.Debug(this, $"Is Failed: {validationResult.IsFailed}");
                }
                else
                {
                    log?.Debug(this, "No validation result found - profile has not been validated yet");
                }

                // Get validation status string
                string? status = profileValidationService?.GetValidationStatus();
                log?.Debug(this, $"Validation Status String: {status ?? "NULL"}");

                // Check if validation should be skipped
                bool shouldSkip = profileValidationService?.ShouldSkipValidation() ?? true;
                log?.Debug(this, $"Should Skip Validation: {shouldSkip}");

                log?.Debug(this, "=== End Profile Validation Details ===");
            }
        }

        #region Properties
        /// <summary>
        /// Gets or sets UserLabelText.
        /// </summary>
        public string UserLabelText { get => userLabelText; set => SetProperty(ref userLabelText, value, "UserLabelText"); }

        /// <summary>
        /// Gets or sets PasswdLabelText.
        /// </summary>
        public string PasswdLabelText { get => passwdLabelText; set => SetProperty(ref passwdLabelText, value, "PasswdLabelText"); }

        /// <summary>
        /// Gets or sets PlantLabelText.
        /// </summary>
        public string PlantLabelText { get => plantLabelText; set => SetProperty(ref plantLabelText, value, "PlantLabelText"); }

        /// <summary>
        /// Gets or sets OkButtonText.
        /// </summary>
        public string OkButtonText { get => okButtonText; set => SetProperty(ref okButtonText, value, "OkButtonText"); }

        /// <summary>
        /// Gets or sets ReloadProductsLabelText.
        /// </summary>
        public string ReloadProductsLabelText { get => reloadProductsLabelText; set => SetProperty(ref reloadProductsLabelText, value, "ReloadProductsLabelText"); }

        /// <summary>
        /// Gets or sets a value indicating whether PlantVisible.
        /// </summary>
        public bool PlantVisible { get => plantVisible; set => SetProperty(ref plantVisible, value, "PlantVisible"); }

        /// <summary>
        /// Gets or sets a value indicating whether ReloadProductsVisible.
        /// </summary>
        public bool ReloadProductsVisible { get => reloadProductsVisible; set => SetProperty(ref reloadProductsVisible, value, "ReloadProductsVisible"); }

        /// <summary>
        /// Gets or sets a value indicating whether ReloadProductsCheckboxChecked.
        /// </summary>
        public bool ReloadProductsCheckboxChecked { get => reloadProductsCheckboxChecked; set => SetProperty(ref reloadProductsCheckboxChecked, value, "ReloadProductsCheckboxChecked"); }

        /// <summary>
        /// Gets or sets Plant.
        /// </summary>
        public string Plant { get => plant; set => SetProperty(ref plant, value, "Plant"); }

        /// <summary>
        /// Gets or sets User.
        /// </summary>
        public string User { get => user; set => SetProperty(ref user, value, "User"); }

        /// <summary>
        /// Gets or sets Passwd.
        /// </summary>
        public string Passwd { get => passwd; set => SetProperty(ref passwd, value, "Passwd"); }

        /// <summary>
        /// Gets or sets AppVersion.
        /// </summary>
        public string AppVersion { get => appVersion; set => SetProperty(ref appVersion, value, "AppVersion"); }
        #endregion
    }
}
