/*
 * Vibrates the device for a short or long fixed time, or for any given duration. Devices that lack
 * vibration or deny permission are ignored silently.
 */
using BabelGlobalInterface.Interface;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using System;

namespace Vallalor.Babel.Services;

public class HapticFeedbackService : IHapticFeedbackService
{
    /// <summary>
    /// These times are in milliseconds and are passed through TimeSpan.FromMilliseconds.
    /// </summary>
    private const int ShortVibrationMs = 60;
    private const int LongVibrationMs = 200;

    public void VibrateShort()
    {
        Vibrate(ShortVibrationMs);
    }

    public void VibrateLong()
    {
        Vibrate(LongVibrationMs);
    }

    public void Vibrate(int durationMs)
    {
        // Both exceptions are swallowed, so callers need no capability or permission checks
        // beforehand.
        try
        {
            Vibration.Default.Vibrate(TimeSpan.FromMilliseconds(durationMs));
        }
        catch (FeatureNotSupportedException)
        {
            // Vibration not supported on this device
        }
        catch (PermissionException)
        {
            // Vibration permission not granted
        }
    }
}
