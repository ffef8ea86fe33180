/*
 * Session calls to SAP: starting a session with user, password and plant, assigning services,
 * checking a timeout, ending a session and uploading a signature.
 */
using SapWas;

namespace Vallalor.Babel.SAP
{
    public interface ISapSessionService
    {
        void AssignServices(string sessionId, string updateEntriesFlag, ref ZMCT_S_CONT_IDENTIFICATION[] ident, ref ZMCT_S_MATNR[] matnr, ref BAPIRET2[] ret);
        /// <summary>
        /// Takes no sessionId, and secondsToWait is a decimal.
        /// </summary>
        void CheckTimeout(decimal secondsToWait, string waitForErp, ref BAPIRET2[] rets);
        void EndSession(string sessionId);
        string StartSessionAlter(string fromOfflineFlag, string encryptedPasswd, string restartFlag, string userId, string babelUser, string fromOfflineFlag2, string plant, ref ZMCT_S_SOAP_USER_AUTH[] auths, ref BAPIRET2[] rets, ref ZMCT_S_USER_ALTERNATIVE[] users);

        /// <summary>
        /// rets is SapWasOriginSOAP.BAPIRET2[], a different type from the SapWas.BAPIRET2 used
        /// elsewhere, so one array cannot be passed in place of the other.
        /// </summary>
        void UploadESign(string deliveryNumber, string sessionId, byte[] signature, ref SapWasOriginSOAP.BAPIRET2[] rets);
    }
}
