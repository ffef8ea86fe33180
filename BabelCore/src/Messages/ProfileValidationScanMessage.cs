namespace Vallalor.Babel.Messages;

/// <summary>
/// Message sent when profile validation barcode scanning is detected.
/// </summary>
public class ProfileValidationScanMessage(string barcode)
{
    /// <summary>
    /// Gets the scanned barcode value.
    /// </summary>
    public string Barcode { get; } = barcode;
}
