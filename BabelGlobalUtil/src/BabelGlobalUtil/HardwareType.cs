/*
 * Answers hardware questions for the rest of the app by combining an OS check with values read
 * from shared preferences. Only the COM port is held in memory, and every preference read goes to
 * the store afresh.
 */
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using System;
using System.Text;

namespace BabelGlobalUtil
{
    public class HardwareType : IHardwareType
    {
        private readonly ISharedPreferences prefs;
        private string comPort = string.Empty;

        [Inject]
        public HardwareType(ISharedPreferences prefs)
        {
            this.prefs = prefs;
        }

        public bool IsAndroid
        {
            get { return OperatingSystem.IsAndroid(); }
        }

        public AndroidVersion GetAndroidVersion()
        {
            // Returns the same constant on every device.
            return AndroidVersion.Android43MercedesToNegative;
        }

        public string Printer
        {
            get
            {
                // Off Android no printer is reported, and the preference is never read.
                if (IsAndroid)
                {
                    var printerType = prefs.GetString("prefPrinterType", string.Empty);

                    // An unset preference maps to the same value as the two listed types, while
                    // any other stored value, e.g. an unknown name, yields the serial value.
                    if (printerType.Equals(string.Empty) ||
                        printerType.Equals("ZEBRA_CAMEO3") ||
                        printerType.Equals("ZEBRA_RW420"))
                    {
                        return "ZEBRA_RW420";
                    }

                    return "SERIAL_PRINTER";
                }

                return string.Empty;
            }
        }

        public string PrintLayout
        {
            get
            {
                return prefs.GetString("prefPrintLayout", string.Empty);
            }
        }

        public string ComPort
        {
            get { return comPort; }
            set
            {
                // Null writes are ignored, so ComPort is never null.
                if (value != null)
                {
                    comPort = value;
                }
            }
        }
    }
}
