using BabelGlobalInterface.Interface;
using Prism.Events;

namespace BabelGlobalUtil
{
    /// <summary>
    /// Carries the text, buttons and optional net, tax and gross figures for a price dialog.
    /// </summary>
    public class PricingDialogData
    {
        /// <summary>
        /// The title of the dialog.
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// The message to be displayed in the dialog.
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// Array of button texts.
        /// </summary>
        public string[] ButtonTexts { get; set; } = [];
        
        /// <summary>
        /// Specifies the type of dialog to display (Message).
        /// For price: Warning
        /// </summary>
        public IDialogService.DialogType DialogType { get; set; } = IDialogService.DialogType.Warning;
        
        /// <summary>
        /// Actions for buttons.
        /// </summary>
        public Func<Task>[]? Actions { get; set; }
        
        /// <summary> The net price value, e.g. “65.00”. Optional. </summary>
        public string? NetValue { get; set; }
        /// <summary> Currency code for net price, e.g. “ZAR”. Optional. </summary>
        public string? NetCurrency { get; set; }

        /// <summary> The tax amount value, e.g. “12.35”. Optional. </summary>
        public string? TaxValue { get; set; }
        /// <summary> Currency code for tax, e.g. “ZAR”. Optional. </summary>
        public string? TaxCurrency { get; set; }

        /// <summary> The gross price value, e.g. “77.35”. Optional. </summary>
        public string? GrossValue { get; set; }
        /// <summary> Currency code for gross price, e.g. “ZAR”. Optional. </summary>
        public string? GrossCurrency { get; set; }

        /// <summary> Optional “Proceeding…” message to show beneath the tiles. </summary>
        public string? ProceedingMessage { get; set; }

        /// <summary>
        /// Leaves every property at its default: empty strings, no buttons and a Warning dialog
        /// type.
        /// </summary>
        public PricingDialogData()
        {
        }

        /// <summary>
        /// This overload never sets DialogType, so it stays Warning.
        /// </summary>
        public PricingDialogData(
            string title,
            string message,
            string[] buttonTexts,
            Func<Task>[]? actions,
            string? netValue,
            string? netCurrency,
            string? taxValue,
            string? taxCurrency,
            string? grossValue,
            string? grossCurrency,
            string? proceedingMessage
        )
        {
            this.Title = title;
            this.Message = message;
            // The arrays are stored as given, not copied, so later changes by the caller show in
            // the dialog.
            this.ButtonTexts = buttonTexts;
            // Actions may be null or differ in length from ButtonTexts; nothing here checks that
            // they pair up.
            this.Actions = actions;
            // Amounts stay as display strings such as "65.00" plus "12.35" giving "77.35"; no sum
            // is computed here.
            this.NetValue = netValue;
            this.NetCurrency = netCurrency;
            this.TaxValue = taxValue;
            this.TaxCurrency = taxCurrency;
            this.GrossValue = grossValue;
            this.GrossCurrency = grossCurrency;
            this.ProceedingMessage = proceedingMessage;
        }
    }
}
