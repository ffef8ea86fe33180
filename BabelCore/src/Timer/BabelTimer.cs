using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using BG = BabelGlobalInterface.Interface; 

namespace Vallalor.Babel.Timer;

public class BabelTimer : IBabelTimer {
    private IBabelResourceManager manager;
    private BG.IDialogService dialog;
    private ILoggingService logging;

    [Inject]
    public BabelTimer(IBabelResourceManager manager, BG.IDialogService dialog, ILoggingService logging) {
        this.manager = manager;
        this.dialog = dialog;
        this.logging = logging;
    }

    /// <summary>
    /// Checks the current PDA Date against a provided server DateTime
    /// </summary>
    /// <param name="currentDateTime">The DateTime object created by the server</param>
    /// <exception cref="SystemDateTimeException">Thrown if the PDA and compare DateTime mismatch severely</exception>
    public async Task CheckDeviceTime(DateTime currentDateTime) {
        try {
            // Either direction counts. Subtraction ignores DateTime.Kind, so the server value must
            // also be local time. A device three days behind gives 3.0.
            double timeOut = Math.Abs((currentDateTime - DateTime.Now).TotalDays);

            // Exactly two days still passes.
            if (timeOut > 2.0) {
                await dialog.QueueDialog(BG.IDialogService.DialogType.ERROR, null, manager.GetString("MESSAGE_CHECK_PDA_DATE"));
                throw new SystemDateTimeException(currentDateTime);
            }
        }
        catch (Exception e) {
            // Logs the mismatch and any dialog failure alike, and throw rethrows with the original
            // stack.
            logging.Error(this, "CheckDeviceTime: Error validating device time", e);
            throw;
        }
    }
}
