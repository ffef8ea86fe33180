namespace Vallalor.Babel.Dialog.Policy
{
    /// <summary>
    /// Handles the timeout of an operation shown with a spinner.
    /// </summary>
    public interface ISpinnerTimeoutHandler
    {
        /// <summary>
        /// Handles the spinner timeout described by the context.
        /// </summary>
        void Handle(SpinnerTimeoutContext ctx);
    }
}
