/*
 * Reports network connectivity and signal percent, and lets one status handler be set or reset.
 */
namespace Vallalor.Babel.Interface
{
    public interface IWirelessConnection
    {
        /// <summary>
        /// includeCellConnection defaults to false.
        /// </summary>
        bool HasConnection(bool includeCellConnection = false);

        void SetStatusHandler(EventHandler handler);

        void ResetStatusHandler();

        int Percent { get; }

        bool IsInitial { get; }

        string? CurrentNetworkGeneration { get; }

        string? CurrentMobileRadioTechnology { get; }
    }
}
