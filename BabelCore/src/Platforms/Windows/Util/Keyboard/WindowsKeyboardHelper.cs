using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Platforms.Windows.Util.Keyboard;

#nullable enable

/// <summary>
/// Windows keyboard helper. Visibility is always reported as false and most calls do nothing.
/// </summary>
public class WindowsKeyboardHelper : IKeyboardHelper {

  public bool IsKeyboardVisible => false;

  public event Action<bool>? KeyboardVisibilityChanged;

  public void EnablePanMode() {
    // Not applicable on Windows; WinUI manages scrolling differently
  }

  public void EnableResizeMode() {
    // Not applicable on Windows; WinUI manages resizing differently
  }

  public bool GetIsKeyboardVisible() {
    // Keyboard visibility is not tracked on Windows
    return false;
  }

  public void HideKeyboard() {
    // Not applicable on Windows; WinUI manages keyboard differently
  }

  public void RestoreSystemDefault() {
    // No action needed on Windows; WinUI manages keyboard behavior differently
  }

  /// <summary>
  /// Raises KeyboardVisibilityChanged(true) for parity with other platforms, while
  /// IsKeyboardVisible stays false.
  /// </summary>
  public void ShowKeyboard() {
    // On Windows, invoking Show will never show the keyboard, but we can raise
    // the event to maintain consistent behavior with other platforms
    KeyboardVisibilityChanged?.Invoke(true);
  }

  public void StartKeyboardVisibilityTracking() {
    // Not applicable on Windows; WinUI manages keyboard events differently
  }

  public void StopKeyboardVisibilityTracking() {
    // Not applicable on Windows; WinUI manages keyboard events differently
  }

}
