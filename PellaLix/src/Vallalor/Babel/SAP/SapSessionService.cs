/*
 * Wraps SAP session functions: assigning services, checking the server timeout, ending and
 * starting a session, and uploading an electronic signature. Each operation comes as a pair: an
 * async method that does the work, and a synchronous method that blocks on it and copies the
 * returned tuple or array back into its ref parameters. The SapWas-based async bodies share one
 * pattern of InitSapWas, request construction, InvokeAsync and positional casts of the response
 * array. The signature upload differs: it initialises a separate SOAP client via InitSapWasSoap,
 * runs through ExecuteWithTimeoutAndHeartbeatAsync and reads typed response properties. Starting a
 * session also clears the navigator's SessionBroken flag.
 */
using Vallalor.Babel.Util;
using Prism.Events;
using static System.Net.WebRequestMethods;

namespace Vallalor.Babel.SAP
{
    public class SapSessionService : ASapService, ISapSessionService
    {
        
        
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="core">Core-Abhängigkeitscontainer</param>
        /// <param name="ui">UI-Abhängigkeitscontainer</param>
        [Inject]
        public SapSessionService(SapCoreDeps core, SapUiDeps ui) : base(core, ui) { }
        
        public void AssignServices(string sessionId, string updateEntriesFlag, ref SapWas.ZMCT_S_CONT_IDENTIFICATION[] ident, ref SapWas.ZMCT_S_MATNR[] matnr, ref SapWas.BAPIRET2[] ret)
        {
            // Blocks on the async version; its awaits use ConfigureAwait(false), so resuming them
            // does not need a synchronization context that this blocked thread may be holding,
            // such as a UI thread.
            var res = AssignServicesAsync(sessionId, updateEntriesFlag, ident, matnr, ret).GetAwaiter().GetResult();
            ident = res.ident;
            matnr = res.matnr;
            ret = res.ret;
        }

        /// <summary>
        /// Returns the three arrays as a named tuple because async methods cannot take ref
        /// parameters; the incoming arrays are only sent inside the request.
        /// </summary>
        public async Task<(SapWas.ZMCT_S_CONT_IDENTIFICATION[] ident, SapWas.ZMCT_S_MATNR[] matnr, SapWas.BAPIRET2[] ret)>
            AssignServicesAsync(string sessionId, string updateEntriesFlag, SapWas.ZMCT_S_CONT_IDENTIFICATION[] ident, SapWas.ZMCT_S_MATNR[] matnr, SapWas.BAPIRET2[] ret)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_ASSIGN_SERVICES");

            var req = new SapWas.Z_MCT_SOAP_ASSIGN_SERVICESRequest(sessionId, updateEntriesFlag, ident, matnr, ret);

            var resp = await InvokeAsync<SapWas.Z_MCT_SOAP_ASSIGN_SERVICESRequest, SapWas.Z_MCT_SOAP_ASSIGN_SERVICESResponse>("Z_MCT_SOAP_ASSIGN_SERVICES", req).ConfigureAwait(false);

            // An empty array would make the positional casts below fail with an index error, so it
            // is reported as a single exception; unlike the search service, no log line precedes
            // the throw.
            if (resp == null || resp.Length == 0)
            {
                throw new Exception("SAP returned an empty response.");
            }
            logger.Debug(this, "End:   Z_MCT_SOAP_ASSIGN_SERVICES");

            // Positions 0, 1 and 2 map to ident, matnr and ret in that order; a different output
            // order from the function would surface here as an InvalidCastException.
            return (
                (SapWas.ZMCT_S_CONT_IDENTIFICATION[])resp[0],
                (SapWas.ZMCT_S_MATNR[])resp[1],
                (SapWas.BAPIRET2[])resp[2]
            );
        }

        /// <summary>
        /// Funktionsbaustein Prüfung des Server-Timeouts zum SAP-Applikationsserver
        /// </summary>
        public void CheckTimeout(decimal secondsToWait, string waitForErp, ref SapWas.BAPIRET2[] rets)
        {
            // The incoming rets array is sent with the request and replaced by the table read from
            // the response.
            rets = CheckTimeoutAsync(secondsToWait, waitForErp, rets).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Funktionsbaustein Prüfung des Server-Timeouts zum SAP-Applikationsserver
        /// </summary>
        public async Task<SapWas.BAPIRET2[]> CheckTimeoutAsync(decimal secondsToWait, string waitForErp, SapWas.BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_CHECK_SERVERTIMEOUT");

            var req = new SapWas.Z_MCT_SOAP_CHECK_SERVERTIMEOUTRequest(secondsToWait, waitForErp, rets);

            var resp = await InvokeAsync<SapWas.Z_MCT_SOAP_CHECK_SERVERTIMEOUTRequest, SapWas.Z_MCT_SOAP_CHECK_SERVERTIMEOUTResponse>("Z_MCT_SOAP_CHECK_SERVERTIMEOUT", req).ConfigureAwait(false);

            if (resp == null || resp.Length == 0)
            {
                    throw new Exception("SAP returned an empty response.");
            }

            logger.Debug(this, "End:   Z_MCT_SOAP_CHECK_SERVERTIMEOUT");
            // Only position 0 is read; secondsToWait and waitForErp just go into the request.
            return (SapWas.BAPIRET2[])resp[0];
        }

        /// <summary>
        /// Funktionsbaustein Sitzung beenden
        /// </summary>
        public void EndSession(string sessionId)
        {
            EndSessionAsync(sessionId).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Funktionsbaustein Sitzung beenden
        /// </summary>
        public async Task EndSessionAsync(string sessionId)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_END_SESSION");

            var req = new SapWas.Z_MCT_SOAP_END_SESSIONRequest(sessionId);

            // The response is awaited but discarded, so no empty-response check is made and only
            // an exception thrown by InvokeAsync reaches the caller.
            await InvokeAsync<SapWas.Z_MCT_SOAP_END_SESSIONRequest, SapWas.Z_MCT_SOAP_END_SESSIONResponse>("Z_MCT_SOAP_END_SESSION", req).ConfigureAwait(false);

            logger.Debug(this, "End:   Z_MCT_SOAP_END_SESSION");
        }

        /// <summary>
        /// Funktionsbaustein zum Starten der Sitzung
        /// </summary>
        public string StartSessionAlter(string fromOfflineFlag, string encryptedPasswd, string restartFlag, string userId, string babelUser, string fromOfflineFlag2, string plant, ref SapWas.ZMCT_S_SOAP_USER_AUTH[] auths, ref SapWas.BAPIRET2[] rets, ref SapWas.ZMCT_S_USER_ALTERNATIVE[] users)
        {
            // Unpacks the tuple: the session ID becomes the return value and the three arrays go
            // back through the ref parameters.
            var res = StartSessionAlterAsync(fromOfflineFlag, encryptedPasswd, restartFlag, userId, babelUser, fromOfflineFlag2, plant, auths, rets, users).GetAwaiter().GetResult();
            auths = res.auths; rets = res.rets; users = res.users;
            return res.sessionId;
        }

        /// <summary>
        /// Funktionsbaustein zum Starten der Sitzung
        /// </summary>
        public async Task<(string sessionId, SapWas.ZMCT_S_SOAP_USER_AUTH[] auths, SapWas.BAPIRET2[] rets, SapWas.ZMCT_S_USER_ALTERNATIVE[] users)>
            StartSessionAlterAsync(string fromOfflineFlag, string encryptedPasswd, string restartFlag, string userId, string babelUser, string fromOfflineFlag2, string plant, SapWas.ZMCT_S_SOAP_USER_AUTH[] auths, SapWas.BAPIRET2[] rets, SapWas.ZMCT_S_USER_ALTERNATIVE[] users)
        {
            InitSapWas();
            logger.Debug(this, "Start Z_MCT_SOAP_START_SESSION_ALTER (user " + userId + ")");

            // The first request argument is always string.Empty rather than a caller value; the
            // remaining arguments are forwarded in the same order as this method's parameters.
            var req = new SapWas.Z_MCT_SOAP_START_SESSION_ALTERRequest(string.Empty, fromOfflineFlag, encryptedPasswd, restartFlag, userId, babelUser, fromOfflineFlag2, plant, auths, rets, users);

            var resp = await InvokeAsync<SapWas.Z_MCT_SOAP_START_SESSION_ALTERRequest, SapWas.Z_MCT_SOAP_START_SESSION_ALTERResponse>("Z_MCT_SOAP_START_SESSION_ALTER", req).ConfigureAwait(false);

            if (resp == null || resp.Length == 0)
            {
                throw new Exception("SAP returned an empty response.");
            }

            // SessionBroken is reset only after a non-empty response arrives, so a failed start
            // leaves the flag as it was.
            navigator.SessionBroken = false;

            logger.Debug(this, "End: Z_MCT_SOAP_START_SESSION_ALTER");
            // Position 0 is the session ID string, followed by the authorisations, the message
            // table and the alternative users.
            return ((string)resp[0], (SapWas.ZMCT_S_SOAP_USER_AUTH[])resp[1], (SapWas.BAPIRET2[])resp[2], (SapWas.ZMCT_S_USER_ALTERNATIVE[])resp[3]);
        }

        /// <summary>
        /// Funktionsbaustein Eletronische Unterschrift hochladen
        /// </summary>
        public void UploadESign(string deliveryNumber, string sessionId, byte[] signature, ref SapWasOriginSOAP.BAPIRET2[] rets)
        {
            rets = UploadESignAsync(deliveryNumber, sessionId, signature, rets).GetAwaiter().GetResult();
        }    

        /// <summary>
        /// Funktionsbaustein Eletronische Unterschrift hochladen
        /// </summary>
        public async Task<SapWasOriginSOAP.BAPIRET2[]> UploadESignAsync(string deliveryNumber, string sessionId, byte[] signature, SapWasOriginSOAP.BAPIRET2[] rets)
        {
            // This call uses a separate client and the BAPIRET2 type from SapWasOriginSOAP, a
            // distinct type from the SapWas arrays used by the other methods, so the two message
            // arrays cannot be assigned to each other.
            InitSapWasSoap();
            logger.Debug(this, "Start: Z_MCT_SOAP_COMPLETE_ESIGN - " + deliveryNumber);

            var request = new SapWasOriginSOAP.Z_MCT_SOAP_COMPLETE_ESIGNRequest()
            {
                PI_DELIVERY_NUMBER = deliveryNumber,
                PI_SESSIONID = sessionId,
                PI_SIGNATURE = signature,
                PT_RETURN = rets
            };

            // Routed through ExecuteWithTimeoutAndHeartbeatAsync instead of InvokeAsync, passing a
            // busy text plus 15- and 30-second thresholds for heartbeat and warning. Since
            // CancellationToken.None is passed, WaitAsync(ct) never cancels, so the call ends only
            // when the SOAP operation itself completes or fails.
            var resp = await ExecuteWithTimeoutAndHeartbeatAsync<SapWasOriginSOAP.Z_MCT_SOAP_COMPLETE_ESIGNResponse>(
                    "Z_MCT_SOAP_COMPLETE_ESIGN",                             // Servicename
                    async (ct) => await sapwasSoap
                                            .Z_MCT_SOAP_COMPLETE_ESIGNAsync(request)
                                            .WaitAsync(ct)
                                            .ConfigureAwait(false),          // Operation mit CT
                    CancellationToken.None,                                  // keine echte Abbruch-UI hier
                    "Bitte warten… (E-Signatur wird übertragen)",             // Busy-Text
                    TimeSpan.FromSeconds(15),                                 // HeartbeatWhenAt
                    TimeSpan.FromSeconds(30)                                  // WarnAt (optional)
                ).ConfigureAwait(false);

            // The typed response has no positional array, so only null is checked; a null
            // PT_RETURN inside a non-null response is returned as is.
            if (resp == null)
            {
                throw new Exception("SAP returned an empty response.");
            }

            //SAP sends the array against the WSDL as ref param ret 
            logger.Debug(this, "End:   Z_MCT_SOAP_COMPLETE_ESIGN");
            return resp.PT_RETURN;
        }

    }
}
