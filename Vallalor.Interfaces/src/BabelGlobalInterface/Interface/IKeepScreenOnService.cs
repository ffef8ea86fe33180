/*
 * Turns keeping the display awake on with Enable and off with Disable.
 */
namespace BabelGlobalInterface.Interface
{
    public interface IKeepScreenOnService
    {
        void Enable();

        void Disable();
    }
}
