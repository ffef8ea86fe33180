/*
 * Wraps four SAP function calls behind synchronous methods: container mapping, container search,
 * customer search and history mapping. Each method follows the same sequence. It calls InitSapWas,
 * writes a Start debug log, builds the generated request object from its arguments, and blocks on
 * the inherited InvokeAsync with the function name. A null or empty response raises an exception;
 * otherwise the positional response values are copied into the return value and ref parameters.
 * The ref arrays are sent inside the request and then overwritten with what SAP returned, so
 * callers must read them after the call instead of keeping the arrays they passed.
 */
using Vallalor.Babel.Util;


namespace Vallalor.Babel.SAP
{
    public class SapSearchMapService : ASapService, ISapSearchMapService
    {
        
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="core">Core-Abhängigkeitscontainer</param>
        /// <param name="ui">UI-Abhängigkeitscontainer</param>
        [Inject]
        public SapSearchMapService(SapCoreDeps core, SapUiDeps ui) : base(core, ui) { }

        public string MapContainer(string barcode1, string barcode2, string containerId, string sessionId, ref SapWas.BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_MAP_CONTAINER");

            var req = new SapWas.Z_MCT_SOAP_MAP_CONTAINERRequest(barcode2, barcode1, containerId, sessionId, rets);

            // Blocks the calling thread until InvokeAsync completes; GetAwaiter().GetResult()
            // rethrows a failure as its original exception rather than wrapped in an
            // AggregateException.
            var resp = InvokeAsync<SapWas.Z_MCT_SOAP_MAP_CONTAINERRequest, SapWas.Z_MCT_SOAP_MAP_CONTAINERResponse>("Z_MCT_SOAP_MAP_CONTAINER", req).GetAwaiter().GetResult();

            // The positional reads below would fail with an index error on an empty array, so this
            // check reports that case as one clear exception instead.
            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Values are read by position, and the order differs per function: here the string
            // comes first and the message table second, while SearchCustomers reads contacts
            // before returns; a mismatched index fails with InvalidCastException on the cast.
            string result = (string)resp[0];
            rets = (SapWas.BAPIRET2[])resp[1];
            logger.Debug(this, $"End:   Z_MCT_SOAP_MAP_CONTAINER");

           return result;
        }

        public void SearchContainer(string containerNumb, string type, string manufCylNumber, string sessionId, ref SapWas.BAPIRET2[] returns, ref SapWas.ZMCT_S_SEARCH_RESULT[] results)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_SEARCH_CONTAINERS (containernumb {containerNumb}, manufcylnumber {manufCylNumber}");

            var req = new SapWas.Z_MCT_SOAP_SEARCH_CONTAINERSRequest(containerNumb, type, manufCylNumber, sessionId, returns, results);

            var resp = InvokeAsync<SapWas.Z_MCT_SOAP_SEARCH_CONTAINERSRequest, SapWas.Z_MCT_SOAP_SEARCH_CONTAINERSResponse>("Z_MCT_SOAP_SEARCH_CONTAINERS", req).GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Both ref arrays are overwritten from the response, so whatever arrays the caller
            // passed in are not kept.
            returns = (SapWas.BAPIRET2[])resp[0];
            results = (SapWas.ZMCT_S_SEARCH_RESULT[])resp[1];
            logger.Debug(this, $"End:   Z_MCT_SOAP_SEARCH_CONTAINERS");

        }

        public void SearchCustomers(string searchTerm, string partnerFunction, string sessionId, ref SapWas.ZMCT_S_CUSTOMER_CONTACT[] customerContacts, ref SapWas.BAPIRET2[] returns)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_SEARCH_CUSTOMER (searchterm {searchTerm}");

            var req = new SapWas.Z_MCT_SOAP_SEARCH_CUSTOMERRequest(searchTerm, partnerFunction, sessionId, customerContacts, returns);

            var resp = InvokeAsync<SapWas.Z_MCT_SOAP_SEARCH_CUSTOMERRequest, SapWas.Z_MCT_SOAP_SEARCH_CUSTOMERResponse>("Z_MCT_SOAP_SEARCH_CUSTOMER", req).GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            customerContacts = (SapWas.ZMCT_S_CUSTOMER_CONTACT[])resp[0];
            returns = (SapWas.BAPIRET2[])resp[1];
            logger.Debug(this, $"End:   Z_MCT_SOAP_SEARCH_CUSTOMER");
        }

        public void MapHistory(string containerID, string sessionId, string tempBarcode, ref SapWas.BAPIRET2[] rets)
        {
            InitSapWas();
            logger.Debug(this, $"Start: Z_MCT_SOAP_MAP_HISTORY");

            var req = new SapWas.Z_MCT_SOAP_MAP_HISTORYRequest(containerID, sessionId, tempBarcode, rets);

            var resp = InvokeAsync<SapWas.Z_MCT_SOAP_MAP_HISTORYRequest, SapWas.Z_MCT_SOAP_MAP_HISTORYResponse>("Z_MCT_SOAP_MAP_HISTORY", req).GetAwaiter().GetResult();

            if (resp == null || resp.Length == 0)
            {
                logger.Debug(this, "Response is null or empty.");
                throw new Exception("SAP returned an empty response.");
            }

            // Only the message table comes back, so callers learn the outcome of the history
            // mapping solely from rets.
            rets = (SapWas.BAPIRET2[])resp[0];
            logger.Debug(this, $"End:   Z_MCT_SOAP_MAP_HISTORY");
        }
    }
}
