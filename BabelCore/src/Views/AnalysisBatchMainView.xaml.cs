/*
 * A page whose XAML controls bind to the injected action, which it also passes with the keyboard
 * and event services to its base; its two click handlers only forward each click to that same
 * action.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class AnalysisBatchMainView : ABaseContentPage
{
    private AnalysisBatchMainAction action;

    [Inject]
    public AnalysisBatchMainView(AnalysisBatchMainAction action,
                                 IKeyboardHelper keyboardHelper, IKeyListener keyListener,
                                 IKeyboardFocusPolicyProvider keyboardPolicyProvider,
                                 IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)

    {
        InitializeComponent();
        // The same instance serves as binding source and, through the field, as the click
        // handlers' target.
        this.BindingContext = action;
        this.action = action;
    }

    void OnSuccessfulClicked(Object sender, EventArgs e)
    {
        // All handling of the result lives in the action.
        action.AnalysisSuccessfulClicked();
    }

    void OnNotSuccessfulClicked(Object sender, EventArgs e)
    {
        action.AnalysisNotSuccessfulClicked();
    }
}
