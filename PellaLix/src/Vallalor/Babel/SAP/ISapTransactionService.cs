/*
 * Completion calls that post finished work to SAP under a session id. The work covers filling,
 * analysis, sorting, testing, unloading, labels and images. They follow the same ref-array and
 * BAPIRET2 pattern as the other SAP services. Several methods return two BAPIRET2 arrays, one for
 * each part of the posting.
 */
using Vallalor.Babel.BO;
using SapWas;

namespace Vallalor.Babel.SAP
{
    public interface ISapTransactionService
    {
        /// <summary>
        /// containerReturns and rets are both BAPIRET2[]. The container messages come second in the
        /// ref list and the general messages come last.
        /// </summary>
        void CompleteFilling(string fillStation, string sessionId, ref ZMCT_S_CONCONTENT_BC[] conContent, ref BAPIRET2[] containerReturns, ref ZMCT_S_FILLBATCH_ITEM[] fillbatchItem, ref ZMCT_S_FILLBATCHITEM_CONTAINER[] fillbatchItemContainer, ref BAPIRET2[] rets);
        void CopleteLims(string sessionId, ref ZMCT_S_LIMS_PREPDATA[] preparationData, ref BAPIRET2[] rets);
        /// <summary>
        /// conRets and poRets share a type, and so do the six leading strings, so position is all
        /// that keeps them apart.
        /// </summary>
        void CompleteTollMa(string containerId, string materialNumber, string date, string purchaseOrderNumber, string refDocNo, string sessionId, ref ZMCT_S_CONCONTENT_BC[] conContentArray, ref BAPIRET2[] conRets, ref ZMCT_ICEBINDATA[] icebinDataArray, ref ZMCT_S_PO_ITEM[] items, ref ZMCT_S_PO_ITEM_CONTAINER[] itemContainerArray, ref ZMCT_S_PO_ITEM_MASSPROD_QUAN[] massProductArray, ref BAPIRET2[] poRets);
        /// <summary>
        /// rets is the first ref array and containerRets the third; both are BAPIRET2[].
        /// </summary>
        void CompleteAnalysis(string analysisValue, string untrackedFlag, string analysisResult, string analysisProductFlag, string sessionId, string dewPoint, ref BAPIRET2[] rets, ref ZMCT_S_INSPCHAR_VALUE[] analysisValueArray, ref BAPIRET2[] containerRets, ref ZMCT_FILLUNTRACK[] fillUntrackArray, ref ZMCT_S_GM_ITEM_SOAP[] itemArray, ref ZMCT_S_GM_ITEM_CONTAINER[] itemContainerArray);
        void CompleteSorting(string containerId, string materialNumber, string headerText, string goodsMovementNumber, string postingDate, string sessionId, ref ZMCT_S_GM_ITEM_SOAP[] itemArray, ref ZMCT_S_GM_ITEM_CONTAINER[] itemContainerArray, ref ZMCT_MISSING_MVT[] missingMvt, ref BAPIRET2[] rets);
        void CompleteReduceQty(ZMCT_ICEBINDATA iceBinData, string number, string postingDate, string sessionId, ref ZMCT_S_GM_ITEM_SOAP[] itemArray, ref BAPIRET2[] rets);
        /// <summary>
        /// Its only ref parameters are two BAPIRET2 arrays, with the container messages before the
        /// testing messages.
        /// </summary>
        void CompleteTesting(string certNumber, string containerId, string nextImpDate, string sellToCustomerFlag, string sessionId, string action, ref BAPIRET2[] containerRets, ref BAPIRET2[] testingRets);
        void CompleteCalibr(string serialNumber, string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] contIdent, ref BAPIRET2[] rets);
        string CopleteUnloading(string sessionId, ref ZMCT_UNLOAD_DOC[] unloadDocs, ref ZMCT_S_UNLOAD_ITEM[] unloadItems, ref ZMCT_S_UNLOAD_ITEM_CONTAINER[] unloadItemContainers, ref ZMCT_S_UNLOAD_UNTRACK[] unloadUntrack, ref BAPIRET2[] rets);
        string CompleteContList(string sessionId, ref ZMCT_S_CONT_IDENTIFICATION[] contIdent, ref BAPIRET2[] rets);
        void CompleteBatchLabel(string containerId, string sessionId, string reprintReason, ref BAPIRET2[] rets);

        /// <summary>
        /// rets uses SapWasOriginSOAP.BAPIRET2, not the SapWas type the other methods here use.
        /// </summary>
        void CompleteUploadingImg(string deliveryNumber, byte[] image, string sessionId, ref SapWasOriginSOAP.BAPIRET2[] rets);
        void CompletePrintContainerTagData(string sessionId, string deliveryNumber, ref ZMCT_S_BARCODE[] barcodes, ref BAPIRET2[] rets);
    }
}
