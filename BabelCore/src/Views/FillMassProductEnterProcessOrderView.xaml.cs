/*
 * Page for entering a process order at a filling station. Whenever either entry gets focus, the
 * page writes that entry's id to LastFocusedId. The OK button passes the process order text to the
 * action.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class FillMassProductEnterProcessOrderView : ABaseContentPage
{
    private readonly FillMassProductEnterProcessOrderAction action;

    [Inject]
    public FillMassProductEnterProcessOrderView(FillMassProductEnterProcessOrderAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
        // Each id is a fixed string set on focus and never cleared when focus is lost, so
        // LastFocusedId names the entry focused last.
        fillingStationValue.Focused += (sender, e) => action.LastFocusedId = "FillingStation";
        processOrderValue.Focused += (sender, e) => action.LastFocusedId = "ProcessOrder";
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        // Only the process order text is passed; the station value is not read here.
        action.OkClicked(processOrderValue.Text);
    }
}
