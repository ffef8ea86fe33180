using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Interfaces
{
    /// <summary>
    /// This is a separate type from BabelGlobalInterface.Interface.ProfileValidationResult, even
    /// though the members match. One does not convert to the other, so values must be copied field
    /// by field.
    /// </summary>
    public class ProfileValidationResult
    {
        /// <summary>
        ///     Validation status
        /// </summary>
        public ValidationStatus Status { get; set; }

        /// <summary>
        ///     Localized user-friendly message
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        ///     Detailed error code (if applicable)
        /// </summary>
        public ValidationErrorCode? ErrorCode { get; set; }

        /// <summary>
        ///     Whether validation was successful
        /// </summary>
        public bool IsSuccess => this.Status == ValidationStatus.Success;

        /// <summary>
        ///     Whether validation has warnings
        /// </summary>
        public bool HasWarnings => this.Status == ValidationStatus.Warning;

        /// <summary>
        ///     Whether validation failed
        /// </summary>
        public bool IsFailed => this.Status == ValidationStatus.Failed;
    }
}

namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// IProfileValidationService saves and returns this type. A new instance has Status Success
    /// (value 0), so IsSuccess is true until Status is set. For any defined Status, exactly one of
    /// the three flags is true.
    /// </summary>
    public class ProfileValidationResult
    {
        /// <summary>
        ///     Validation status
        /// </summary>
        public ValidationStatus Status { get; set; }

        /// <summary>
        ///     Localized user-friendly message
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        ///     Detailed error code (if applicable)
        /// </summary>
        public ValidationErrorCode? ErrorCode { get; set; }

        /// <summary>
        ///     Whether validation was successful
        /// </summary>
        public bool IsSuccess => this.Status == ValidationStatus.Success;

        /// <summary>
        ///     Whether validation has warnings
        /// </summary>
        public bool HasWarnings => this.Status == ValidationStatus.Warning;

        /// <summary>
        ///     Whether validation failed
        /// </summary>
        public bool IsFailed => this.Status == ValidationStatus.Failed;
    }

    /// <summary>
    ///     Validation status levels
    /// </summary>
    public enum ValidationStatus
    {
        /// <summary>Validation successful</summary>
        Success,

        /// <summary>Validation passed with warnings</summary>
        Warning,

        /// <summary>Validation failed</summary>
        Failed,
        Fail = Failed,
    }

    /// <summary>
    ///     Detailed reason of a failed or incomplete profile validation.
    /// </summary>
    public enum ValidationErrorCode
    {
        None = 0,
        /// <summary>
        /// Values after None are implicit: ProfileNotFound is 1 and ValidationQuestionsNotChecked
        /// is 12. Inserting a member shifts every value after it. UnknownError stays pinned at 99.
        /// </summary>
        ProfileNotFound,
        ProfileDisabled,
        IntentOutputDisabled,
        WrongIntentAction,
        WrongIntentCategory,
        MissingConfiguration,
        AndroidVersionTooLow,
        DataWedgeNotAvailable,
        NoScanDetected,
        KeystrokeOutputEnabled,
        ScanContentMismatch,
        ValidationQuestionsNotChecked,
        InputTooLong,
        InputTooShort,
        UnknownError = 99,

        // Other names callers use for the same codes.
        InputEmpty = NoScanDetected, InputDoesNotMatchContent = ScanContentMismatch, QuestionsNotAnswered = ValidationQuestionsNotChecked,
    }
}
