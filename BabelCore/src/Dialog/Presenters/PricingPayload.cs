namespace Vallalor.Babel.Dialog.Presenters
{
    /// <summary>
    /// Immutable payload for pricing information used to populate the price dialog.
    /// </summary>
    public readonly record struct PricingPayload(
        string NetValue,
        string NetCurrency,
        string TaxValue,
        string TaxCurrency,
        string GrossValue,
        string GrossCurrency,
        string ProceedingMessage);
}
