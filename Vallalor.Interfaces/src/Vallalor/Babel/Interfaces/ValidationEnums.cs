namespace Vallalor.Babel.Interfaces
{
    /// <summary>
    /// Status of a validation check (ValidationCheckStatus)
    /// </summary>
    public enum ValidationStatus
    {
        Success, // Check completed successfully
        Warning, // Check completed with a warning (ie. Keystroke output enabled)
        Failed, // Check failed
    }

    /// <summary>
    /// Descriptors for failed validation checks (ValidationErrorCode)
    /// </summary>
    public enum ValidationErrorCode
    {
        /// <summary>
        /// Codes give the reason behind a Failed status.
        /// </summary>
        NoScanDetected,
        ScanTooLong,
        ScanTooShort,
        ScanContentMismatch,
        /// <summary>
        /// Intent output must be on and keystroke output off; either wrong setting is its own code.
        /// </summary>
        IntentOutputDisabled,
        KeystrokeOutputEnabled,
        /// <summary>
        /// Reported when the required validation question was not confirmed.
        /// </summary>
        ValidationQuestionsNotChecked, //attribute in Report NOT (question[1] = True)
        /// <summary>
        /// Separate from the individual scan checks; see the overall validation status for details.
        /// </summary>
        NotValidated, //error from new validation: Many checks in true + question checked true (so check _validationStatus)
        Unknown,
    }
}
