using Microsoft.Maui.Controls;
namespace Vallalor.Babel.Navigation.Strategy.BackNavigationStrategy;

public class LinearBackStrategy : IBackNavigationStrategy
{
    /// <summary>
    /// Pops the current page, then reports the back node whose name contains the previous page's
    /// type name to both callbacks.
    /// </summary>
    public virtual async Task ExecuteAsync(
      IStackController stack,
      ViewDefinition viewDef,
      Page previous,
      Action<string> setView,
      Action<string> setAction)
    {
        // With no previous page there is nothing to return to, so the stack is left untouched.
        if (previous is null)
            return;

        // Matches are case-insensitive substrings and only the first mapping is searched; the
        // first match wins.
        var backNode = viewDef.Mappings.First().Backnodes.FirstOrDefault(
          b => b.Name.Contains(
                 previous.GetType().Name,
                 StringComparison.OrdinalIgnoreCase));

        // With no matching back node there is nothing to report, so the stack is left untouched.
        if (backNode is null)
            return;

        await stack.PopAsync(false);

        setView(backNode.Name);
        setAction(backNode.Name);
    }
}
