/*
 * Checks the device clock against a supplied current date and time, asynchronously.
 */
namespace Vallalor.Babel.Interface
{
    public interface IBabelTimer
    {
        Task CheckDeviceTime(DateTime currentDateTime);
    }
}
