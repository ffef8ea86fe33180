namespace Vallalor.Babel.Navigation.Strategy.BackNavigationStrategy
{
    /// <summary>
    /// Strategy interface for handling backward navigation.
    /// </summary>
    public interface IBackNavigationStrategy
    {
        /// <summary>
        /// Executes back navigation logic.
        /// </summary>
        /// <param name="stack">The stack controller for page operations.</param>
        /// <param name="viewDef">The current view definition.</param>
        /// <param name="previous">The previous page to navigate to.</param>
        /// <param name="setView">Action to set the view name.</param>
        /// <param name="setAction">Action to set the action name.</param>
        /// <returns>Task representing the navigation operation.</returns>
        Task ExecuteAsync(
            IStackController stack,
            ViewDefinition viewDef,
            Page previous,
            Action<string> setView,
            Action<string> setAction);
    }
}
