/*
 * Search and mapping calls. The two Search methods return matches through ref arrays, while
 * MapContainer and MapHistory take barcodes and a container id and report through BAPIRET2
 * messages.
 */
using Vallalor.Babel.Session;
using SapWas;

namespace Vallalor.Babel.SAP
{
    public interface ISapSearchMapService
    {
        /// <summary>
        /// barcode1, barcode2 and containerId are all strings, so their order is the only guard.
        /// </summary>
        string MapContainer(string barcode1, string barcode2, string containerId, string sessionId, ref BAPIRET2[] rets);
        void SearchContainer(string containerNumb, string type, string manufCylNumber, string sessionId, ref BAPIRET2[] returns, ref ZMCT_S_SEARCH_RESULT[] results);
        void SearchCustomers(string searchTerm, string partnerFunction, string sessionId, ref ZMCT_S_CUSTOMER_CONTACT[] customerContacts, ref BAPIRET2[] returns);
        void MapHistory(string containerID, string sessionId, string tempBarcode, ref BAPIRET2[] rets);
    }
}
