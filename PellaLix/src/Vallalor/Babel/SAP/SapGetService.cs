/*
 * Exposes a set of SAP web service functions as blocking methods, with each function addressed by
 * a name string, and every method follows the same fixed sequence. A method calls InitSapWas,
 * writes a start log entry and packs its scalar arguments and the caller's current arrays into a
 * request object. It then blocks on the inherited InvokeAsync until the response arrives. The
 * response is an object array whose slots are read by position, cast to the expected types and
 * written back into the ref and out parameters; one scalar slot may also become the return value.
 * A null or zero-length response is logged and raised as a plain Exception before any parameter is
 * assigned.
 */
using System;
using System.Threading.Tasks;
using Vallalor.Babel.Util;
using SapWas;
namespace Vallalor.Babel.SAP
{
    /// <summary>
    /// Declares no fields of its own. Every method relies on members inherited from ASapService:
    /// InitSapWas, InvokeAsync, logger and, in one method, SetIgnoreConnectionError. Any state
    /// shared between calls therefore lives in the base class, not here.
    /// </summary>
    public class SapGetService : ASapService, ISapGetService
    {
        /// <summary>
        /// Passes both dependency bundles unchanged to the ASapService constructor; the body is
        /// empty, so all setup happens in the base class.
        /// </summary>
        [Inject]
        public SapGetService(SapCoreDeps core, SapUiDeps ui) : base(core, ui)
        {
        }


        #region Methods

        /// <summary>
        /// Sends the flag and the session id together with the caller's current containers, ident
        /// and ret arrays, then replaces all three arrays with slots 0, 1 and 2 of the response.
        /// Because these are ref parameters, each assignment reaches the caller at once. If a later
        /// slot fails its cast, the arrays assigned before it stay replaced.
        /// </summary>
        public void CorrectContainers(string noDeaggregationFlag, string sessionId, ref ZMCT_CONTAINDATA[] containers, ref ZMCT_S_CONT_IDENTIFICATION[] ident, ref BAPIRET2[] ret)
        {
            // Every method in this class calls InitSapWas before it builds and sends its request;
            // keep that step ahead of InvokeAsync when adding a method, as each call here does.
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_CORRECT_CONTAINERS");
            // The ref arrays travel in the request with whatever contents the caller gave them,
            // and the same variables are overwritten from the response further down.
            var req = new Z_MCT_SOAP_CORRECT_CONTAINERSRequest(noDeaggregationFlag, sessionId, containers, ident, ret);
            // GetAwaiter().GetResult() blocks the calling thread until InvokeAsync completes and
            // rethrows its exception directly instead of wrapping it in an AggregateException. The
            // two generic arguments pair the request type with its response type, and the string
            // repeats the function name that both types are named after.
            var res = InvokeAsync<Z_MCT_SOAP_CORRECT_CONTAINERSRequest, Z_MCT_SOAP_CORRECT_CONTAINERSResponse>("Z_MCT_SOAP_CORRECT_CONTAINERS", req).GetAwaiter().GetResult();
            logger.Debug(this, "End:   Z_MCT_SOAP_CORRECT_CONTAINERS");

            // Only a null or zero-length response is rejected here. It is raised as a plain
            // System.Exception, so callers cannot tell it apart from other failures by type. In
            // that case the ref parameters keep the caller's values, because no assignment has run
            // yet.
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // The slot order follows the response layout: 0 containers, 1 ident, 2 ret. A slot
            // that holds a different array type throws InvalidCastException, while a null slot
            // casts to null and is handed back as null.
            containers = (ZMCT_CONTAINDATA[])res[0];
            ident = (ZMCT_S_CONT_IDENTIFICATION[])res[1];
            ret = (BAPIRET2[])res[2];
        }

        /// <summary>
        /// Sends the barcode, batch number and material number with the session id, and returns
        /// slot 0 of the response as a string. Slots 1 to 5 fill the three ref strings and the two
        /// ref arrays. Only inspChars and returns go into the request, so the incoming values of
        /// isControlAnalysis, parentBarcode and qmActive are never read even though they are
        /// declared ref.
        /// </summary>
        public string GetAnalysisValues(string barcode, string batchnumber, string matnr, string sessionId, ref ZMCT_S_INSPCHAR_VALUE[] inspChars, ref BAPIRET2[] returns, ref string isControlAnalysis, ref string parentBarcode, ref string qmActive)
        {
            InitSapWas();
            // String interpolation writes a null matnr or batchnumber as an empty gap in the log
            // entry instead of throwing.
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_ANALYSIS_VALUES (Matnr {matnr}, Batchnumber {batchnumber})");
            // This starting value is never returned as it stands: every path either throws or
            // overwrites it from slot 0.
            var analysisCertificateNumber = string.Empty;

            var req = new Z_MCT_SOAP_GET_ANALYSIS_VALUESRequest(barcode, batchnumber, matnr, sessionId, inspChars, returns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_ANALYSIS_VALUESRequest, Z_MCT_SOAP_GET_ANALYSIS_VALUESResponse>("Z_MCT_SOAP_GET_ANALYSIS_VALUES", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Slot mapping: 0 returned string, 1 isControlAnalysis, 2 parentBarcode, 3 qmActive, 4
            // inspection characteristics, 5 return messages. If slot 0 is null, the method returns
            // null rather than the empty string it started with.
            analysisCertificateNumber = (string)res[0];
            isControlAnalysis = (string)res[1];
            parentBarcode = (string)res[2];
            qmActive = (string)res[3];
            inspChars = (ZMCT_S_INSPCHAR_VALUE[])res[4];
            returns = (BAPIRET2[])res[5];
            logger.Debug(this, "End: Z_MCT_SOAP_GET_ANALYSIS_VALUES");
            return analysisCertificateNumber;
        }

        /// <summary>
        /// Sends eight scalar arguments and the caller's rets array, returns slot 0 as a string and
        /// replaces rets with slot 1. The scalars are not checked here, so empty or null strings go
        /// to the service unchanged. They are matched to the request constructor by position only,
        /// so two swapped string arguments would still compile.
        /// </summary>
        public string GetAutoBatch(string bookingDate, string fillStation, string fillBatch, string productCategory, string batchFlag, string productSegment, string sessionId, string plant, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_AUTO_BATCH");
            var req = new Z_MCT_SOAP_GET_AUTO_BATCHRequest(bookingDate, fillStation, fillBatch, productCategory, batchFlag, productSegment, sessionId, plant, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_AUTO_BATCHRequest, Z_MCT_SOAP_GET_AUTO_BATCHResponse>("Z_MCT_SOAP_GET_AUTO_BATCH", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }
            // Slot 0 is cast as a plain string, so a null slot is returned as null to the caller.
            var REF_CUST_BATCH = (string)res[0];
            rets = (BAPIRET2[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_AUTO_BATCH");
            return REF_CUST_BATCH;
        }

        /// <summary>
        /// Sends the material and the session id with the current batchs and rets arrays, then
        /// replaces both from slots 0 and 1. The method returns nothing, so callers get its results
        /// only through these two ref arrays.
        /// </summary>
        public void GetAvailableBatch(string material, string sessionId, ref ZMCT_S_MAT_BATCH[] batchs, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_AVAILABLE_BATCH");
            var req = new Z_MCT_SOAP_GET_AVAILABLE_BATCHRequest(material, sessionId, batchs, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_AVAILABLE_BATCHRequest, Z_MCT_SOAP_GET_AVAILABLE_BATCHResponse>("Z_MCT_SOAP_GET_AVAILABLE_BATCH", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            batchs = (ZMCT_S_MAT_BATCH[])res[0];
            rets = (BAPIRET2[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_AVAILABLE_BATCH");
        }

        /// <summary>
        /// Returns slot 0 as a string, fills the six out strings from slots 1 to 6, and fills the
        /// two ref arrays from slots 7 and 8, so the response is read up to slot 8. The out
        /// parameters are assigned only after the empty-response check; this is allowed because
        /// that branch throws, so on a normal return all six are set.
        /// </summary>
        public string GetBatchCounter(string containerId, string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] contIdentification, ref BAPIRET2[] rets, out string date, out string fillingStation, out string matNr, out string packagingRelease, out string qm, out string user)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_BATCH_CONTAINER (ContainerID {containerId})");
            var req = new Z_MCT_SOAP_GET_BATCH_CONTAINERRequest(containerId, sessionId, contIdentification, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_BATCH_CONTAINERRequest, Z_MCT_SOAP_GET_BATCH_CONTAINERResponse>("Z_MCT_SOAP_GET_BATCH_CONTAINER", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Slot mapping: 0 returned string, 1 date, 2 fillingStation, 3 matNr, 4
            // packagingRelease, 5 qm, 6 user, 7 contIdentification, 8 rets. A null string slot
            // comes back as null in the matching out parameter.
            var customerBatchNr = (string)res[0];
            date = (string)res[1];
            fillingStation = (string)res[2];
            matNr = (string)res[3];
            packagingRelease = (string)res[4];
            qm = (string)res[5];
            user = (string)res[6];
            contIdentification = (ZMCT_S_CONT_IDENTIFICATION[])res[7];
            rets = (BAPIRET2[])res[8];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_BATCH_CONTAINER");
            return customerBatchNr;
        }

        /// <summary>
        /// Sends the material number and the session id with the current fillUntrack and returns
        /// arrays, then replaces both arrays with slots 0 and 1. The material number is also
        /// written into the start log entry.
        /// </summary>
        public void GetBatchUntracked(string matnr, string sessionId, ref ZMCT_FILLUNTRACK[] fillUntrack, ref BAPIRET2[] returns)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_BATCH_UNTRACKED (Matnr {matnr})");
            var req = new Z_MCT_SOAP_GET_BATCH_UNTRACKEDRequest(matnr, sessionId, fillUntrack, returns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_BATCH_UNTRACKEDRequest, Z_MCT_SOAP_GET_BATCH_UNTRACKEDResponse>("Z_MCT_SOAP_GET_BATCH_UNTRACKED", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            fillUntrack = (ZMCT_FILLUNTRACK[])res[0];
            returns = (BAPIRET2[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_BATCH_UNTRACKED");
        }

        /// <summary>
        /// Sends the customer number, material number, session id, receiving plant and sending
        /// plant in that order, returns slot 0 as a string and replaces rets with slot 1. All five
        /// inputs are strings, so the compiler cannot catch a change in the order of the two plant
        /// arguments.
        /// </summary>
        public string GetCcStorLoc(string kunnr, string matnr, string sessionId, string receivingPlant, string sendingPlant, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_CC_STORLOC");
            var req = new Z_MCT_SOAP_GET_CC_STORLOCRequest(kunnr, matnr, sessionId, receivingPlant, sendingPlant, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_CC_STORLOCRequest, Z_MCT_SOAP_GET_CC_STORLOCResponse>("Z_MCT_SOAP_GET_CC_STORLOC", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            var storloc = (string)res[0];
            rets = (BAPIRET2[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_CC_STORLOC");
            return storloc;
        }

        /// <summary>
        /// Sends only the session id and the two arrays, then replaces messages and rets with slots
        /// 0 and 1. Here the start entry is logged before InitSapWas, so it is written even if
        /// initialisation throws.
        /// </summary>
        public void GetContainerMsg(string sessionId, ref ZMCT_S_CONT_MSG_SOAP[] messages, ref BAPIRET2[] rets)
        {
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_CONTAINER_MSG");
            InitSapWas();
            var req = new Z_MCT_SOAP_GET_CONTAINER_MSGRequest(sessionId, messages, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_CONTAINER_MSGRequest, Z_MCT_SOAP_GET_CONTAINER_MSGResponse>("Z_MCT_SOAP_GET_CONTAINER_MSG", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            messages = (ZMCT_S_CONT_MSG_SOAP[])res[0];
            rets = (BAPIRET2[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_CONTAINER_MSG");
        }

        /// <summary>
        /// Sends the aggregation flag, an empty string in the request's second position, the
        /// last-movement value and the session id, followed by ten data arrays and the returns
        /// array, and returns slot 0 of the response as a string. The eleven arrays come back in
        /// slots 1 to 11 in the order they were sent, so the response is read up to slot 11.
        /// </summary>
        public string GetContainers(string aggregationFlag, string lastMVT, string sessionId, ref ZMCT_BUNDLEDATA[] bundles, ref ZMCT_S_CHECKRESULT[] results, ref ZMCT_S_CONCONTENT_BC[] content, ref ZMCT_CONTAINDATA[] container, ref ZMCT_S_CONT_IDENTIFICATION[] ident, ref ZMCT_CYLINDDATA[] cylinder, ref ZMCT_ICEBINDATA[] iceBins, ref ZMCT_S_CONT_MSG_SOAP[] messages, ref ZMCT_MOVEMENT[] movements, ref ZMCT_PALLETDATA[] pallets, ref BAPIRET2[] returns)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_CONTAINERS");
            // The request's second argument is always string.Empty here. It is not a parameter of
            // this method, so callers cannot set it.
            var req = new Z_MCT_SOAP_GET_CONTAINERSRequest(aggregationFlag, string.Empty, lastMVT, sessionId, bundles, results, content, container, ident, cylinder, iceBins, messages, movements, pallets, returns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_CONTAINERSRequest, Z_MCT_SOAP_GET_CONTAINERSResponse>("Z_MCT_SOAP_GET_CONTAINERS", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Slot 0 is the only string and becomes the return value. Slots 1 to 11 are bundles,
            // check results, content, containers, identifications, cylinders, ice bins, messages,
            // movements, pallets and returns, in that order.
            var singleContainerId = (string)res[0];
            bundles = (ZMCT_BUNDLEDATA[])res[1];
            results = (ZMCT_S_CHECKRESULT[])res[2];
            content = (ZMCT_S_CONCONTENT_BC[])res[3];
            container = (ZMCT_CONTAINDATA[])res[4];
            ident = (ZMCT_S_CONT_IDENTIFICATION[])res[5];
            cylinder = (ZMCT_CYLINDDATA[])res[6];
            iceBins = (ZMCT_ICEBINDATA[])res[7];
            messages = (ZMCT_S_CONT_MSG_SOAP[])res[8];
            movements = (ZMCT_MOVEMENT[])res[9];
            pallets = (ZMCT_PALLETDATA[])res[10];
            returns = (BAPIRET2[])res[11];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_CONTAINERS");
            return singleContainerId;
        }

        /// <summary>
        /// Sends the id and the session id with the current costcenter and returns arrays, then
        /// replaces both arrays with slots 0 and 1. The id is also written into the start log
        /// entry.
        /// </summary>
        public void GetCostcenter(string id, string sessionId, ref ZMCT_S_COSTCENTER[] costcenter, ref BAPIRET2[] returns)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_COSTCENTER (number {id})");
            var req = new Z_MCT_SOAP_GET_COSTCENTERRequest(id, sessionId, costcenter, returns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_COSTCENTERRequest, Z_MCT_SOAP_GET_COSTCENTERResponse>("Z_MCT_SOAP_GET_COSTCENTER", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            costcenter = (ZMCT_S_COSTCENTER[])res[0];
            returns = (BAPIRET2[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_COSTCENTER");
        }

        /// <summary>
        /// Sends the by-plant flag and the session id with three data arrays and rets. It then
        /// replaces contIdent, cServiceItemCont, matnrQty and rets with slots 0 to 3, in the same
        /// order they were sent.
        /// </summary>
        public void GetCServiceQty(string byPlantFlag, string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] contIdent, ref ZMCT_S_CSERVICE_ITEM_CONTAINER[] cServiceItemCont, ref ZMCT_S_MATNR_MASSPROD_QUAN[] matnrQty, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_CSERVICE_QTY");
            var req = new Z_MCT_SOAP_GET_CSERVICE_QTYRequest(byPlantFlag, sessionId, contIdent, cServiceItemCont, matnrQty, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_CSERVICE_QTYRequest, Z_MCT_SOAP_GET_CSERVICE_QTYResponse>("Z_MCT_SOAP_GET_CSERVICE_QTY", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            contIdent = (ZMCT_S_CONT_IDENTIFICATION[])res[0];
            cServiceItemCont = (ZMCT_S_CSERVICE_ITEM_CONTAINER[])res[1];
            matnrQty = (ZMCT_S_MATNR_MASSPROD_QUAN[])res[2];
            rets = (BAPIRET2[])res[3];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_CSERVICE_QTY");
        }

        /// <summary>
        /// Sends batch, storage location, product number, session id, unit and plant, and returns
        /// slot 0 as a decimal; rets is replaced by slot 1. The unit argument goes into the request
        /// unchanged, and this method performs no unit conversion on the returned amount.
        /// </summary>
        public decimal GetCurrentStock(string batch, string storageLocation, string productNumber, string sessionId, string unit, string werks, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_CURRENT_STOCK");
            var req = new Z_MCT_SOAP_GET_CURRENT_STOCKRequest(batch, storageLocation, productNumber, sessionId, unit, werks, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_CURRENT_STOCKRequest, Z_MCT_SOAP_GET_CURRENT_STOCKResponse>("Z_MCT_SOAP_GET_CURRENT_STOCK", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // The (decimal) cast unboxes, so slot 0 must hold a boxed decimal. A boxed double such
            // as 12.5 throws InvalidCastException, and a null slot throws NullReferenceException.
            // GetPricing uses Convert.ToDecimal instead, which accepts both.
            var amountInUnit = (decimal)res[0];
            rets = (BAPIRET2[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_CURRENT_STOCK");
            return amountInUnit;
        }

        /// <summary>
        /// Sends the customer number, lfArt, session id and spart with three data arrays and rets.
        /// It then replaces customerData, customerContacts, customerKdMats and rets with slots 0 to
        /// 3. The customer number is also written into the start log entry.
        /// </summary>
        public void GetCustomer(string customerNumber, string lfArt, string sessionId, string spart, ref ZMCT_S_CUSTOMERDATA[] customerData, ref ZMCT_S_CUSTOMER_CONTACT[] customerContacts, ref ZMCT_S_CUSTOMER_KDMAT[] customerKdMats, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_CUSTOMER (number {customerNumber})");
            var req = new Z_MCT_SOAP_GET_CUSTOMERRequest(customerNumber, lfArt, sessionId, spart, customerData, customerContacts, customerKdMats, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_CUSTOMERRequest, Z_MCT_SOAP_GET_CUSTOMERResponse>("Z_MCT_SOAP_GET_CUSTOMER", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            customerData = (ZMCT_S_CUSTOMERDATA[])res[0];
            customerContacts = (ZMCT_S_CUSTOMER_CONTACT[])res[1];
            customerKdMats = (ZMCT_S_CUSTOMER_KDMAT[])res[2];
            rets = (BAPIRET2[])res[3];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_CUSTOMER");
        }

        /// <summary>
        /// Sends kunag, kunnr, session id and spart with the idDescription, rets and lines arrays.
        /// The response keeps that same order, so rets comes from slot 1, between the two data
        /// arrays, rather than from the last slot.
        /// </summary>
        public void GetCustomerTexts(string kunag, string kunnr, string sessionId, string spart, ref ZMCT_S_TEXTID_DESCRIPTION[] idDescription, ref BAPIRET2[] rets, ref ZMCT_S_TEXTLINE[] lines)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_CUSTOMER_TEXTS");
            var req = new Z_MCT_SOAP_GET_CUSTOMER_TEXTSRequest(kunag, kunnr, sessionId, spart, idDescription, rets, lines);
            var res = InvokeAsync<Z_MCT_SOAP_GET_CUSTOMER_TEXTSRequest, Z_MCT_SOAP_GET_CUSTOMER_TEXTSResponse>("Z_MCT_SOAP_GET_CUSTOMER_TEXTS", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            idDescription = (ZMCT_S_TEXTID_DESCRIPTION[])res[0];
            rets = (BAPIRET2[])res[1];
            lines = (ZMCT_S_TEXTLINE[])res[2];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_CUSTOMER_TEXTS");
        }

        /// <summary>
        /// Sends the manufacturer id, the manufacturer's cylinder number, the manufacture date and
        /// the session id with four arrays. It then replaces results, container, cylinder and
        /// returns with slots 0 to 3. All three identifying inputs appear in the start log entry.
        /// </summary>
        public void GetCylByManData(string manufacturerId, string manufcylnumber, string manufdate, string sessionId, ref ZMCT_S_CHECKRESULT[] results, ref ZMCT_CONTAINDATA[] container, ref ZMCT_CYLINDDATA[] cylinder, ref BAPIRET2[] returns)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_CYL_BY_MAN_DATA (manufacturer {manufacturerId}, number {manufcylnumber}, date {manufdate})");
            var req = new Z_MCT_SOAP_GET_CYL_BY_MAN_DATARequest(manufacturerId, manufcylnumber, manufdate, sessionId, results, container, cylinder, returns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_CYL_BY_MAN_DATARequest, Z_MCT_SOAP_GET_CYL_BY_MAN_DATAResponse>("Z_MCT_SOAP_GET_CYL_BY_MAN_DATA", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            results = (ZMCT_S_CHECKRESULT[])res[0];
            container = (ZMCT_CONTAINDATA[])res[1];
            cylinder = (ZMCT_CYLINDDATA[])res[2];
            returns = (BAPIRET2[])res[3];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_CYL_BY_MAN_DATA");
        }

        /// <summary>
        /// Sends the number, the unloading and load-vehicle flags and the session id with sixteen
        /// arrays, and returns slot 0 as a string. The sixteen arrays come back in slots 1 to 16 in
        /// the order they were sent. Two of them are BAPIRET2 arrays, containerReturns at slot 6
        /// and deliveryReturns at slot 12, so container messages and delivery messages arrive
        /// separately.
        /// </summary>
        public string GetDelivery(string number, string unloadingFlag, string loadVehicleFlag, string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] barcodesSavedForOrder, ref ZMCT_BUNDLEDATA[] bundles, ref ZMCT_S_CHECKRESULT[] results, ref ZMCT_S_CONCONTENT_BC[] contentBc, ref ZMCT_CONTAINDATA[] container, ref BAPIRET2[] containerReturns, ref ZMCT_CYLINDDATA[] cylinder, ref ZMCT_S_DELIVERY[] deliveries, ref ZMCT_S_DELIVERYITEM[] deliveryItems, ref ZMCT_S_DELIVERYITEM_CON_ID[] deliveryItemContents, ref ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProducts, ref BAPIRET2[] deliveryReturns, ref ZMCT_S_TEXTLINE[] headerTexts, ref ZMCT_ICEBINDATA[] iceBins, ref ZMCT_S_OFFLINE_CONTAINER[] offlineContainer, ref ZMCT_PALLETDATA[] pallets)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_DELIVERY (number {number})");
            var req = new Z_MCT_SOAP_GET_DELIVERYRequest(number, unloadingFlag, loadVehicleFlag, sessionId, barcodesSavedForOrder, bundles, results, contentBc, container, containerReturns, cylinder, deliveries, deliveryItems, deliveryItemContents, deliveryItemMassProducts, deliveryReturns, headerTexts, iceBins, offlineContainer, pallets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_DELIVERYRequest, Z_MCT_SOAP_GET_DELIVERYResponse>("Z_MCT_SOAP_GET_DELIVERY", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Slot 0 is the only string; every other slot up to 16 is cast to an array type. If
            // any one of them fails its cast, the ref arrays assigned before it stay replaced,
            // because each assignment writes straight into the caller's variable.
            var describing = (string)res[0];
            barcodesSavedForOrder = (ZMCT_S_CONT_IDENTIFICATION[])res[1];
            bundles = (ZMCT_BUNDLEDATA[])res[2];
            results = (ZMCT_S_CHECKRESULT[])res[3];
            contentBc = (ZMCT_S_CONCONTENT_BC[])res[4];
            container = (ZMCT_CONTAINDATA[])res[5];
            containerReturns = (BAPIRET2[])res[6];
            cylinder = (ZMCT_CYLINDDATA[])res[7];
            deliveries = (ZMCT_S_DELIVERY[])res[8];
            deliveryItems = (ZMCT_S_DELIVERYITEM[])res[9];
            deliveryItemContents = (ZMCT_S_DELIVERYITEM_CON_ID[])res[10];
            deliveryItemMassProducts = (ZMCT_S_DELIVERYITEM_MASSPROD[])res[11];
            deliveryReturns = (BAPIRET2[])res[12];
            headerTexts = (ZMCT_S_TEXTLINE[])res[13];
            iceBins = (ZMCT_ICEBINDATA[])res[14];
            offlineContainer = (ZMCT_S_OFFLINE_CONTAINER[])res[15];
            pallets = (ZMCT_PALLETDATA[])res[16];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_DELIVERY");
            return describing;
        }

        /// <summary>
        /// Sends the session id with the current del2pick and rets arrays, then replaces both with
        /// slots 0 and 1. The function name used in the log and in the call is the one shown in the
        /// strings, not the method name.
        /// </summary>
        public void GetDelivery2Pick(string sessionId, ref ZMCT_S_DELIVERY2PICK[] del2pick, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_DELIVERIES2PICK");
            var req = new Z_MCT_SOAP_GET_DELIVERIES2PICKRequest(sessionId, del2pick, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_DELIVERIES2PICKRequest, Z_MCT_SOAP_GET_DELIVERIES2PICKResponse>("Z_MCT_SOAP_GET_DELIVERIES2PICK", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            del2pick = (ZMCT_S_DELIVERY2PICK[])res[0];
            rets = (BAPIRET2[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_DELIVERIES2PICK");
        }

        /// <summary>
        /// Sends the delivery number and the session id with rets, returns slot 0 as a string and
        /// replaces rets with slot 1. This is the only method here that starts InvokeAsync through
        /// Task.Run before blocking on it.
        /// </summary>
        public string GetDeliveryWadat(string deliverynumber, string sessionId, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_DELIVERY_WADAT");

            var req = new Z_MCT_SOAP_GET_DELIVERY_WADATRequest(deliverynumber, sessionId, rets);

            // Task.Run starts InvokeAsync on a thread-pool thread, where there is no caller
            // synchronization context. The blocking GetResult therefore does not need the calling
            // thread to run the continuations of InvokeAsync. The result and the error behaviour
            // are otherwise the same as the direct calls elsewhere in the class.
            var res = Task.Run(async () => await InvokeAsync<Z_MCT_SOAP_GET_DELIVERY_WADATRequest, Z_MCT_SOAP_GET_DELIVERY_WADATResponse>("Z_MCT_SOAP_GET_DELIVERY_WADAT", req)).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            var wadat = (string)res[0];
            rets = (BAPIRET2[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_DELIVERY_WADAT");
            return wadat;
        }

        /// <summary>
        /// Sends the integer counter and the session id with the current ident and rets arrays to
        /// the function named in the strings below, then replaces both arrays with slots 0 and 1.
        /// Counter values are passed on without any range check.
        /// </summary>
        public void GetFillCounter(int counter, string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] ident, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_SET_FILL_COUNTER");
            var req = new Z_MCT_SOAP_SET_FILL_COUNTERRequest(counter, sessionId, ident, rets);
            var res = InvokeAsync<Z_MCT_SOAP_SET_FILL_COUNTERRequest, Z_MCT_SOAP_SET_FILL_COUNTERResponse>("Z_MCT_SOAP_SET_FILL_COUNTER", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            ident = (ZMCT_S_CONT_IDENTIFICATION[])res[0];
            rets = (BAPIRET2[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_SET_FILL_COUNTER");
        }

        /// <summary>
        /// Sends the number, the noDeleted and noLock flags and the session id with five arrays,
        /// and returns slot 0 as a string. The arrays come back in slots 1 to 5 in the order they
        /// were sent.
        /// </summary>
        public string GetFillStation(string number, string noDeleted, string noLock, string sessionId, ref ZMCT_S_DESCRIPTION[] descriptions, ref ZMCT_S_FILLSTATIONDATA[] fillStationData, ref ZMCT_S_MATNR[] matNumbers, ref BAPIRET2[] returns, ref ZMCT_S_UNAME[] userNames)
        {
            InitSapWas();
            // ToUpper is applied only to the log text; the request below gets the number exactly
            // as the caller passed it. A null number throws NullReferenceException here, before
            // any request is sent.
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_FILLSTATION (number {number.ToUpper()})");
            var req = new Z_MCT_SOAP_GET_FILLSTATIONRequest(number, noDeleted, noLock, sessionId, descriptions, fillStationData, matNumbers, returns, userNames);
            var res = InvokeAsync<Z_MCT_SOAP_GET_FILLSTATIONRequest, Z_MCT_SOAP_GET_FILLSTATIONResponse>("Z_MCT_SOAP_GET_FILLSTATION", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Slot 0 is returned as the raw string from the service. This method does not turn it
            // into a bool, so callers must interpret its value themselves.
            var isFillStationLocked = (string)res[0];
            descriptions = (ZMCT_S_DESCRIPTION[])res[1];
            fillStationData = (ZMCT_S_FILLSTATIONDATA[])res[2];
            matNumbers = (ZMCT_S_MATNR[])res[3];
            returns = (BAPIRET2[])res[4];
            userNames = (ZMCT_S_UNAME[])res[5];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_FILLSTATION");
            return isFillStationLocked;
        }

        /// <summary>
        /// Sends the company code and the session id with four data arrays and returns. It then
        /// replaces languages, matNr, products, descriptions and returns with slots 0 to 4, in the
        /// order they were sent.
        /// </summary>
        public void GetHardware(string companyCode, string sessionId, ref ZMCT_S_LANGUAGES[] languages, ref ZMCT_S_MATNR[] matNr, ref ZMCT_S_PRODUCT[] products, ref ZMCT_S_PRODUCTDESCRIPTION[] descriptions, ref BAPIRET2[] returns)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_HARDWARE");
            var req = new Z_MCT_SOAP_GET_HARDWARERequest(companyCode, sessionId, languages, matNr, products, descriptions, returns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_HARDWARERequest, Z_MCT_SOAP_GET_HARDWAREResponse>("Z_MCT_SOAP_GET_HARDWARE", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            languages = (ZMCT_S_LANGUAGES[])res[0];
            matNr = (ZMCT_S_MATNR[])res[1];
            products = (ZMCT_S_PRODUCT[])res[2];
            descriptions = (ZMCT_S_PRODUCTDESCRIPTION[])res[3];
            returns = (BAPIRET2[])res[4];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_HARDWARE");
        }

        /// <summary>
        /// Sends only the session id with twelve arrays and replaces all twelve from slots 0 to 11,
        /// in the same order as the request arguments. The method takes no filter input, so its
        /// result depends only on the session.
        /// </summary>
        public void GetInitConfig(string sessionId, ref ZMCT_AUTOSERVICE[] autoServices, ref ZMCT_S_COMP_IDENTIFICATION[] idents, ref ZMCT_GASCODE[] gasCodes, ref ZMCT_LIST_CONFIG[] listConfigs, ref ZMCT_MANUFACODE[] manufaCodes, ref ZMCT_S_MDM_SCREENCONFIG[] screenConfigs, ref ZMCT_POROUS_MASS[] porousMasses, ref BAPIRET2[] returns, ref ZMCT_S_SHIPPING_INSTRUCTION[] shippingInstructions, ref ZMCT_TEST_CONFIG[] testConfigs, ref ZMCT_S_SOAP_BUKRS_SPEC_TEXT[] texts, ref ZMCT_S_TEXTONCYL[] tocs)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_CONFIG");
            var req = new Z_MCT_SOAP_GET_CONFIGRequest(sessionId, autoServices, idents, gasCodes, listConfigs, manufaCodes, screenConfigs, porousMasses, returns, shippingInstructions, testConfigs, texts, tocs);
            var res = InvokeAsync<Z_MCT_SOAP_GET_CONFIGRequest, Z_MCT_SOAP_GET_CONFIGResponse>("Z_MCT_SOAP_GET_CONFIG", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            autoServices = (ZMCT_AUTOSERVICE[])res[0];
            idents = (ZMCT_S_COMP_IDENTIFICATION[])res[1];
            gasCodes = (ZMCT_GASCODE[])res[2];
            listConfigs = (ZMCT_LIST_CONFIG[])res[3];
            manufaCodes = (ZMCT_MANUFACODE[])res[4];
            screenConfigs = (ZMCT_S_MDM_SCREENCONFIG[])res[5];
            porousMasses = (ZMCT_POROUS_MASS[])res[6];
            // Here the BAPIRET2 array sits at slot 7, in the middle of the response and not at its
            // end. Each method follows its own response layout, so the slot numbers cannot be
            // copied from one method to another.
            returns = (BAPIRET2[])res[7];
            shippingInstructions = (ZMCT_S_SHIPPING_INSTRUCTION[])res[8];
            testConfigs = (ZMCT_TEST_CONFIG[])res[9];
            texts = (ZMCT_S_SOAP_BUKRS_SPEC_TEXT[])res[10];
            tocs = (ZMCT_S_TEXTONCYL[])res[11];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_CONFIG");
        }

        /// <summary>
        /// Sends status, fiscal year, number, storage location, session id and stock type with the
        /// inventoryItems and rets arrays. It returns slot 0 as an int, fills the three out strings
        /// from slots 1 to 3 and fills the two arrays from slots 4 and 5.
        /// </summary>
        public int GetInventory(string status, string fiscalYear, string number, string storageLocation, string sessionId, string stockType, ref ZMCT_S_INVENTORYITEM[] inventoryItems, ref BAPIRET2[] rets, out string fiscalYearOut, out string inventoryOut, out string storageLocation2)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_INVENTORY (number {number})");
            var req = new Z_MCT_SOAP_GET_INVENTORYRequest(status, fiscalYear, number, storageLocation, sessionId, stockType, inventoryItems, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_INVENTORYRequest, Z_MCT_SOAP_GET_INVENTORYResponse>("Z_MCT_SOAP_GET_INVENTORY", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // (int) unboxes, so slot 0 must hold a boxed int. A boxed 5 returns 5, a boxed long 5
            // throws InvalidCastException, and a null slot throws NullReferenceException.
            var inventoryItemsCount = (int)res[0];
            fiscalYearOut = (string)res[1];
            inventoryOut = (string)res[2];
            storageLocation2 = (string)res[3];
            inventoryItems = (ZMCT_S_INVENTORYITEM[])res[4];
            rets = (BAPIRET2[])res[5];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_INVENTORY");
            return inventoryItemsCount;
        }

        /// <summary>
        /// Sends the barcode, the claim, deliver and return movement values and the session id with
        /// the returns array. It returns slot 0 cast to a single ZMCT_MOVEMENT rather than an
        /// array, and replaces returns with slot 1.
        /// </summary>
        public ZMCT_MOVEMENT GetLastCustMvt(string barcode, string claimMvt, string deliverMvt, string returnMvt, string sessionId, ref BAPIRET2[] returns)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_LAST_CUST_MVT (barcode {barcode}");
            var req = new Z_MCT_SOAP_GET_LAST_CUST_MVTRequest(barcode, claimMvt, deliverMvt, returnMvt, sessionId, returns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_LAST_CUST_MVTRequest, Z_MCT_SOAP_GET_LAST_CUST_MVTResponse>("Z_MCT_SOAP_GET_LAST_CUST_MVT", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            var lastCustMvt = (ZMCT_MOVEMENT)res[0];
            returns = (BAPIRET2[])res[1];
            logger.Debug(this, $"End  : Z_MCT_SOAP_GET_LAST_CUST_MVT");
            return lastCustMvt;
        }

        /// <summary>
        /// Sends the order number, sales item, sales order number and session id with the
        /// processOrders and rets arrays, then replaces both with slots 0 and 1. Note the argument
        /// order: salesItem comes before salesOrderNumber, which differs from the order in the log
        /// text.
        /// </summary>
        public void GetLimsDocument(string orderNumber, string salesItem, string salesOrderNumber, string sessionId, ref ZMCT_S_PROCESS_ORDER[] processOrders, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_LIMS_DOCUMENT (PO: {orderNumber}, SO: {salesOrderNumber}, SI: {salesItem})");
            var req = new Z_MCT_SOAP_GET_LIMS_DOCUMENTRequest(orderNumber, salesItem, salesOrderNumber, sessionId, processOrders, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_LIMS_DOCUMENTRequest, Z_MCT_SOAP_GET_LIMS_DOCUMENTResponse>("Z_MCT_SOAP_GET_LIMS_DOCUMENT", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            processOrders = (ZMCT_S_PROCESS_ORDER[])res[0];
            rets = (BAPIRET2[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_LIMS_DOCUMENT");
        }

        /// <summary>
        /// Sends only the container id and movement number with the movements array; no session id
        /// and no BAPIRET2 array are involved. The method then replaces movements with slot 0, so
        /// callers receive no return messages from this call.
        /// </summary>
        public void GetMovements(string containerId, string movementNumber, ref ZMCT_MOVEMENT[] movements)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_MOVEMENTS (ContainerID {containerId}, MovementNumber {movementNumber})");
            var req = new Z_MCT_SOAP_GET_MOVEMENTSRequest(containerId, movementNumber, movements);
            var res = InvokeAsync<Z_MCT_SOAP_GET_MOVEMENTSRequest, Z_MCT_SOAP_GET_MOVEMENTSResponse>("Z_MCT_SOAP_GET_MOVEMENTS", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            movements = (ZMCT_MOVEMENT[])res[0];
            logger.Debug(this, "End  : Z_MCT_SOAP_GET_MOVEMENTS");
        }

        /// <summary>
        /// Sends the barcode and the plant with the current containers array, without a session id,
        /// and replaces the array with slot 0. The base-class ignore-connection-error setting is
        /// switched on for the length of this call only.
        /// </summary>
        public void GetOfflineCount(string barcode, string plant, ref ZMCT_S_OFFLINE_CONTAINER[] containers)
        {
            InitSapWas();
            // The setting is switched on before the try block, so a throw from InitSapWas above
            // leaves it untouched. Once it is on, the finally block below switches it off again.
            SetIgnoreConnectionError(true);
            try
            {
                logger.Debug(this, $"Start: Z_MCT_SOAP_GET_OFFLINE_CONT (barcode {barcode}, plant {plant})");
                var req = new Z_MCT_SOAP_GET_OFFLINE_CONTRequest(barcode, plant, containers);
                var res = InvokeAsync<Z_MCT_SOAP_GET_OFFLINE_CONTRequest, Z_MCT_SOAP_GET_OFFLINE_CONTResponse>("Z_MCT_SOAP_GET_OFFLINE_CONT", req).GetAwaiter().GetResult();
                if ((res == null) || (res.Length == 0))
                {
                    logger.Debug(this, "Response is null or empty.");
                    throw new Exception("SAP returned an empty response.");
                }

                containers = (ZMCT_S_OFFLINE_CONTAINER[])res[0];
                logger.Debug(this, "End:   Z_MCT_SOAP_GET_OFFLINE_CONT");
            }
            finally
            {
                // This reset runs whether the call above succeeds or throws.
                SetIgnoreConnectionError(false);
            }
        }

        /// <summary>
        /// Sends the session id with the orderReasons, reject and returns arrays, then replaces all
        /// three with slots 0 to 2, in the same order as they were sent.
        /// </summary>
        public void GetOrderReasons(string sessionId, ref ZMCT_S_ORDER_REASON[] orderReasons, ref ZMCT_S_REJECTION[] reject, ref BAPIRET2[] returns)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_ORDER_REASONS");
            var req = new Z_MCT_SOAP_GET_ORDER_REASONSRequest(sessionId, orderReasons, reject, returns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_ORDER_REASONSRequest, Z_MCT_SOAP_GET_ORDER_REASONSResponse>("Z_MCT_SOAP_GET_ORDER_REASONS", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            orderReasons = (ZMCT_S_ORDER_REASON[])res[0];
            reject = (ZMCT_S_REJECTION[])res[1];
            returns = (BAPIRET2[])res[2];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_ORDER_REASONS");
        }

        /// <summary>
        /// Sends the session id with the parameter, idents and rets arrays, then replaces all three
        /// with slots 0 to 2. The inputs and outputs follow the same order.
        /// </summary>
        public void GetParameters(string sessionId, ref ZMCT_S_PARAMETER_CLIENT[] parameter, ref ZMCT_S_PARAM_IDENTIFICATION[] idents, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_PARAMETERS");
            var req = new Z_MCT_SOAP_GET_PARAMETERSRequest(sessionId, parameter, idents, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_PARAMETERSRequest, Z_MCT_SOAP_GET_PARAMETERSResponse>("Z_MCT_SOAP_GET_PARAMETERS", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            parameter = (ZMCT_S_PARAMETER_CLIENT[])res[0];
            idents = (ZMCT_S_PARAM_IDENTIFICATION[])res[1];
            rets = (BAPIRET2[])res[2];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_PARAMETERS");
        }

        /// <summary>
        /// Sends the id, the readStorageLocations flag and the session id with the plants, rets and
        /// storeLocs arrays. The response keeps that order, so rets comes from slot 1 and storeLocs
        /// from slot 2.
        /// </summary>
        public void GetPlant(string id, string readStorageLocations, string sessionId, ref ZMCT_S_PLANTDATA[] plants, ref BAPIRET2[] rets, ref ZMCT_S_STORAGE_LOCATION[] storeLocs)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_PLANT");
            var req = new Z_MCT_SOAP_GET_PLANTRequest(id, readStorageLocations, sessionId, plants, rets, storeLocs);
            var res = InvokeAsync<Z_MCT_SOAP_GET_PLANTRequest, Z_MCT_SOAP_GET_PLANTResponse>("Z_MCT_SOAP_GET_PLANT", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            plants = (ZMCT_S_PLANTDATA[])res[0];
            rets = (BAPIRET2[])res[1];
            storeLocs = (ZMCT_S_STORAGE_LOCATION[])res[2];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_PLANT");
        }

        /// <summary>
        /// Sends a single delivery record and the session id with four arrays. It returns slot 0 as
        /// a string, fills the three out decimals from slots 1 to 3 and replaces the four arrays
        /// from slots 4 to 7. Unlike most methods here, it converts its scalar slots leniently
        /// instead of casting them strictly.
        /// </summary>
        public string GetPricing(ZMCT_S_DELIVERY deliveryData, string sessionId, ref ZMCT_S_DELIVERYITEM[] deliveryItems, ref ZMCT_S_DELIVERYITEM_CONTAINER[] deliveryItemContainer, ref ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProducts, ref BAPIRET2[] deliveryReturns, out decimal grossValue, out decimal netValue, out decimal taxValue)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_PRICING");
            var req = new Z_MCT_SOAP_GET_PRICINGRequest(deliveryData, sessionId, deliveryItems, deliveryItemContainer, deliveryItemMassProducts, deliveryReturns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_PRICINGRequest, Z_MCT_SOAP_GET_PRICINGResponse>("Z_MCT_SOAP_GET_PRICING", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // The as operator yields null for both a null slot and a slot that is not a string,
            // and the check below turns either case into an empty string. The method therefore
            // never returns null; for example, a boxed number in slot 0 becomes "".
            var resKunnr = res[0] as string;
            if (resKunnr == null)
            {
                resKunnr = string.Empty;
            }

            // The arrays are read from slots 4 to 7 before the decimals in slots 1 to 3. If an
            // array cast throws, the out decimals stay unassigned, but the exception ends the call
            // anyway.
            deliveryItems = (ZMCT_S_DELIVERYITEM[])res[4];
            deliveryItemContainer = (ZMCT_S_DELIVERYITEM_CONTAINER[])res[5];
            deliveryItemMassProducts = (ZMCT_S_DELIVERYITEM_MASSPROD[])res[6];
            deliveryReturns = (BAPIRET2[])res[7];
            // Convert.ToDecimal returns 0 for a null slot, converts boxed numbers such as a double
            // 19.99, and parses strings using the current culture. As a result, a missing value
            // reads as 0 rather than failing the way the unboxing casts in GetCurrentStock do.
            grossValue = Convert.ToDecimal(res[1]);
            netValue = Convert.ToDecimal(res[2]);
            taxValue = Convert.ToDecimal(res[3]);
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_PRICING");
            return resKunnr;
        }

        /// <summary>
        /// Sends booking date, fill station, storage location, material number, process order
        /// number and session id with the processOrders and rets arrays. It returns slot 0 as a
        /// string without parsing it, and replaces the two arrays with slots 1 and 2.
        /// </summary>
        public string GetProcessOrder(string bookingDate, string fillStation, string storageLocation, string matnr, string processOrderNumber, string sessionId, ref ZMCT_S_PROCESS_ORDER[] processOrders, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_PROCESS_ORDER (number {processOrderNumber})");
            var req = new Z_MCT_SOAP_GET_PROCESS_ORDERRequest(bookingDate, fillStation, storageLocation, matnr, processOrderNumber, sessionId, processOrders, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_PROCESS_ORDERRequest, Z_MCT_SOAP_GET_PROCESS_ORDERResponse>("Z_MCT_SOAP_GET_PROCESS_ORDER", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            var processOrderCount = (string)res[0];
            processOrders = (ZMCT_S_PROCESS_ORDER[])res[1];
            rets = (BAPIRET2[])res[2];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_PROCESS_ORDER");
            return processOrderCount;
        }

        /// <summary>
        /// Sends the company code, an empty string in the request's second position, the date and
        /// the session id with six arrays, then replaces all six with slots 0 to 5. The date is
        /// also written into the start log entry.
        /// </summary>
        public void GetProducts(string companyCode, string date, string sessionId, ref ZMCT_S_MATNR_FULL_EMPTY[] mappings, ref ZMCT_S_LANGUAGES[] languages, ref ZMCT_S_MATNR[] matNo, ref ZMCT_S_PRODUCT[] products, ref ZMCT_S_PRODUCTDESCRIPTION[] productDescriptions, ref BAPIRET2[] returns)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_PRODUCTS - Timestamp: {date}");
            // The second request argument is always string.Empty here and is not exposed to
            // callers.
            var req = new Z_MCT_SOAP_GET_PRODUCTSRequest(companyCode, string.Empty, date, sessionId, mappings, languages, matNo, products, productDescriptions, returns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_PRODUCTSRequest, Z_MCT_SOAP_GET_PRODUCTSResponse>("Z_MCT_SOAP_GET_PRODUCTS", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            mappings = (ZMCT_S_MATNR_FULL_EMPTY[])res[0];
            languages = (ZMCT_S_LANGUAGES[])res[1];
            matNo = (ZMCT_S_MATNR[])res[2];
            products = (ZMCT_S_PRODUCT[])res[3];
            productDescriptions = (ZMCT_S_PRODUCTDESCRIPTION[])res[4];
            returns = (BAPIRET2[])res[5];
            logger.Debug(this, "End: Z_MCT_SOAP_GET_PRODUCTS");
        }

        /// <summary>
        /// Sends the company code and the session id with the productGroups and returns arrays,
        /// then replaces both with slots 0 and 1.
        /// </summary>
        public void GetProductsGroups(string companyCode, string sessionId, ref ZMCT_S_PRODUCT_GROUP[] productGroups, ref BAPIRET2[] returns)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_PRODUCT_GROUPS");
            var req = new Z_MCT_SOAP_GET_PRODUCT_GROUPSRequest(companyCode, sessionId, productGroups, returns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_PRODUCT_GROUPSRequest, Z_MCT_SOAP_GET_PRODUCT_GROUPSResponse>("Z_MCT_SOAP_GET_PRODUCT_GROUPS", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            productGroups = (ZMCT_S_PRODUCT_GROUP[])res[0];
            returns = (BAPIRET2[])res[1];
            logger.Debug(this, "End: Z_MCT_SOAP_GET_PRODUCT_GROUPS");
        }

        /// <summary>
        /// Sends the product number and the session id with the rets and units arrays, in that
        /// order. The response keeps the same order, so rets comes from slot 0 and units from slot
        /// 1.
        /// </summary>
        public void GetProductUnits(string productNumber, string sessionId, ref BAPIRET2[] rets, ref ZMCT_S_UNIT[] units)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_PRODUCT_UNITS");
            var req = new Z_MCT_SOAP_GET_PRODUCT_UNITSRequest(productNumber, sessionId, rets, units);
            var res = InvokeAsync<Z_MCT_SOAP_GET_PRODUCT_UNITSRequest, Z_MCT_SOAP_GET_PRODUCT_UNITSResponse>("Z_MCT_SOAP_GET_PRODUCT_UNITS", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Slot 0 holds return messages and slot 1 holds data here, which is the opposite of
            // most methods in this class.
            rets = (BAPIRET2[])res[0];
            units = (ZMCT_S_UNIT[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_PRODUCT_UNITS");
        }

        /// <summary>
        /// Sends the number and the session id with the poItems and rets arrays. It returns slot 0
        /// cast to a single ZMCT_S_PO_HEADER, and replaces poItems and rets with slots 1 and 2.
        /// </summary>
        public ZMCT_S_PO_HEADER GetPurchaseOprder(string number, string sessionId, ref ZMCT_S_PO_ITEM[] poItems, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_PURCHASE_ORDER (number: {number}");
            var req = new Z_MCT_SOAP_GET_PURCHASE_ORDERRequest(number, sessionId, poItems, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_PURCHASE_ORDERRequest, Z_MCT_SOAP_GET_PURCHASE_ORDERResponse>("Z_MCT_SOAP_GET_PURCHASE_ORDER", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // The header is cast directly from slot 0, so a slot that holds any other type throws
            // InvalidCastException before poItems and rets are touched.
            ZMCT_S_PO_HEADER poHeader = (ZMCT_S_PO_HEADER)res[0];
            poItems = (ZMCT_S_PO_ITEM[])res[1];
            rets = (BAPIRET2[])res[2];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_PURCHASE_ORDER");
            return poHeader;
        }

        /// <summary>
        /// Sends the barcode and the session id with the rets and externalReturn arrays, then
        /// replaces them with slots 0 and 1. Return messages come first in this response.
        /// </summary>
        public void GetReturnExt(string barcode, string sessionId, ref BAPIRET2[] rets, ref ZMCT_RETURN_EXT[] externalReturn)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_RETURN_EXT");
            var req = new Z_MCT_SOAP_GET_RETURN_EXTRequest(barcode, sessionId, rets, externalReturn);
            var res = InvokeAsync<Z_MCT_SOAP_GET_RETURN_EXTRequest, Z_MCT_SOAP_GET_RETURN_EXTResponse>("Z_MCT_SOAP_GET_RETURN_EXT", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            rets = (BAPIRET2[])res[0];
            externalReturn = (ZMCT_RETURN_EXT[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_RETURN_EXT");
        }

        /// <summary>
        /// Sends the transaction, the known-containers flag, the session id and the number with
        /// nineteen arrays, then replaces all nineteen from slots 0 to 18. There is no scalar slot
        /// and no return value. The response holds three BAPIRET2 arrays, for containers,
        /// deliveries and shipments.
        /// </summary>
        public void GetShipment(string transaction, string knownContainersFlag, string sessionId, string number, ref ZMCT_BUNDLEDATA[] bundles, ref ZMCT_S_CHECKRESULT[] results, ref ZMCT_S_CONCONTENT_BC[] contentBc, ref ZMCT_CONTAINDATA[] container, ref BAPIRET2[] containerReturns, ref ZMCT_CYLINDDATA[] cylinder, ref ZMCT_S_DELIVERY[] deliveries, ref ZMCT_S_DELIVERYITEM[] deliveryItems, ref ZMCT_S_DELIVERYITEM_CON_ID[] deliveryItemContents, ref ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProducts, ref BAPIRET2[] deliveryReturns, ref ZMCT_S_TEXTLINE[] headerTexts, ref ZMCT_ICEBINDATA[] iceBins, ref ZMCT_S_OFFLINE_CONTAINER[] offlineContainer, ref ZMCT_PALLETDATA[] pallets, ref ZMCT_S_SHIPMENT[] shipments, ref ZMCT_S_CONTAINERID_RFC[] containerIdRfc, ref ZMCT_S_MATNR_MASSPROD_QUAN[] matNrMassProductQtys, ref BAPIRET2[] shipmentReturns)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_GET_SHIPMENT (number {number})");
            var req = new Z_MCT_SOAP_GET_SHIPMENTRequest(transaction, knownContainersFlag, sessionId, number, bundles, results, contentBc, container, containerReturns, cylinder, deliveries, deliveryItems, deliveryItemContents, deliveryItemMassProducts, deliveryReturns, headerTexts, iceBins, offlineContainer, pallets, shipments, containerIdRfc, matNrMassProductQtys, shipmentReturns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_SHIPMENTRequest, Z_MCT_SOAP_GET_SHIPMENTResponse>("Z_MCT_SOAP_GET_SHIPMENT", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // With no leading scalar, slot 0 here is bundles, while in GetDelivery bundles is at
            // slot 2. The layouts of the two responses overlap in content but not in their slot
            // numbers.
            bundles = (ZMCT_BUNDLEDATA[])res[0];
            results = (ZMCT_S_CHECKRESULT[])res[1];
            contentBc = (ZMCT_S_CONCONTENT_BC[])res[2];
            container = (ZMCT_CONTAINDATA[])res[3];
            containerReturns = (BAPIRET2[])res[4];
            cylinder = (ZMCT_CYLINDDATA[])res[5];
            deliveries = (ZMCT_S_DELIVERY[])res[6];
            deliveryItems = (ZMCT_S_DELIVERYITEM[])res[7];
            deliveryItemContents = (ZMCT_S_DELIVERYITEM_CON_ID[])res[8];
            deliveryItemMassProducts = (ZMCT_S_DELIVERYITEM_MASSPROD[])res[9];
            deliveryReturns = (BAPIRET2[])res[10];
            headerTexts = (ZMCT_S_TEXTLINE[])res[11];
            iceBins = (ZMCT_ICEBINDATA[])res[12];
            offlineContainer = (ZMCT_S_OFFLINE_CONTAINER[])res[13];
            pallets = (ZMCT_PALLETDATA[])res[14];
            shipments = (ZMCT_S_SHIPMENT[])res[15];
            containerIdRfc = (ZMCT_S_CONTAINERID_RFC[])res[16];
            matNrMassProductQtys = (ZMCT_S_MATNR_MASSPROD_QUAN[])res[17];
            shipmentReturns = (BAPIRET2[])res[18];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_SHIPMENT");
        }

        /// <summary>
        /// Sends the delivery type, ship-to party, vStel and session id with the returns and
        /// stLocData arrays. It then replaces them with slots 0 and 1, return messages first.
        /// </summary>
        public void GetStLockData(string deliveryType, string shipToParty, string vStel, string sessionId, ref BAPIRET2[] returns, ref ZMCT_S_STLOC_DATA[] stLocData)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_STLOC_DATA");
            var req = new Z_MCT_SOAP_GET_STLOC_DATARequest(deliveryType, shipToParty, vStel, sessionId, returns, stLocData);
            var res = InvokeAsync<Z_MCT_SOAP_GET_STLOC_DATARequest, Z_MCT_SOAP_GET_STLOC_DATAResponse>("Z_MCT_SOAP_GET_STLOC_DATA", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Slot 0 holds return messages and slot 1 holds the storage location data, following
            // the order in which the request took them.
            returns = (BAPIRET2[])res[0];
            stLocData = (ZMCT_S_STLOC_DATA[])res[1];
            logger.Debug(this, "End: Z_MCT_SOAP_GET_STLOC_DATA");
        }

        /// <summary>
        /// Sends only the session id with the returns and contDataArray arrays, then replaces them
        /// with slots 0 and 1, return messages first.
        /// </summary>
        public void GetTestingCount(string sessionId, ref BAPIRET2[] returns, ref ZMCT_S_TESTING_CONT_DATA[] contDataArray)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_TESTING_CONT");
            var req = new Z_MCT_SOAP_GET_TESTING_CONTRequest(sessionId, returns, contDataArray);
            var res = InvokeAsync<Z_MCT_SOAP_GET_TESTING_CONTRequest, Z_MCT_SOAP_GET_TESTING_CONTResponse>("Z_MCT_SOAP_GET_TESTING_CONT", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            returns = (BAPIRET2[])res[0];
            contDataArray = (ZMCT_S_TESTING_CONT_DATA[])res[1];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_TESTING_CONT");
        }

        /// <summary>
        /// Sends only the session id and the returns array. It returns slot 0 as a string, writes
        /// slot 1 to the out parameter sapwasTime and replaces returns with slot 2.
        /// </summary>
        public string GetTimeStamp(string sessionId, ref BAPIRET2[] returns, out string sapwasTime)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_TIMESTAMP");
            var req = new Z_MCT_SOAP_GET_TIMESTAMPRequest(sessionId, returns);
            var res = InvokeAsync<Z_MCT_SOAP_GET_TIMESTAMPRequest, Z_MCT_SOAP_GET_TIMESTAMPResponse>("Z_MCT_SOAP_GET_TIMESTAMP", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Both time values are handed back as raw strings; this method does no date parsing or
            // time zone conversion.
            var timeStamp = (string)res[0];
            sapwasTime = (string)res[1];
            returns = (BAPIRET2[])res[2];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_TIMESTAMP");
            return timeStamp;
        }

        /// <summary>
        /// Sends the number and the session id with the deliveries, rets and shipments arrays, then
        /// replaces them with slots 0 to 2 in the same order. The number is appended to the start
        /// log entry by plain concatenation.
        /// </summary>
        public void GetUnloadDoc(string number, string sessionId, ref ZMCT_S_DELIVERY[] deliveries, ref BAPIRET2[] rets, ref ZMCT_S_SHIPMENT[] shipments)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_UNLOADING_DOC: " + number);
            var req = new Z_MCT_SOAP_GET_UNLOAD_DOCRequest(number, sessionId, deliveries, rets, shipments);
            var res = InvokeAsync<Z_MCT_SOAP_GET_UNLOAD_DOCRequest, Z_MCT_SOAP_GET_UNLOAD_DOCResponse>("Z_MCT_SOAP_GET_UNLOAD_DOC", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            deliveries = (ZMCT_S_DELIVERY[])res[0];
            rets = (BAPIRET2[])res[1];
            shipments = (ZMCT_S_SHIPMENT[])res[2];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_UNLOADING_DOC");
        }

        /// <summary>
        /// Sends the session id and the scanned-offline-ticket flag with five arrays, then replaces
        /// deliveries, unloadItem, unloadItemContainer, unloadUntrack and rets with slots 0 to 4.
        /// Here the session id comes before the flag in the request, unlike the methods that take
        /// the session id after their other scalars.
        /// </summary>
        public void GetUnloading(string sessionId, string scannedOfflineTicketFlag, ref ZMCT_S_DELIVERY[] deliveries, ref ZMCT_S_UNLOAD_ITEM[] unloadItem, ref ZMCT_S_UNLOAD_ITEM_CONTAINER[] unloadItemContainer, ref ZMCT_S_UNLOAD_UNTRACK[] unloadUntrack, ref BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, "Start: Z_MCT_SOAP_GET_UNLOADING");
            var req = new Z_MCT_SOAP_GET_UNLOADINGRequest(sessionId, scannedOfflineTicketFlag, deliveries, unloadItem, unloadItemContainer, unloadUntrack, rets);
            var res = InvokeAsync<Z_MCT_SOAP_GET_UNLOADINGRequest, Z_MCT_SOAP_GET_UNLOADINGResponse>("Z_MCT_SOAP_GET_UNLOADING", req).GetAwaiter().GetResult();
            if ((res == null) || (res.Length == 0))
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            deliveries = (ZMCT_S_DELIVERY[])res[0];
            unloadItem = (ZMCT_S_UNLOAD_ITEM[])res[1];
            unloadItemContainer = (ZMCT_S_UNLOAD_ITEM_CONTAINER[])res[2];
            unloadUntrack = (ZMCT_S_UNLOAD_UNTRACK[])res[3];
            rets = (BAPIRET2[])res[4];
            logger.Debug(this, "End:   Z_MCT_SOAP_GET_UNLOADING");
        }

        #endregion
    }
}
