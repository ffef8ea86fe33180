using Vallalor.Babel.Util;
using System;
using System.Threading.Tasks;

namespace Vallalor.Babel.SAP
{
    /// <summary>
    /// SAP transaction facade: provides the SAP WAS (custom function module) complete operations required by the Babel application.
    /// <para>
    /// This service inherits the WAS caller capabilities from <see cref="ASapService"/>, and extends it with a dedicated set of
    /// transaction-level complete operations, including container tag printing data and image upload.
    /// </para>
    /// </summary>
    public class SapTransactionService : ASapService, ISapTransactionService
    {
        /// <summary>
        /// Both dependency bundles are passed straight to ASapService; this class keeps no state of
        /// its own.
        /// </summary>
        [Inject]
        public SapTransactionService(SapCoreDeps core, SapUiDeps ui) : base(core, ui) { }

        /// <summary>
        /// Computes and persists batch label information for traceability (batch lot number) for one or multiple container records.
        /// </summary>
        /// <param name="containerId">Container identifier (GPN).</param>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="reprintReason">Reason for reprint (free-text).</param>
        /// <param name="rets">BAPI return messages (output), e.g. SUCCESS/WARNING/ERROR/ABORT.</param>
        public void CompleteBatchLabel(string containerId, string sessionId, string reprintReason,
            ref SapWas.BAPIRET2[] rets)
        {
            // Called first in every operation here, before any request is built; new operations
            // should keep it ahead of InvokeAsync.
            this.InitSapWas();
            logger.Debug(this,
                string.Format($"Start: Z_MCT_SOAP_COMPLETE_BATCHLABEL", default(ReadOnlySpan<object>)), null, "CompleteBatchLabel", 0x12);
            
            // The positional order here differs from the method signature: reprintReason precedes
            // sessionId. Both are strings, so swapping them would still compile. The current
            // contents of rets are sent as well.
            var request = new SapWas.Z_MCT_SOAP_COMPLETE_BATCHLABELRequest(containerId, reprintReason, sessionId, rets);
            
            // The async call is blocked on synchronously and holds the calling thread until SAP
            // answers. GetAwaiter().GetResult() rethrows the original exception rather than an
            // AggregateException.
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_BATCHLABELRequest,
                SapWas.Z_MCT_SOAP_COMPLETE_BATCHLABELResponse>(
                    "Z_MCT_SOAP_COMPLETE_BATCHLABEL", request)
                .GetAwaiter().GetResult();

            // A null or zero-length response throws before any ref output is assigned, so the
            // caller's arrays keep the values passed in.
            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CompleteBatchLabel", 0x19);
                throw new Exception("SAP returned an empty response.");
            }

            // Outputs sit at fixed positions in the response array. A direct cast throws
            // InvalidCastException on a wrong type, but a null element just yields a null rets.
            rets = (SapWas.BAPIRET2[])resp[0];

            logger.Debug(this,
                string.Format($"End:   Z_MCT_SOAP_COMPLETE_BATCHLABEL", default(ReadOnlySpan<object>)), null, "CompleteBatchLabel", 0x1f);
        }

        /// <summary>
        /// Completes the calibration data update for a cylinder identified by serial number.
        /// </summary>
        /// <param name="serialNumber">Equipment number corresponding to the cylinder serial number.</param>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="contIdent">Container identifier structure (output).</param>
        /// <param name="rets">BAPI return messages (output).</param>
        public void CompleteCalibr(string serialNumber, string sessionId, 
            ref SapWas.ZMCT_S_CONT_IDENTIFICATION[] contIdent, ref SapWas.BAPIRET2[] rets)
        {
            this.InitSapWas();
            // Delayed retry is set for calibration, filling, quantity reduction, testing, toll
            // manufacturing, analysis and sorting. It is not set for batch label, container list,
            // LIMS, unloading or tag printing. Here it comes before the request is sent.
            this.SetDelayedRetry(false, true);
            logger.Debug(this, string.Format("Start: Z_MCT_SOAP_COMPLETE_CALIBR (serialNumber {0})", serialNumber), null, "CompleteCalibr", 0x26);
            
            var request = new SapWas.Z_MCT_SOAP_COMPLETE_CALIBRRequest(serialNumber, sessionId, contIdent, rets);
            
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_CALIBRRequest,
                SapWas.Z_MCT_SOAP_COMPLETE_CALIBRResponse>(
                    "Z_MCT_SOAP_COMPLETE_CALIBR", request)
                .GetAwaiter().GetResult();

            // The empty check only guarantees index 0. A one-element response assigns contIdent
            // and then throws IndexOutOfRangeException at resp[1], leaving rets as passed in.
            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CompleteCalibr", 0x2d);
                throw new Exception("SAP returned an empty response.");
            }

            // Outputs come back in the order of the ref parameters: contIdent at 0, rets at 1.
            contIdent = (SapWas.ZMCT_S_CONT_IDENTIFICATION[])resp[0];
            rets = (SapWas.BAPIRET2[])resp[1];

            logger.Debug(this, string.Format($"End:   Z_MCT_SOAP_COMPLETE_CALIBR", default(ReadOnlySpan<object>)), null, "CompleteCalibr", 0x33);
        }

        /// <summary>
        /// Updates container list information and related inspection/plot fields in SAP.
        /// </summary>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="contIdent">Container identifier structure (output).</param>
        /// <param name="rets">BAPI return messages (output).</param>
        public string CompleteContList(string sessionId, 
            ref SapWas.ZMCT_S_CONT_IDENTIFICATION[] contIdent, ref SapWas.BAPIRET2[] rets)
        {
            this.InitSapWas();
            logger.Debug(this, string.Format($"Start: Z_MCT_SOAP_COMPLETE_CONT_LIST", default(ReadOnlySpan<object>)), null, "CompleteContList", 0x39);

            var request = new SapWas.Z_MCT_SOAP_COMPLETE_CONT_LISTRequest(sessionId, contIdent, rets);
            
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_CONT_LISTRequest,
                SapWas.Z_MCT_SOAP_COMPLETE_CONT_LISTResponse>(
                    "Z_MCT_SOAP_COMPLETE_CONT_LIST", request)
                .GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CompleteContList", 0x40);
                throw new Exception("SAP returned an empty response.");
            }

            // The scalar return value takes index 0 and the arrays follow, so each array index is
            // one higher than in CompleteCalibr.
            string retVal = (string)resp[0];
            contIdent = (SapWas.ZMCT_S_CONT_IDENTIFICATION[])resp[1];
            rets = (SapWas.BAPIRET2[])resp[2];

            logger.Debug(this, string.Format($"End:   Z_MCT_SOAP_COMPLETE_CONT_LIST", default(ReadOnlySpan<object>)), null, "CompleteContList", 0x48);
            return retVal;
        }

        /// <summary>
        /// Completes container filling: updates container attributes and saves filling information; returns batch details and any error messages.
        /// </summary>
        /// <param name="fillStation">Filling station identifier.</param>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="conContent">Container content structure(s) (input/output).</param>
        /// <param name="containerReturns">Per-container return messages (output).</param>
        /// <param name="fillbatchItem">Filling batch item structures (output).</param>
        /// <param name="fillbatchItemContainer">Filling batch item container links (output).</param>
        /// <param name="rets">Global BAPI return messages (output).</param>
        public void CompleteFilling(string fillStation, string sessionId,
            ref SapWas.ZMCT_S_CONCONTENT_BC[] conContent, ref SapWas.BAPIRET2[] containerReturns, 
            ref SapWas.ZMCT_S_FILLBATCH_ITEM[] fillbatchItem, 
            ref SapWas.ZMCT_S_FILLBATCHITEM_CONTAINER[] fillbatchItemContainer, ref SapWas.BAPIRET2[] rets)
        {
            this.InitSapWas();
            this.SetDelayedRetry(false, true);
            logger.Debug(this, string.Format($"Start: Z_MCT_SOAP_COMPLETE_FILLING", default(ReadOnlySpan<object>)), null, "CompleteFilling", 0x50);
            
            // All four ref arrays and rets are sent with their current contents; each is replaced
            // from the response afterwards.
            var request = new SapWas.Z_MCT_SOAP_COMPLETE_FILLINGRequest(fillStation, sessionId, conContent, containerReturns, fillbatchItem, fillbatchItemContainer, rets);
            
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_FILLINGRequest,
                SapWas.Z_MCT_SOAP_COMPLETE_FILLINGResponse>(
                    "Z_MCT_SOAP_COMPLETE_FILLING", request)
                .GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CompleteFilling", 0x57);
                throw new Exception("SAP returned an empty response.");
            }

            // The five outputs occupy indices 0–4 in parameter order. A shorter response throws at
            // the first missing index, and the earlier ref arguments are already overwritten by
            // then.
            conContent = (SapWas.ZMCT_S_CONCONTENT_BC[])resp[0];
            containerReturns = (SapWas.BAPIRET2[])resp[1];
            fillbatchItem = (SapWas.ZMCT_S_FILLBATCH_ITEM[])resp[2];
            fillbatchItemContainer = (SapWas.ZMCT_S_FILLBATCHITEM_CONTAINER[])resp[3];
            rets = (SapWas.BAPIRET2[])resp[4];

            logger.Debug(this,
                string.Format($"End:   Z_MCT_SOAP_COMPLETE_FILLING", default(ReadOnlySpan<object>)), null, "CompleteFilling", 0x61);
        }

        /// <summary>
        /// Posts a goods movement for residual content (ICE/BIN data) — see SAP documentation for details.
        /// </summary>
        /// <param name="iceBinData">ICE/BIN structure with container/material/quantity/batch/plant/GLA/GLAX.</param>
        /// <param name="gmNumber">Goods movement number (input).</param>
        /// <param name="postingDate">Posting date (YYYYMMDD).</param>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="itemArray">Goods movement item structures (input/output).</param>
        /// <param name="rets">BAPI return messages (output).</param>
        public void CompleteReduceQty(SapWas.ZMCT_ICEBINDATA iceBinData, string gmNumber, string postingDate, 
            string sessionId, ref SapWas.ZMCT_S_GM_ITEM_SOAP[] itemArray, ref SapWas.BAPIRET2[] rets)
        {
            this.InitSapWas();
            this.SetDelayedRetry(false, true);
            logger.Debug(this, string.Format($"Start: Z_MCT_SOAP_COMPLETE_REDUCE_QTY", default(ReadOnlySpan<object>)), null, "CompleteReduceQty", 0x68);
            
            var request = new SapWas.Z_MCT_SOAP_COMPLETE_REDUCE_QTYRequest(iceBinData, gmNumber, postingDate, sessionId, itemArray, rets);
            
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_REDUCE_QTYRequest,
                SapWas.Z_MCT_SOAP_COMPLETE_REDUCE_QTYResponse>(
                    "Z_MCT_SOAP_COMPLETE_REDUCE_QTY", request)
                .GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CompleteReduceQty", 0x70);
                throw new Exception("SAP returned an empty response.");
            }

            // Index 0 is not mapped to any output; items are read from index 1 and returns from
            // index 2.
            itemArray = (SapWas.ZMCT_S_GM_ITEM_SOAP[])resp[1];
            rets = (SapWas.BAPIRET2[])resp[2];

            logger.Debug(this,
                string.Format($"End:   Z_MCT_SOAP_COMPLETE_REDUCE_QTY", default(ReadOnlySpan<object>)), null, "CompleteReduceQty", 0x76);
        }

        /// <summary>
        /// Completes testing for a container and triggers SAP-side processing for routine retest (VERIFIED) or field/cylinder tests (FIELD_INSP / CYLINDER_INSP).
        /// </summary>
        /// <param name="certNumber">Certificate number for the testing action (input).</param>
        /// <param name="containerId">Container identifier (GPN).</param>
        /// <param name="nextImpDate">Next internal inspection date (time not included).</param>
        /// <param name="sellToCustomerFlag">Sell-to-customer flag ('X' = customer generated external sample, else prepared internally).</param>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="action">Testing action: VERIFIED / PASSED / FIELD_INSP / CYLINDER_INSP.</param>
        /// <param name="containerRets">Container-specific return messages (output).</param>
        /// <param name="testingRets">Testing result return messages (output).</param>
        public void CompleteTesting(string certNumber, string containerId, string nextImpDate, string sellToCustomerFlag, 
            string sessionId, string action, ref SapWas.BAPIRET2[] containerRets, ref SapWas.BAPIRET2[] testingRets)
        {
            this.InitSapWas();
            this.SetDelayedRetry(false, true);
            logger.Debug(this, string.Format("Start: Z_MCT_SOAP_COMPLETE_TESTING (ContainerID {0})", containerId), null, "CompleteTesting", 125);
            
            // No value is checked here; action and sellToCustomerFlag reach SAP exactly as passed.
            var request = new SapWas.Z_MCT_SOAP_COMPLETE_TESTINGRequest(certNumber, containerId, nextImpDate, sellToCustomerFlag, sessionId, action, containerRets, testingRets);
            
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_TESTINGRequest,
                SapWas.Z_MCT_SOAP_COMPLETE_TESTINGResponse>(
                    "Z_MCT_SOAP_COMPLETE_TESTING", request)
                .GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CompleteTesting", 140);
                throw new Exception("SAP returned an empty response.");
            }

            // containerRets is at index 0 and testingRets at index 1.
            containerRets = (SapWas.BAPIRET2[])resp[0];
            testingRets = (SapWas.BAPIRET2[])resp[1];

            logger.Debug(this, string.Format($"End:   Z_MCT_SOAP_COMPLETE_TESTING", default(ReadOnlySpan<object>)), null, "CompleteTesting", 146);
        }

        /// <summary>
        /// Completes a goods movement based on a toll-manufacturing order (purchase order) — SAP updates inventory and container data.
        /// </summary>
        /// <param name="containerId">Container identifier (GPN).</param>
        /// <param name="materialNumber">Material number (SKU).</param>
        /// <param name="date">Movement/posting date (YYYYMMDD).</param>
        /// <param name="purchaseOrderNumber">Purchase order (tolling order) number (input).</param>
        /// <param name="refDocNo">Reference demand number.</param>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="conContentArray">Container content structures (input/output).</param>
        /// <param name="conRets">Container-specific return messages (output).</param>
        /// <param name="icebinDataArray">ICE/BIN data structures (output).</param>
        /// <param name="poItems">Purchase order item structures (output).</param>
        /// <param name="itemContainerArray">Purchase order item container link structures (input/output).</param>
        /// <param name="massProductArray">Mass-produced piece quantity structures (input/output).</param>
        /// <param name="poRets">Purchase-order-related global return messages (output).</param>
        public void CompleteTollMa(string containerId, string materialNumber, string date, 
            string purchaseOrderNumber, 
            string refDocNo, 
            string sessionId, ref SapWas.ZMCT_S_CONCONTENT_BC[] conContentArray, 
            ref SapWas.BAPIRET2[] conRets, 
            ref SapWas.ZMCT_ICEBINDATA[] icebinDataArray, 
            ref SapWas.ZMCT_S_PO_ITEM[] poItems, 
            ref SapWas.ZMCT_S_PO_ITEM_CONTAINER[] itemContainerArray, 
            ref SapWas.ZMCT_S_PO_ITEM_MASSPROD_QUAN[] massProductArray, ref SapWas.BAPIRET2[] poRets)
        {
            this.InitSapWas();
            // The checker gets its own function module name plus containerId and materialNumber.
            // Those two values reach SAP only through the checker, because the TOLLMA request
            // below does not carry them. Here the checker is set up before SetDelayedRetry;
            // CompleteSorting does it after.
            this.InitSapSoapChecker("Z_MCT_SOAP_CHECK_TOLLM_PROCESS", sessionId, new string[] { containerId, materialNumber });
            this.SetDelayedRetry(false, true);
            logger.Debug(this, string.Format("Start: Z_MCT_SOAP_COMPLETE_TOLLMA (Order {0})", purchaseOrderNumber),
                null, "CompleteTollMa", 0x9d);
            
            var request = new SapWas.Z_MCT_SOAP_COMPLETE_TOLLMARequest(date, 
                purchaseOrderNumber, 
                refDocNo, 
                sessionId, conContentArray, conRets, 
                icebinDataArray, 
                poItems, itemContainerArray, 
                massProductArray, poRets);
            
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_TOLLMARequest,
                SapWas.Z_MCT_SOAP_COMPLETE_TOLLMAResponse>(
                    "Z_MCT_SOAP_COMPLETE_TOLLMA", request)
                .GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CompleteTollMa", 0xa5);
                throw new Exception("SAP returned an empty response.");
            }

            // Seven outputs at indices 0–6, in the order of the ref parameters.
            conContentArray = (SapWas.ZMCT_S_CONCONTENT_BC[])resp[0];
            conRets = (SapWas.BAPIRET2[])resp[1];
            icebinDataArray = (SapWas.ZMCT_ICEBINDATA[])resp[2];
            poItems = (SapWas.ZMCT_S_PO_ITEM[])resp[3];
            itemContainerArray = (SapWas.ZMCT_S_PO_ITEM_CONTAINER[])resp[4];
            massProductArray = (SapWas.ZMCT_S_PO_ITEM_MASSPROD_QUAN[])resp[5];
            poRets = (SapWas.BAPIRET2[])resp[6];

            logger.Debug(this,
                string.Format($"End:   Z_MCT_SOAP_COMPLETE_TOLLMA", default(ReadOnlySpan<object>)), null, "CompleteTollMa", 0xb1);
        }

        /// <summary>
        /// Uploads image data to SAP.
        /// </summary>
        public void CompleteUploadingImg(string deliveryNumber, byte[] image, string sessionId, ref SapWasOriginSOAP.BAPIRET2[] rets)
        {
            // The synchronous wrapper blocks on the async upload. Whenever that returns, rets is
            // replaced; it gets an empty array if the user gives up after an error.
            rets = this.CompleteUploadingImgAsync(deliveryNumber, image, sessionId).GetAwaiter().GetResult();
        }

        /// <summary>
        /// This operation uses the separate SOAP client (InitSapWasSoap, sapwasSoap) and its own
        /// BAPIRET2 type. It handles errors by asking the user instead of throwing.
        /// </summary>
        private async System.Threading.Tasks.Task<SapWasOriginSOAP.BAPIRET2[]> CompleteUploadingImgAsync(
            string deliveryNumber,
            byte[] image,
            string sessionId,
            System.Threading.CancellationToken ct = default)
        {
            this.InitSapWasSoap();

            // The loop repeats only when the user chooses Retry, and each pass builds a fresh
            // request.
            while (true)
            {
                try
                {
                    logger.Debug(this, "Start: Z_MCT_SOAP_COMPLETE_UPLOAD_IMG - " + deliveryNumber, null, "CompleteUploadingImgAsync", 0xC1);

                    // PT_RETURN is sent empty; returned messages come only from the response.
                    var request = new SapWasOriginSOAP.Z_MCT_SOAP_COMPLETE_UPLOAD_IMGRequest
                    {
                        PI_DELIVERY_NUMBER = deliveryNumber,
                        PI_IMAGE = image,
                        PI_SESSIONID = sessionId,
                        PT_RETURN = Array.Empty<SapWasOriginSOAP.BAPIRET2>()
                    };

                    // WaitAsync(callCt) stops waiting when the helper's token is cancelled, but
                    // the underlying WCF request keeps running. ConfigureAwait(false) keeps
                    // continuations off the caller's context, which CompleteUploadingImg blocks
                    // with GetResult.
                    var resp = await this.ExecuteWithTimeoutAndHeartbeatAsync(
                        "Z_MCT_SOAP_COMPLETE_UPLOAD_IMG",
                        callCt => sapwasSoap.Z_MCT_SOAP_COMPLETE_UPLOAD_IMGAsync(request).WaitAsync(callCt),
                        ct).ConfigureAwait(false);

                    // A null response is thrown inside the try, so it is handled like a connection
                    // error and leads to the retry prompt.
                    if (resp == null)
                        throw new Exception("SAP returned an empty response.");

                    SapWasOriginSOAP.BAPIRET2[] ret = resp.PT_RETURN;

                    // A null PT_RETURN becomes an empty array, so a completed upload never hands
                    // null to the caller.
                    if (ret == null)
                        ret = Array.Empty<SapWasOriginSOAP.BAPIRET2>();

                    logger.Debug(this, "End:   Z_MCT_SOAP_COMPLETE_UPLOAD_IMG", null, "CompleteUploadingImgAsync", 0xD7);
                    return ret;
                }
                catch (Exception)
                {
                    // Every exception lands here, including cancellation through ct and the
                    // empty-response case above. The user's choice decides what happens next.
                    ASapService.RetryChoice action =
                        await this.AskRetryChoiceAsync(manager.GetString("ERROR_CONNECTING_WAS")).ConfigureAwait(false);

                    if (action == ASapService.RetryChoice.Retry)
                        continue;

                    // Exit requests application shutdown and still returns, so the blocked
                    // synchronous caller is released.
                    if (action == ASapService.RetryChoice.Exit)
                    {
                        this.navigator.ExitApplication();
                        return Array.Empty<SapWasOriginSOAP.BAPIRET2>();
                    }

                    // Any other choice also returns an empty array, the same result as a
                    // successful upload that produced no messages.
                    return Array.Empty<SapWasOriginSOAP.BAPIRET2>();
                }
            }
        }

        /// <summary>
        /// Completes the analysis process and posts analysis results for a cylinder (incremental/complete analysis paths as described).
        /// </summary>
        /// <param name="analysisValue">Analysis value.</param>
        /// <param name="untrackedFlag">Untracked flag ('X' = make-up gas analysis; otherwise real stock analysis).</param>
        /// <param name="analysisResult">Analysis result: ALLOW_FILLING / NOT_ALLOW_FILLING / BACK_TO_PRODUCTION.</param>
        /// <param name="analysisProductFlag">Product flag (optional, e.g. X if product needs to be listed for DOT 3AA 0.1).</param>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="dewPoint">Dew point used to calculate moisture (%V).</param>
        /// <param name="rets">Global BAPI return messages (output).</param>
        /// <param name="analysisValueArray">Inspection characteristic value structures (output).</param>
        /// <param name="containerRets">Container-specific return messages (output).</param>
        /// <param name="fillUntrackArray">Untracked filling structures (input/output).</param>
        /// <param name="itemArray">Goods movement item structures (output).</param>
        /// <param name="itemContainerArray">Goods movement item container link structures (output).</param>
        public void CompleteAnalysis(string analysisValue, string untrackedFlag, string analysisResult,
            string analysisProductFlag, string sessionId, string dewPoint, ref SapWas.BAPIRET2[] rets, ref SapWas.ZMCT_S_INSPCHAR_VALUE[] analysisValueArray, ref SapWas.BAPIRET2[] containerRets, ref SapWas.ZMCT_FILLUNTRACK[] fillUntrackArray, ref SapWas.ZMCT_S_GM_ITEM_SOAP[] itemArray, ref SapWas.ZMCT_S_GM_ITEM_CONTAINER[] itemContainerArray)
        {
            this.InitSapWas();
            this.SetDelayedRetry(false, true);
            logger.Debug(this, string.Format($"Start: Z_MCT_SOAP_COMPLETE_ANALYSIS", default(ReadOnlySpan<object>)), null, "CompleteAnalysis", 243);
            
            // The six string inputs come first, then the ref arrays in signature order. rets and
            // the other arrays are sent with their current contents.
            var request = new SapWas.Z_MCT_SOAP_COMPLETE_ANALYSISRequest(analysisValue, untrackedFlag, analysisResult, analysisProductFlag, sessionId, dewPoint, rets, analysisValueArray, containerRets, fillUntrackArray, itemArray, itemContainerArray);
            
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_ANALYSISRequest,
                SapWas.Z_MCT_SOAP_COMPLETE_ANALYSISResponse>(
                    "Z_MCT_SOAP_COMPLETE_ANALYSIS", request)
                .GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CompleteAnalysis", 251);
                throw new Exception("SAP returned an empty response.");
            }

            // Six outputs at indices 0–5, in the order of the ref parameters.
            rets = (SapWas.BAPIRET2[])resp[0];
            analysisValueArray = (SapWas.ZMCT_S_INSPCHAR_VALUE[])resp[1];
            containerRets = (SapWas.BAPIRET2[])resp[2];
            fillUntrackArray = (SapWas.ZMCT_FILLUNTRACK[])resp[3];
            itemArray = (SapWas.ZMCT_S_GM_ITEM_SOAP[])resp[4];
            itemContainerArray = (SapWas.ZMCT_S_GM_ITEM_CONTAINER[])resp[5];
        }

        /// <summary>
        /// Retrieves transaction data for a session (header/content/selected lots/availability/auxiliary/limit) and provides information for downstream operations.
        /// </summary>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="preparationData">LIMS preparation data structures (output).</param>
        /// <param name="rets">BAPI return messages (output).</param>
        public void CopleteLims(string sessionId, ref SapWas.ZMCT_S_LIMS_PREPDATA[] preparationData, ref SapWas.BAPIRET2[] rets)
        {
            this.InitSapWas();
            logger.Debug(this, string.Format("Start: Z_MCT_SOAP_COMPLETE_LIMS (sessionId {0})", sessionId), null, "CopleteLims", 266);
            
            var request = new SapWas.Z_MCT_SOAP_COMPLETE_LIMSRequest(sessionId, preparationData, rets);
            
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_LIMSRequest,
                SapWas.Z_MCT_SOAP_COMPLETE_LIMSResponse>(
                    "Z_MCT_SOAP_COMPLETE_LIMS", request)
                .GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CopleteLims", 274);
                throw new Exception("SAP returned an empty response.");
            }

            // preparationData is at index 0 and rets at index 1.
            preparationData = (SapWas.ZMCT_S_LIMS_PREPDATA[])resp[0];
            rets = (SapWas.BAPIRET2[])resp[1];

            logger.Debug(this,
                string.Format($"End:   Z_MCT_SOAP_COMPLETE_LIMS", default(ReadOnlySpan<object>)), null, "CopleteLims", 281);
        }
        
        /// <summary>
        /// Records sorting results in SAP and generates the corresponding goods movement. Optionally performs physical inventory fill/recover when entering a sort bin.
        /// </summary>
        /// <param name="containerId">Container identifier (GPN).</param>
        /// <param name="materialNumber">Material number (SKU).</param>
        /// <param name="headerText">Goods movement document header text.</param>
        /// <param name="goodsMovementNumber">Goods movement number (input).</param>
        /// <param name="postingDate">Posting date (YYYYMMDD).</param>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="itemArray">Goods movement item structures (input/output).</param>
        /// <param name="itemContainerArray">Goods movement item container link structures (input/output).</param>
        /// <param name="missingMvt">Structure indicating whether physical inventory is missing (Y = not posted).</param>
        /// <param name="rets">BAPI return messages (output).</param>
        public void CompleteSorting(string containerId, string materialNumber, string headerText, string goodsMovementNumber, 
            string postingDate, string sessionId, ref SapWas.ZMCT_S_GM_ITEM_SOAP[] itemArray, 
            ref SapWas.ZMCT_S_GM_ITEM_CONTAINER[] itemContainerArray, ref SapWas.ZMCT_MISSING_MVT[] missingMvt, 
            ref SapWas.BAPIRET2[] rets)
        {
            this.InitSapWas();
            this.SetDelayedRetry(false, true);
            // The checker is set up after SetDelayedRetry here. containerId and materialNumber go
            // only to the checker; the SORTING request does not include them.
            this.InitSapSoapChecker("Z_MCT_SOAP_CHECK_SORT_PROCESS", sessionId, new string[] { containerId, materialNumber });
            logger.Debug(this, string.Format("Start: Z_MCT_SOAP_COMPLETE_SORTING (mvt {0})", goodsMovementNumber), null, "CompleteSorting", 0x123);
            
            var request = new SapWas.Z_MCT_SOAP_COMPLETE_SORTINGRequest(headerText, goodsMovementNumber, postingDate, sessionId, itemArray, itemContainerArray, missingMvt, rets);
            
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_SORTINGRequest,
                SapWas.Z_MCT_SOAP_COMPLETE_SORTINGResponse>(
                    "Z_MCT_SOAP_COMPLETE_SORTING", request)
                .GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CompleteSorting", 0x12b);
                throw new Exception("SAP returned an empty response.");
            }

            // Index 0 is not mapped to an output, so the four outputs occupy indices 1–4.
            itemArray = (SapWas.ZMCT_S_GM_ITEM_SOAP[])resp[1];
            itemContainerArray = (SapWas.ZMCT_S_GM_ITEM_CONTAINER[])resp[2];
            missingMvt = (SapWas.ZMCT_MISSING_MVT[])resp[3];
            rets = (SapWas.BAPIRET2[])resp[4];

            logger.Debug(this, string.Format($"End:   Z_MCT_SOAP_COMPLETE_SORTING", default(ReadOnlySpan<object>)), null, "CompleteSorting", 0x133);
        }

        /// <summary>
        /// Posts a goods receipt for cylinder hardware unloading and creates the corresponding SAP material/container records if required.
        /// <para><b>For more details, see the function module description in SAP.</b></para>
        /// </summary>
        /// <param name="sessionId">Unique session identifier (GUID).</param>
        /// <param name="unloadDocs">Unloading header structures (input/output).</param>
        /// <param name="unloadItems">Unloading item structures (input/output).</param>
        /// <param name="unloadItemContainers">Unloading item container structures (input/output).</param>
        /// <param name="unloadUntrack">Unloading untracked structures (input/output).</param>
        /// <param name="rets">BAPI return messages (output).</param>
        /// <returns>The generated goods movement number.</returns>
        public string CopleteUnloading(string sessionId, ref SapWas.ZMCT_UNLOAD_DOC[] unloadDocs, ref SapWas.ZMCT_S_UNLOAD_ITEM[] unloadItems, ref SapWas.ZMCT_S_UNLOAD_ITEM_CONTAINER[] unloadItemContainers, ref SapWas.ZMCT_S_UNLOAD_UNTRACK[] unloadUntrack, ref SapWas.BAPIRET2[] rets)
        {
            this.InitSapWas();
            logger.Debug(this, string.Format($"Start: Z_MCT_SOAP_COMPLETE_UNLOADING", default(ReadOnlySpan<object>)), null, "CopleteUnloading", 0x139);
            
            var request = new SapWas.Z_MCT_SOAP_COMPLETE_UNLOADINGRequest(sessionId, unloadDocs, unloadItems, unloadItemContainers, unloadUntrack, rets);
            
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_UNLOADINGRequest,
                SapWas.Z_MCT_SOAP_COMPLETE_UNLOADINGResponse>(
                    "Z_MCT_SOAP_COMPLETE_UNLOADING", request)
                .GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CopleteUnloading", 0x141);
                throw new Exception("SAP returned an empty response.");
            }

            // The goods movement number is at index 0. The four unloading arrays follow at 1–4 and
            // the returns at 5.
            string retVal = (string)resp[0];
            unloadDocs = (SapWas.ZMCT_UNLOAD_DOC[])resp[1];
            unloadItems = (SapWas.ZMCT_S_UNLOAD_ITEM[])resp[2];
            unloadItemContainers = (SapWas.ZMCT_S_UNLOAD_ITEM_CONTAINER[])resp[3];
            unloadUntrack = (SapWas.ZMCT_S_UNLOAD_UNTRACK[])resp[4];
            rets = (SapWas.BAPIRET2[])resp[5];

            logger.Debug(this, string.Format($"End:   Z_MCT_SOAP_COMPLETE_UNLOADING", default(ReadOnlySpan<object>)), null, "CopleteUnloading", 0x14C);
            
            return retVal;
        }

        /// <summary>
        /// Retrieves container barcode check data from SAP.
        /// </summary>
        /// <param name="sessionId">Babel session identifier.</param>
        /// <param name="deliveryNumber">Delivery number (batch number).</param>
        /// <param name="barcodes">Barcode payload returned by SAP.</param>
        /// <param name="rets">BAPI return messages.</param>
        public void CompletePrintContainerTagData(string sessionId, string deliveryNumber, ref SapWas.ZMCT_S_BARCODE[] barcodes, ref SapWas.BAPIRET2[] rets)
        {
            this.InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_COMPLETE_PRINT_TAG - " + deliveryNumber, null, "CompletePrintContainerTagData", 0x153);
            
            // deliveryNumber precedes sessionId here, the reverse of the method signature. Both
            // are strings, so a swap would compile unnoticed.
            var request = new SapWas.Z_MCT_SOAP_COMPLETE_PRINT_TAGRequest(deliveryNumber, sessionId, barcodes, rets);
            
            var resp = this.InvokeAsync<
                SapWas.Z_MCT_SOAP_COMPLETE_PRINT_TAGRequest,
                SapWas.Z_MCT_SOAP_COMPLETE_PRINT_TAGResponse>(
                    "Z_MCT_SOAP_COMPLETE_PRINT_TAG", request)
                .GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.", null, "CompletePrintContainerTagData", 0x15B);
                throw new Exception("SAP returned an empty response.");
            }

            // barcodes is at index 0 and rets at index 1.
            barcodes = (SapWas.ZMCT_S_BARCODE[])resp[0];
            rets = (SapWas.BAPIRET2[])resp[1];

            logger.Debug(this, string.Format($"End:   Z_MCT_SOAP_COMPLETE_PRINT_TAG", default(ReadOnlySpan<object>)), null, "CompletePrintContainerTagData", 0x161);
        }
    }
}
