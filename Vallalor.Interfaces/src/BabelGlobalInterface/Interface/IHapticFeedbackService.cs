/*
 * Vibration contract with short and long presets plus an explicit duration in milliseconds.
 */
namespace BabelGlobalInterface.Interface
{
    public interface IHapticFeedbackService
    {
        void VibrateShort();
        void VibrateLong();
        void Vibrate(int durationMs);
    }
}
