using System.Threading.Tasks;

namespace BabelGlobalInterface.Interface
{
    public interface IDialogService
    {
        /// <summary>
        /// In milliseconds: 360000 ms is 360 s, or 6 minutes. It is the default timeout of
        /// ShowSpinnerAndRunTaskAsync.
        /// </summary>
        public const int TIMEOUT_SPINNER = 360000;

        public enum DialogType
        {
            Confirmation,
            Alert,
            MultipleChoice,
            Pricing,
            Info,
        }

        /// <summary>
        /// Preset button sets. The async DialogButtons overloads take one of these in place of
        /// buttonTexts.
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
        }

        public enum DialogButtonRole
        {
            Primary,
            Secondary,
            Destructive,
            None,
        }

        bool IsDialogQueueEmpty { get; }

        Task QueueDialog(
            DialogType dialogType,
            string title = null,
            string message = null,
            string[] buttonTexts = null,
            System.Func<Task>[] actions = null,
            bool isCancellable = false);

        /// <summary>
        /// Overloads with messageImageResource have no optional parameters, so every argument must
        /// be passed.
        /// </summary>
        Task QueueDialog(
            DialogType dialogType,
            string title,
            string message,
            string[] buttonTexts,
            System.Func<Task>[] actions,
            bool isCancellable,
            string messageImageResource);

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

        /// <summary>
        /// The sync variants return void, so callers cannot await the queued work or observe its
        /// failures.
        /// </summary>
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
        /// Unlike the async DialogButtons overloads, the sync ones also accept buttonTexts.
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

        /// <summary>
        /// Same signature as UpdateSpinnerMessage on ISpinnerTaskService and ISpinnerUI.
        /// </summary>
        void UpdateSpinnerMessage(string newMessage);
    }
}
