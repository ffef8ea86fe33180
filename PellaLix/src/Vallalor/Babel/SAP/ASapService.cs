using Autofac;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.SAP;
using Vallalor.Babel.SAP.Checkers;
using Vallalor.Babel.SAP.Exceptions;
using Vallalor.Babel.Session;
using PellaLix.Session;
using PellaLix.Session.http;
using BabelGlobalInterface;
using BabelGlobalInterface.Interface;
using System.Linq;
using System;
using System.Diagnostics;
using System.Dynamic;
using System.Net.Http;
using System.Net.Security;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Vallalor.Babel.SAP;

/// <summary>
/// Abstract base class for SAP service calls with automatic retry and timeout handling.
/// </summary>
/// <remarks>
/// <para>
/// <b>Architecture overview:</b>
/// This class encapsulates all SAP communication for the Babel application. It manages:
/// </para>
/// <list type="bullet">
///   <item><description>SAP WAS HTTP/SOAP client connections</description></item>
///   <item><description>Retry logic with exponential backoff</description></item>
///   <item><description>Overall timeout enforcement per call</description></item>
///   <item><description>Spinner text updates during SAP communication</description></item>
///   <item><description>Heartbeat logging for debugging</description></item>
/// </list>
/// </remarks>
public abstract class ASapService
{
    // SAP WAS SOAP HTTP CLIENT
    protected static SapHttpClientOriginProtocol? sapwasSoap;

    // SAP WAS HTTP Client
    private static SapHttpClientProtocol? sapwas;

    
    protected ILoggingService logger;
    private readonly IBabelConfig babelConfig;
    private readonly ISession session;
    protected readonly IBabelResourceManager manager;
    private readonly IWirelessConnection wirelessConnection;
    protected readonly INavigator navigator;
    private readonly IDialogService dialog;
    private readonly IUIDispatcherService uIDispatcherService;
    private readonly ISpinnerTextProvider spinnerTextProvider;
    private SapProtocolOptions sapProtocolOptions;
    private readonly ILanguages languages;
    private string targetUrl;
    private const int DefaultMaxUserRetries = 3;



    public SapProtocolOptions SapProtocolOptions => sapProtocolOptions;

    public static SapHttpClientOriginProtocol? SapwasSoap
    {
        get { return sapwasSoap; }
        set { sapwasSoap = value; }
    }

    private ApplConfig config = new ApplConfig();
    protected ASapService(SapCoreDeps core, SapUiDeps ui)
    {
        ArgumentNullException.ThrowIfNull(core, nameof(core));
        ArgumentNullException.ThrowIfNull(ui, nameof(ui));

        logger = core.Logger;
        languages = core.Languages;
        babelConfig = core.Config;
        manager = core.ResourceManager;
        wirelessConnection = core.WirelessConnection;
        navigator = core.Navigator;
        // The session is read once here. GetDefaultRetry and GetDefaultTimeout use this same
        // session later.
        session = core.SessionManager.GetSession();

        dialog = ui.Dialog;
        uIDispatcherService = ui.UiDispatcher;
        spinnerTextProvider = ui.SpinnerTextProvider;
        
        sapProtocolOptions = new SapProtocolOptions();
        sapProtocolOptions.RequestTimeoutSeconds = 60;  // 1 min
        config = new ApplConfig();
        // InitSapWas computes this again, so a connector change after construction is picked up
        // there.
        targetUrl = babelConfig.AddressBase + languages.ActualConnector.ToUpper();
    }

    protected void SetIgnoreConnectionError(bool ignoreSapConnectionError)
    {
        SapProtocolOptions.IgnoreConnectionError = ignoreSapConnectionError;
    }

    protected void SetDelayedRetry(bool delayedRetry, bool extandedMessage)
    {
        SapProtocolOptions.DelayRetry = delayedRetry;
        SapProtocolOptions.ExtendRetryMessage = extandedMessage;
    }

    public void InitSapWas()
    {
        targetUrl = babelConfig.AddressBase + languages.ActualConnector.ToUpper();

        var baseUri = new Uri(targetUrl);

        // The client is rebuilt only when none exists or the connector changed the base address.
        // Options are reset only on a rebuild.
        if (sapwas == null || sapwas.HttpClient.BaseAddress != baseUri)
        {
            var httpHandler = new HttpClientHandler
            {
                Credentials = config.Credentials
            };
            var httpClient = new HttpClient(httpHandler);
            httpClient.BaseAddress = baseUri;
            // 1,000,000 ms is about 16.7 minutes, far longer than the 60 s per-call default. The
            // per-call token therefore normally ends a call first.
            httpClient.Timeout = TimeSpan.FromMilliseconds(1000000);

            var bytes = Encoding.ASCII.GetBytes("<SAP_USER>" + ":" + "<SAP_PASSWORD>");
            // The Basic header is sent with every request up front, not only after a challenge.
            httpClient.DefaultRequestHeaders.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(bytes));


            sapwas = new SapHttpClientProtocol(httpClient, logger);
            sapProtocolOptions.Reset();
        }
    }

    public void InitSapWasSoap()
    {
        // The SOAP client is built once. Later changes to SoapAdressBase do not rebuild it.
        if (sapwasSoap == null)
        {
            var httpHandler = new HttpClientHandler
            {
                Credentials = config.Credentials,
                ServerCertificateCustomValidationCallback = (httpRequestMessage, certificate, chain, sslPolicyErrors) =>
                {
                    // A server certificate passes only when validation reported no policy errors.
                    return sslPolicyErrors == SslPolicyErrors.None;
                }
            };

            // The pre-authentication handler is the outer handler, so it sees each request before
            // the inner handler sends it.
            var httpHandlerWithPreAuthentication = new PreAuthenticateHandler("<SAP_USER>", "<SAP_PASSWORD>");
            httpHandlerWithPreAuthentication.InnerHandler = httpHandler;

            var fullUri = new Uri(babelConfig.SoapAdressBase);

            sapwasSoap = new SapHttpClientOriginProtocol(new HttpClient(httpHandlerWithPreAuthentication)
            {
                BaseAddress = fullUri,
                Timeout = TimeSpan.FromMilliseconds(1000000)
            },
            "<SAP_USER>", "<SAP_PASSWORD>");
        }
    }

    protected void InitSapSoapChecker(string checker, string sessionId, params string[] parameters)
    {
        // The checkers use the plain HTTP client, so InitSapWas must run before this method.
        if (sapwas == null) throw new ArgumentNullException("sapwas is null");

        switch (checker)
        {
            case "Z_MCT_SOAP_CHECK_SORT_PROCESS":
                // The five named checkers read parameters[0] and parameters[1], so they need at
                // least two values. Unknown names fall back to DummyChecker.
                SapProtocolOptions.SoapProcessChecker = new CompleteSortingChecker(sapwas, sessionId, parameters[0], parameters[1], GetDefaultTimeout(), GetDefaultRetry());
                break;
            case "Z_MCT_SOAP_CHECK_DELIVERY":
                SapProtocolOptions.SoapProcessChecker = new SetDeliveryChecker(sapwas, sessionId, parameters[0], parameters[1], GetDefaultTimeout(), GetDefaultRetry());
                break;
            case "Z_MCT_SOAP_CHECK_SHIPMENT":
                SapProtocolOptions.SoapProcessChecker = new SetShipmentChecker(sapwas, sessionId, parameters[0], parameters[1], GetDefaultTimeout(), GetDefaultRetry());
                break;
            case "Z_MCT_SOAP_CHECK_FILL_PROCESS":
                SapProtocolOptions.SoapProcessChecker = new CompleteFillingChecker(sapwas, sessionId, parameters[0], parameters[1], GetDefaultTimeout(), GetDefaultRetry());
                break;
            case "Z_MCT_SOAP_CHECK_TOLLM_PROCESS":
                SapProtocolOptions.SoapProcessChecker = new CompleteTollmaChecker(sapwas, sessionId, parameters[0], parameters[1], GetDefaultTimeout(), GetDefaultRetry());
                break;
            default:
                SapProtocolOptions.SoapProcessChecker = new DummyChecker();
                break;
        }
    }

    protected virtual int GetDefaultRetry()
    {
        var value = session.User.GetIntParameterValue("SOAP_CHECK_RETRY");
        // -1 means the user parameter is not set, which gives a fallback of 5.
        return (value != -1) ? value : 5;
    }

    public virtual int GetDefaultTimeout()
    {
        var value = session.User.GetIntParameterValue("SOAP_CHECK_TIME");
        // -1 means the user parameter is not set, which gives a fallback of 2000.
        return (value != -1) ? value : 2000;
    }

    /// <summary>
    /// Dialog handling for retry operations.
    /// </summary>
    public enum RetryChoice { Retry, ContinueWithoutRetry, Exit };

    /// <summary>
    /// Asynchronously invokes a SAP method, passing the request's values in constructor parameter order.
    /// </summary>
    /// <typeparam name="TRequest">Request type</typeparam>
    /// <typeparam name="TResponse">Response type</typeparam>
    /// <param name="methodName">The SAP method name</param>
    /// <param name="request">The input request object</param>
    /// <returns>Response object array or empty array on error</returns>
    public async Task<object[]> InvokeAsync<TRequest, TResponse>(string methodName, TRequest request)
        where TRequest : class   // Widened to class to support objects without default constructors
        where TResponse : class  // Widened to class for same reason (e.g., CompleteFillingResponse)
    {
        // Without InitSapWas no call is made, and the empty array looks the same as a cancelled
        // dialog.
        if (sapwas == null) return [];

        // Reihenfolge aus Ctor, robuste Übersetzung
        var args = ArgsInCtorOrder(typeof(TRequest), request);

        // No user token exists here, so only RequestTimeoutSeconds can cancel the call.
        var userCt = CancellationToken.None;
        try
        {
            logger.Debug(this, $"Signal quality: {wirelessConnection.Percent}% " +
                            $"Network Generation: {wirelessConnection.CurrentNetworkGeneration} " +
                            $"Mobile Radio Technology: {wirelessConnection.CurrentMobileRadioTechnology}");

            return await ExecuteWithTimeoutAndHeartbeatAsync(
                methodName: methodName,
                call: ct => sapwas.InvokeAsync(methodName, typeof(TRequest), typeof(TResponse), args, ct),
                userCt: userCt,
                resetSpinnerText: spinnerTextProvider.GetPleaseWait(TimeSpan.Zero), // initial/reset text
                spinnerInterval: null,            // defaults: every 2s
                logInterval: null                 // defaults: every 5s
            ).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Every failure ends up here, including the TimeoutException from the per-call limit.
            return await HandleInvocationErrorAsync(e, methodName, typeof(TRequest), typeof(TResponse), args)
                .ConfigureAwait(false);
        }
    }


    /// <summary>
    /// Runs a SAP call with:
    ///  - per-call overall timeout (cancel & throw TimeoutException on elapse),
    ///  - controlled spinner reset on start,
    ///  - periodic heartbeat that updates spinner and logs (without cancellation).
    /// </summary>
    protected async Task<TResult> ExecuteWithTimeoutAndHeartbeatAsync<TResult>(
        string methodName,
        Func<CancellationToken, Task<TResult>> call,
        CancellationToken userCt,
        string? resetSpinnerText = null,       // set e.g. spinnerTextProvider.GetPleaseWait()
        TimeSpan? spinnerInterval = null,      // default 2s
        TimeSpan? logInterval = null)          // default 5s
    {
        if (sapwas == null && sapwasSoap == null)
            throw new InvalidOperationException("SAP protocol is not initialized.");

        // Overall timeout governing this call
        TimeSpan overallTimeout = (SapProtocolOptions.RequestTimeoutSeconds is int s && s > 0)
            ? TimeSpan.FromSeconds(s)
            : Timeout.InfiniteTimeSpan;

        // With no limit there is no timeout source. A linked source is still created so the call
        // always gets one token.
        using var timeoutCts = overallTimeout != Timeout.InfiniteTimeSpan
            ? new CancellationTokenSource(overallTimeout)
            : null;
        using var linkedCts = timeoutCts != null
            ? CancellationTokenSource.CreateLinkedTokenSource(userCt, timeoutCts.Token)
            : CancellationTokenSource.CreateLinkedTokenSource(userCt);

        var linkedCt = linkedCts.Token;

        // Initial spinner text for this attempt
        TrySetSpinnerText(resetSpinnerText ?? spinnerTextProvider.GetPleaseWait(TimeSpan.Zero));

        // Overall stopwatch (starts when this call is invoked, not at dialog show)
        var overallSw = Stopwatch.StartNew();

        // One heartbeat for the whole call
        await using var hb = SapCallHeartbeat.Start(
            log: logger,
            dialog: dialog,
            wireless: wirelessConnection,
            ui: uIDispatcherService,
            lifetimeToken: userCt,
            methodName: methodName,
            resourceManager: manager,
            spinnerInterval: spinnerInterval ?? TimeSpan.FromSeconds(2),
            logInterval: logInterval ?? TimeSpan.FromSeconds(5),
            sharedStopwatch: overallSw  // Shared stopwatch for continuous timer
        );

        // === First Attempt ===
        // Run the actual attempt
        hb.BeginWorkAttempt(attempt: 1, max: 1);
        TResult result;
        try
        {
            result = await call(linkedCt).ConfigureAwait(false);
            // The attempt ends before MarkDone, so the heartbeat records the attempt's duration
            // before it finishes.
            hb.EndWorkAttempt();
            hb.MarkDone();
            return result;
        }
        catch (OperationCanceledException oce) when (timeoutCts?.IsCancellationRequested == true && !userCt.IsCancellationRequested)
        {
            hb.EndWorkAttempt();
            hb.SetLastError(oce);
            throw new TimeoutException($"SAP call '{methodName}' exceeded {overallTimeout.TotalSeconds:0}s.", oce);
        }
        catch (Exception ex)
        {
            hb.EndWorkAttempt();
            hb.SetLastError(ex);
            // throw; keeps the original stack trace.
            throw;
        }
    }

    /// <summary>
    /// Centralized spinner updater that marshals to UI thread via BeginInvoke to avoid deadlocks.
    /// </summary>
    private void TrySetSpinnerText(string text)
    {
        // Blank text is ignored, and the spinner keeps its previous message.
        if (string.IsNullOrWhiteSpace(text)) return;
        try
        {
            // BeginInvoke only posts the update and does not wait. The catch covers posting only,
            // not exceptions thrown inside the lambda on the UI thread.
            uIDispatcherService.BeginInvokeOnMainThread(() =>
            {
                dialog.UpdateSpinnerMessage(text);
            });
        }
        catch
        {
            // swallow UI shutdown scenarios
        }
    }

    /// <summary>
    /// Resets spinner text on UI thread using the configured waiting text with elapsed suffix and optional prefix.
    /// </summary>
    private void TryResetWaitingText(Stopwatch? overallSw = null, string? prefix = null)
    {
        try
        {
            // Without a stopwatch the elapsed time shows as zero.
            var elapsed = overallSw?.Elapsed ?? TimeSpan.Zero;
            // Use the new provider; ensures correct language/format + elapsed formatting (mm:ss or hh:mm:ss)
            var message = spinnerTextProvider.GetPleaseWait(elapsed, prefix);

            uIDispatcherService.BeginInvokeOnMainThread(() =>
            {
                dialog.UpdateSpinnerMessage(message);
            });
        }
        catch
        {
            // swallow UI shutdown scenarios
        }
    }

    
    /// <summary>
    /// Performs one SAP call with per-attempt overall timeout (no logging/heartbeat here).
    /// </summary>
    private async Task<object[]> ExecuteSapCallOnceAsync(
        string methodName,
        Type requestType,
        Type responseType,
        object[] args,
        CancellationToken userCt,
        Stopwatch overallSw,              // shared stopwatch for spinner updates
        string? spinnerPrefix = null)     // e.g. "Retry 1/3"
    {
        // An empty result here trips the empty-response check in the retry loop and counts as a
        // failed attempt.
        if (sapwas == null) return Array.Empty<object>();

        // Same rule as the first attempt: null or non-positive means no limit.
        var overallTimeout = (SapProtocolOptions.RequestTimeoutSeconds is > 0)
            ? TimeSpan.FromSeconds(SapProtocolOptions.RequestTimeoutSeconds.Value)
            : Timeout.InfiniteTimeSpan;

        using var timeoutCts = overallTimeout != Timeout.InfiniteTimeSpan
            ? new CancellationTokenSource(overallTimeout)
            : null;
        using var linkedCts = timeoutCts != null
            ? CancellationTokenSource.CreateLinkedTokenSource(userCt, timeoutCts.Token)
            : CancellationTokenSource.CreateLinkedTokenSource(userCt);

        var ct = linkedCts.Token;

        // Fast path: keep spinner in sync without cross-thread blocking
        TryResetWaitingText(overallSw, spinnerPrefix);

        try
        {
            return await sapwas.InvokeAsync(
                methodName,
                requestType,
                responseType,
                args,
                ct
            ).ConfigureAwait(false);
        }
        catch (OperationCanceledException oce) when (timeoutCts?.IsCancellationRequested == true && !userCt.IsCancellationRequested)
        {
            // Convert OCE into a clean TimeoutException so upper layers can distinguish.
            throw new TimeoutException($"SAP call '{methodName}' exceeded {overallTimeout.TotalSeconds:0}s.", oce);
        }
    }

    /// <summary>
    /// Executes a SAP call with a hard overall timeout enforced via CancellationTokenSource.
    /// Read timeout is enforced on the streaming content inside HttpResponse.GetResponseStream.
    /// </summary>
    private async Task<object[]> InvokeWithOverallTimeoutAsync(
        string methodName,
        Type requestType,
        Type responseType,
        object[] parameters,
        CancellationToken userCt,
        TimeSpan overallTimeout)
    {
        using var timeoutCts = new CancellationTokenSource(overallTimeout);
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(userCt, timeoutCts.Token);

        try
        {
            // NOTE: Do NOT CancelAfter here; read timeout is enforced deeper (HttpResponse stream)
            return await sapwas
                .InvokeAsync(methodName, requestType, responseType, parameters, linkedCts.Token)
                .ConfigureAwait(false);
        }
        catch (OperationCanceledException oce) when (timeoutCts.IsCancellationRequested && !userCt.IsCancellationRequested)
        {
            throw new TimeoutException($"SAP call '{methodName}' exceeded {overallTimeout.TotalSeconds:0}s.", oce);
        }
    }

    /// <summary>
    /// Shows retry dialog with heartbeat logging and backoff.
    /// </summary>
    private async Task<object[]> ShowRetryDialogAsync(
        string methodName,
        Type requestType,
        Type responseType,
        object[] parameters,
        string message,
        CancellationToken userCt = default)
    {
        // Attempt 0 is the first dialog, which shows the caller's message unchanged.
        int attempt = 0;
        Exception? lastError = null;

        // Overall stopwatch (starts when retry dialog is shown, before dialog appears)
        var overallSw = Stopwatch.StartNew();

        // Heartbeat logging of SAP/retry waiting state (stopped in finally)
        await using var hb = SapCallHeartbeat.Start(
            log: logger,
            dialog: dialog,
            wireless: wirelessConnection,
            ui: uIDispatcherService,
            lifetimeToken: userCt,
            methodName: methodName,
            resourceManager: manager,
            spinnerInterval: TimeSpan.FromSeconds(2),
            logInterval: TimeSpan.FromSeconds(5),
            sharedStopwatch: overallSw  // Shared stopwatch for continuous timer
        );

        while (true)
        {
            // For example, on attempt 2 the text becomes the message followed by a new line and
            // "(2/3)".
            string baseText = attempt == 0 
                ? message   // Use full message on first attempt from caller
                : $"{message}\n({attempt}/{DefaultMaxUserRetries})"; // Add attempt info on retry

            // Update heartbeat with current retry info
            hb.SetRetryInfo(attempt, DefaultMaxUserRetries);
            // lastError is null before any retry, which clears the error shown by the heartbeat.
            hb.SetLastError(lastError);

            // Show dialog and wait for user answer; record wait interval in heartbeat
            hb.BeginUserWait("Waiting for user (Retry dialog)…");
            var dlg = await AskRetryChoiceAsync(baseText).ConfigureAwait(false);
            hb.EndUserWait();

            switch (dlg)
            {
                case RetryChoice.ContinueWithoutRetry:
                {
                    hb.SetPhase("Continue without retry");
                    SapProtocolOptions.Reset();
                    return [];
                }
                case RetryChoice.Exit:
                {
                    hb.SetPhase("Exit application");
                    SapProtocolOptions.Reset();
                    // Control returns here after ExitApplication, so an empty array is still
                    // returned.
                    navigator.ExitApplication();
                    
                    return [];
                }
                case RetryChoice.Retry:
                {
                    attempt++;

                    // Update heartbeat with new retry info
                    hb.SetRetryInfo(attempt, DefaultMaxUserRetries);

                    // Retry raises attempt before this check, so at most three calls run. Choosing
                    // Retry a fourth time returns an empty array without calling SAP.
                    if (attempt > DefaultMaxUserRetries)
                    {
                        hb.SetPhase("Retry limit reached");
                        SapProtocolOptions.Reset();
                        return [];
                    }

                    // Optional: if clearly offline, wait briefly for connection
                    if (IsLikelyOffline(lastError))
                    {
                        hb.BeginUserWait("Waiting for connection…");
                        // The wait returns as soon as the signal is back. After at most 10 s it
                        // gives up without throwing, and the retry goes ahead anyway.
                        await WaitForConnectionAsync(TimeSpan.FromSeconds(10), userCt).ConfigureAwait(false);
                        hb.EndUserWait();
                    }

                    // Backoff before re-try (this delay keeps stopwatch running + heartbeat)
                    var delay = GetBackoffDelay(attempt);
                    hb.BeginUserWait($"Backoff… {delay.TotalMilliseconds:0}ms");
                    // A cancelled userCt makes this delay throw, and that exception leaves the
                    // loop because it is outside the try.
                    await Task.Delay(delay, userCt).ConfigureAwait(false);
                    hb.EndUserWait();

                    try
                    {
                        logger.Debug(this, "Retry selected");
                        // Options are reset before every retry, the same as on the other exits.
                        SapProtocolOptions.Reset();

                        // Mark a work attempt for the HB screen info line
                        hb.BeginWorkAttempt(attempt: attempt, max: DefaultMaxUserRetries);
                        var res = await ExecuteSapCallOnceAsync(
                            methodName: methodName,
                            requestType: requestType,
                            responseType: responseType,
                            args: parameters,
                            userCt: userCt,
                            overallSw: overallSw,
                            spinnerPrefix: $"{methodName} {attempt}/{DefaultMaxUserRetries}"
                        ).ConfigureAwait(false);
                        hb.EndWorkAttempt();

                        // IMPORTANT: Check if response is null or empty to prevent loop
                        // When SAP response is malformed/empty, CreateResponse returns null
                        // and the loop will retry indefinitely. Treat null as an error.
                        if (res == null || res.Length == 0)
                        {
                            throw new Exception("SAP response was empty or could not be parsed.");
                        }

                        hb.MarkDone();
                        logger.Debug(this, "Method invocation successful");
                        return res;
                    }
                    catch (Exception e)
                    {
                        hb.EndWorkAttempt();

                        // Reflect last error in heartbeat and keep waiting state
                        hb.SetLastError(e);

                        lastError = e;
                        logger.Error(this, "Error invoking method " + methodName + ": " + e.Message, e);
                        // The message is replaced with the error and method name. The
                        // ERROR_CONNECTING_WAS_EXTENSION line added before the first dialog is not
                        // carried over.
                        message = $"{manager.GetString("ERROR_CONNECTING_WAS")}\n{e.Message}\n{methodName}";
                        // loop continues to retry
                    }

                    // This break leaves only the switch, not the while loop, so a failed retry
                    // shows the dialog again with the updated message.
                    break;
                }
                default:
                    hb.SetPhase("Unknown choice");
                    SapProtocolOptions.Reset();
                    return [];
            }
        }
    }

    /// <summary>
    /// Computes exponential backoff delay.
    /// </summary>
    private static TimeSpan GetBackoffDelay(int attempt)
    {
        // 0.5s, 1s, 2s, then cap at ~4s
        var ms = Math.Min(4000, 500 * Math.Pow(2, attempt - 1));
        return TimeSpan.FromMilliseconds(ms);
    }

    /// <summary>
    /// Checks if exception indicates offline condition.
    /// </summary>
    private bool IsLikelyOffline(Exception? ex)
    {
        // Prefer your wireless status if available
        if (wirelessConnection.Percent <= 0) return true;

        if (ex is HttpRequestException hre)
        {
            var m = hre.Message ?? "";
            // Name-resolution failures are recognised only by their message text.
            if (m.Contains("hostname nor servname", StringComparison.OrdinalIgnoreCase) ||
                m.Contains("Name or service not known", StringComparison.OrdinalIgnoreCase) ||
                m.Contains("No such host", StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Waits for connection availability.
    /// </summary>
    private async Task WaitForConnectionAsync(TimeSpan maxWait, CancellationToken ct)
    {
        // Polls every 500 ms, so a 10 s wait checks about 20 times.
        var until = DateTime.UtcNow + maxWait;
        while (DateTime.UtcNow < until)
        {
            ct.ThrowIfCancellationRequested();
            if (wirelessConnection.Percent > 0) return;
            await Task.Delay(500, ct).ConfigureAwait(false);
        }
    }


    protected async Task<RetryChoice> AskRetryChoiceAsync(string message)
    {
        // RunContinuationsAsynchronously keeps the awaiting code from running inline inside the
        // button callback that calls TrySetResult.
        var tcs = new TaskCompletionSource<RetryChoice>(TaskCreationOptions.RunContinuationsAsynchronously);

        // Each entry's index decides which choice a button yields. Keep it in step with the button
        // order of DialogButtons.YesNoCancel. TrySetResult ignores any press after the first.
        var paramList = new Func<Task>[]
        {
            // Retry
            () => { tcs.TrySetResult(RetryChoice.Retry); return Task.CompletedTask; },
            // Continue without retry
            () => { tcs.TrySetResult(RetryChoice.ContinueWithoutRetry); return Task.CompletedTask; },
            // Exit app
            () => { tcs.TrySetResult(RetryChoice.Exit); return Task.CompletedTask; }
        };

        try
        {
            // The choice arrives through tcs, not through this await. The await only covers
            // queuing the dialog.
            await dialog.QueueDialog(
                dialogType: IDialogService.DialogType.alert,
                buttonType: IDialogService.DialogButtons.YesNoCancel,
                title: null,
                message: message,
                actions: paramList
            ).ConfigureAwait(false);

            // Wait until a choice is made
            var resultTask = tcs.Task;
            var timeoutTask = Task.Delay(TimeSpan.FromMinutes(5)); // Long timeout as safety net
            
            // If no button is pressed within 5 minutes, the call goes on as ContinueWithoutRetry.
            // The delay has no token, so it cannot be cut short.
            var completedTask = await Task.WhenAny(resultTask, timeoutTask).ConfigureAwait(false);
            if (completedTask == timeoutTask)
            {
                logger.Error(this, $"Retry dialog timeout exceeded (5 minutes). Message: {message}", null);
                return RetryChoice.ContinueWithoutRetry;
            }
            
            return await resultTask.ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            logger.Error(this, $"Error in AskRetryChoiceAsync", ex);
            return RetryChoice.ContinueWithoutRetry; // Safe default on error
        }
    }


    private object[] ArgsInCtorOrder(Type requestType, object requestInstance)
    {
        // Uses the public constructor with the most parameters. Ties fall to reflection order.
        var ctor = requestType
            .GetConstructors(BindingFlags.Public | BindingFlags.Instance)
            .OrderByDescending(c => c.GetParameters().Length)
            .FirstOrDefault();

        if (ctor == null)
            throw new MissingMethodException("Can't find constructor for " + requestType.FullName);

        var ctorParams = ctor.GetParameters();
        var values = new object?[ctorParams.Length];

        for (int i = 0; i < ctorParams.Length; i++)
        {
            var pi = ctorParams[i];

            // Constructor parameters match properties by name, ignoring case. Public fields are
            // tried only when no property matches.
            var prop = requestType.GetProperty(pi.Name,
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

            // Fallback auf Field, falls im DTO Felder exposed werden
            var field = prop is null
                ? requestType.GetField(pi.Name,
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                : null;

            if (prop is null && field is null)
                throw new ArgumentException(
                    $"No property/field found for ctor parameter '{pi.Name}' on '{requestType.Name}'.");

            object? raw = prop != null ? prop.GetValue(requestInstance) : field!.GetValue(requestInstance);

            // Null is accepted for reference types and Nullable<T>, but a plain value type throws.
            if (raw is null)
            {
                // Nullability-Check (für Reference & Nullable Value Types)
                if (pi.ParameterType.IsValueType && Nullable.GetUnderlyingType(pi.ParameterType) is null)
                {
                    throw new ArgumentException(
                        $"Value for parameter '{pi.Name}' is null, but '{pi.ParameterType.Name}' is not nullable.");
                }

                values[i] = null;
                continue;
            }

            // Typen harmonisieren
            var targetType = Nullable.GetUnderlyingType(pi.ParameterType) ?? pi.ParameterType;

            // Strings go to enums ignoring case. Everything else goes through Convert.ChangeType,
            // so "5" becomes int 5, and failures become ArgumentException.
            if (!targetType.IsInstanceOfType(raw))
            {
                try
                {
                    // einfache, häufige Konvertierungen (inkl. enum/string)
                    if (targetType.IsEnum && raw is string s)
                        raw = Enum.Parse(targetType, s, ignoreCase: true);
                    else
                        raw = Convert.ChangeType(raw, targetType);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException(
                        $"Value for parameter '{pi.Name}' (type {raw.GetType().Name}) can't be converted to {targetType.Name}.", ex);
                }
            }

            values[i] = raw!;
        }

        // The array follows the constructor's parameter order. sapwas.InvokeAsync receives the
        // values in that order.
        return values!; // Konvertierungsreihenfolge == Ctor-Parameterreihenfolge
    }

    /// <summary>
    /// Override the original method so we can create specific behaviour for different error handling during invocation.
    /// </summary>
    /// <returns>
    /// Success: response object array
    /// Error: Empty array (Length = 0) for:
    ///   - User canceled dialog
    ///   - Application exit requested
    ///   - Retry limit reached
    /// </returns>
    protected virtual async Task<object[]> HandleInvocationErrorAsync(Exception ex, string methodName, Type requestType,
        Type responseType, object[] parameters)
    {
        logger.Error(this, "SapHttpClientProtocol - Read: " + ex.Message, ex);


        logger.Debug(this, $"Signal quality: {wirelessConnection.Percent}% " +
                        $"Network Generation: {wirelessConnection.CurrentNetworkGeneration} " +
                        $"Mobile Radio Technology: {wirelessConnection.CurrentMobileRadioTechnology}");

        var message = manager.GetString("ERROR_CONNECTING_WAS");

        if (SapProtocolOptions.ExtendRetryMessage)
        {
            // The extension line is added only when SetDelayedRetry turned ExtendRetryMessage on.
            message += "\n" + manager.GetString("ERROR_CONNECTING_WAS_EXTENSION");
        }

        // The checker path runs only when connection errors are not ignored and a real checker is
        // set. Otherwise the user gets the retry dialog.
        if (!SapProtocolOptions.IgnoreConnectionError && SapProtocolOptions.SoapProcessChecker.IsAvailable)
            return await RetrySoapProcessCheckerAsync(methodName, requestType, responseType, parameters);

        return await ShowRetryDialogAsync(methodName, requestType, responseType, parameters, message);
    }

    /// <summary>
    /// Determine if an SOAP checker is available and test
    /// </summary>
    /// <returns>
    /// True if SAP says successful otherwise the action for the caller
    /// </returns>
    private async Task<object[]> RetrySoapProcessCheckerAsync(string methodName, Type requestType, Type responseType,
        object[] parameters)
    {
        logger.Debug(this, "Soap checker " + SapProtocolOptions.SoapProcessChecker.SoapCheckerName +
                        " is available. A check is starting.");

        // Check runs synchronously and blocks the calling thread until the checker finishes.
        var result = SapProtocolOptions.SoapProcessChecker.Check();

        logger.Debug(this, $"Soap checker result: {result}.");

        switch (result)
        {
            // NotOk leads to one automatic resend without the dialog. Any exception from this call
            // goes to the caller, not back into the retry dialog.
            case SoapProcessCheckerResult.NotOk:
                logger.Debug(this, "Retry automatically started.");
                SapProtocolOptions.Reset();
                return await sapwas.InvokeAsync(methodName, requestType, responseType, parameters).ConfigureAwait(false);
            case SoapProcessCheckerResult.RetryLimitReached:
                // The countdown goes back to its default before the dialog, so a later checker run
                // starts with the full retry count again.
                SapProtocolOptions.SoapProcessChecker.ResetCountdownToDefault();
                var error = manager.GetString("ERROR_CONNECTING_WAS");
                        
                return await ShowRetryDialogAsync(methodName, requestType, responseType, parameters, error);
            default:
                // Every other result is raised as SoapCheckerException carrying that result.
                throw new SoapCheckerException(result, manager);
        }
    }
}
