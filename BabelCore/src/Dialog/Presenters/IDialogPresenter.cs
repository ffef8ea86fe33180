namespace Vallalor.Babel.Dialog.Presenters
{
    /// <summary>
    /// Abstraction for a dialog presenter. Each presenter encapsulates the logic
    /// required to present a specific dialog type using UI provided by <see cref="IUiFacade"/>.
    /// </summary>
    internal interface IDialogPresenter
    {
        /// <summary>
        /// Presents a dialog using the provided command and UI facade.
        /// </summary>
        Task PresentAsync(DialogCommand cmd, IUiFacade ui);
    }
}
