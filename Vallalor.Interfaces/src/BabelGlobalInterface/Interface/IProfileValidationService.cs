using System.Threading.Tasks;

namespace BabelGlobalInterface.Interface
{
    /// <summary>
    /// Service for DataWedge profile validation and persistence
    /// </summary>
    public interface IProfileValidationService
    {
        /// <summary>
        /// Check if validation should be skipped (already validated with current version)
        /// </summary>
        /// <returns>True if validation can be skipped</returns>
        bool ShouldSkipValidation();

        /// <summary>
        /// Save validation result to preferences
        /// </summary>
        /// <param name="result">Validation result to save</param>
        Task SaveValidationResult(ProfileValidationResult result);

        /// <summary>
        /// Clear validation result from preferences
        /// </summary>
        void ClearValidation();

        /// <summary>
        /// Get stored validation status (debugging/diagnostic)
        /// </summary>
        /// <returns>Status string: "Success", "Warning", "Failed", or "NotValidated"</returns>
        string GetValidationStatus();

        /// <summary>
        /// Get full result from preferences (non-static version)
        /// </summary>
        /// <returns>ValidationResult or null if not validated</returns>
        ProfileValidationResult GetValidationResult();
    }
}
