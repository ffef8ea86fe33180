using System.Threading.Tasks;

namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// Contract for queueing user-facing pricing dialogs.
    /// </summary>
    public interface IPricingDialog
    {
        /// <summary>
        /// Queue a pricing dialog with monetary breakdown (net, tax, gross) and an optional
        /// proceeding message. All currency values are pre-formatted strings (e.g. "USD 12.34").
        /// </summary>
        /// <param name="title">Optional dialog title.</param>
        /// <param name="message">Optional descriptive message above the breakdown.</param>
        /// <param name="netValue">Net amount, pre-formatted (optional).</param>
        /// <param name="netCurrency">Net currency symbol/code, pre-formatted (optional).</param>
        /// <param name="taxValue">Tax amount, pre-formatted (optional).</param>
        /// <param name="taxCurrency">Tax currency symbol/code, pre-formatted (optional).</param>
        /// <param name="grossValue">Gross amount, pre-formatted (optional).</param>
        /// <param name="grossCurrency">Gross currency symbol/code, pre-formatted (optional).</param>
        /// <param name="proceedingMessage">Message displayed below the breakdown communicating next steps.</param>
        /// <param name="buttonTexts">Override buttons (optional).</param>
        /// <param name="actions">Per-button actions, parallel to <paramref name="buttonTexts"/>.</param>
        Task QueuePricingDialog(
            string? title = null,
            string? message = null,
            string? netValue = null,
            string? netCurrency = null,
            string? taxValue = null,
            string? taxCurrency = null,
            string? grossValue = null,
            string? grossCurrency = null,
            string? proceedingMessage = null,
            string[]? buttonTexts = null,
            System.Func<Task>[]? actions = null);
    }
}
