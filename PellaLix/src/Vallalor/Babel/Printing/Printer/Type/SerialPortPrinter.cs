/*
 * Sends a layout's text lines over a serial port to a printer and reports progress through the
 * dialog service's spinner message. Print opens the injected port, writes each text line, waits
 * for the printer, then closes and disposes the port, so each print consumes the port object.
 * Subclasses adjust the write timeout through TimeoutFactor, and CpclPrinter instances get their
 * own DTR toggle and wait rules. Failures during the port exchange are logged and shown as a
 * print-error dialog rather than thrown.
 */
namespace Vallalor.Babel.Printing.Printer.Type
{
    using PellaLix.Session;
    using BabelGlobalInterface.Interface;
    using Vallalor.Babel;
    using Vallalor.Babel.Printing.Layout;
    using System;
    using System.Threading;
    using Vallalor.Babel.Interface;

    public class SerialPortPrinter : IPrinter
    {
        protected readonly ILoggingService log;
        protected readonly ISession session;
        protected readonly IBabelResourceManager manager;
        private readonly IDialogService dialogService;
        private readonly ISerialPort serialPort;
        private int timeoutFactor = 1;

        public SerialPortPrinter(ISerialPort serialPort, IDialogService dialogService, ILoggingService log, IBabelResourceManager manager, ISession session)
        {
            this.dialogService = dialogService;
            this.serialPort = serialPort;
            this.manager = manager;
            this.session = session;
            this.log = log;
        }

        /// <summary>
        /// Non-positive values fall back to 1; for example, setting 0 or -3 stores 1. The factor
        /// multiplies the total text length to form the write timeout.
        /// </summary>
        protected int TimeoutFactor
        {
            get => this.timeoutFactor;
            set
            {
                this.timeoutFactor = value > 0 ? value : 1;
            }
        }

        public string ControlCommand
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public int Quantity
        {
            set
            {
                throw new NotImplementedException();
            }
        }

        public virtual void Print(IPrintLayout layout)
        {
            string port = this.session.User.ComPort;
            // An empty ComPort in the session falls back to COM4.
            if (port.Equals(string.Empty))
            {
                port = "COM4";
            }

            // Total length of every item's text, including items whose IsText is false. It sizes
            // both the write buffer and the timeout; for example, 120 characters with factor 5
            // give a timeout of 600.
            int textSum = 0;
            foreach (PrintItem item in layout.Items)
            {
                textSum += item.Text.Length;
            }

            try
            {
                // 19200 baud, no parity, 8 data bits, one stop bit.
                this.serialPort.Init(port, 19200, 0, 8, 1);
                this.serialPort.WriteTimeout = textSum * this.timeoutFactor;
                this.serialPort.WriteBufferSize = textSum;
                // Port status messages go straight to the spinner. The callback is cleared again
                // in finally, so the port keeps no reference to this printer afterwards.
                this.serialPort.StatusCallback = (msg) => this.dialogService.UpdateSpinnerMessage(msg);

                this.dialogService.UpdateSpinnerMessage("Verbinde mit Drucker...");
                this.serialPort.Open();
                // CpclPrinter instances get DTR toggled off and on after opening, then a 500 ms
                // pause before the first line.
                if (this is CpclPrinter)
                {
                    this.serialPort.DtrEnable = false;
                    this.serialPort.DtrEnable = true;
                    Thread.Sleep(500);
                }

                this.dialogService.UpdateSpinnerMessage("Printing...");
                int i = 0;

                foreach (PrintItem item in layout.Items)
                {
                    if (item.IsText)
                    {
                        this.serialPort.WriteLine(item.Text);
                        i++;
                        // Progress is shown every fifth text line, for example "Printing...
                        // (5/12)". The total counts all items, text or not.
                        if (i % 5 == 0)
                        {
                            this.dialogService.UpdateSpinnerMessage($"Printing... ({i}/{layout.Items.Count})");
                        }

                        if (this is CpclPrinter)
                        {
                            // For CpclPrinter, a line that is exactly "PRINT" is followed by a 5
                            // second wait before the next line.
                            if (item.Text.Equals("PRINT"))
                            {
                                Thread.Sleep(5000);
                            }
                        }
                    }
                }

                // Other printers get one 5 second wait after the last line, before the port is
                // closed.
                if (!(this is CpclPrinter))
                {
                    this.dialogService.UpdateSpinnerMessage("Waiting for the printer...");
                    Thread.Sleep(5000);
                }

                this.serialPort.Close();
                this.serialPort.Dispose();
            }
            catch (Exception ex)
            {
                // Any failure from opening to closing is logged and shown as a print-error dialog;
                // the caller sees no exception.
                this.log.Error(this, "Error while printing: ", ex);
                this.dialogService.QueueDialog(BabelGlobalInterface.Interface.IDialogService.DialogType.OK, null, this.manager.GetString("DELIVERY_CUSTOMERDETAILS_BUTTON_PRINTERROR"), null, null, false);
            }
            finally
            {
                // Cleanup runs on both paths: it closes the port if still open, clears the
                // callback and disposes the port. Errors here are only logged.
                try
                {
                    if (this.serialPort != null)
                    {
                        if (this.serialPort.IsOpen)
                        {
                            this.serialPort.Close();
                        }

                        this.serialPort.StatusCallback = null;
                        this.serialPort.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    this.log.Error(this, "Error after printing: ", ex);
                }
            }
        }
    }
}
