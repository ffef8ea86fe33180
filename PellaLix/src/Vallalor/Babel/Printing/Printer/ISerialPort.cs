/*
 * Wraps a serial port that Init configures with plain integers, and that is then opened, written
 * to line by line and closed.
 */
using System;

namespace Vallalor.Babel.Printing.Printer
{
    public interface ISerialPort
    {
        int WriteTimeout { get; set; }

        int WriteBufferSize { get; set; }
        bool DtrEnable { get; set; }


        bool IsOpen { get; }
        Action<string> StatusCallback { get; set; }

        /// <summary>
        /// Parity and stop bits are plain ints, not enums, so an out-of-range number is not caught
        /// at compile time.
        /// </summary>
        void Init(string portName, int baudRate, int parity, int dataBits, int stopBits);
        void Open();
        void Close();
        /// <summary>
        /// Dispose is declared here directly and the interface does not extend IDisposable, so a
        /// using statement cannot take an ISerialPort.
        /// </summary>
        void Dispose();
        void WriteLine(string text);
    }
}
