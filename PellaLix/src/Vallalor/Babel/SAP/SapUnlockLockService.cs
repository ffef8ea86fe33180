using Vallalor.Babel.Util;
using System;
using System.Threading;

namespace Vallalor.Babel.SAP
{
    /// <summary>
    /// SAP lock facade: locks containers for picking and unlocks containers or all resources of a session via SAP WAS.
    /// <para>
    /// Each operation is limited to three concurrent calls; further calls are rejected and return without calling SAP.
    /// </para>
    /// </summary>
    public class SapUnlockLockService : ASapService, ISapUnlockLockService
    {

        [Inject]
        public SapUnlockLockService(SapCoreDeps core, SapUiDeps ui) : base(core, ui) { }

        //Unlock&Lock function cluster is very lightweight and needs speedup
        private static readonly SemaphoreSlim lock4PickingGate = new SemaphoreSlim(3, 3);
        /// <summary>
        /// The gates are static, so the limit of three is shared by all instances in the process.
        /// Each operation has its own gate, so up to three calls of each kind can run at once.
        /// </summary>
        private static readonly SemaphoreSlim sapGateUnlockAll = new SemaphoreSlim(3, 3);
        private static readonly SemaphoreSlim sapGateUnlockContainers = new SemaphoreSlim(3, 3);

        /// <summary>
        /// Wait(0) never blocks: it takes a free slot or returns false at once.
        /// </summary>
        private bool TryEnter(SemaphoreSlim gate, string opName)
        {
            if (gate.Wait(0))
                return true; // slot acquired

            logger.Debug(this, $"{opName} rejected: too many concurrent calls (limit=3).", null, "TryEnter", 24);
            return false;
        }

        /// <summary>
        /// minLen must cover every index read afterwards. Checking nulls here turns a missing
        /// element into one clear exception rather than a null output or cast failure.
        /// </summary>
        private static void EnsureValidResponse(object[] response, int minLen, string opName)
        {
            // minLen = how many elements you access later via response[0], response[1], ...
            if (response == null || response.Length < minLen)
                throw new Exception($"SAP returned an invalid response for {opName} (null/too short).");

            // Also catch explicit nulls inside the array
            for (int i = 0; i < minLen; i++)
            {
                if (response[i] == null)
                    throw new Exception($"SAP returned an invalid response for {opName} (response[{i}] is null).");
            }
        }

        /// <summary>
        /// Performs pick-list item validation and locks containers for transport (filling/sorting).
        /// </summary>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="shipmentNumber">Shipment/picking number associated with the delivery.</param>
        /// <param name="deliveries">Delivery structures (input/output).</param>
        /// <param name="ret">BAPI return messages (output).</param>
        public void Lock4Picking(string sessionId, string shipmentNumber, ref SapWas.ZMCT_S_DELIVERY[] deliveries, ref SapWas.BAPIRET2[] ret)
        {
            // The gate is taken before the try so the finally releases only a slot actually
            // acquired. A Release beyond the maximum of three throws SemaphoreFullException. A
            // rejected call returns with deliveries and ret unchanged.
            if (!TryEnter(lock4PickingGate, "Z_MCT_SOAP_LOCK4PICKING"))
                return;
            try
            {
                logger.Debug(this, "Start: Z_MCT_SOAP_LOCK4PICKING", null, "Lock4Picking", 55);

                var request = new SapWas.Z_MCT_SOAP_LOCK4PICKINGRequest(sessionId, shipmentNumber, deliveries, ret);

                var response = this.InvokeAsync<
                        SapWas.Z_MCT_SOAP_LOCK4PICKINGRequest,
                        SapWas.Z_MCT_SOAP_LOCK4PICKINGResponse>("Z_MCT_SOAP_LOCK4PICKING", request)
                    .GetAwaiter().GetResult();

                // Two elements are read below, hence minLen 2.
                EnsureValidResponse(response, 2, "Z_MCT_SOAP_LOCK4PICKING");
                // The as-cast plus throw turns a wrong element type into an exception instead of
                // assigning null.
                deliveries = (response[0] as SapWas.ZMCT_S_DELIVERY[])
                             ?? throw new InvalidCastException("Failed to cast response[0] to ZMCT_S_DELIVERY[].");
                ret = (response[1] as SapWas.BAPIRET2[])
                      ?? throw new InvalidCastException("Failed to cast response[1] to BAPIRET2[].");

                logger.Debug(this, "End:   Z_MCT_SOAP_LOCK4PICKING", null, "Lock4Picking", 0x42);
            }
            finally
            {
                // Released in finally so a failed call or cast does not permanently take one of
                // the three slots.
                lock4PickingGate.Release();
            }
        }

        /// <summary>
        /// Unlocks all resources associated with the current session.
        /// </summary>
        /// <param name="sessionId">Unique session identifier to unlock.</param>
        public void UnlockAll(string sessionId)
        {
            if (!TryEnter(sapGateUnlockAll, "Z_MCT_SOAP_UNLOCK_ALL"))
                return;
            try
            {
                logger.Debug(this, "Start: Z_MCT_SOAP_UNLOCK_ALL", null, "UnlockAll", 85);
                // The 30-second timeout is set before the call and not restored afterwards.
                // Lock4Picking does not set it.
                SapProtocolOptions.RequestTimeoutSeconds = 30;
                var request = new SapWas.Z_MCT_SOAP_UNLOCK_ALLRequest(sessionId);

                var response = this.InvokeAsync<
                        SapWas.Z_MCT_SOAP_UNLOCK_ALLRequest,
                        SapWas.Z_MCT_SOAP_UNLOCK_ALLResponse>("Z_MCT_SOAP_UNLOCK_ALL", request)
                    .GetAwaiter().GetResult(); 

                logger.Debug(this, "End:   Z_MCT_SOAP_UNLOCK_ALL", null, "UnlockAll", 92);
            }
            finally
            {
                sapGateUnlockAll.Release();
            }
        }


        /// <summary>
        /// Unlocks specific containers by identifier (used when deleting and re-saving the WAWF work list).
        /// </summary>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="ident">Container identifier structures (input/output).</param>
        /// <param name="ret">BAPI return messages (output).</param>
        public void UnlockContainers(string sessionId, ref SapWas.ZMCT_S_CONT_IDENTIFICATION[] ident, ref SapWas.BAPIRET2[] ret)
        {
            if (!TryEnter(sapGateUnlockContainers, "Z_MCT_SOAP_UNLOCK_CONTAINERS"))
                return;
            try
            {
                logger.Debug(this, "Start: Z_MCT_SOAP_UNLOCK_CONTAINERS", null, "UnlockContainers", 0x6f);
                SapProtocolOptions.RequestTimeoutSeconds = 30;
                var request = new SapWas.Z_MCT_SOAP_UNLOCK_CONTAINERSRequest(sessionId, ident, ret);
                var response = this.InvokeAsync<
                        SapWas.Z_MCT_SOAP_UNLOCK_CONTAINERSRequest,
                        SapWas.Z_MCT_SOAP_UNLOCK_CONTAINERSResponse>(
                            "Z_MCT_SOAP_UNLOCK_CONTAINERS", request)
                    .GetAwaiter().GetResult();

                // Both outputs are read below, hence minLen 2.
                EnsureValidResponse(response, 2, "Z_MCT_SOAP_UNLOCK_CONTAINERS");
                try
                {
                    ident = (response[0] as SapWas.ZMCT_S_CONT_IDENTIFICATION[])
                            ?? throw new InvalidCastException("Failed to cast response[0] to ZMCT_S_CONT_IDENTIFICATION[].");
                    ret = (response[1] as SapWas.BAPIRET2[])
                          ?? throw new InvalidCastException("Failed to cast response[1] to BAPIRET2[].");
                }
                catch (InvalidCastException ex)
                {
                    // Cast failures are logged and rethrown with their original stack, and the
                    // finally still frees the slot.
                    logger.Error(this, "Error casting SAP response", ex, "UnlockContainers", 0x80);
                    throw;
                }

                logger.Debug(this, "End:   Z_MCT_SOAP_UNLOCK_CONTAINERS", null, "UnlockContainers", 0x84);
            }
            finally
            {
                sapGateUnlockContainers.Release();
            }
        }

    }
}
