/*
 * Provides profile validation that does nothing: nothing is stored, status and result read as
 * null, saving completes at once, and ShouldSkipValidation returns true so validation is bypassed.
 */
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Platforms.Windows.Services;

/// <summary>
/// Windows implementation of IProfileValidationService that provides no-operation behavior.
/// </summary>
public class WindowsProfileValidationService : IProfileValidationService {
  public void ClearValidation() {
    // No-op
  }

  public string? GetValidationStatus() {
    return null;
  }

  public ProfileValidationResult? GetValidationResult() {
    return null;
  }

  public Task SaveValidationResult(ProfileValidationResult result) {
    return Task.CompletedTask;
  }

  public bool ShouldSkipValidation() {
    return true;
  }
}
