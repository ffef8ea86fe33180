/*
 * Backs a profile validation screen where the user scans a test barcode, ticks three localized
 * check questions, and then validates, skips, or uses a hidden tap shortcut. Scans in the overlay
 * phase go through OnScanDuringOverlay, whose first scan fixes ExpectedBarcode and its length.
 * OnValidateClickedAsync and OnSkipClicked both call EvaluateValidationResult, which checks
 * ScanEntryText against that barcode and then the question ticks. Results are stored through the
 * injected validation service. Leaving the screen is signalled by raising NavigationBackRequested
 * rather than by navigating directly.
 */
using Vallalor.Babel;
using Vallalor.Babel.Util;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;

namespace PellaLix.Action
{
    /// <summary>
    /// Action for the profile validation process.
    /// The user scans a test barcode, answers the validation questions
    /// and confirms the scan result.
    /// </summary>
    public class ProfileValidationTestAction : AAction
    {
        /// <summary>
        /// Receives the result from the validate path and the quick-success tap path; the skip path
        /// does not call it.
        /// </summary>
        private readonly IProfileValidationService validationService;
        /// <summary>
        /// Starts as the localized initial text assigned in the constructor and is replaced by the
        /// first overlay scan through SetExpectedBarcode.
        /// </summary>
        private string expectedBarcode = string.Empty;
        /// <summary>
        /// Stays 0 until SetExpectedBarcode runs, so before the first overlay scan any non-empty
        /// ScanEntryText is rejected as InputTooLong.
        /// </summary>
        private int expectedBarcodeLength;
        private string scannedValue = string.Empty;
        /// <summary>
        /// Counts scans since the last OnAppearing: scan 1 defines the expected barcode, and from
        /// scan 3 on the overlay phase is reported as finished.
        /// </summary>
        private int overlayScanCount;
        private int loadingLabelClickCount;
        /// <summary>
        /// MinValue makes the gap to the very first tap huge, so that tap always resets the counter
        /// before counting itself as 1.
        /// </summary>
        private DateTime lastLoadingLabelClickTime = DateTime.MinValue;
        private const int QUICK_SUCCESS_CLICK_COUNT = 3; // Number of clicks needed for quick SUCCESS
        private const int QUICK_SUCCESS_TIMEOUT_SECONDS = 5; // Time window in seconds

        /// <summary>
        /// Filled once in the constructor and not reset by OnAppearing, so ticks survive revisits;
        /// list order is the order unchecked questions appear in the warning text.
        /// </summary>
        public List<ValidationQuestion> ValidationQuestions { get; } = new();

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes and can only be set through
        /// SetExpectedBarcode.
        /// </summary>
        public int ExpectedBarcodeLength
        {
            get => expectedBarcodeLength;
            private set
            {
                if (expectedBarcodeLength != value)
                {
                    expectedBarcodeLength = value;
                    OnPropertyChanged(nameof(ExpectedBarcodeLength));
                }
            }
        }

        /// <summary>
        /// Assigns the backing field directly, so no change notification fires for the initial text
        /// and the expected length stays 0.
        /// </summary>
        [Inject]
        public ProfileValidationTestAction(ActionConfig actionConfig, IProfileValidationService validationService)
            : base(actionConfig)
        {
            this.validationService = validationService;
            this.expectedBarcode = this.InitialExpectedBarcodeText;
            this.InitializeValidationQuestions();
        }

        /// <summary>
        /// Does nothing; the screen state comes from the constructor and OnAppearing instead.
        /// </summary>
        public override void Perform()
        {
        }

        /// <summary>
        /// Always allows cancelling and clears no state.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Initializes the validation questions from resources.
        /// </summary>
        private void InitializeValidationQuestions()
        {
            // Clearing first keeps the list at exactly three entries if this runs again.
            this.ValidationQuestions.Clear();
            this.ValidationQuestions.Add(new ValidationQuestion(this.manager.GetString("PROFILE_VALIDATION_QUESTION_CROSSHAIR")));
            this.ValidationQuestions.Add(new ValidationQuestion(this.manager.GetString("PROFILE_VALIDATION_QUESTION_LED")));
            this.ValidationQuestions.Add(new ValidationQuestion(this.manager.GetString("PROFILE_VALIDATION_QUESTION_VIBRATION")));
        }

        /// <summary>
        /// Logs the checked status of all validation questions.
        /// </summary>
        public void LogValidationQuestionsStatus()
        {
            // Logs a summary such as "2/3 checked", followed by one line per question.
            var checkedCount = this.ValidationQuestions.Count(q => q.IsChecked);
            log?.Debug(this, $"Validation questions: {checkedCount}/{this.ValidationQuestions.Count} checked");
            foreach (var question in this.ValidationQuestions)
            {
                log?.Debug(this, $"  [{(question.IsChecked ? "checked" : " ")}] {question.Question}");
            }
        }

        /// <summary>
        /// Sets the expected barcode that user must scan to validate.
        /// </summary>
        public void SetExpectedBarcode(string barcode)
        {
            // A null barcode stores null as ExpectedBarcode and 0 as the length.
            this.ExpectedBarcode = barcode;
            this.ExpectedBarcodeLength = barcode?.Length ?? 0;
            log?.Debug(this, $"Expected barcode set to: {barcode} (length: {this.ExpectedBarcodeLength})");
        }

        /// <summary>
        /// Handles scan event during overlay phase.
        /// Returns true if this was the third scan (overlay can be removed).
        /// </summary>
        public bool OnScanDuringOverlay(string barcode)
        {
            // Incremented before the check, so the first call sees 1.
            this.overlayScanCount++;
            log?.Debug(this, $"Overlay scan {this.overlayScanCount}/3: {barcode}");

            // First scan is the expected barcode
            if (this.overlayScanCount == 1)
            {
                // Only the first scan defines the expected barcode; scans 2 and 3 leave it
                // unchanged.
                this.SetExpectedBarcode(barcode);
            }

            // Every scan, including the first, updates the displayed value, so right after scan 1
            // it equals the expected barcode.
            this.ScannedValue = barcode;

            // Third scan ends overlay phase
            return this.overlayScanCount >= 3;
        }

        /// <summary>
        /// Event raised when the user should return to the previous screen.
        /// </summary>
        public event EventHandler NavigationBackRequested;

        /// <summary>
        /// Resets only the displayed scan and the overlay counter; ExpectedBarcode, ScanEntryText
        /// and the question ticks keep their values.
        /// </summary>
        public override void OnAppearing()
        {
            base.OnAppearing();
            this.ScannedValue = string.Empty;
            this.overlayScanCount = 0;
        }

        /// <summary>
        /// Handles validation button click - compares scanned value with expected barcode.
        /// </summary>
        public async Task OnValidateClickedAsync()
        {
            try
            {
                // Evaluation, saving and the dialogs all sit inside the try, so an exception from
                // any of them ends in the error dialog with ex.Message and does not propagate.
                var result = this.EvaluateValidationResult();
                log?.Debug(this, $"Validation result: Status={result.Status}, ErrorCode={result.ErrorCode}, Message={result.Message}");

                // Saved before any dialog and for every status, so failed attempts are stored too.
                await this.validationService.SaveValidationResult(result);

                // The result object decides IsSuccess and HasWarnings; when there are warnings,
                // result.Message is inserted into the success-with-warning template.
                if (result.IsSuccess)
                {
                    var message = result.HasWarnings
                        ? string.Format(this.manager.GetString("PROFILE_VALIDATION_SUCCESS_WITH_WARNING"), result.Message)
                        : this.manager.GetString("PROFILE_VALIDATION_SUCCESS");

                    // The OK callback raises NavigationBackRequested, so the screen is left only
                    // after the user acknowledges.
                    await this.dialog.QueueDialog(
                        IDialogService.DialogType.Information,
                        IDialogService.DialogButtons.OK,
                        this.manager.GetString("PROFILE_VALIDATION_SUCCESS_TITLE"),
                        message,
                        new Func<Task>[] { async () =>
                        {
                            this.NavigationBackRequested?.Invoke(this, EventArgs.Empty);
                            await Task.CompletedTask;
                        } },
                        false);

                    this.log?.Debug(this, "Profile validation saved successfully");
                }
                else
                {
                    // No callbacks are passed, so the user stays on the screen and can try again.
                    await this.dialog.QueueDialog(
                        IDialogService.DialogType.Information,
                        IDialogService.DialogButtons.OK,
                        this.manager.GetString("PROFILE_VALIDATION_FAILED_TITLE"),
                        string.Format(this.manager.GetString("PROFILE_VALIDATION_FAILED_MESSAGE"), result.Message),
                        null,
                        false);
                }
            }
            catch (Exception ex)
            {
                // Logged before the dialog so the exception is recorded even if showing the dialog
                // also fails.
                this.log?.Error(this, "Failed to save profile validation", ex);
                await this.dialog.QueueDialog(
                    IDialogService.DialogType.Information,
                    IDialogService.DialogButtons.OK,
                    this.manager.GetString("PROFILE_VALIDATION_ERROR_TITLE"),
                    string.Format(this.manager.GetString("PROFILE_VALIDATION_ERROR_MESSAGE"), ex.Message),
                    null,
                    false);
            }
        }

        /// <summary>
        /// Evaluates the validation result based on scanned value.
        /// Returns SUCCESS when all checks pass, FAIL for missing or mismatching input and WARNING when validation questions are left unchecked.
        /// </summary>
        private ProfileValidationResult EvaluateValidationResult()
        {
            // Checks run in a fixed order and the first hit wins. With expected "ABC123" (length
            // 6): null or "" gives InputEmpty, "ABC1234" gives InputTooLong (7, 6), "ABC12" gives
            // InputTooShort (5, 6), "ABC124" gives a content mismatch, and "ABC123" with one
            // unticked question gives a Warning.
            if (string.IsNullOrEmpty(this.ScanEntryText))
            {
                return this.CreateFailure(ValidationErrorCode.InputEmpty, this.manager.GetString("PROFILE_VALIDATION_ERROR_NO_BARCODE"));
            }

            if (this.ScanEntryText.Length > this.expectedBarcodeLength)
            {
                return this.CreateFailure(ValidationErrorCode.InputTooLong, string.Format(this.manager.GetString("PROFILE_VALIDATION_ERROR_INPUT_TOO_LONG"), this.ScanEntryText.Length, this.expectedBarcodeLength));
            }

            if (this.ScanEntryText.Length < this.expectedBarcodeLength)
            {
                return this.CreateFailure(ValidationErrorCode.InputTooShort, string.Format(this.manager.GetString("PROFILE_VALIDATION_ERROR_INPUT_TOO_SHORT"), this.ScanEntryText.Length, this.expectedBarcodeLength));
            }

            // String inequality is ordinal and case-sensitive, so "abc123" does not match
            // "ABC123"; the length checks above only produce more specific codes first.
            if (this.ScanEntryText != this.ExpectedBarcode)
            {
                return this.CreateFailure(ValidationErrorCode.InputDoesNotMatchContent, this.manager.GetString("PROFILE_VALIDATION_ERROR_CONTENT_MISMATCH"));
            }

            // Check if all validation questions are checked
            var uncheckedQuestions = this.ValidationQuestions.Where(q => !q.IsChecked).ToList();
            // Unticked questions give Warning, not Fail, because the barcode itself already
            // matched.
            if (uncheckedQuestions.Any())
            {
                var uncheckedList = string.Join(", ", uncheckedQuestions.Select(q => q.Question));
                return this.CreateWarning(ValidationErrorCode.QuestionsNotAnswered,
                    string.Format(this.manager.GetString("PROFILE_VALIDATION_WARNING_QUESTIONS_UNCHECKED"), uncheckedQuestions.Count, uncheckedList));
            }

            // No ErrorCode is set on success, so it keeps the type's default value.
            return new ProfileValidationResult
            {
                Status = ValidationStatus.Success,
                Message = this.manager.GetString("PROFILE_VALIDATION_RESULT_SUCCESS")
            };
        }

        /// <summary>
        /// Logs, then builds a Fail result; CreateWarning below is identical except for the Warning
        /// status.
        /// </summary>
        private ProfileValidationResult CreateFailure(ValidationErrorCode code, string message)
        {
            this.log?.Debug(this, $"Validation failed: {code} - {message}");
            return new ProfileValidationResult
            {
                Status = ValidationStatus.Fail,
                ErrorCode = code,
                Message = message
            };
        }

        private ProfileValidationResult CreateWarning(ValidationErrorCode code, string message)
        {
            this.log?.Debug(this, $"Validation warning: {code} - {message}");
            return new ProfileValidationResult
            {
                Status = ValidationStatus.Warning,
                ErrorCode = code,
                Message = message
            };
        }

        /// <summary>
        /// Handles skip button (!) click - skips profile validation with confirmation.
        /// If validation status is still FAIL at that time, notify user to contact supervisor.
        /// </summary>
        public async Task OnSkipClicked()
        {
            // Bridges the callback-based dialog to await: the first callback completes with true
            // and the second with false. TrySetResult ignores any later completion, and the method
            // waits at the await below until one of them runs.
            var confirmationCompletion = new TaskCompletionSource<bool>();

            await this.dialog.QueueDialog(
                IDialogService.DialogType.Normal,
                IDialogService.DialogButtons.OkCancel,
                this.manager.GetString("PROFILE_VALIDATION_SKIP_TITLE"),
                this.manager.GetString("PROFILE_VALIDATION_SKIP_MESSAGE"),
                new Func<Task>[] {
                    async () => {
                        confirmationCompletion.TrySetResult(true);
                        await Task.CompletedTask;
                    },
                    async () => {
                        confirmationCompletion.TrySetResult(false);
                        await Task.CompletedTask;
                    }
                },
                false);

            var shouldSkip = await confirmationCompletion.Task;
            if (shouldSkip)
            {
                this.log?.Debug(this, "User skipped profile validation");
                // Evaluated only to decide whether to show the supervisor notice; this result is
                // not saved.
                var currentValidationResult = this.EvaluateValidationResult();
                if (currentValidationResult.Status == ValidationStatus.Fail)
                {
                    // Shows the supervisor text as the title with the flag icon; message, buttons
                    // and callbacks are all null.
                    await this.dialog.QueueDialog(
                        IDialogService.DialogType.Information,
                        null,
                        manager.GetString("DIALOG_CONTACT_SUPERVISOR"),
                        null,
                        null,
                        false,
                        "flag_icon_square.png");
                }
                // Raised after a confirmed skip whatever the status, right after the supervisor
                // notice is queued when the status is Fail.
                this.NavigationBackRequested?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                // A cancelled skip leaves all state unchanged.
                this.log?.Debug(this, "User cancelled skip validation");
            }
        }

        /// <summary>
        /// Handles taps on the loading label. Three rapid taps within 5 seconds
        /// will set the profile validation result to SUCCESS, then request navigation back.
        /// </summary>
        public async Task OnLoadingLabelClickedAsync()
        {
            var currentTime = DateTime.UtcNow;
            var timeSinceLastClick = currentTime - this.lastLoadingLabelClickTime;

            // Reset counter if more than 5 seconds have passed
            if (timeSinceLastClick.TotalSeconds > QUICK_SUCCESS_TIMEOUT_SECONDS)
            {
                this.loadingLabelClickCount = 0;
            }

            this.loadingLabelClickCount++;
            this.lastLoadingLabelClickTime = currentTime;

            this.log?.Debug(this, $"Loading label click count: {this.loadingLabelClickCount} (within {timeSinceLastClick.TotalSeconds:F1}s)");

            if (this.loadingLabelClickCount >= QUICK_SUCCESS_CLICK_COUNT)
            {
                this.log?.Debug(this, $"Profile validation set to SUCCESS after {this.loadingLabelClickCount} rapid clicks");
                
                // Reset counter
                this.loadingLabelClickCount = 0;
                // Both values are cleared so the next tap starts a new sequence from 1.
                this.lastLoadingLabelClickTime = DateTime.MinValue;
                
                // Set validation result to SUCCESS
                var successResult = new ProfileValidationResult
                {
                    Status = ValidationStatus.Success,
                    Message = this.manager.GetString("PROFILE_VALIDATION_DEBUG_SUCCESS_MESSAGE")
                };
                
                // Saved as Success without looking at the scan or the questions; this method has
                // no try, so a failing save propagates to its caller.
                await this.validationService.SaveValidationResult(successResult);
                this.log?.Debug(this, "Profile validation saved as SUCCESS (debug mode)");
                
                // Navigate back with success notification
                await this.dialog.QueueDialog(
                    IDialogService.DialogType.Information,
                    IDialogService.DialogButtons.OK,
                    this.manager.GetString("PROFILE_VALIDATION_DEBUG_TITLE"),
                    this.manager.GetString("PROFILE_VALIDATION_DEBUG_MESSAGE"),
                    new Func<Task>[] { async () =>
                    {
                        // Navigation back happens only when the user presses OK on the notice.
                        this.NavigationBackRequested?.Invoke(this, EventArgs.Empty);
                        await Task.CompletedTask;
                    } },
                    false);
            }
        }

        #region Properties

        /// <summary>
        /// Only SetExpectedBarcode writes this; a notification fires only on a real change.
        /// </summary>
        public string ExpectedBarcode
        {
            get => this.expectedBarcode;
            private set
            {
                if (this.expectedBarcode != value)
                {
                    this.expectedBarcode = value;
                    OnPropertyChanged(nameof(ExpectedBarcode));
                }
            }
        }

        /// <summary>
        /// Value entered in the scan field (keyboard or barcode reader)
        /// </summary>
        public string ScannedValue
        {
            get => this.scannedValue;
            set
            {
                // Set on each overlay scan and cleared in OnAppearing; evaluation reads
                // ScanEntryText, not this value.
                if (this.scannedValue != value)
                {
                    this.scannedValue = value;
                    OnPropertyChanged(nameof(ScannedValue));
                }
            }
        }

        /// <summary>
        /// Value of the scan edit text field (keyboard input).
        /// </summary>
        public string ScanEntryText { get; set; }

        // Localized strings
        public string InitialExpectedBarcodeText => this.manager.GetString("PROFILE_VALIDATION_INITIAL_EXPECTED_BARCODE");
        /// <summary>
        /// Each of these reads the resource manager on every access and raises no change
        /// notification.
        /// </summary>
        public string HeaderText => this.manager.GetString("PROFILE_VALIDATION_HEADER");
        public string TestBarcodeLabel => this.manager.GetString("PROFILE_VALIDATION_TEST_BARCODE_LABEL");
        public string TestBarcodeHint => this.manager.GetString("PROFILE_VALIDATION_TEST_BARCODE_HINT");
        public string ScannedValueLabel => this.manager.GetString("PROFILE_VALIDATION_SCANNED_VALUE_LABEL");
        public string ScanPlaceholder => this.manager.GetString("PROFILE_VALIDATION_SCAN_PLACEHOLDER");
        public string ValidateButtonText => this.manager.GetString("PROFILE_VALIDATION_VALIDATE_BUTTON");
        public string SkipButtonText => this.manager.GetString("PROFILE_VALIDATION_SKIP_BUTTON");
        public string OverlaySkipButtonText => this.manager.GetString("PROFILE_VALIDATION_OVERLAY_SKIP_BUTTON");
        public string LoadingText => this.manager.GetString("PROFILE_VALIDATION_LOADING_TEXT");
        public string HelpText => this.manager.GetString("PROFILE_VALIDATION_HELP_TEXT");
        public string DialogTitle => this.manager.GetString("PROFILE_VALIDATION_DIALOG_TITLE");
        public string DialogHeaderText => this.manager.GetString("PROFILE_VALIDATION_DIALOG_HEADER");
        public string DialogSubHeaderText => this.manager.GetString("PROFILE_VALIDATION_DIALOG_SUBHEADER");
        public string DialogConfirmButtonText => this.manager.GetString("PROFILE_VALIDATION_DIALOG_CONFIRM_BUTTON");
        public string OverlaySkipAlertTitle => this.manager.GetString("PROFILE_VALIDATION_OVERLAY_SKIP_ALERT_TITLE");
        public string OverlaySkipAlertMessage => this.manager.GetString("PROFILE_VALIDATION_OVERLAY_SKIP_ALERT_MESSAGE");
        public string OverlaySkipAlertButton => this.manager.GetString("PROFILE_VALIDATION_OVERLAY_SKIP_ALERT_BUTTON");
        public string HelpViewTitle => this.manager.GetString("PROFILE_VALIDATION_HELP_VIEW_TITLE");
        public string HelpViewLedTitle => this.manager.GetString("PROFILE_VALIDATION_HELP_VIEW_LED_TITLE");
        public string HelpViewCrosshairTitle => this.manager.GetString("PROFILE_VALIDATION_HELP_VIEW_CROSSHAIR_TITLE");
        public string HelpViewInstructionText => this.manager.GetString("PROFILE_VALIDATION_HELP_VIEW_INSTRUCTION_TEXT");
        public string HelpViewOkButton => this.manager.GetString("PROFILE_VALIDATION_HELP_VIEW_OK_BUTTON");

        #endregion
    }

    /// <summary>
    /// Represents a validation question that must be answered by the user.
    /// </summary>
    public class ValidationQuestion
    {
        public string Question { get; set; } = string.Empty;
        public bool ExpectedAnswer { get; set; } = true;
        /// <summary>
        /// Toggled by the UI; EvaluateValidationResult treats any question left false as
        /// unanswered.
        /// </summary>
        public bool IsChecked { get; set; }

        public ValidationQuestion(string question)
        {
            this.Question = question;
        }
    }

    /// <summary>
    /// Event arguments for UI interaction events (confirmation dialogs, etc.)
    /// </summary>
    public class UIInteractionEventArgs : EventArgs
    {
        public UIInteractionType Type { get; set; }
        public string Title { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
        public string AcceptButton { get; set; } = string.Empty;
        public string CancelButton { get; set; } = string.Empty;
        /// <summary>
        /// Callback meant to run when the user confirms the interaction described by the other
        /// fields.
        /// </summary>
        public System.Action OnConfirmAction { get; set; }
    }

    /// <summary>
    /// Event arguments for scan validation events
    /// </summary>
    public class ScanValidationEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to an empty string, never null, when not assigned.
        /// </summary>
        public string Barcode { get; set; } = string.Empty;
    }
}
