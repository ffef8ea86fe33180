/*
 * A page that forwards an entered barcode and a completion request to an injected action object,
 * which also serves as its binding context.
 */
using System;
using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Microsoft.Maui.Controls;
using Prism.Events;

namespace Vallalor.Babel.Views
{
    public partial class ContainerListScanContainerView : ABaseContentPage
    {
        /// <summary>
        /// The same instance given to the base constructor and set as BindingContext, kept so the
        /// handlers can call it.
        /// </summary>
        private ContainerListScanContainerAction action;
        public ICommand AcceptBarcodeCommand { get; }

        [Inject]
        public ContainerListScanContainerView(ContainerListScanContainerAction action,
            IKeyboardHelper keyboardHelper, IKeyListener keyListener,
            IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider,
                keyListener, eventAggregator)
        {
            // Created before InitializeComponent so the property already holds a command when the
            // markup loads.
            AcceptBarcodeCommand = new Command(OnAcceptBarcode);
            InitializeComponent();
            BindingContext = action;
            this.action = action;
        }

        private void OnAcceptBarcode()
        {
            // The text is read when the command runs and passed on unchanged, with no check here
            // for an empty value.
            var barcode = barcodeView.BarcodeText;
            action.OkClicked(barcode);
        }

        private void OnCompleteClicked(object sender, EventArgs e)
        {
            action.CompleteClicked();
        }
    }
}
