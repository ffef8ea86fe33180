/*
 * Fixed wireless status that always reports a full, connected, initial state.
 */
using System;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.WmControls.Wireless;

public class WindowsWirelessConnection : IWirelessConnection
{
    public int Percent => 100;

    public bool IsInitial => true;

    public string CurrentNetworkGeneration => "Windows OS";

    public string CurrentMobileRadioTechnology => "Windows OS";

    public bool HasConnection(bool includeCellConnection = false)
    {
        return true;
    }

    public void ResetStatusHandler()
    {
    }

    /// <summary>
    /// The handler is discarded and never raised, so status changes are never reported.
    /// </summary>
    public void SetStatusHandler(EventHandler handler)
    {
    }
}
