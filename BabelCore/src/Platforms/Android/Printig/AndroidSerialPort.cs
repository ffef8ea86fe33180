/*
 * Connects to a bonded Bluetooth printer over an RFCOMM socket and writes text lines to it through
 * the ISerialPort contract. Open picks the device in three steps: a GUID looked up in the
 * Plugin.BLE bonded list, a MAC address match on the stored preference, then a name-or-address
 * match on the legacy setting. When the GUID or legacy step finds the device, its MAC address is
 * saved back to prefBtPrinter. The socket field is shared: Open sets it, IsOpen, WriteLine and
 * Close use it, and Dispose releases and clears it. Serial-style settings are accepted but
 * ignored.
 */
using Android.Bluetooth;
using Java.Lang;
using Java.Util;
using Vallalor.Babel.Config;
using Vallalor.Babel.Printing.Printer;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using System.Linq;
using System.Text;
using Console = System.Console;

namespace Vallalor.Babel.Platforms.Android.Printig
{
    public class AndroidSerialPort : ISerialPort
    {
        /// <summary>
        /// Supplies prefBtPrinter and the legacy BluetoothPrinter value, and receives the migrated
        /// MAC address after a GUID or legacy match.
        /// </summary>
        private IBabelConfig babelConfig;
        private ILoggingService log;
        /// <summary>
        /// Fixed service UUID passed to CreateRfcommSocketToServiceRecord when Open connects.
        /// </summary>
        private UUID uuid = UUID.FromString("00001101-0000-1000-8000-00805f9b34fb");
        /// <summary>
        /// Newline bytes written after every line in WriteLine.
        /// </summary>
        private byte[] newLine = new Java.Lang.String("\n").GetBytes();
        /// <summary>
        /// Null until Open creates it and null again only after Dispose; after Close it stays set,
        /// but IsOpen reports false through IsConnected.
        /// </summary>
        private BluetoothSocket socket = null;

        public AndroidSerialPort(IBabelConfig babelConfig, ILoggingService logging)
        {
            this.babelConfig = babelConfig;
            log = logging;
        }

        /// <summary>
        /// Optional progress sink for Open; it may be null because every call uses ?.Invoke.
        /// </summary>
        public System.Action<string> StatusCallback { get; set; }

        /// <summary>
        /// Fixed getter and a setter that discards its value; no serial line state exists on a
        /// Bluetooth socket.
        /// </summary>
        public bool DtrEnable
        {
            get => true;
            set { }
        }

        public bool IsOpen
        {
            get => socket != null && socket.IsConnected;
        }

        public int WriteBufferSize
        {
            get => 0;
            set { }
        }

        public int WriteTimeout
        {
            get => 0;
            set { }
        }

        // Closes the Bluetooth socket
        public void Close()
        {
            // Close acts only on a connected socket and keeps the object, so Dispose is still
            // needed to release it.
            if (IsOpen)
            {
                socket.Close();
            }
        }

        // Explicitly releases the native Bluetooth socket
        public void Dispose()
        {
            // Releases the socket whether or not it is connected; clearing the field makes a
            // second Dispose a no-op.
            if (socket != null)
            {
                socket.Dispose();
                socket = null;
            }
        }

        /// <summary>
        /// All parameters are ignored; Open takes its target from configuration instead.
        /// </summary>
        public void Init(string portName, int baudRate, int parity, int dataBits, int stopBits)
        {
            // Baudrate does not used by Bluetooth
        }

        public void Open()
        {
            BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter == null)
            {
                throw new System.Exception("AndroidSerialPort: no Bluetooth Adapter.");
            }

            // A missing preference becomes empty, so the whitespace checks below treat both
            // settings the same way.
            var selectedPrinterId = babelConfig.GetPreference<string>("prefBtPrinter") ?? string.Empty;
            var legacyPrinterName = babelConfig.BluetoothPrinter ?? string.Empty;

            log.Debug(this, $"AndroidSerialPort: Opening connection. selectedPrinterId='{selectedPrinterId}', legacyPrinterName='{legacyPrinterName}'");

            StatusCallback?.Invoke("Loocking for the printer...");
            if (string.IsNullOrWhiteSpace(selectedPrinterId) && string.IsNullOrWhiteSpace(legacyPrinterName))
            {
                throw new System.Exception("AndroidSerialPort: no Bluetooth printer selected.");
            }

            BluetoothDevice printerDevice = null;
            // Set for GUID and legacy matches, whose stored value may not be a MAC address, to
            // trigger the migration below; the MAC step leaves it false because the preference
            // already holds the address.
            bool matchedById = false;

            // 1. Try to resolve via exact GUID (Plugin.BLE)
            if (!string.IsNullOrWhiteSpace(selectedPrinterId) && System.Guid.TryParse(selectedPrinterId, out var deviceGuid))
            {
                try
                {
                    // A null anywhere in the Plugin.BLE chain yields an empty list, so the lookup
                    // finds nothing instead of throwing.
                    var bonded = (CrossBluetoothLE.Current?.Adapter?.BondedDevices?.ToList())
                                 ?? new System.Collections.Generic.List<IDevice>();

                    log.Debug(this, $"AndroidSerialPort: Attempting GUID match. GUID={deviceGuid}, BondedDevices={bonded.Count}");
                    var matchedDevice = bonded.FirstOrDefault(d => d.Id == deviceGuid);

                    // Matches only when the plugin's native device is an Android BluetoothDevice;
                    // otherwise printerDevice stays null and the fallbacks run.
                    if (matchedDevice?.NativeDevice is BluetoothDevice resolved)
                    {
                        printerDevice = resolved;
                        matchedById = true;
                        log.Debug(this, $"AndroidSerialPort: Printer found via Plugin.BLE GUID. Name='{printerDevice.Name}', Address='{printerDevice.Address}'");
                    }
                }
                catch (System.Exception ex)
                {
                    // Logged and swallowed so that steps 2 and 3 still get a chance.
                    log.Error(this, $"AndroidSerialPort: resolving printer via Plugin.BLE failed:", ex);
                }
            }

            // 2. Fallback: If not found by GUID, see if the stored ID is actually a MAC Address
            if (printerDevice == null && !string.IsNullOrWhiteSpace(selectedPrinterId))
            {
                log.Debug(this, $"AndroidSerialPort: Attempting MAC address match for '{selectedPrinterId}'");
                var bondedDevices = adapter.BondedDevices ?? System.Array.Empty<BluetoothDevice>();

                foreach (var dev in bondedDevices)
                {
                    string deviceAddress = dev?.Address ?? string.Empty;
                    // Case-insensitive address comparison; the first bonded device that matches
                    // wins.
                    if (deviceAddress.Equals(selectedPrinterId, System.StringComparison.OrdinalIgnoreCase))
                    {
                        printerDevice = dev;
                        log.Debug(this, $"AndroidSerialPort: Printer found via MAC address. Name='{printerDevice.Name}', Address='{printerDevice.Address}'");
                        StatusCallback?.Invoke($"Printer founded: {printerDevice.Name}");
                        break;
                    }
                }
            }

            // 3. Fallback: legacy behavior (Name or MAC)
            if (printerDevice == null && !string.IsNullOrWhiteSpace(legacyPrinterName))
            {
                log.Debug(this, $"AndroidSerialPort: Attempting legacy name/address match for '{legacyPrinterName}'");
                var bondedDevices = adapter.BondedDevices ?? System.Array.Empty<BluetoothDevice>();

                foreach (var device in bondedDevices)
                {
                    string deviceName = device?.Name ?? string.Empty;
                    string deviceAddress = device?.Address ?? string.Empty;

                    // The legacy value may hold either a device name or an address, and either one
                    // matches.
                    if (deviceName.Equals(legacyPrinterName, System.StringComparison.OrdinalIgnoreCase) ||
                        deviceAddress.Equals(legacyPrinterName, System.StringComparison.OrdinalIgnoreCase))
                    {
                        printerDevice = device;
                        matchedById = true;
                        log.Debug(this, $"AndroidSerialPort: Printer found via legacy match. Name='{printerDevice.Name}', Address='{printerDevice.Address}'");
                        StatusCallback?.Invoke($"Printer founded: {printerDevice.Name}");
                        break;
                    }
                }
            }

            if (printerDevice == null)
            {
                // Builds a diagnostic list such as "Printer[AA:BB:CC:DD:EE:FF]", using "<null>"
                // and "?" for missing fields.
                var bonded = adapter.BondedDevices ?? System.Array.Empty<BluetoothDevice>();
                var bondedConfigured = string.Join(", ",
                    bonded.Select(d => (d?.Name ?? "<null>") + "[" + (d?.Address ?? "?") + "]"));

                var ex = new System.Exception(
                    $"AndroidSerialPort: Selected Bluetooth printer not found. " +
                    $"prefBtPrinter='{selectedPrinterId}', legacyName='{legacyPrinterName}'. " +
                    $"BondedDevices={bonded.Count}: {bondedConfigured}"
                );

                log.Error(this, $"AndroidSerialPort: Selected Bluetooth printer not found. prefBtPrinter='{selectedPrinterId}', legacyName='{legacyPrinterName}'. BondedDevices={bonded.Count}: {bondedConfigured}", ex);
                throw ex;
            }

            // Migration: if we found the device via GUID, save the MAC address to prefBtPrinter preferences for future speed and offline use
            if (matchedById && !string.IsNullOrWhiteSpace(printerDevice.Address))
            {
                // Example: the preference holds a GUID and the device address is
                // "AA:BB:CC:DD:EE:FF", so the preference becomes that address; on the next Open,
                // TryParse fails and step 2 matches it directly.
                if (!printerDevice.Address.Equals(selectedPrinterId, System.StringComparison.OrdinalIgnoreCase))
                {
                    log.Debug(this, $"AndroidSerialPort: Device was found by name/GUID. Updating preference with MAC address: '{printerDevice.Address}'");
                    // A failed save is only logged; the connection attempt still goes ahead.
                    try
                    {
                        babelConfig.UpdatePreference("prefBtPrinter", printerDevice.Address);
                        log.Debug(this, $"AndroidSerialPort: Successfully updated prefBtPrinter from '{selectedPrinterId}' to MAC address '{printerDevice.Address}'");
                    }
                    catch (System.Exception ex)
                    {
                        log.Error(this, $"AndroidSerialPort: Failed to update prefBtPrinter with MAC address '{printerDevice.Address}'", ex);
                    }
                }
            }

            try
            {
                log.Debug(this, $"AndroidSerialPort: Creating RFCOMM socket to device '{printerDevice.Name}' [{printerDevice.Address}]");
                StatusCallback?.Invoke($"Connecting with {printerDevice.Name}...");
                // The socket is stored before Connect, so if Connect throws, the field holds an
                // unconnected socket: IsOpen is false and Dispose still releases it.
                socket = printerDevice.CreateRfcommSocketToServiceRecord(uuid);
                log.Debug(this, "AndroidSerialPort: Connecting socket...");
                socket.Connect();
                log.Debug(this, $"AndroidSerialPort: Successfully connected to printer '{printerDevice.Name}' [{printerDevice.Address}]");
                StatusCallback?.Invoke($"Connected with {printerDevice.Name}");
            }
            catch (System.Exception ex)
            {
                // Connection failures are rethrown as "Socket error", with the original exception
                // kept as the inner exception.
                log.Error(this, "AndroidSerialPort: Socket connection failed:", ex);
                throw new System.Exception("Socket error", ex);
            }
        }

        /// <summary>
        /// Needs a successful Open first, because socket is used without a null check. The text is
        /// written and flushed, then the newline is written and flushed separately.
        /// </summary>
        public void WriteLine(string text)
        {
            Encoding iso = Encoding.ASCII;
            
            try
            {
                // Code page 1252 gives one byte per character; if GetEncoding throws, the ASCII
                // default stays in use and non-ASCII characters become '?'.
                iso = Encoding.GetEncoding(1252);
            }
            catch (System.Exception ex)
            {
                log.Error(this, $"AndroidSerialPort-> WriteLine: Encoding 1252 error:", ex);
                iso = Encoding.ASCII;
            }
            byte[] data = iso.GetBytes(text);

            socket.OutputStream.Write(data, 0, data.Length);
            socket.OutputStream.Flush();
            // Always sends a single '\n', whatever the platform's line ending.
            socket.OutputStream.Write(newLine, 0, newLine.Length);
            socket.OutputStream.Flush();
        }
    }
}
