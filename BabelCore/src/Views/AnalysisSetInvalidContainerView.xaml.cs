/*
 * Page whose XAML is bound to the injected action, with user input forwarded to that action. The
 * barcode command reads the text from the named barcode view and passes it to OkClicked, and the
 * complete handler calls CompleteClicked.
 */
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls.Shapes;
using Vallalor.Babel.Util;
using System.Windows.Input;
using BabelGlobalInterface.Interface;
using Prism.Events;
using PellaLix.Action;
using Command = Microsoft.Maui.Controls.Command;


namespace Vallalor.Babel.Views;

public partial class AnalysisSetInvalidContainerView : ABaseContentPage
{
    /// <summary>
    /// Same instance as BindingContext, kept typed so the handlers can call its methods.
    /// </summary>
    private AnalysisSetInvalidContainerAction? action;

    [InjectAttribute]
    public AnalysisSetInvalidContainerView(AnalysisSetInvalidContainerAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider , IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // Command direkt setzen, nicht per CreateCommand
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);


        // Builds the XAML elements, including barcodeView, which OnAcceptBarcode reads.
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    /// <summary>
    /// Getter-only, so it can be set only in the constructor.
    /// </summary>
    public ICommand AcceptBarcodeCommand { get; }

    private void OnAcceptBarcode()
    {
        string barcode = this.barcodeView.BarcodeText;
        action.OkClicked(barcode);
    }

    void OnCompleteClicked(object sender, EventArgs e)
    {
       // Does nothing if action is null.
       action?.CompleteClicked();
    }
}
