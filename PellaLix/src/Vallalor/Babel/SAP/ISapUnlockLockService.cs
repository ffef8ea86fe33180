/*
 * Releases SAP locks for a session, either all of them or for listed containers, and locks the
 * deliveries of a shipment for picking.
 */
using Vallalor.Babel.Session;
using SapWas;

namespace Vallalor.Babel.SAP
{
    public interface ISapUnlockLockService
    {
        void UnlockAll(string sessionId);
        void UnlockContainers(string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] ident, ref BAPIRET2[] ret);
        void Lock4Picking(string sessionId, string shipmentNumber, ref ZMCT_S_DELIVERY[] deliveries, ref BAPIRET2[] ret);
    }
}
