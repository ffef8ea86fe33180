/*
 * Page that forwards user input to its action: a complete-button click calls CompleteClicked, and
 * the barcode command passes the entered barcode text to OkClicked.
 */
using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class SortAreaScanContainerView : ABaseContentPage
{
 private SortAreaScanContainerAction action;

 [Inject]
 public SortAreaScanContainerView(
  SortAreaScanContainerAction action,
  IKeyboardHelper keyboardHelper,
  IKeyListener keyListener,
  IKeyboardFocusPolicyProvider keyboardPolicyProvider,
  IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
 {
  // The property is get-only, so this constructor is the only place the command can be assigned.
  AcceptBarcodeCommand = new Command(OnAcceptBarcode);
  InitializeComponent();
  // Bindings on the page resolve against the action rather than the page itself.
  BindingContext = action;
  this.action = action;
 }

 void OnCompleteButtonClicked(object sender, EventArgs e)
 {
  action.CompleteClicked();
 }

 public ICommand AcceptBarcodeCommand { get; }

 void OnAcceptBarcode()
 {
  var barcode = barcodeView.BarcodeText;
  action.OkClicked(barcode);
 }
}
