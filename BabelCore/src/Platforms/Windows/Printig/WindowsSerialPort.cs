using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.Printer;
using System;
using System.IO.Ports;
using System.Reflection.PortableExecutable;
using System.Text;

namespace Vallalor.Babel.Platforms.Windows.Printig;

/// <summary>
/// windows serial port which calls the save methods of the serial port
/// </summary>
/// <seealso cref="Vallalor.Babel.Printing.Printer.ISerialPort" />
public class WindowsSerialPort :  ISerialPort {
  SerialPort serialport;
  public Action<string>? StatusCallback {
    get; set;
}

  /// <summary>
  /// Gets or sets the write time out
  /// </summary>
  /// <value>
  /// The write time out
  /// </value>
  public int WriteTimeout { get => serialport.WriteTimeout; set => serialport.WriteTimeout = value; }
  /// <summary>
  /// Gets or sets the size of the write buffer
  /// </summary>
  /// <value>
  /// The size of the write buffer
  /// </value>
  public int WriteBufferSize{get => serialport.WriteBufferSize; set=> serialport.WriteBufferSize=value; }


  /// <summary>
  /// Gets or sets a value indicating whether the DTR enable
  /// </summary>
  /// <value>
  /// <c>true</c> if [DTR enable]; otherwise, <c>false</c>
  /// </value>
  public bool DtrEnable { get => serialport.DtrEnable; set => serialport.DtrEnable = value; }

  /// <summary>
  /// Gets a value indicating whether this instance is open
  /// </summary>
  /// <value>
  ///   <c>true</c> if this instance is open; otherwise, <c>false</c>
  /// </value>
  public bool IsOpen => serialport.IsOpen;

  /// <summary>
  /// Initializes the serial port with the specified parameters.
  /// </summary>
  /// <param name="portName">Name of the port.</param>
  /// <param name="baudRate">The baud rate.</param>
  /// <param name="parity">The parity.</param>
  /// <param name="dataBits">The data bits.</param>
  /// <param name="stopBits">The stop bits.</param>
  public void Init(string portName, int baudRate, int parity, int dataBits, int stopBits) {
    try {
      // Parity and stopBits are cast straight to the System.IO.Ports enums, e.g. 0 gives
      // Parity.None and 1 gives StopBits.One.
      this.serialport = new SerialPort(portName, baudRate, (Parity)parity, dataBits, (StopBits)stopBits);
      // On .NET, code page 1252 is available only if CodePagesEncodingProvider is registered.
      // Otherwise GetEncoding throws and the catch falls back to ASCII.
      this.serialport.Encoding = Encoding.GetEncoding(1252);
    } catch (Exception) {
      this.serialport.Encoding= Encoding.ASCII;
    }
  }

  /// <summary>
  /// Opens this instance.
  /// </summary>
  public void Open() { serialport.Open(); }

  /// <summary>
  /// Open, Close, Dispose and WriteLine forward to the port created by Init, so Init must run
  /// first.
  /// </summary>
  public void Close() { serialport.Close(); }

    public void Dispose() { serialport.Dispose(); }

  /// <summary>
  /// SerialPort.WriteLine appends the port's NewLine, "\n" by default.
  /// </summary>
  public void WriteLine(string text) { serialport.WriteLine(text); }
}
