namespace Vallalor.Babel.Navigation.Strategy
{
    /// <summary>
    /// Strategy interface for handling modal close operations.
    /// </summary>
    public interface IModalCloseStrategy
    {
        /// <summary>
        /// Checks if this strategy can handle the modal close operation.
        /// </summary>
        /// <param name="nav">The Modal Navigation interface.</param>
        /// <param name="closeSpinner">Whether spinner should be closed.</param>
        /// <returns>True if this strategy should handle the operation.</returns>
        bool CanHandle(INavigation nav, bool closeSpinner);

        /// <summary>
        /// Executes the modal close operation.
        /// </summary>
        /// <param name="nav">The Modal Navigation interface.</param>
        /// <param name="closeSpinner">Whether spinner should be closed.</param>
        /// <returns>Task representing the close operation.</returns>
        Task ExecuteAsync(Navigator navigator, INavigation nav, bool closeSpinner);
    }
}
