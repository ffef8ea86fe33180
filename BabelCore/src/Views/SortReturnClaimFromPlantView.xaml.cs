/*
 * A page that builds its XAML layout, binds it to the injected action, and sends OK clicks to that
 * action, with keyboard and event services handled by the base page.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class SortReturnClaimFromPlantView : ABaseContentPage
{
    private SortReturnClaimFromPlantAction action;

    [Inject]
    public SortReturnClaimFromPlantView(
        SortReturnClaimFromPlantAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // Bindings in the XAML resolve against the same action instance that is passed to the base
        // page.
        BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        // The view does no work of its own here and leaves all handling to the action.
        action.ReturmClaimFromPlantClicked();
    }
}
