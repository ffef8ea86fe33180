/*
 * A content page that uses its injected action object both as its data-binding source and as the
 * receiver of OK clicks.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class AnalysisDowngradeView : ABaseContentPage
{
    private readonly AnalysisDowngradeAction action;
    
    [Inject]
    public AnalysisDowngradeView(AnalysisDowngradeAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        this.InitializeComponent();
        // The same action instance serves as the binding context and is kept in the field that
        // OnOkClicked calls.
        this.BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        this.action.OkClicked();
    }
}
