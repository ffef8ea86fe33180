/*
 * Page for collecting document numbers. Add hands the entry's current text to the action, and OK
 * finishes through the action without passing anything from the page.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class LoadEnterSapDocNumberView : ABaseContentPage
{
    private readonly LoadEnterSapDocNumberAction action;

    [Inject]
    public LoadEnterSapDocNumberView(LoadEnterSapDocNumberAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    private void OnAddClicked(object sender, EventArgs e)
    {
        // Reads the entry directly, so the number passed on is what is shown at click time.
        action.AddClicked(numberValue.Text);
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        // OK reads no entry text, so a number that was typed but not added is not passed by this
        // call.
        action.OkClicked();
    }
}
