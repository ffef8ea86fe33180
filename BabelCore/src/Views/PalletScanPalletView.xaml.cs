/*
 * A MAUI page that reads the barcode text from its barcodeView and, when AcceptBarcodeCommand
 * runs, passes that text to the injected action's OkClicked. The same action is also the page's
 * binding context, and the base page receives it together with the keyboard and event services.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System.Windows.Input;

namespace Vallalor.Babel.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PalletScanPalletView : ABaseContentPage
	{
		private PalletScanPalletAction action;

		[Inject]
		public PalletScanPalletView(
			PalletScanPalletAction action, 
			IKeyboardHelper keyboardHelper,
			IKeyListener keyListener,
			IKeyboardFocusPolicyProvider keyboardPolicyProvider,
			IEventAggregator eventAggregator)
			:base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
		{
			// The command is created before InitializeComponent, so it is already set when the
			// XAML loads. The get-only property never announces a later change.
			AcceptBarcodeCommand = new Command(OnAcceptBarcode);
			InitializeComponent();
			BindingContext = action;
			this.action = action;
		}

		public ICommand AcceptBarcodeCommand { get;  }
		private void OnAcceptBarcode()
		{
			// The text is passed on exactly as read, with no check for empty input.
			string barcode = barcodeView.BarcodeText;
			action.OkClicked(barcode);
		}
	}
}
