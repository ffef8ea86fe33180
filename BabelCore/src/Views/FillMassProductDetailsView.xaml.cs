/*
 * Builds the page from its XAML, makes the injected action both its binding context and the base
 * page's action, and hands the complete-button click on to that action.
 */
namespace Vallalor.Babel.Views;

using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Util;
using Prism.Events;

/// <summary>Page of Mass-Information-Detail-View.</summary>
public partial class FillMassProductDetailsView : ABaseContentPage
{
    private readonly FillMassProductDetailsAction action;

    /// <summary>Initializes a new instance of the <see cref="FillMassProductDetailsView"/> class.</summary>
    [Inject]
    public FillMassProductDetailsView(FillMassProductDetailsAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // Runs before the binding context is set, so the XAML elements exist when they take the
        // action as their data source.
        this.InitializeComponent();

        this.BindingContext = action;
        this.action = action;
    }

    private void OnCompleteClicked(object sender, System.EventArgs e)
    {
        // Sender and event arguments are ignored; the action does all completion handling.
        this.action.CompleteButtonClicked();
    }
}
