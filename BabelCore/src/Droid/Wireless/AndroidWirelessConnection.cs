/*
 * Reports the device's wireless state on Android: whether a usable connection exists, a 0..100
 * signal percentage, and text labels for the cellular generation and radio technology. The
 * constructor fetches three system services from the context once. Each query first asks the
 * connectivity service whether the active network uses Wi-Fi transport. The Wi-Fi path reads RSSI
 * from the Wi-Fi service, and the cellular path reads registered cell levels or the data network
 * type from the telephony service. The network type is only read when the phone-state permission
 * is granted, and that is checked again on every call.
 */
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Telephony;
using System;

namespace Vallalor.Babel.Droid.Wireless
{
    using AndroidX.Core.Content;

    using Vallalor.Babel.Interface;
    using Vallalor.Babel.Util;

    public class AndroidWirelessConnection : IWirelessConnection
    {
        private readonly WifiManager wifiManager;
        private readonly TelephonyManager telephonyManager;
        private readonly ConnectivityManager connectivityManager;
        private readonly Context context;

        [Inject]
        public AndroidWirelessConnection(Context context)
        {
            this.context = context;
            // The nullable casts leave a field null when the context cannot supply that service;
            // wifiManager being null is what IsInitial reports.
            wifiManager = (WifiManager?)context.GetSystemService(Context.WifiService);
            telephonyManager = (TelephonyManager?)context.GetSystemService(Context.TelephonyService);
            connectivityManager = (ConnectivityManager?)context.GetSystemService(Context.ConnectivityService);
        }

        /// <summary>
        /// True when the Wi-Fi service could not be obtained from the context.
        /// </summary>
        public bool IsInitial => wifiManager == null;

        /// <summary>
        /// Both branches yield 0..100: the Wi-Fi path clamps RSSI, and the cellular path scales
        /// Android's 0..4 levels. Each returns 0 when it has nothing to read.
        /// </summary>
        public int Percent
        {
            get
            {
                // Wi-Fi takes precedence; cellular strength is only reported when the active
                // network is not Wi-Fi.
                if (IsWifiConnected())
                    return GetWifiSignalPercent();
                else
                    return GetCellSignalPercent();
            }
        }

        /// <summary>
        /// When the phone-state permission is missing, the type lookup returns Unknown and this
        /// yields "Unknown" rather than throwing.
        /// </summary>
        public string CurrentNetworkGeneration
        {
            get
            {
                if (IsWifiConnected())
                    return "Wi‑Fi";

                var type = GetCurrentDataNetworkType();
                return GetGenerationFromNetworkType(type);
            }
        }

        /// <summary>
        /// There is no Wi-Fi check here, so on Wi-Fi with an LTE registration this still returns
        /// "LTE (4G)".
        /// </summary>
        public string CurrentMobileRadioTechnology
        {
            get
            {
                var type = GetCurrentDataNetworkType();
                return GetRadioNameFromNetworkType(type);
            }
        }

        #region Helpers

        /// <summary>
        /// Only the transport of the active (default) network is tested, so a Wi-Fi link that is up
        /// but not the default network does not count.
        /// </summary>
        private bool IsWifiConnected()
        {
            var network = connectivityManager.ActiveNetwork;
            if (network == null)
                return false;
            var caps = connectivityManager.GetNetworkCapabilities(network);
            return caps != null && caps.HasTransport(TransportType.Wifi);
        }

        private int GetWifiSignalPercent()
        {
            // The null-conditional covers a missing Wi-Fi service, which then yields 0 through the
            // null check below.
            var info = wifiManager?.ConnectionInfo;
            if (info == null)
                return 0;

            // An association that is still in progress reports a meaningless RSSI, so it counts as
            // zero.
            if (info.SupplicantState != SupplicantState.Completed)
                return 0;

            // RSSI is in dBm, so it is negative and higher means stronger, for example -50 is
            // stronger than -80.
            int rssi = info.Rssi;

            return RssiToPercent(rssi);
        }

        /// <summary>
        /// Clamps first so the formula below only sees -99..-56 and never leaves the 0..100 range.
        /// </summary>
        private int RssiToPercent(int rssi)
        {
            if (rssi <= -100)
                return 0;
            if (rssi >= -55)
                return 100;

            // Linear map from -100..-55 dBm onto 0..100; for example -70 dBm gives (30 * 100) / 45
            // = 66 after truncation.
            return (int)(((rssi + 100) * 100.0) / (45.0));
        }

        /// <summary>
        /// Takes the strongest level among registered cells and converts it to a percentage. Any
        /// exception, including a missing telephony service, is swallowed and reported as 0.
        /// </summary>
        private int GetCellSignalPercent()
        {
            try
            {
                var cellInfos = telephonyManager.AllCellInfo;
                if (cellInfos == null || cellInfos.Count == 0)
                    return 0;

                // Stays null until a registered cell of a handled type is seen. If every cell is
                // skipped, the null check below returns 0.
                int? bestLevel = null;

                foreach (var cell in cellInfos)
                {
                    // Only cells the device is registered on count, so neighbouring cells cannot
                    // inflate the reading.
                    if (!cell.IsRegistered)
                        continue;

                    int level = -1;

                    // Matches on the concrete CellInfo subtype, because each subtype exposes its
                    // own signal-strength object. Subtypes not listed here are skipped by the
                    // continue and never affect bestLevel.
                    switch (cell)
                    {
                        case Android.Telephony.CellInfoGsm gsm:
                            level = gsm.CellSignalStrength.Level;
                            break;
                        case Android.Telephony.CellInfoCdma cdma:
                            level = cdma.CellSignalStrength.Level;
                            break;
                        case Android.Telephony.CellInfoLte lte:
                            level = lte.CellSignalStrength.Level;
                            break;
                        case Android.Telephony.CellInfoWcdma wcdma:
                            level = wcdma.CellSignalStrength.Level;
                            break;
                        case Android.Telephony.CellInfoNr nr:
                            level = nr.CellSignalStrength.Level;
                            break;
                        case Android.Telephony.CellInfoTdscdma tdscdma:
                            level = tdscdma.CellSignalStrength.Level;
                            break;
                        default:
                            continue;
                    }

                    // Keeps the maximum across cells. For a registered LTE cell at level 2 and an
                    // NR cell at level 3, bestLevel ends as 3 and the result is 75.
                    if (bestLevel == null || level > bestLevel.Value)
                        bestLevel = level;
                }

                // A negative level means no registered cell of a handled type reported a usable
                // value.
                if (bestLevel == null || bestLevel < 0)
                    return 0;

                // Android signal levels run 0..4, so each level is 25 percent; level 3 gives 75.
                return (int)((bestLevel.Value / 4.0) * 100.0);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Checks the transport of the active network, not reachability, so a Wi-Fi network without
        /// internet access still returns true.
        /// </summary>
        public bool HasConnection(bool includeCellConnection = false)
        {
            // Having no active network means no connection of any kind, whatever
            // includeCellConnection says.
            var network = connectivityManager.ActiveNetwork;
            if (network == null)
                return false;

            // Capabilities can be null if the network goes away between the two calls, and that
            // case is treated as disconnected.
            var caps = connectivityManager.GetNetworkCapabilities(network);
            if (caps == null)
                return false;

            // Wi-Fi always counts; cellular counts only when the caller opts in.
            if (caps.HasTransport(TransportType.Wifi))
                return true;
            if (includeCellConnection && caps.HasTransport(TransportType.Cellular))
                return true;

            return false;
        }

        public void ResetStatusHandler()
        {
        }

        public void SetStatusHandler( EventHandler handler)
        {
        }

        #endregion

        /// <summary>
        /// The checks run in order: missing service, then permission, then OS level. Each earlier
        /// failure short-circuits to Unknown before the telephony query runs.
        /// </summary>
        private NetworkType GetCurrentDataNetworkType()
        {
            if (telephonyManager == null)
                return NetworkType.Unknown;

            // The permission is checked on each call, so a grant made at runtime takes effect
            // without recreating this object.
            Android.Content.PM.Permission permission = ContextCompat.CheckSelfPermission(context, Android.Manifest.Permission.ReadPhoneState);

            // Without the phone-state permission the network type query throws, so it is reported
            // as unknown instead.
            if (permission != Android.Content.PM.Permission.Granted)
                return NetworkType.Unknown;

            // From Android N the data network type is used, because it reflects the bearer
            // carrying data rather than voice.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                return telephonyManager.DataNetworkType;

            // Below Android N the general network type is the only one available, and it is used
            // as the fallback.
            return telephonyManager.NetworkType;
        }

        /// <summary>
        /// Groups network types into coarse generation labels. EDGE counts as 2G here, while the
        /// radio-name mapping labels it 2.75G.
        /// </summary>
        private string GetGenerationFromNetworkType(NetworkType type)
        {
            switch (type)
            {
                case NetworkType.Gprs:
                case NetworkType.Edge:
                case NetworkType.Cdma:
                case NetworkType.OneXrtt:
                case NetworkType.Iden:
                case NetworkType.Gsm:
                    return "2G";

                case NetworkType.Umts:
                case NetworkType.Evdo0:
                case NetworkType.EvdoA:
                case NetworkType.EvdoB:
                case NetworkType.Hspa:
                case NetworkType.Hsdpa:
                case NetworkType.Hsupa:
                case NetworkType.Hspap:
                case NetworkType.Ehrpd:
                case NetworkType.TdScdma:
                    return "3G";

                case NetworkType.Lte:
                    return "4G";

                case NetworkType.Nr:
                    return "5G";

                // IWLAN carries cellular traffic over Wi-Fi, so it is reported as Wi-Fi here.
                case NetworkType.Iwlan:
                    return "Wi‑Fi";

                case NetworkType.Unknown:
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Gives a finer label than the generation mapping, naming the radio technology with its
        /// generation in parentheses. Types not listed, including Unknown, fall to "Unknown".
        /// </summary>
        private string GetRadioNameFromNetworkType(NetworkType type)
        {
            switch (type)
            {
                case NetworkType.Nr:
                    return "NR (5G)";

                case NetworkType.Lte:
                    return "LTE (4G)";

                case NetworkType.Hspap:
                    return "HSPA+ (3G)";
                case NetworkType.Hspa:
                    return "HSPA (3G)";
                case NetworkType.Hsdpa:
                    return "HSDPA (3G)";
                case NetworkType.Hsupa:
                    return "HSUPA (3G)";
                case NetworkType.Umts:
                    return "UMTS (3G)";
                case NetworkType.Evdo0:
                    return "EVDO rev.0 (3G)";
                case NetworkType.EvdoA:
                    return "EVDO rev.A (3G)";
                case NetworkType.EvdoB:
                    return "EVDO rev.B (3G)";
                case NetworkType.Ehrpd:
                    return "eHRPD (3G)";

                case NetworkType.Edge:
                    return "EDGE (2.75G)";

                case NetworkType.Gprs:
                    return "GPRS (2G)";
                case NetworkType.Cdma:
                    return "CDMA (2G)";
                case NetworkType.OneXrtt:
                    return "1xRTT (2G)";
                case NetworkType.Iden:
                    return "iDEN (2G)";
                case NetworkType.Gsm:
                    return "GSM (2G)";

                case NetworkType.TdScdma:
                    return "TD-SCDMA (3G)";

                case NetworkType.Iwlan:
                    return "IWLAN (Wi‑Fi calling)";

                case NetworkType.Unknown:
                default:
                    return "Unknown";
            }
        }
    }
    }
