/*
 * Contract for queueing modal dialogs and for running a task under a spinner whose text can be
 * updated while it runs. A dialog is described by a kind, an optional title and message, either
 * free button texts or a preset button set, and an array of async actions. Each shape has an
 * awaitable form and a void Sync form, plus a longer overload that adds an image resource.
 * IsDialogQueueEmpty reports whether queued dialogs remain.
 */
using System.Threading.Tasks;

namespace BabelGlobalInterface.Interface
{
    public interface IDialogService
    {
        /// <summary>
        /// Default spinner timeout in milliseconds: 360000 / 1000 = 360 s, which is the six minutes
        /// the spinner docs mention.
        /// </summary>
        public const int TIMEOUT_SPINNER = 360000;

        /// <summary>
        /// Only five distinct values exist: Confirmation 0, Alert 1, MultipleChoice 2, Pricing 3
        /// and Info 4. Every other name is an alias with one of those numbers, so Warning and Error
        /// cannot be told apart at run time, and turning such a value back into text may yield a
        /// different name than the one written.
        /// </summary>
        public enum DialogType
        {
            Confirmation,
            Alert,
            MultipleChoice,
            Pricing,
            Info,

            // Other names callers use for the same kinds of dialog.
            Error = Alert, ERROR = Alert, error = Alert, ErrorDialog = Alert, DialogError = Alert, NotificationError = Alert, Warning = Alert, WARNING = Alert, Warn = Alert, MessageWarning = Alert, ALERT = Alert, alert = Alert, EXCLAMATION = Alert, SYMBOL_WARNING = Alert, Yellow = Alert, Important = Alert,
            Information = Info, INFORMATION = Info, INFO = Info, INFO_OK = Info, OK = Info, Okay = Info, OkOnly = Info, Message = Info, MESSAGE = Info, MessageOK = Info, MessageBox = Info, NOTE = Info, Normal = Info, Notification = Info, Success = Info, White = Info, SYMBOL_INFO = Info, Heads = Info,
            Question = Confirmation, QUESTION = Confirmation, Confirm = Confirmation, confirmation = Confirmation, YesNo = Confirmation, YESNO = Confirmation, YesNo3 = Confirmation, Info_OK_Cancel = Confirmation, MessageOKCancel = Confirmation, INFO_YES_NO = Confirmation, INFOQUESTION = Confirmation, SYMBOL_QUESTION = Confirmation, DialogQuestion = Confirmation, ACTION_CANCEL = Confirmation, Question_Cancel = Confirmation, QuestionAction = Confirmation, MessageAndInteractiveButtons = Confirmation, DATA_INPUT = Confirmation,
            Select = MultipleChoice, Selection = MultipleChoice, SELECTION_BOX_MULTIPLE_CHOICE = MultipleChoice, LIST = MultipleChoice, ITEM_LIST = MultipleChoice, Multible = MultipleChoice,
            /// <summary>
            /// Prism equals Alert (1), not Pricing (3).
            /// </summary>
            Prism = Alert,
        }

        /// <summary>
        /// Ten distinct button sets numbered 0 to 9, from OK to RetryContinueExit; the names after
        /// them are aliases.
        /// </summary>
        public enum DialogButtons
        {
            OK,
            OKCancel,
            YesNo,
            YesNoCancel,
            AddDeleteCancel,
            ContainerProduct,
            YesNoExit,
            CashSalesRushOrderCancel,
            Cancel,
            RetryContinueExit,

            // Other names callers use for the same button sets.
            Ok = OK, OK_CANCEL = OKCancel, OkCancel = OKCancel, OKCANCEL = OKCancel, OK_Cancel = OKCancel, OK_ABORT = OKCancel,
            /// <summary>
            /// YesNoNo and YesAndNo both give the two-button YesNo value, and Neutral equals OK
            /// (0).
            /// </summary>
            YES_NO = YesNo, YESNO = YesNo, yesno = YesNo, YesAndNo = YesNo, YesNoNo = YesNo, YES_NO_CANCEL = YesNoCancel, Neutral = OK,
        }

        /// <summary>
        /// Four roles; Normal is an alias of Primary, so the two compare equal.
        /// </summary>
        public enum DialogButtonRole
        {
            Primary,
            Secondary,
            Destructive,
            None,

            // Other names callers use.
            Normal = Primary,
        }

        bool IsDialogQueueEmpty { get; }

        /// <summary>
        /// Every parameter after the kind is optional, so QueueDialog(DialogType.Info) resolves
        /// here; the seven-parameter overload below has no defaults and is chosen when
        /// messageImageResource is supplied.
        /// </summary>
        Task QueueDialog(
            DialogType dialogType,
            string title = null,
            string message = null,
            string[] buttonTexts = null,
            System.Func<Task>[] actions = null,
            bool isCancellable = false);

        Task QueueDialog(
            DialogType dialogType,
            string title,
            string message,
            string[] buttonTexts,
            System.Func<Task>[] actions,
            bool isCancellable,
            string messageImageResource);

        /// <summary>
        /// Takes a preset DialogButtons value instead of button texts, and this async form has no
        /// buttonTexts parameter.
        /// </summary>
        Task QueueDialog(
            DialogType dialogType,
            DialogButtons buttonType,
            string title = null,
            string message = null,
            System.Func<Task>[] actions = null,
            bool isCancellable = false);

        Task QueueDialog(
            DialogType dialogType,
            DialogButtons buttonType,
            string title,
            string message,
            System.Func<Task>[] actions,
            bool isCancellable,
            string messageImageResource);

        void QueueDialogSync(
            DialogType dialogType,
            string title = null,
            string message = null,
            string[] buttonTexts = null,
            System.Func<Task>[] actions = null,
            bool isCancellable = false);

        void QueueDialogSync(
            DialogType dialogType,
            string title,
            string message,
            string[] buttonTexts,
            System.Func<Task>[] actions,
            bool isCancellable,
            string messageImageResource);

        /// <summary>
        /// Unlike the async DialogButtons overload, this sync one also accepts buttonTexts
        /// alongside the preset.
        /// </summary>
        void QueueDialogSync(
            DialogType dialogType,
            DialogButtons buttonType,
            string title = null,
            string message = null,
            string[] buttonTexts = null,
            System.Func<Task>[] actions = null,
            bool isCancellable = false);

        void QueueDialogSync(
            DialogType dialogType,
            DialogButtons buttonType,
            string title,
            string message,
            string[] buttonTexts,
            System.Func<Task>[] actions,
            bool isCancellable,
            string messageImageResource);

        /// <summary>
        /// Shows a spinner while running the given task.
        /// </summary>
        /// <param name="task">The task to execute.</param>
        /// <param name="message">Optional message to display in the spinner.</param>
        /// <param name="timeoutMilliseconds">
        /// Default is <see cref="TIMEOUT_SPINNER"/> (6 minutes).
        /// </param>
        /// <param name="showSpinner">Whether to show the spinner overlay (default true)</param>
        /// <returns></returns>
        Task ShowSpinnerAndRunTaskAsync(
            System.Func<Task> task,
            string message = null,
            int timeoutMilliseconds = TIMEOUT_SPINNER,
            bool showSpinner = true);

        /// <summary>
        /// Shows a spinner with the given image while running the given task.
        /// </summary>
        /// <param name="spinnerImageResource">Optional override for the spinner image.</param>
        Task ShowSpinnerAndRunTaskAsync(
            System.Func<Task> task,
            string message,
            int timeoutMilliseconds,
            bool showSpinner,
            string spinnerImageResource);

        void UpdateSpinnerMessage(string newMessage);
    }
}
