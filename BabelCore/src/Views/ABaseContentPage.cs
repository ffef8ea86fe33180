using BabelGlobalInterface.Interface;
using PellaLix.Action.Abstract;
using Prism.Events;
using Vallalor.Babel.Util.Focus;

namespace Vallalor.Babel.Views;

/// <summary>
/// Base of every screen. The container builds the page together with its action, which becomes the
/// binding context. Appearing runs the action's Perform (on the first appearance, or again when a
/// page sets performPending), the action's own OnAppearing (Esc listener, scanner), the focus
/// policy and the action's initialization tasks. Back, from the hardware key or a page's Cancel,
/// goes to the action.
/// </summary>
public abstract class ABaseContentPage : ContentPage
{
    /// <summary>
    /// Class ids of the buttons that Enter presses, compared without case.
    /// </summary>
    private static readonly string[] enterButtonClassIds = { "OKButton", "OkClicked", "defaultOk" };

    private readonly AAction action;
    protected readonly IKeyboardHelper keyboardHelper;
    protected readonly IKeyboardFocusPolicyProvider keyboardPolicyProvider;
    protected readonly IKeyListener keyListener;
    protected readonly IEventAggregator eventAggregator;

    /// <summary>
    /// True while the action's Perform is still to run on the next appearance; cleared once it ran.
    /// </summary>
    protected bool performPending = true;

    /// <summary>
    /// Counts the appearances of all screens. A screen that a modal page (spinner, dialog) covered
    /// keeps the count of that moment; seeing it unchanged on its next appearance means only the
    /// modal page closed, no other screen came in between.
    /// </summary>
    private static int appearances;
    private int coveredAt = -1;

    protected ABaseContentPage(AAction action, IKeyboardHelper keyboardHelper, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IKeyListener keyListener, IEventAggregator eventAggregator)
    {
        this.action = action;
        this.keyboardHelper = keyboardHelper;
        this.keyboardPolicyProvider = keyboardPolicyProvider;
        this.keyListener = keyListener;
        this.eventAggregator = eventAggregator;
        BindingContext = action;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (performPending)
        {
            performPending = false;
            action.Perform();
        }

        action.OnAppearing();
        keyListener?.AddEnterKeyListener(EnterButtonListener);

        // Uncovered by a closing modal page the screen is not arriving anew: its initialization
        // tasks are not run again (the action re-arms them for a real arrival).
        if (coveredAt == appearances)
        {
            action.SkipInitializationOnce = true;
        }
        coveredAt = -1;
        appearances++;
        _ = FocusAndInitializeAsync();
    }

    /// <summary>
    /// The focus policy comes from the page's FocusPolicy.Options, or else the default for its type.
    /// </summary>
    private async Task FocusAndInitializeAsync()
    {
        if (keyboardPolicyProvider != null)
        {
            await keyboardPolicyProvider.ExecutePolicy(this, FocusPolicy.GetOptions(this) ?? FocusProfiles.ResolveDefaultFor(this));
        }

        await action.PerformTasksOnInitializationExecute();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        coveredAt = Navigation.ModalStack.Count > 0 ? appearances : -1;
        keyListener?.RemoveEnterTabKeyListener();
        action.OnDisappearing();
    }

    /// <summary>
    /// Always handled here: the action decides whether and where to go back.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        _ = action.OnBackButtonPressed();
        return true;
    }

    /// <summary>
    /// Enter presses the page's OK button: the first visible, enabled button whose class id marks it
    /// as the default button.
    /// </summary>
    protected void EnterButtonListener()
    {
        Dispatcher.Dispatch(() =>
        {
            Button okButton = FindEnterButton(this);
            if (okButton != null)
            {
                ((IButtonController)okButton).SendClicked();
            }
        });
    }

    private static Button FindEnterButton(IVisualTreeElement element)
    {
        foreach (IVisualTreeElement child in element.GetVisualChildren())
        {
            if (child is VisualElement { IsVisible: false })
            {
                continue;
            }

            if (child is Button { IsEnabled: true } button
                && enterButtonClassIds.Any(id => string.Equals(id, button.ClassId, StringComparison.OrdinalIgnoreCase)))
            {
                return button;
            }

            Button found = FindEnterButton(child);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }
}
