/*
 * Thirteen column kinds numbered 0 to 12 in declared order, each tagged with a LocalizableName
 * key; Description is the default. A second enum, ProductListTransaction, follows in the same file
 * and carries no keys.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public enum ProductListColumnType
    {
        [LocalizeEnum.LocalizableName("ML_Description")]
        Description,
        [LocalizeEnum.LocalizableName("ML_MaterialNumber")]
        MaterialNumber,
        [LocalizeEnum.LocalizableName("ML_Status")]
        Status,
        /// <summary>
        /// OrderedQuantity and ActualQuantity use the keys ML_OrderedContainers and
        /// ML_ActualContainers, so these key names differ from the member names.
        /// </summary>
        [LocalizeEnum.LocalizableName("ML_OrderedContainers")]
        OrderedQuantity,
        [LocalizeEnum.LocalizableName("ML_ActualContainers")]
        ActualQuantity,
        [LocalizeEnum.LocalizableName("ML_Volume")]
        Volume,
        [LocalizeEnum.LocalizableName("ML_VolumeUnit")]
        VolumeUnit,
        [LocalizeEnum.LocalizableName("ML_SalesUnit")]
        SalesUnit,
        [LocalizeEnum.LocalizableName("ML_ItemType")]
        ItemType,
        [LocalizeEnum.LocalizableName("ML_StorageLocation")]
        StorageLocation,
        [LocalizeEnum.LocalizableName("ML_StockType")]
        StockType,
        [LocalizeEnum.LocalizableName("ML_SalesOrder")]
        SalesOrder,
        [LocalizeEnum.LocalizableName("ML_SalesOrderItem")]
        SalesOrderItem
    }

    /// <summary>
    /// Twelve transaction kinds numbered 0 to 11; Picking is 0 and the default, while None is last
    /// at 11.
    /// </summary>
    public enum ProductListTransaction
    {
        Picking,
        DeliveryDeliver,
        DeliveryReturn,
        DeliveryClaim,
        DeliveryExtraservice,
        Palletisation,
        Sorting,
        StockTacking,
        TollManufacturing,
        Unloading,
        ProductSearch,
        None
    }
}
