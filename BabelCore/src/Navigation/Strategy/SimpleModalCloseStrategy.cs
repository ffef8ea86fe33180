using Microsoft.Maui.Controls;

namespace Vallalor.Babel.Navigation.Strategy;

/// <summary>
/// Provides a strategy for closing the top-most modal view in a navigation stack using simple navigation logic.
/// </summary>
/// <remarks>This strategy is intended for scenarios where only the currently displayed modal should be dismissed,
/// without applying any additional navigation policies or side effects. It is suitable for basic modal stacks where no
/// special cleanup or state management is required.</remarks>
public class SimpleModalCloseStrategy : IModalCloseStrategy
{
    /// <summary>
    /// Declines when the spinner must be closed, leaving that case to another strategy, and when no
    /// modal is open, so the pop never runs on an empty stack.
    /// </summary>
    public bool CanHandle(INavigation nav, bool closeSpinner) =>
    !closeSpinner && nav.ModalStack.Any();

    public async Task ExecuteAsync(Navigator navigator, INavigation nav, bool closeSpinner)
    {
        // Pops only the top modal through the navigator's stack controller, without animation.
        await navigator.StackController.PopModalAsync(animated: false);
    }
}
