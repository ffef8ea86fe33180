using PellaLix.Action;
using BabelGlobalInterface.Interface;
using BabelGlobalLocalization;
using Vallalor.Babel.Util;
using Microsoft.Maui.Controls;
using Prism.Events;
using System;
using System.Windows.Input;

namespace Vallalor.Babel.Views
{
    public partial class FillPalletisingView : ABaseContentPage
    {
        private readonly FillPalletisingAction action;

        [Inject]
        public FillPalletisingView(FillPalletisingAction action, IKeyboardHelper keyboardHelper,
            IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) :
            base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            // The command is created before InitializeComponent, so it already exists when the
            // XAML is loaded; it is get-only and never replaced.
            AcceptBarcodeCommand = new Command(OnAcceptBarcode);
            InitializeComponent();

            // XAML bindings resolve against the action by default, so bindings to
            // AcceptBarcodeCommand, which lives on the page, need another source.
            BindingContext = action;
            this.action = action;
        }

        private void OnNoClicked(object sender, EventArgs e)
        {
            action.NoClicked();
        }

        public ICommand AcceptBarcodeCommand { get; }

        /// <summary>
        /// Reads the barcode text at the moment the command runs and hands it to the action
        /// unchecked, empty or not.
        /// </summary>
        private void OnAcceptBarcode()
        {
            string scannedBarcode = barcodeView.BarcodeText;
            action.OkClicked(scannedBarcode);
        }
    }
}
