/*
 * Code-behind for a XAML page that makes the injected action both its binding source and the
 * receiver of the OnOkClicked event.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Microsoft.Extensions.Logging;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class LimsEnterDataView : ABaseContentPage
{
    private readonly LimsEnterDataAction action;

    public LimsEnterDataView(LimsEnterDataAction action, IKeyboardHelper keyboardHelper,
        IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action,
        keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // The action becomes the binding source, so the XAML bindings resolve against its members.
        this.BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        // Any work done in response to the click belongs to the action.
        this.action.OkClicked();
    }
}
