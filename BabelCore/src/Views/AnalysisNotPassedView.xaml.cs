/*
 * Code-behind for a page whose XAML bindings resolve against an AnalysisNotPassedAction and whose
 * three click handlers forward straight to that action.
 */
using Prism.Events;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Microsoft.Extensions.DependencyInjection;

namespace Vallalor.Babel.Views;

public partial class AnalysisNotPassedView : ABaseContentPage
{
    /// <summary>
    /// Kept so the click handlers can reach the same action instance that serves as the binding
    /// context.
    /// </summary>
    private readonly AnalysisNotPassedAction action;

    [Inject]
    public AnalysisNotPassedView(AnalysisNotPassedAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // XAML bindings on this page resolve against the action object.
        BindingContext = action;
        this.action = action;
    }

    private void OnScrapGasClicked(object sender, EventArgs e)
    {
        action.ScrapGasClicked();
    }

    private void OnScrapGasContainerClicked(object sender, EventArgs e)
    {
        action.ScrapAllClicked();
    }

    private void OnDownGradeClicked(object sender, EventArgs e)
    {
        action.DowngradeClicked();
    }
}
