/*
 * Contract for app configuration: server and update addresses, logging settings, environment
 * names, Bluetooth devices and named preferences that are read and written by key. The constants
 * supply the preference keys and two update component codes.
 */
namespace Vallalor.Babel.Config
{
    public interface IBabelConfig
    {
        /// <summary>
        /// Update component codes named for Android and Windows.
        /// </summary>
        const string updateComponentAndroid = "ANDR2";
        const string updateComponentWindows = "BABPC";

        /// <summary>
        /// Preference names, for use as the preferenceName argument of UpdatePreference and
        /// GetPreference&lt;T&gt;.
        /// </summary>
        const string prefConnectionType = "prefConnectionType";
        const string prefForceUpdate = "prefForceUpdate";
        const string prefBtScanner = "prefBtScanner";
        const string prefBtPrinter = "prefBtPrinter";
        const string prefPrinterType = "prefPrinterType";
        const string prefPrintLayout = "prefPrintLayout";
        const string prefZebraProfileOverride = "prefZebraProfileOverride";
        const string prefInfoContent = "prefInfoContent";
        const string prefPassword = "prefPassword";

        /// <summary>
        /// Usually the version of the installed app.
        /// But when running locally this part is going to be used to tell/find the actual jenkins env to connect to. 
        /// </summary>
        string Version { get; set; }

        string AddressBase { get; }
        string SoapAdressBase { get; }
        string UpdateUrl { get; }
        string UpdateComponent { get; }
        string UpdateDirectory { get; }

        string ConnectionType { get; }
        string LogFile { get; }
        string Mode { get; }
        string LogFileSize { get; }
        string LogFileCount { get; }

        bool WirelessNeeded { get; }
        bool IsBabelPc { get; }

        string Productive { get; }
        string Testing { get; }
        string Develop { get; }

        void InitConfiguration();

        string MapSetting2ConnectionType(string setting);

        /// <summary>
        /// The new setting is a nullable object, so a value of any type, or null, can be passed.
        /// GetPreference&lt;T&gt; returns a preference with the type the caller names.
        /// </summary>
        void UpdatePreference(string preferenceName, object? newSetting);

        T GetPreference<T>(string preferenceName);

        /// <summary>
        /// IsForceUpdate reads the force-update flag and SetForceUpdate writes it.
        /// </summary>
        bool IsForceUpdate();

        void SetForceUpdate(bool isForceUpdate);

        string? BluetoothScanner { get; }
        string? BluetoothPrinter { get; }

        bool IsESignAvailable { get; }
    }
}
