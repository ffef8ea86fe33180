/*
 * Page that forwards the accepted barcode and the success and failure button clicks from its
 * markup to the injected analysis action, which is also its binding context.
 */
using Autofac;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using MauiIcons.Fluent;
using Microsoft.Maui.Controls;
using System;
using System.Windows.Input;
using Prism.Events;

namespace Vallalor.Babel.Views
{
    public partial class AnalysisIndividualMainView : ABaseContentPage
    {
        private readonly AnalysisIndividualMainAction action;

        [Inject]
        public AnalysisIndividualMainView(
            AnalysisIndividualMainAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) 
            : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            // Created before InitializeComponent, so the get-only command already exists when the
            // markup is loaded.
            AcceptBarcodeCommand = new Command(OnAcceptBarcode);
            InitializeComponent();
            // Bindings in the markup resolve against the action, not against this page.
            BindingContext = action;
            this.action = action;
        }

        public ICommand AcceptBarcodeCommand { get; }

        private void OnAcceptBarcode()
        {

            // Takes whatever text the barcode view holds when the command runs and hands it to the
            // action unchanged.
            string scannedBarcode = barcodeView.BarcodeText;

            action.OkClicked(scannedBarcode);
        }

        private void OnSuccessfulClicked(object? sender, EventArgs e)
        {
            action?.AnalysisSuccessfulClicked();
        }

        private void OnNotSuccessfulClicked(object? sender, EventArgs e)
        {
            action?.AnalysisNotSuccessfulClicked();
        }
    }
}
