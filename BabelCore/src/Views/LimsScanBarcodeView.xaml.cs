/*
 * Page that passes a scanned barcode and the completion click on to the injected action, which
 * also serves as its binding context.
 */
using System;
using System.Windows.Input;
using Vallalor.Babel.Util;
using Prism.Events;
using BabelGlobalInterface.Interface;
using PellaLix.Action;

namespace Vallalor.Babel.Views
{
	public partial class LimsScanBarcodeView : ABaseContentPage
	{
		LimsScanBarcodeAction action;

		[Inject]
		public LimsScanBarcodeView(
			LimsScanBarcodeAction action,
			IKeyboardHelper keyboardHelper,
			IKeyListener keyListener,
			IKeyboardFocusPolicyProvider keyboardPolicyProvider,
			IEventAggregator eventAggregator)
			: base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
		{
			// Assigned before InitializeComponent, so the command already exists while the markup
			// is built.
			this.AcceptBarcodeCommand = new Command(this.OnAcceptBarcode);
			this.InitializeComponent();
			this.BindingContext = action;
			this.action = action;
		}

		void OnCompleteClicked(object sender, EventArgs e)
		{
			this.action.CompleteClicked();
		}

		/// <summary>
		/// Command invoked by the barcode control to accept the scanned barcode
		/// </summary>
		public ICommand AcceptBarcodeCommand { get; }

		void OnAcceptBarcode()
		{
			// Reads whatever text the markup's barcode control holds when the command runs, and
			// passes it on unchanged.
			string barcode = this.barcodeView.BarcodeText;
			this.action.OkClicked(barcode);
		}
	}
}
