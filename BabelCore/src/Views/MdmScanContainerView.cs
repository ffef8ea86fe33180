/*
 * Content page whose accept command reads the text from its barcode view and passes it to the
 * scan-container action's OkClicked. The constructor creates the command before
 * InitializeComponent, then makes the same action both the binding context and the target of that
 * command.
 */
#nullable disable

using System.Windows.Input;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using Vallalor.Babel.Util.Focus;

namespace Vallalor.Babel.Views {
    using Vallalor.Babel.Util;

    /// <summary>
    /// View for Barcode Scan operations.
    /// </summary>
    public partial class MdmScanContainerView : ABaseContentPage {
        PellaLix.Action.MdmScanContainerAction action;

        public ICommand AcceptBarcodeCommand { get; }

        /// <summary>
        /// Initializes a new instance of MdmScanContainerView.
        /// </summary>
        [Inject]
        public MdmScanContainerView(PellaLix.Action.MdmScanContainerAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener,
            IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator) {
            // The property is get-only and raises no change notice, so it is set before the markup
            // loads.
            AcceptBarcodeCommand = new Command(OnAcceptBarcode);

            InitializeComponent();
            BindingContext = action;
            this.action = action;
        }

        /// <summary>
        /// Passes BarcodeText as read, without any null or empty check.
        /// </summary>
        private void OnAcceptBarcode() {
            var barcode = barcodeView.BarcodeText;
            action.OkClicked(barcode);
        }


    }
}
