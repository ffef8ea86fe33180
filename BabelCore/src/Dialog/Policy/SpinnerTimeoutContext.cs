using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Dialog.Policy
{
    /// <summary>
    /// Data needed to handle a spinner operation timeout.
    /// </summary>
    public sealed class SpinnerTimeoutContext
    {
        /// <summary>Returns true only for the first path that claims the outcome.</summary>
        public required Func<bool> TryWin { get; init; }

        /// <summary>Cancels the inner work.</summary>
        public required CancellationTokenSource HardCts { get; init; }

        /// <summary>Completed once the timeout handling has finished.</summary>
        public required TaskCompletionSource Tcs { get; init; }

        /// <summary>Dispatcher for UI updates.</summary>
        public required IUIDispatcherService Dispatcher { get; init; }

        /// <summary>The spinner UI to close.</summary>
        public required ISpinnerUI SpinnerUI { get; init; }

        /// <summary>Optional name of the timed-out operation.</summary>
        public string? OperationName { get; init; }
    }
}
