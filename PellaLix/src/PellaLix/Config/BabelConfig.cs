using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Vallalor.Babel;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Config;
using BabelGlobalInterface.Interface;

namespace PellaLix.Config
{
    /// <summary>
    /// Reads the connection choice and flags from shared preferences on every access; only the
    /// version string is kept in a field.
    /// </summary>
    public class BabelConfig : IBabelConfig
    {
        /// <summary>
        /// Build numbers above this count as MAUI builds; see DetectXamarinMigrationAndSetFlag.
        /// </summary>
        const int XamarinMaxBuildNumberBeforeMaui = 19;
        private ISharedPreferences preferences;
        private IPathUtil pathUtil;
        private IHardwareType hardwareType;
        private ILoggingService logging;

        #region Base Url
        private const String addressBaseProdInt = "http://prod-internal.example";
        private const String addressBaseProdExt = "https://prod.example";
        private const String addressBaseTestInt = "http://test-internal.example";
        private const String addressBaseTestExt = "https://test.example";
        private const String addressBaseDevInt = "http://dev-internal.example";
        private const String addressBaseDevExt = "https://dev.example";
        private const String serviceMct = "/mct/";
        private const String serviceSoap = "/authorised_soap/";
        private const String serviceVersion = "version/";
        #endregion
        #region Changeable Preferences constants translatable into constans
        public const String connectionProdInternal = "CONNECTION_PROD_INTERNAL";
        public const String connectionProdExternal = "CONNECTION_PROD_EXTERNAL";
        public const String connectionTestInternal = "CONNECTION_TEST_INTERNAL";
        public const String connectionTestExternal = "CONNECTION_TEST_EXTERNAL";
        public const String connectionDevelopInternal = "CONNECTION_DEVELOP_INTERNAL";
        public const String connectionDevelopExternal = "CONNECTION_DEVELOP_EXTERNAL";
        private string version = String.Empty;
        #endregion
        /// <summary>
        /// The migration check runs inside the constructor, so the preferences store must be usable
        /// by then. Passing no version service skips the check entirely.
        /// </summary>
        [Inject]
        public BabelConfig(ISharedPreferences preferences, IPathUtil pathUtil, IHardwareType hardwareType, ILoggingService logging, IAppVersionServiceProvider? appVersionService)
        {
            this.preferences = preferences;
            this.pathUtil = pathUtil;
            this.hardwareType = hardwareType;
            this.logging = logging;
            this.DetectXamarinMigrationAndSetFlag(appVersionService);
        }

        #region All Preferences


        /// <summary>
        /// Builds a new list on each access, so callers may modify the result freely.
        /// </summary>
        public static IEnumerable<string> PrefAll => new List<string>
        {
            "prefConnectionType",
            "prefForceUpdate",
            "prefBtScanner",
            "prefBtPrinter",
            "prefPrinterType",
            "prefPrintLayout"
        };

        #endregion

        #region IMPROVED BabelConstans
        /// <summary>
		/// Version of MaUI compiled assembly.
		/// </summary>
		/// <value>The version.</value>
		public string Version
        {
            // Example: a stored "1.2.3+0405" yields "V1.02.03_04:05"; month and day are padded to
            // two digits, the year is not. Reading before a value was set throws
            // InvalidOperationException.
            get
            {
                if (string.IsNullOrEmpty(version))
                {
                    throw new InvalidOperationException("Version is not set.");

                }

                var versionParts = version.Split('+');
                if (versionParts.Length != 2)
                {
                    throw new ArgumentException("Version format must be 'YYYY.MM.DD+HHMM' followed by optional additional data.");
                }

                var datePart = versionParts[0];
                var timePart = versionParts[1].Split('.')[0];

                var dateComponents = datePart.Split('.');
                if (dateComponents.Length != 3)
                {
                    throw new ArgumentException("Date part must have 3 segments (YYYY.MM.DD).");
                }

                var year = dateComponents[0];
                var month = dateComponents[1].PadLeft(2, '0');
                var day = dateComponents[2].PadLeft(2, '0');

                if (timePart.Length != 4)
                {
                    throw new ArgumentException("Time part must be 4 digits (HHMM).");
                }

                var hour = timePart.Substring(0, 2);
                var minute = timePart.Substring(2, 2);

                // Format the version as required
                return $"V{year}.{month}.{day}_{hour}:{minute}";
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Version cannot be null or empty.");
                }

                // Exactly one '+' is required; anything after the first '.' of the time part is
                // dropped before storing, so "1.2.3+0405.x" is kept as "1.2.3+0405".
                var versionParts = value.Split('+');
                if (versionParts.Length != 2)
                {
                    throw new ArgumentException("Version must follow the format 'YYYY.MM.DD+HHMM' followed by optional additional data.");
                }

                var datePart = versionParts[0];
                var timePart = versionParts[1].Split('.')[0];

                // Only the number of date segments and the length of the time part are checked;
                // the characters themselves are not.
                if (datePart.Split('.').Length != 3 || timePart.Length != 4)
                {
                    throw new ArgumentException("Version must follow the format 'YYYY.MM.DD+HHMM'.");
                }

                version = datePart + "+" + timePart;

            }
        }

        /// <summary>
        /// Base address of Babel web service.
        /// </summary>
        /// <value>The base address.</value>
        public string AddressBase { get { return BaseUrl + serviceMct; } }

        /// <summary>
        /// Base address of Babel web service.
        /// </summary>
        /// <value>The base address.</value>
        public string SoapAdressBase { get { return BaseUrl + serviceSoap; } }

        /// <summary>
        /// Gets the update URL.
        /// </summary>
        /// <value>The update URL.</value>
        public string UpdateUrl { get { return AddressBase + serviceVersion; } }

        /// <summary>
        /// Gets the update component.
        /// </summary>
        /// <value>The update component.</value>
        public string UpdateComponent
        {
            get { return hardwareType.IsAndroid ? "ANDR2" : "BABPC"; }
        }

        /// <summary>
        /// Gets the update direcory.
        /// </summary>
        /// <value>The update direcory.</value>
        public string UpdateDirectory { get { return pathUtil.GetUpdateDirectory(); } }

        /// <summary>
        /// Gets the name of the update process.
        /// </summary>
        /// <value>The name of the update process.</value>
        public string UpdateProcessName { get { return string.Empty; } }

        /// <summary>
        /// Gets the update flag.
        /// </summary>
        /// <value>The update flag.</value>
        public string UpdateFlag { get { return string.Empty; } }

        /// <summary>
        /// Gets the type of the connection.
        /// </summary>
        /// <value>The type of the connection.</value>
        public string ConnectionType
        {
            // Internal and external settings of a tier collapse to that tier's internal constant;
            // an empty or unknown setting reports production.
            get { return MapSetting2ConnectionType(preferences.GetString("prefConnectionType", string.Empty)); }
        }

        /// <summary>
        /// Gets the bluetooth printer.
        /// </summary>
        /// <value>The bluetooth.</value>
        public string BluetoothPrinter
        {
            get { return preferences.GetString("prefBtPrinter", string.Empty); }
        }

        /// <summary>
        /// Gets the bluetooth scanner.
        /// </summary>
        /// <value>The bluetooth.</value>
        public string BluetoothScanner
        {
            get { return preferences.GetString("prefBtScanner", string.Empty); }
        }

        #endregion
        #region NOT Conjure
        /// <summary>
        /// Gets the log file.
        /// </summary>
        /// <value>The log file.</value>
        public string LogFile { get { return string.Empty; } }
        /// <summary>
        /// Gets the mode.
        /// </summary>
        /// <value>The mode.</value>
        public string Mode { get { return string.Empty; } }

        /// <summary>
        /// Gets the size of the log file.
        /// </summary>
        /// <value>The size of the log file.</value>
        public string LogFileSize { get { return string.Empty; } }

        /// <summary>
        /// Gets the log file count.
        /// </summary>
        /// <value>The log file count.</value>
        public string LogFileCount { get { return string.Empty; } }

        /// <summary>
        /// Is Wirless in use.
        /// </summary>
        public bool WirelessNeeded { get { return false; } }

        /// <summary>
        /// Is BabelPc or Android compiled.
        /// </summary>
        public bool IsBabelPc { get { return !hardwareType.IsAndroid; } }

        /// <summary>
        /// Babel is testing ESign.
        /// </summary>
        public bool IsESignAvailable { get { return hardwareType.IsAndroid; } }

        /// <summary>
        /// Gets the productive mode representation.
        /// </summary>
        /// <value>The productive mode representation.</value>
        public string Productive { get { return connectionProdInternal; } }

        /// <summary>
        /// Gets the testing mode representation.
        /// </summary>
        /// <value>The testing mode representation.</value>
        public string Testing { get { return connectionTestInternal; } }

        public string Develop { get { return connectionDevelopInternal; } }

        #endregion
        /// <summary>
        /// Gets the base URL.
        /// </summary>
        /// <value>The base URL.</value>
        private string BaseUrl
        {
            // An empty preference triggers a reachability probe that can block for up to two
            // requests of two seconds each, on every read until a setting is saved. A non-empty
            // but unrecognised value yields an empty base, so AddressBase becomes just "/mct/".
            get
            {
                var connectionType = preferences.GetString("prefConnectionType", string.Empty);
                var baseUrl = MapSetting2Url(connectionType);

                if (connectionType.Equals(string.Empty))
                {
                    baseUrl = this.SetValidConnection(connectionType);
                }

                return baseUrl;
            }
        }

        public void InitConfiguration()
        {
            Configuration.Init();
        }

        #region Internal Methodes to map Settings to Required Url
        /// <summary>
        /// Maps the account setting to connection type.
        /// </summary>
        /// <returns>The account setting to connection type.</returns>
        public string MapSetting2ConnectionType(string setting)
        {
            // A null setting throws inside the try and also ends up as production.
            try
            {
                if (setting.Equals(BabelConfig.connectionProdExternal) || setting.Equals(BabelConfig.connectionProdInternal))
                {
                    return Productive;
                }
                else if (setting.Equals(BabelConfig.connectionTestExternal) || setting.Equals(BabelConfig.connectionTestInternal))
                {
                    return Testing;
                }
                else if (setting.Equals(BabelConfig.connectionDevelopExternal) || setting.Equals(BabelConfig.connectionDevelopInternal))
                {
                    return Develop;
                }
            }
            catch
            {
                // something happened, thus we switch to basic behaviour
            }

            // in any other case we are handling with default productive, as this is basic behaviour
            return Productive;
        }
        /// <summary>
        /// Maps the preference setting to a url.
        /// </summary>
        /// <returns>The setting to url.</returns>
        public string MapSetting2Url(string setting)
        {
            // Unlike the mapping above, a null setting here throws NullReferenceException, and an
            // unknown one returns an empty string.
            if (setting.Equals(BabelConfig.connectionProdInternal))
            {
                return BabelConfig.addressBaseProdInt;
            }
            else if (setting.Equals(BabelConfig.connectionProdExternal))
            {
                return BabelConfig.addressBaseProdExt;
            }
            else if (setting.Equals(BabelConfig.connectionTestInternal))
            {
                return BabelConfig.addressBaseTestInt;
            }
            else if (setting.Equals(BabelConfig.connectionTestExternal))
            {
                return BabelConfig.addressBaseTestExt;
            }
            else if (setting.Equals(BabelConfig.connectionDevelopInternal))
            {
                return BabelConfig.addressBaseDevInt;
            }
            else if (setting.Equals(BabelConfig.connectionDevelopExternal))
            {
                return BabelConfig.addressBaseDevExt;
            }

            return string.Empty;
        }
        /// <summary>
        /// Switchs the internal external.
        /// </summary>
        /// <returns>The internal external.</returns>
        /// <param name="setting">Setting.</param>
        public string SwitchInternalExternal(string setting)
        {
            // Maps each setting to its counterpart on the other network side of the same tier;
            // anything unrecognised falls back to production internal.
            if (setting.Equals(BabelConfig.connectionProdInternal))
            {
                return BabelConfig.connectionProdExternal;
            }
            else if (setting.Equals(BabelConfig.connectionProdExternal))
            {
                return BabelConfig.connectionProdInternal;
            }
            else if (setting.Equals(BabelConfig.connectionTestInternal))
            {
                return BabelConfig.connectionTestExternal;
            }
            else if (setting.Equals(BabelConfig.connectionTestExternal))
            {
                return BabelConfig.connectionTestInternal;
            }
            else if (setting.Equals(BabelConfig.connectionDevelopInternal))
            {
                return BabelConfig.connectionDevelopExternal;
            }
            else if (setting.Equals(BabelConfig.connectionDevelopExternal))
            {
                return BabelConfig.connectionDevelopInternal;
            }

            return BabelConfig.connectionProdInternal;
        }
        #endregion Internal Mapping
        #region According Method to personal connection settings
        /// <summary>
        /// Sets the valid connection.
        /// </summary>
        /// <returns>The valid connection.</returns>
        /// <param name="connectionType">Connection type.</param>
        private string SetValidConnection(string connectionType)
        {
            // Empty means no choice was saved yet; the probe then starts with production external.
            var connectionSetting = connectionType;
            if (connectionSetting.Equals(string.Empty))
            {
                connectionSetting = BabelConfig.connectionProdExternal;
            }

            var baseUrl = MapSetting2Url(connectionSetting);
            // If the chosen address fails, its internal/external counterpart is tried and, when it
            // answers, saved so later reads skip the probe.
            if (!this.IsUrlReachable(baseUrl))
            {
                var alternativeSetting = this.SwitchInternalExternal(connectionSetting);
                var alternateUrl = this.MapSetting2Url(alternativeSetting);
                if (this.IsUrlReachable(alternateUrl))
                { // save alternate setting to preferences for next time.
                    this.UpdatePreference("prefConnectionType", alternativeSetting);
                    return alternateUrl;
                }
                else
                { // must be prefConnectionType at default setting.
                    // Both sides failed: the preference is cleared so the next read probes again,
                    // and the unreachable first address is still returned.
                    this.UpdatePreference("prefConnectionType", string.Empty);
                }
            }
            else if (connectionType.Equals(string.Empty))
            {
                // The default answered, so it is saved to stop repeated probing.
                this.UpdatePreference("prefConnectionType", connectionSetting);
            }

            return baseUrl;
        }
        /// <summary>
        /// checks if url is reachable.
        /// </summary>
        /// <returns>The if url is reachable.</returns>
        /// <param name="url">Url.</param>
        private bool IsUrlReachable(string url)
        {
            // Exceptions other than the two caught below reach the caller.
            try
            {
                using
                (var client = new System.Net.Http.HttpClient())
                {
                    // The two-second limit surfaces as TaskCanceledException, caught below.
                    client.Timeout = TimeSpan.FromMilliseconds(2000);
                    // Blocks the calling thread until the request finishes or times out.
                    var response = client.GetAsync(url).GetAwaiter().GetResult();
                    // Any HTTP response, including error statuses, counts as reachable; only a
                    // failed or timed-out request returns false.
                    return (int)response.StatusCode != 0;
                }
            }
            catch (System.Net.Http.HttpRequestException)
            {
                return false;
            }
            catch (TaskCanceledException)
            {
                return false;
            }
        }
        #endregion Personal settins methods
        #region Update Preferences
        /// <summary>
        /// Updates the preference.
        /// </summary>
        /// <param name="preferenceName">Preference name.</param>
        /// <param name="newSetting">New setting.</param>
        public void UpdatePreference(string preferenceName, object newSetting)
        {
            try
            {
                // Only bool and string values are stored; any other type is ignored without
                // logging.
                if (newSetting.GetType().Equals(typeof(bool)))
                {
                    this.preferences.SetBool(preferenceName, (bool)newSetting);
                }
                else if (newSetting.GetType().Equals(typeof(string)))
                {
                    this.preferences.SetString(preferenceName, (string)newSetting);
                }
            }
            catch (Exception exception)
            {
                logging.Debug(this, " [Navigation] : Failed to save preference " + preferenceName + " value " + newSetting.ToString(), exception);
            }
        }
        #endregion
        public T GetPreference<T>(string preferenceName)
        {
            if (typeof(T) == typeof(string))
            {
                // Missing strings read as empty.
                return (T)(object)preferences.GetString(preferenceName, string.Empty);
            }

            if (typeof(T) == typeof(bool))
            {
                // Missing bools read as false, except "prefZebraProfileOverride", which defaults
                // to true.
                bool defaultValue = false;
                if (preferenceName == "prefZebraProfileOverride")
                {
                    defaultValue = true;
                }
                return (T)(object)preferences.GetBool(preferenceName, defaultValue);
            }

            // Only string and bool are supported; any other type argument throws.
            throw new NotSupportedException($"Type '{typeof(T).Name}' not supported preferences.");
        }

        public void SetForceUpdate(bool isForceUpdate)
        {
            preferences.SetBool("prefForceUpdate", isForceUpdate);
        }

        public bool IsForceUpdate()
        {
            // A never-written flag reads as true, so a fresh install starts with forced update on
            // until SetForceUpdate(false) is called.
            return preferences.GetBool("prefForceUpdate", true);
        }

        /// <summary>
        /// Detects PPW for Xamarin migration and sets the force update preference value.
        /// </summary>
        /// <param name="appVersionService">The optional app version service provider.</param>
        private void DetectXamarinMigrationAndSetFlag(IAppVersionServiceProvider? appVersionService)
        {
            // Runs once per install: after the check passes, "FirstRunMaui" is set to "X" and the
            // condition never holds again.
            if (appVersionService == null)
            {
                return;
            }

            bool firstDict = !string.IsNullOrEmpty(GetPreference<string>("FirstRunMaui"));
            // DetectXamarinMigrationAndSetFlag check build number larger than marker as migration terminal.
            if (appVersionService.AppBuildNumber() > XamarinMaxBuildNumberBeforeMaui && !firstDict)
            {
                if (IsForceUpdate())
                {
                    //being the first maui compiled PPW the "forceUpdate" setting is te be removed, as PPW is migrated from xamarin to maui.
                    SetForceUpdate(false);
                }
                // Written whether or not the flag had to be cleared.
                UpdatePreference("FirstRunMaui", "X");
            }
        }
    }
}
