/*
 * Keeps the user informed while a SAP call runs, by refreshing a spinner message on the UI thread
 * and writing periodic debug heartbeat lines. Start creates the instance, and the constructor
 * immediately launches two background loops that share a linked cancellation source and a stop
 * flag. The caller brackets each call attempt with BeginWorkAttempt/EndWorkAttempt and each retry
 * dialog with BeginUserWait/EndUserWait, which adds work and wait time into separate totals while
 * the total stopwatch keeps running. DisposeAsync sets the stop flag, cancels, waits briefly for
 * both loops and can post a final reset message.
 */
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.Interface;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

public sealed class SapCallHeartbeat : IAsyncDisposable
{
    private readonly ILoggingService log;
    private readonly IDialogService dialog;
    private readonly IWirelessConnection wireless;
    private readonly IUIDispatcherService ui;

    /// <summary>
    /// Linked to the caller's lifetime token, so either that token or DisposeAsync ends both loops.
    /// </summary>
    private readonly CancellationTokenSource cts;
    private readonly Stopwatch totalSw;
    private Stopwatch currentWorkSw;   // aktive Ausführung (zählt)
    private Stopwatch currentWaitSw;   // Wartephase (zählt NICHT)
    private TimeSpan workTotal;
    private TimeSpan waitTotal;

    private readonly string methodName;
    private readonly string spinnerRunningMessagePrefix;
    private readonly string? spinnerResetMessage;

    /// <summary>
    /// These are written by the calling thread and read by the background loops on each tick.
    /// </summary>
    private volatile string? lastError;
    private volatile int attemptNo;
    private volatile int maxRetries;
    private volatile string phase = "Starting";


    private Task? spinnerTask;
    private Task? logTask;
    /// <summary>
    /// This is 0 while running and 1 once DisposeAsync has begun. It is read with Volatile.Read so
    /// the loops and TrySetSpinnerMessage see the change without a lock.
    /// </summary>
    private int stopRequested;

    private SapCallHeartbeat(
        ILoggingService log,
        IDialogService dialog,
        IWirelessConnection wireless,
        IUIDispatcherService ui,
        CancellationToken lifetimeToken,
        string methodName,
        TimeSpan spinnerInterval,
        TimeSpan logInterval,
        string spinnerRunningMessagePrefix,
        string? spinnerResetMessage,
        Stopwatch? sharedStopwatch)
    {
        this.log = log;
        this.dialog = dialog;
        this.wireless = wireless;
        this.ui = ui;
        this.methodName = methodName;
        this.spinnerRunningMessagePrefix = spinnerRunningMessagePrefix;
        this.spinnerResetMessage = spinnerResetMessage;

        this.cts = CancellationTokenSource.CreateLinkedTokenSource(lifetimeToken);

        // Wenn ein geteilter Stopwatch übergeben wird, läuft die Total-Zeit über alle Retries hinweg.
        this.totalSw = sharedStopwatch ?? Stopwatch.StartNew();

        this.attemptNo = 0;
        this.maxRetries = 0;

        // Both loops start here, so the first spinner message and a "(start)" log line go out as
        // soon as Start returns.
        StartSpinner(spinnerInterval);
        StartLog(logInterval);
    }

    public static SapCallHeartbeat Start(
        ILoggingService log,
        IDialogService dialog,
        IWirelessConnection wireless,
        IUIDispatcherService ui,
        CancellationToken lifetimeToken,
        string methodName,
        IBabelResourceManager resourceManager,
        TimeSpan? spinnerInterval = null,
        TimeSpan? logInterval = null,
        string? spinnerRunningMessagePrefix = null,
        string? spinnerResetMessage = null,
        Stopwatch? sharedStopwatch = null)
    {
        // The resource lookup happens only when the caller passes no prefix. The spinner then
        // refreshes every 2 seconds and the log every 5 seconds unless other intervals are given.
        spinnerRunningMessagePrefix ??= resourceManager.GetString("SAP_RUNNING_SPINNER");
        return new SapCallHeartbeat(log, dialog, wireless, ui, lifetimeToken, methodName,
            spinnerInterval ?? TimeSpan.FromSeconds(2),
            logInterval ?? TimeSpan.FromSeconds(5),
            spinnerRunningMessagePrefix, spinnerResetMessage, sharedStopwatch);
    }

    public void SetRetryInfo(int attempt, int max)
    {
        attemptNo = attempt;
        maxRetries = max;
    }

    public void SetPhase(string value) => phase = value;

    public void SetLastError(Exception? ex)
    {
        // Letzten Fehler merken, damit man das Log lesen kann ohne Retry zu unterbrechen
        lastError = ex?.Message;
    }

    /// <summary>
    /// Beginnt eine Work-Phase (SAP-Call läuft). Zählt als Arbeitszeit.
    /// Stoppt vorher ggf. eine laufende Wait-Phase.
    /// </summary>
    public void BeginWorkAttempt(int attempt, int max)
    {
        SetRetryInfo(attempt, max);
        // Phase text is set only for real retries. For example, attempt 2 of 3 gives "Attempt 2/3
        // running…", while a single-try call (max 1) leaves the phase empty.
        this.phase = (attempt > 0 && max > 1) ? $"Attempt {attempt}/{max} running…" : "";

        // A running wait stopwatch is dropped without being added to waitTotal, so EndUserWait
        // must be called first to keep that wait time.
        currentWaitSw = null;
        currentWorkSw = Stopwatch.StartNew();
    }

    public void EndWorkAttempt()
    {
        // Safe to call twice, because the second call finds no stopwatch and adds nothing.
        if (currentWorkSw is not null)
        {
            currentWorkSw.Stop();
            workTotal += currentWorkSw.Elapsed;
            currentWorkSw = null;
        }
    }

    /// <summary>
    /// Beginnt eine Wait-Phase (z.B. Benutzer klickt Retry). Zählt NICHT als Arbeitszeit.
    /// Das ist der Grund, warum Total > Work weiter anwachsen kann, während wir wirklich warten.
    /// </summary>
    public void BeginUserWait(string waitPhase = "Waiting for user (Retry dialog)…")
    {
        phase = waitPhase;
        // Likewise, a running work stopwatch is discarded here, so call EndWorkAttempt before
        // starting a wait.
        currentWorkSw = null;
        currentWaitSw = Stopwatch.StartNew();
    }

    public void EndUserWait()
    {
        if (currentWaitSw is not null)
        {
            currentWaitSw.Stop();
            waitTotal += currentWaitSw.Elapsed;
            currentWaitSw = null;
        }
    }

    public void MarkDone()
    {
        phase = "Done";
        lastError = null;
    }

    /// <summary>
    /// Builds three lines: the prefix with the method and, for retries, "(attempt/max)", then the
    /// phase, then the total time. The total appears only from 2 seconds on, for example 75 seconds
    /// shows "Total: 01:15".
    /// </summary>
    private string BuildSpinnerMessage()
    {
        var work = workTotal + (currentWorkSw?.Elapsed ?? TimeSpan.Zero);
        var wait = waitTotal + (currentWaitSw?.Elapsed ?? TimeSpan.Zero);
        var retry = (attemptNo > 0 && maxRetries > 1) ? $" ({attemptNo}/{maxRetries})" : "";
        var elapsed = totalSw.Elapsed;

        return $"{spinnerRunningMessagePrefix}: {methodName}{retry}\n" +
               $"{phase}\n" +
               ((elapsed >= TimeSpan.FromSeconds(2)
                   ? $"Total: {elapsed:mm\\:ss}"
                   : ""));
    }

    private void StartLog(TimeSpan interval)
    {
        var ct = cts.Token;

        logTask = Task.Run(async () =>
        {
            try
            {
                // The first beat is logged at once instead of after the first interval.
                LogBeat("(start)");

                using var timer = new PeriodicTimer(interval);
                while (await timer.WaitForNextTickAsync(ct).ConfigureAwait(false))
                {
                    // The stop flag is checked on each tick, so the loop quits even if the
                    // cancellation has not been seen yet.
                    if (Volatile.Read(ref stopRequested) == 1) return;
                    LogBeat("");
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                log.Debug(this, $"Heartbeat log failed: {ex.Message}");
            }
        }, CancellationToken.None);
    }

    private void LogBeat(string suffix = "")
    {
        // The running stopwatch's elapsed time is added to the closed totals, so a beat during an
        // attempt shows live work time. lastError is appended only when it has text.
        var work = workTotal + (currentWorkSw?.Elapsed ?? TimeSpan.Zero);
        var wait = waitTotal + (currentWaitSw?.Elapsed ?? TimeSpan.Zero);

        log.Debug(this,
            $"[HB] SAP '{methodName}' phase='{phase}' attempt={attemptNo}/{maxRetries} " +
            $"total={totalSw.Elapsed} work={work} wait={wait} " +
            $"signal={wireless.Percent}%/{wireless.CurrentNetworkGeneration}/{wireless.CurrentMobileRadioTechnology}" +
            (string.IsNullOrWhiteSpace(lastError) ? "" : $" lastError='{lastError}'") +
            (string.IsNullOrEmpty(suffix) ? "" : " " + suffix));
    }



    private void StartSpinner(TimeSpan interval)
    {
        // CancellationToken separat für den Task; Cancel passiert in DisposeAsync
        var ct = cts.Token;

        spinnerTask = Task.Run(async () =>
        {
            try
            {
                TrySetSpinnerMessage(BuildSpinnerMessage());

                using var timer = new PeriodicTimer(interval);

                // Wenn ct cancelled wird, endet WaitForNextTickAsync mit OperationCanceledException
                while (await timer.WaitForNextTickAsync(ct).ConfigureAwait(false))
                {
                    if (Volatile.Read(ref stopRequested) == 1)
                        return;

                    TrySetSpinnerMessage(BuildSpinnerMessage());
                }
            }
            catch (OperationCanceledException)
            {
                // erwartet beim Dispose
            }
            catch (Exception ex)
            {
                // Spinner-Fehler dürfen nie den SAP-Call stören
                log.Debug(this, $"Heartbeat spinner failed: {ex.Message}");
            }
        }, CancellationToken.None);
    }


    /// <summary>
    /// The message is posted to the main thread without waiting for it. Failures in posting or in
    /// the dialog update are swallowed, so spinner problems never reach the SAP call.
    /// </summary>
    private void TrySetSpinnerMessage(string message)
    {
        if (Volatile.Read(ref stopRequested) == 1)
            return;

        try
        {
            ui.BeginInvokeOnMainThread(() =>
            {
                try { dialog.UpdateSpinnerMessage(message); } catch { }
            });
        }
        catch
        {
            // ignorieren – UI kann weg/disposed sein
        }
    }

    public async ValueTask DisposeAsync()
    {
        // The flag is set before cancelling, so no new spinner message is posted from this point.
        // The open work or wait phase is then closed so its time lands in the totals.
        Interlocked.Exchange(ref stopRequested, 1);
        EndWorkAttempt();
        EndUserWait();

        try { cts.Cancel(); } catch { }

        try
        {
            var tasks = new[] { spinnerTask, logTask }.Where(t => t != null).Cast<Task>().ToArray();
            if (tasks.Length > 0)
            {
                // Wait up to 1s for both tasks to finish, but don't hang if they're slow
                using var waitCts = new CancellationTokenSource(TimeSpan.FromSeconds(1));
                // Task.Delay(-1) only ends when waitCts cancels after one second, so this waits
                // for both loops or one second, whichever comes first.
                await Task.WhenAny(Task.WhenAll(tasks), Task.Delay(-1, waitCts.Token)).ConfigureAwait(false);
            }
        }
        catch { }

        // The reset message is posted only when one was given and it is not blank.
        if (!string.IsNullOrWhiteSpace(spinnerResetMessage))
        {
            try
            {
                ui.BeginInvokeOnMainThread(() =>
                {
                    try { dialog.UpdateSpinnerMessage(spinnerResetMessage); } catch { }
                });

                
            }
            catch { }
        }

        cts.Dispose();


    }
}
