/*
 * Polls SAP for the state of a server-side process through named SOAP functions and turns the
 * short string reply into a SoapProcessCheckerResult. Callers call Check repeatedly. Each call
 * uses up one unit of a per-instance retry countdown, sleeps for DefaultTimeout, runs the
 * subclass's RunSoapCheck and maps the returned string through a switch. The five subclasses that
 * talk to SAP each fill a generated request object, turn it into constructor arguments by
 * reflection, and call SapHttpClientProtocol.InvokeAsync synchronously under a 60-second
 * cancellation; DummyChecker answers locally. The delivery and shipment checkers also store a
 * number returned by SAP, and their next check sends that number. ResetCountdownToDefault re-arms
 * the countdown with the configured retry count.
 */
using Vallalor.Babel.Interface;
using Vallalor.Babel.Utility.Logger;
using System;
using System.Linq;
using System.Reflection.Metadata;
using PellaLix.Session.http;

namespace Vallalor.Babel.SAP.Checkers
{
    // Ein Abstrakter Soap-Checker
    public abstract class ASoapProcessChecker : ISoapProcessChecker
    {
        // Zuordnung der namen der SOAP-Checker
        public const string FM_COMPLETE_SORTING = "";
        /// <summary>
        /// Result codes that RunSoapCheck implementations return. Check maps each code to a
        /// SoapProcessCheckerResult, and any string not listed here falls into the DummyChecker
        /// branch.
        /// </summary>
        public const string CHECKER_RESULT_OK = "X";
        public const string CHECKER_RESULT_NOT_OK = "";
        public const string CHECKER_RESULT_PROCESS_RUNS = "R";
        public const string CHECKER_RESULT_SESSION_NOT_FOUND = "S";
        public const string CHECKER_RESULT_DUMMY = "D";
        public const string CHECKER_RESULT_DATA_MISSING = "M";


        /// <summary>
        /// SAP function names. Each checker constant is both a subclass's SoapCheckerName and the
        /// operation name that subclass passes to InvokeAsync.
        /// </summary>
        public const string SOAP_COMPLETE_SORTING_CHECKER = "Z_MCT_SOAP_CHECK_SORT_PROCESS";
        public const string SOAP_COMPLETE_FILLING_CHECKER = "Z_MCT_SOAP_CHECK_FILL_PROCESS";
        public const string SOAP_COMPLETE_TOLLMA_CHECKER = "Z_MCT_SOAP_CHECK_TOLLM_PROCESS";
        public const string SOAP_SET_DELIVERY_CHECKER = "Z_MCT_SOAP_CHECK_DELIVERY";
        public const string SOAP_SET_SHIPMENT_CHECKER = "Z_MCT_SOAP_CHECK_SHIPMENT";
        public const string SOAP_SET_DELIVERY = "Z_MCT_SOAP_SET_DELIVERY";
        public const string SOAP_SET_SHIPMENT = "Z_MCT_SOAP_SET_SHIPMENT";

        /// <summary>
        /// Client shared with all subclasses. DummyChecker passes null here and never uses it,
        /// because its RunSoapCheck makes no call.
        /// </summary>
        protected SapHttpClientProtocol sapwas;
        /// <summary>
        /// Number of Check calls left before RetryLimitReached. It starts at 10 whatever
        /// defaultRetry the constructor receives; the configured count only takes effect once
        /// ResetCountdownToDefault has run.
        /// </summary>
        private int retryCountdown = 10;
        // LogManager
        private readonly ILogger log = LogManager.GetLogger();

        // local values
        private int defaultTimeout = 6000;
        /// <summary>
        /// The constructor always overwrites these field initializers with its arguments, so the
        /// literal values here are never used by Check.
        /// </summary>
        private int defaultRetry = 10;
        private string sessionId = string.Empty;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="sapwas"></param>
        /// <param name="sessionId"></param>
        /// <param name="defaultTimeout"></param>
        /// <param name="defaultRetry"></param>
        public ASoapProcessChecker(SapHttpClientProtocol sapwas, string sessionId, int defaultTimeout, int defaultRetry)
        {
            // No argument is checked. DummyChecker passes a null client and null session with zero
            // timeout and zero retry, and the base class accepts them.
            this.sapwas = sapwas;
            this.defaultTimeout = defaultTimeout;
            this.defaultRetry = defaultRetry;
            this.sessionId = sessionId;
        }

        public string SessionId
        {
            get { return sessionId; }
        }

        public virtual bool IsAvailable
        {
            get { return true; }
        }

        public abstract string SoapCheckerName { get; }

        /// <summary>
        /// The default value (in minutes) for the sapwascheck
        /// </summary>
        protected virtual int DefaultTimeout
        {
            // Check passes this value straight to Thread.Sleep, which reads it as milliseconds, so
            // 6000 blocks the calling thread for six seconds before every SAP call.
            get { return defaultTimeout; }
            set { defaultTimeout = value; }
        }

        /// <summary>
        /// Retry count
        /// </summary>
        protected virtual int DefaultRetry
        {
            // Read only by ResetCountdownToDefault, which copies it into retryCountdown; Check
            // never reads it directly.
            get { return defaultRetry; }
            set { defaultRetry = value; }
        }

        /// <summary>
        /// Logging info
        /// </summary>
        protected abstract string LogInfo { get; }

        /// <summary>
        /// Execute checker is looping only with the defined timeout between retries
        /// </summary>
        /// <returns></returns>
        public virtual SoapProcessCheckerResult Check()
        {
            try
            {
                // When the countdown is spent, return at once without sleeping or contacting SAP.
                // Example: with the initial 10, calls 1 to 10 each run a check, and call 11 and
                // every later call return RetryLimitReached until a reset.
                if (retryCountdown == 0)
                    return SoapProcessCheckerResult.RetryLimitReached;

                // The decrement happens before the wait and the SAP call, so a call that later
                // throws still counts as one attempt.
                retryCountdown--;

                // Zeit erstmal Warten..., dann Anfrage senden...
                System.Threading.Thread.Sleep(DefaultTimeout);

                // The sleep above has already blocked the thread; the start entry is logged at
                // info level and the end entry below only at debug level.
                log.InfoFormat($"Start: {LogInfo}.");

                // RunSoapCheck may throw if no constructor is found, a parameter can't be mapped,
                // the 60-second call times out or SAP returns an empty array. Any such exception
                // leaves Check through the catch below.
                string checkerResult = RunSoapCheck();

                log.Debug($"End: {LogInfo}.");

                // Compare the reply with the code constants. A reply of "R" becomes
                // ProcessStillRun, which a caller can answer by calling Check again. Any reply
                // that has no case, including null, takes the default branch and gives
                // DummyChecker, the same result as "D".
                switch (checkerResult)
                {
                    case CHECKER_RESULT_OK:
                        return SoapProcessCheckerResult.Ok;
                    case CHECKER_RESULT_NOT_OK:
                        return SoapProcessCheckerResult.NotOk;
                    case CHECKER_RESULT_PROCESS_RUNS:
                        return SoapProcessCheckerResult.ProcessStillRun;
                    case CHECKER_RESULT_SESSION_NOT_FOUND:
                        return SoapProcessCheckerResult.SessionNotFound;
                    case CHECKER_RESULT_DATA_MISSING:
                        return SoapProcessCheckerResult.DataMissing;
                    case CHECKER_RESULT_DUMMY:
                    default:
                        return SoapProcessCheckerResult.DummyChecker;
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Restore countdown to default
        /// </summary>
        public void ResetCountdownToDefault()
        {
            // Refills the countdown from the configured retry count. Example: with defaultRetry 3,
            // three more Check calls reach SAP and the fourth returns RetryLimitReached. With 0,
            // as DummyChecker passes, the next Check returns RetryLimitReached at once.
            this.retryCountdown = defaultRetry;
        }

        /// <summary>
        /// Run defined SOAP check
        /// </summary>
        /// <returns></returns>
        protected abstract string RunSoapCheck();
    }

    // #######################################################################################
    // #######################################################################################
    // #######################################################################################
    // Vollständige Befüllungsprüfung
    // #######################################################################################
    public class CompleteFillingChecker : ASoapProcessChecker
    {
        /// <summary>
        /// Both values are fixed at construction and are sent unchanged on every check.
        /// </summary>
        private string containerId = string.Empty;
        private string materialNumber = string.Empty;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="sapwas"></param>
        /// <param name="sessionId"></param>
        /// <param name="containerId"></param>
        /// <param name="materialNumber"></param>
        /// <param name="defaultTimeout"></param>
        /// <param name="defaultRetry"></param>
        public CompleteFillingChecker(SapHttpClientProtocol sapwas, string sessionId, string containerId, string materialNumber, int defaultTimeout, int defaultRetry)
            : base(sapwas, sessionId, defaultTimeout, defaultRetry)
        {
            this.containerId = containerId;
            this.materialNumber = materialNumber;
        }

        public string ContainerId
        {
            get { return this.containerId; }
        }

        public string MaterialNumber
        {
            get { return this.materialNumber; }
        }

        public override string SoapCheckerName
        {
            get { return SOAP_COMPLETE_FILLING_CHECKER; }
        }

        protected override string LogInfo
        {
            // Used by Check for its start and end log entries, so each log line shows which
            // container and material were checked.
            get { return $"{this.SoapCheckerName}: (Parameters ContainerId:{this.ContainerId}, MaterialNumber:{this.MaterialNumber})."; }
        }

        protected override string RunSoapCheck()
        {
            // These types go to InvokeAsync together with positional arguments. The request object
            // is therefore not sent itself; it only supplies values for the constructor argument
            // list built below.
            var requestType = typeof(SapWas.Z_MCT_SOAP_CHECK_FILL_PROCESSRequest);
            var responseType = typeof(SapWas.Z_MCT_SOAP_CHECK_FILL_PROCESSResponse);

            // The object initializer sets the generated request's properties by name. The
            // reflection step then reads them back in the order of the chosen constructor's
            // parameters.
            var request = new SapWas.Z_MCT_SOAP_CHECK_FILL_PROCESSRequest
            {
                PI_CONTAINERID = this.containerId,
                PI_MATNR = this.materialNumber,
                PI_SESSIONID = this.SessionId
            };

            // Pick a constructor = longest signature
            var ctor = requestType
                .GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();

            // GetConstructors returns only public instance constructors, so a generated type
            // without one leaves ctor null and the check fails here before any SAP call.
            if (ctor == null)
                throw new Exception("No public constructor found on " + requestType.Name + ".");

            // Build ctor arg list from request properties/fields
            var flags = System.Reflection.BindingFlags.Instance
                    | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.IgnoreCase;

            // Each constructor parameter is matched by name, ignoring case, first to a public
            // instance property and then to a public field of the request. Example: a parameter
            // named pi_matnr would pick up PI_MATNR. A parameterless constructor gives an empty
            // argument array, and a name with no match throws.
            var ctorArgs = ctor.GetParameters()
                ?.Select(p =>
                {
                    var prop = requestType.GetProperty(p.Name, flags);
                    if (prop != null) return prop.GetValue(request);
                    var field = requestType.GetField(p.Name, flags);
                    if (field != null) return field.GetValue(request);
                    throw new Exception($"Cannot map constructor parameter '{p.Name}' on {requestType.Name} to a property/field.");
                })
                .ToArray();

            // The token source cancels itself after 60 seconds. The using declaration disposes it,
            // and with it its timer, when the method returns or throws.
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(60));
            object[] r;

            try
            {
                // GetAwaiter().GetResult() blocks this thread until the call finishes and rethrows
                // any failure directly, not wrapped in an AggregateException. This lets the
                // exception filter below see an OperationCanceledException.
                r = sapwas
                    .InvokeAsync(SOAP_COMPLETE_FILLING_CHECKER, requestType, responseType, ctorArgs, cts.Token)
                    .GetAwaiter()
                    .GetResult();
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
                // The filter lets only cancellations from this method's own 60-second token become
                // a TimeoutException; any other OperationCanceledException passes through
                // unchanged.
                throw new TimeoutException($"SOAP check '{SOAP_COMPLETE_FILLING_CHECKER}' timed out after 60s.");
            }

            // A null or empty array is rejected here, so the r[0] read below stays in range.
            if (r == null || r.Length == 0)
                throw new Exception("SAP returned an empty response.");

            // Element 0 is the result code that Check maps. The cast throws InvalidCastException
            // if SAP puts something other than a string there.
            return (string)r[0];
        }
    }

    // #######################################################################################
    // #######################################################################################
    // #######################################################################################
    // Vollständige Sortierungsprüfung
    // #######################################################################################
    public class CompleteSortingChecker : ASoapProcessChecker
    {
        /// <summary>
        /// Set once by the constructor and read through the properties when the request is built.
        /// </summary>
        private string containerId = string.Empty;
        private string materialNumber = string.Empty;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="sapwas"></param>
        /// <param name="sessionId"></param>
        /// <param name="materialNumber"></param>
        /// <param name="defaultTimeout"></param>
        /// <param name="defaultRetry"></param>
        public CompleteSortingChecker(SapHttpClientProtocol sapwas, string sessionId, string containerId, string materialNumber, int defaultTimeout, int defaultRetry)
            : base(sapwas, sessionId, defaultTimeout, defaultRetry)
        {
            this.containerId = containerId;
            this.materialNumber = materialNumber;
        }

        public string ContainerId
        {
            get { return this.containerId; }
        }

        public string MaterialNumber
        {
            get { return this.materialNumber; }
        }

        public override string SoapCheckerName
        {
            get { return SOAP_COMPLETE_SORTING_CHECKER; }
        }

        protected override string LogInfo
        {
            get { return $"{this.SoapCheckerName}: (Parameters ContainerId:{this.ContainerId}, MaterialNumber:{this.MaterialNumber})."; }
        }

        /// <summary>
        /// Follows the same steps as the filling check (build the request, choose the widest
        /// constructor, map arguments by name, invoke with a 60-second limit) but uses the
        /// sort-process request and response types.
        /// </summary>
        protected override string RunSoapCheck()
        {
            System.Type requestType = typeof(SapWas.Z_MCT_SOAP_CHECK_SORT_PROCESSRequest);
            System.Type responseType = typeof(SapWas.Z_MCT_SOAP_CHECK_SORT_PROCESSResponse);

            // All three inputs are fixed at construction; PI_SESSIONID comes from the base class's
            // SessionId.
            SapWas.Z_MCT_SOAP_CHECK_SORT_PROCESSRequest request = new SapWas.Z_MCT_SOAP_CHECK_SORT_PROCESSRequest()
            {
                PI_CONTAINERID = this.ContainerId,
                PI_MATNR = this.MaterialNumber,
                PI_SESSIONID = this.SessionId
            };

            // Construktor mit den meisten Parametern raussuchen
            var ctor = requestType.GetConstructors()
                                  .OrderByDescending(c => c.GetParameters().Length)
                                  .FirstOrDefault();

            // Reached only if the generated request type exposes no public instance constructor.
            if (ctor == null)
                throw new Exception("No public constructor found on " + requestType.Name + ".");

            // build parameters from request properties
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase;

            // Property lookup comes before field lookup, so a name that exists as both resolves to
            // the property's value.
            var ctorArgs = ctor.GetParameters()
                ?.Select(p =>
                {
                    // try property first
                    var prop = requestType.GetProperty(p.Name, flags);
                    if (prop != null)
                        return prop.GetValue(request);

                    // then field
                    var field = requestType.GetField(p.Name, flags);
                    if (field != null)
                        return field.GetValue(request);

                    throw new Exception(
                        $"Cannot map constructor parameter '{p.Name}' on {requestType.Name} to a property/field.");
                })
                .ToArray();

            // for maximum timeout waiting for SOAP response
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(60));
            object[] r;

            try
            {
                // The operation name sent is the same constant that SoapCheckerName returns, so
                // log lines and the SAP call name match.
                r = sapwas.InvokeAsync(
                    SOAP_COMPLETE_SORTING_CHECKER,
                    requestType,
                    responseType,
                    ctorArgs,
                    cts.Token)
                    .GetAwaiter()
                    .GetResult();
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
                // Thrown only when this call's own 60-second token has fired.
                throw new TimeoutException($"SOAP check '{SOAP_COMPLETE_SORTING_CHECKER}' timed out after 60s.");
            }

            if (r == null || r.Length == 0)
                throw new Exception("SAP returned an empty response.");

            // The one-letter code that Check turns into a SoapProcessCheckerResult.
            return (string)r[0];
        }
    }

    // #######################################################################################
    // #######################################################################################
    // #######################################################################################
    // Vollständige Lohnfertigungsprüfung
    // #######################################################################################
    public class CompleteTollmaChecker : ASoapProcessChecker
    {
        /// <summary>
        /// Container and material identify the tollma process to check; neither changes after
        /// construction.
        /// </summary>
        private string containerId = string.Empty;
        private string materialNumber = String.Empty;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="sapwas"></param>
        /// <param name="sessionId"></param>
        /// <param name="containerId"></param>
        /// <param name="materialNumber"></param>
        /// <param name="defaultTimeout"></param>
        /// <param name="defaultRetry"></param>
        public CompleteTollmaChecker(SapHttpClientProtocol sapwas, string sessionId, string containerId, string materialNumber, int defaultTimeout, int defaultRetry) : base(sapwas, sessionId, defaultTimeout, defaultRetry)
        {
            this.containerId = containerId;
            this.materialNumber = materialNumber;
        }

        public string ContainerId
        {
            get { return this.containerId; }
        }

        public string MaterialNumber
        {
            get { return this.materialNumber; }
        }

        public override string SoapCheckerName
        {
            get { return SOAP_COMPLETE_TOLLMA_CHECKER; }
        }

        protected override string LogInfo
        {
            get { return $"{this.SoapCheckerName}: (Parameters ContainerId:{this.ContainerId}, MaterialNumber:{this.MaterialNumber})."; }
        }

        /// <summary>
        /// Same flow as the other process checks, using the tollma request and response types and
        /// the SOAP_COMPLETE_TOLLMA_CHECKER operation name.
        /// </summary>
        protected override string RunSoapCheck()
        {
            // The request and response types must belong to the same operation that is named in
            // the InvokeAsync call below.
            var requestType = typeof(SapWas.Z_MCT_SOAP_CHECK_TOLLM_PROCESSRequest);
            var responseType = typeof(SapWas.Z_MCT_SOAP_CHECK_TOLLM_PROCESSResponse);

            var request = new SapWas.Z_MCT_SOAP_CHECK_TOLLM_PROCESSRequest
            {
                PI_CONTAINERID = this.containerId,
                PI_MATNR = this.materialNumber,
                PI_SESSIONID = this.SessionId
            };

            // Construktor mit den meisten Parametern raussuchen
            var ctor = requestType.GetConstructors()
                ?.OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();

            // Fails before any network call if the request type has no public instance
            // constructor.
            if (ctor == null)
                throw new Exception("No public constructor found on " + requestType.Name + ".");

            // build parameters from request properties
            var flags = System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.IgnoreCase;

            // Builds the positional argument list in the constructor's parameter order, taking
            // each value from the request object filled above.
            var ctorArgs = ctor.GetParameters()
                ?.Select(p =>
                {
                    // try property first
                    var prop = requestType.GetProperty(p.Name, flags);
                    if (prop != null) return prop.GetValue(request);

                    // then field
                    var field = requestType.GetField(p.Name, flags);
                    if (field != null) return field.GetValue(request);

                    throw new Exception($"Cannot map constructor parameter '{p.Name}' on {requestType.Name} to a property/field.");
                })
                .ToArray();

            // A 60-second limit on the SOAP call, independent of the DefaultTimeout wait that
            // Check performs before calling this method.
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(60));
            object[] r;

            try
            {
                // The call blocks synchronously; Check itself is synchronous.
                r = sapwas.InvokeAsync(SOAP_COMPLETE_TOLLMA_CHECKER, requestType, responseType, ctorArgs, cts.Token)
                    .GetAwaiter()
                    .GetResult();
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
                // Turns the token-driven cancellation into a TimeoutException that names the
                // operation.
                throw new TimeoutException($"SOAP check '{SOAP_COMPLETE_TOLLMA_CHECKER}' timed out after 60s.");
            }

            // An empty response throws, so Check never maps a missing value.
            if (r == null || r.Length == 0)
                throw new Exception("SAP returned an empty response.");

            // The cast result goes to Check's switch; an unlisted code there becomes DummyChecker.
            return (string)r[0];
        }
    }

    // #######################################################################################
    // #######################################################################################
    // #######################################################################################
    // Dummy checker
    // #######################################################################################
    public class DummyChecker : ASoapProcessChecker
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DummyChecker() : base(null, null, 0, 0)
        {

        }

        /// <summary>
        /// The DummyChecker is not available!
        /// </summary>
        public override bool IsAvailable
        {
            // DummyChecker is the only class here that reports false. Check still works on it and
            // returns DummyChecker while the countdown lasts.
            get { return false; }
        }

        /// <summary>
        /// Name of SOAP Checker
        /// </summary>
        public override string SoapCheckerName
        {
            // A fixed label; it appears in the log entries through LogInfo.
            get { return "!DummyChecker / No checker!"; }
        }

        /// <summary>
        /// Logging Info
        /// </summary>
        protected override string LogInfo
        {
            // With no parameters to report, the log entry holds only the label.
            get { return this.SoapCheckerName; }
        }

        /// <summary>
        /// Execute the dummy soap req
        /// </summary>
        /// <returns></returns>
        protected override string RunSoapCheck()
        {
            // No SAP call is made. Because the base constructor got 0 as timeout, Check sleeps 0
            // ms, and this code maps to DummyChecker. After ResetCountdownToDefault the countdown
            // is 0, so from then on every Check returns RetryLimitReached.
            return ASoapProcessChecker.CHECKER_RESULT_DUMMY;
        }
    }

    // #######################################################################################
    // #######################################################################################
    // #######################################################################################
    // Soap Check: Lieferung anlagen 
    // #######################################################################################
    public class SetDeliveryChecker : ASoapProcessChecker
    {
        private string actionId = string.Empty;
        private string deliveryNumber = string.Empty;

        /// <summary>
        /// Unlike the other checkers, this one updates its number from SAP's reply, so its state
        /// changes between checks.
        /// </summary>
        public SetDeliveryChecker(SapHttpClientProtocol sapwas, string sessionId, string actionId, string deliveryNumber, int defaultTimeout, int defaultRetry)
                : base(sapwas, sessionId, defaultTimeout, defaultRetry)
        {
            this.actionId = actionId;
            // A lone dot is stored as an empty string, so SAP receives an empty
            // PI_DELIVERY_NUMBER. Any other value, including null, is kept as given.
            this.deliveryNumber = (deliveryNumber == ".") ? String.Empty : deliveryNumber;
        }

        public string ActionId
        {
            get { return this.actionId; }
        }
        public string DeliveryNumber
        {
            get
            {
                return this.deliveryNumber;
            }
            set
            {

            }
        }

        public override string SoapCheckerName
        {
            get { return SOAP_SET_DELIVERY_CHECKER; }
        }

        protected override string LogInfo
        {
            // The log shows the number currently held, which may be SAP's value from an earlier
            // check.
            get { return $"{this.SoapCheckerName}: (Parameters ActionId:{this.ActionId}, DeliveryNmuber?:{this.DeliveryNumber})."; }
        }

        protected override string RunSoapCheck()
        {

            // Starts from the stored number and is replaced below by the value SAP returns.
            string rVbelnShiped = this.deliveryNumber;
            System.Type requestType = typeof(SapWas.Z_MCT_SOAP_CHECK_DELIVERYRequest);
            System.Type responseType = typeof(SapWas.Z_MCT_SOAP_CHECK_DELIVERYResponse);

            // The request sends this.deliveryNumber, which after an earlier check may already hold
            // SAP's returned number.
            SapWas.Z_MCT_SOAP_CHECK_DELIVERYRequest request = new SapWas.Z_MCT_SOAP_CHECK_DELIVERYRequest()
            {
                PI_ACTIONID = this.actionId,
                PI_DELIVERY_NUMBER = this.deliveryNumber,
                PI_SESSIONID = this.SessionId
            };

            // Pick the constructor with most parameters
            var ctor = requestType.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();

            // Throws before contacting SAP when the request type has no public instance
            // constructor.
            if (ctor == null)
                throw new Exception("No public constructor found on " + requestType.Name + ".");

            // build ctor arguments from matching properties/fields
            var ctorArgs = ctor.GetParameters()
                .Select(p =>
                {
                    // The flags are repeated inline here; the lookup order is still property
                    // first, then field.
                    var prop = requestType.GetProperty(p.Name,
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
                    if (prop != null)
                        return prop.GetValue(request);

                    var field = requestType.GetField(p.Name,
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
                    if (field != null)
                        return field.GetValue(request);

                    throw new Exception(
                        $"Cannot map constructor parameter '{p.Name}' on {requestType.Name} to a property/field.");
                })
                .ToArray();

            // for maximum timeout waiting for SOAP response
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(60));

            // The result array comes back from the blocking InvokeAsync call below.
            object[]? r;
            try
            {
                // async + timeout without changing your signature
                r = sapwas.InvokeAsync(SOAP_SET_DELIVERY_CHECKER, requestType, responseType, ctorArgs, cts.Token)
                            .GetAwaiter()
                            .GetResult();
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
                // Raised only when the 60-second token caused the cancellation.
                throw new TimeoutException("SOAP check 'Z_MCT_SOAP_CHECK_DELIVERY' timed out after 60 s.");
            }

            // Only null and empty arrays are rejected here.
            if (r == null || r.Length == 0)
                throw new Exception("SAP returned an empty response.");

            // Element 0 is the result code and element 1 is a delivery number returned by SAP.
            var result = (string)r[0];
            // For every ActionId except "05", the next step stores this value, so DeliveryNumber
            // returns it and the next Check sends it. With "05" the earlier number is kept.
            rVbelnShiped = (string)r[1];

            // Handle reverse action: overwrite the delivery number
            if (this.ActionId != "05")
                this.deliveryNumber = rVbelnShiped;

            // Only the code is returned; the delivery number is kept in the object's state.
            return result;
        }
    }

    // #######################################################################################
    // #######################################################################################
    // #######################################################################################
    // Soap Check: Transport anlagen 
    // #######################################################################################
    public class SetShipmentChecker : ASoapProcessChecker
    {
        /// <summary>
        /// actionId chooses, below, whether SAP's returned number replaces shipmentNumber.
        /// </summary>
        private string actionId = string.Empty;
        private string shipmentNumber = string.Empty;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="sapwas"></param>
        /// <param name="sessionId"></param>
        /// <param name="shipmentNumber"></param>
        /// <param name="defaultTimeout"></param>
        /// <param name="defaultRetry"></param>
        public SetShipmentChecker(SapHttpClientProtocol sapwas, string sessionId, string actionId, string shipmentNumber, int defaultTimeout, int defaultRetry) : base(sapwas, sessionId, defaultTimeout, defaultRetry)
        {
            this.actionId = actionId;
            // Stored as given. A lone dot is not changed to an empty string here, unlike in
            // SetDeliveryChecker.
            this.shipmentNumber = shipmentNumber;
        }

        public string ActionId
        {
            get { return this.actionId; }
        }
        public string ShipmentNumber
        {
            get { return this.shipmentNumber; }
        }

        public override string SoapCheckerName
        {
            get { return SOAP_SET_SHIPMENT_CHECKER; }
        }

        protected override string LogInfo
        {
            // Shows the shipment number currently held, which can change after each check.
            get { return $"{this.SoapCheckerName}: (Parameters ActionId:{this.ActionId}, ShipmentNmuber?:{this.ShipmentNumber})."; }
        }

        protected override string RunSoapCheck()
        {
            // Starts from the stored shipment number; the value from the response replaces it
            // below.
            string rvbelnShiped = this.shipmentNumber;

            System.Type requestType = typeof(SapWas.Z_MCT_SOAP_CHECK_SHIPMENTRequest);
            System.Type responseType = typeof(SapWas.Z_MCT_SOAP_CHECK_SHIPMENTResponse);

            // Sends the currently stored shipment number, which may come from SAP's reply to an
            // earlier check.
            SapWas.Z_MCT_SOAP_CHECK_SHIPMENTRequest request = new SapWas.Z_MCT_SOAP_CHECK_SHIPMENTRequest()
            {
                PI_ACTIONID = this.actionId,
                PI_SESSIONID = this.SessionId,
                PI_SHIPMENT_NUMBER = shipmentNumber
            };

            // Chooses the public constructor that has the most parameters.
            var ctor = requestType.GetConstructors()
                                  .OrderByDescending(c => c.GetParameters().Length)
                                  .FirstOrDefault();

            // A type without a public instance constructor stops the check here.
            if (ctor == null)
                throw new Exception("No public constructor found on " + requestType.Name + ".");

            var flags = System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.IgnoreCase;

            // Each parameter is filled from the like-named property or field of the request,
            // ignoring case.
            var ctorArgs = ctor.GetParameters()
                ?.Select(p =>
                {
                    // Property?
                    var prop = requestType.GetProperty(p.Name, flags);
                    if (prop != null) return prop.GetValue(request);

                    // Field?
                    var field = requestType.GetField(p.Name, flags);
                    if (field != null) return field.GetValue(request);

                    throw new Exception($"Cannot map constructor parameter '{p.Name}' on {requestType.Name} to a property/field.");
                })
                .ToArray();

            // for maximum timeout waiting for SOAP response
            using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(60));

            // Filled by the blocking call below, or left unassigned if the call throws.
            object[]? r;
            try
            {
                // async + timeout without changing your signature
                r = sapwas.InvokeAsync(SOAP_SET_SHIPMENT_CHECKER, requestType, responseType, ctorArgs, cts.Token)
                            .GetAwaiter()
                            .GetResult();
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
                // Only a timeout from this method's own token is reported this way.
                throw new TimeoutException("SOAP check 'Z_MCT_SOAP_CHECK_SHIPMENT' timed out after 60s.");
            }

            // Rejects a null or empty response before the elements are read.
            if (r == null || r.Length == 0)
                throw new Exception("SAP returned an empty response.");

            // Element 0 holds the result code and element 1 a shipment number from SAP. For
            // ActionId values other than "05", that number replaces the stored one and is sent on
            // the next Check.
            string result = (string)r[0];
            rvbelnShiped = (string)r[1];
            // Handle reverse action
            if (this.ActionId != "05")
                shipmentNumber = rvbelnShiped;
            
            // The caller gets only the code; ShipmentNumber shows the updated number.
            return result;
        }
    }

}
