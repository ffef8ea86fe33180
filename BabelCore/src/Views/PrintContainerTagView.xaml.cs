/*
 * Page that uses the injected print action as its binding source and, when OK is clicked, hands
 * the text typed into the number field to that action.
 */
using Vallalor.Babel.Util;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class PrintContainerTagView : ABaseContentPage
{
    /// <summary>
    /// Kept so the click handler can reach the same action instance that serves as the binding
    /// context.
    /// </summary>
    private PrintContainerTagAction action;

    [Inject]
    public PrintContainerTagView(PrintContainerTagAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        var deliveryNumber = printContainerTagEditTextNumber.Text;
        // The field text is passed on unchecked.
        action.OkClicked(deliveryNumber);
    }
}
