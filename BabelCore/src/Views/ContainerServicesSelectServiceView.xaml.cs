/*
 * A content page that hands its user actions to an action object, which also serves as its binding
 * context. The continue and individual click handlers call the matching action methods. The
 * barcode command reads the text from the page's barcode view and passes it to the action's OK
 * handling, so all decisions stay in the action.
 */
using Vallalor.Babel.Util;
using Prism.Events;
using System.Diagnostics.CodeAnalysis;

namespace Vallalor.Babel.Views;

[SuppressMessage("Design", "CA1515", Justification = "Xaml compatibility")]
[SuppressMessage("Maintainability", "CA1513:Use ObjectDisposedException throw helper", Justification = "Ignored")]
[SuppressMessage("Major Bug", "S3971:\"GC.SuppressFinalize\" should not be called", Justification = "Ignored")]
[SuppressMessage("Info Code Smell", "S109:Magic numbers should not be used", Justification = "Ignored")]
[SuppressMessage("Minor Code Smell", "S1481:Unused local variables should be removed", Justification = "Ignored")]
[SuppressMessage("Major Code Smell", "S1541:Methods and properties should not be too complex", Justification = "Ignored")]
[SuppressMessage("Major Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Ignored")]
[SuppressMessage("Minor Code Smell", "S1144:Unused private types or members should be removed", Justification = "Ignored")]
[SuppressMessage("Security Hotspot", "S4226:Extensions should only be defined in specific types", Justification = "Ignored")]
[SuppressMessage("Blocker Vulnerabilitiy", "S2743:Static fields should not be used in generic types", Justification = "Ignored")]
[SuppressMessage("Major Bug", "S2952:Classes should \"Dispose\" of members from the classes' own \"Dispose\" methods", Justification = "Ignored")]
[SuppressMessage("Blocker Vulnerabilitiy", "S3885:\"Assembly.Load\" should be used", Justification = "Ignored")]
public partial class ContainerServicesSelectServiceView : ABaseContentPage
{
    /// <summary>
    /// Kept with its concrete type so the handlers can call its specific methods; the base
    /// constructor gets the same instance.
    /// </summary>
    private readonly PellaLix.Action.ContainerServicesSelectServiceAction action;

    [Inject]
    public ContainerServicesSelectServiceView(
        PellaLix.Action.ContainerServicesSelectServiceAction action,
        BabelGlobalInterface.Interface.IKeyboardHelper keyboardHelper,
        BabelGlobalInterface.Interface.IKeyListener keyListener,
        BabelGlobalInterface.Interface.IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // Created before InitializeComponent because the property has no setter and raises no
        // change notification, so anything that reads it while the XAML loads sees this instance
        // rather than null.
        AcceptBarcodeCommand = new Command(OnAcceptBarcode);
        InitializeComponent();
        // Bindings in the XAML resolve against the action's members, not the page's.
        this.BindingContext = action;
        this.action = action;
    }

    private void OnContinueClicked(object sender, System.EventArgs e)
    {
        this.action.ContinueClicked();
    }

    private void OnIndividualClicked(object sender, System.EventArgs e)
    {
        this.action.IndividualClicked();
    }

    // Keep the command for demand for Barcode-OK-Button
    public System.Windows.Input.ICommand AcceptBarcodeCommand { get; }

    private void OnAcceptBarcode()
    {
        // Passed on unchecked; an empty or null text reaches OkClicked as is.
        var barcode = barcodeView.BarcodeText;
        action.OkClicked(barcode);
    }
}
