/*
 * Contract for running a cancellable task behind a spinner overlay and changing the spinner's text
 * while the task runs.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// Runs a task with a spinner overlay.
    /// </summary>
    public interface ISpinnerTaskService
    {
        /// <summary>
        /// timeoutMs defaults to 30000 ms (30 s), shorter than IDialogService's six-minute default;
        /// the compiler fills callerMethod with the calling member's name unless it is passed
        /// explicitly.
        /// </summary>
        Task ShowSpinnerAndRunTaskAsync(
            System.Func<CancellationToken, Task> userTask,
            int timeoutMs = 30000,
            string? message = null,
            bool showSpinner = true,
            System.Action<bool, System.Exception>? onCompleted = null,
            string spinnerImageResource = null,
            [System.Runtime.CompilerServices.CallerMemberName] string callerMethod = "");

        void UpdateSpinnerMessage(string newMessage);
    }
}
