/*
 * IGoodsMovement.AllowsContainer returns these results. Members take values 0 to 9 in declared
 * order, and every member except None carries a LocalizableName key.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public enum GmAllowsError
    {
        /// <summary>
        /// None is 0 and so the default value; it is the only member without a LocalizableName key.
        /// </summary>
        None,
        [LocalizeEnum.LocalizableName("ML_ErrorItemType")]
        Plant,
        [LocalizeEnum.LocalizableName("ML_ErrorItemStatus")]
        Status,
        [LocalizeEnum.LocalizableName("ML_ErrorStorageLocation")]
        StorageLocation,
        [LocalizeEnum.LocalizableName("ML_ErrorStockType")]
        Stocktype,
        [LocalizeEnum.LocalizableName("ML_ErrorContainerType")]
        Containertype,
        [LocalizeEnum.LocalizableName("ML_NotFillable")]
        NotFillable,
        [LocalizeEnum.LocalizableName("ML_ErrorIncompatibleProduct")]
        IncompatibleProduct,
        [LocalizeEnum.LocalizableName("ML_ProductNotAuthorized4EmptyMaterial")]
        NotAuthorized4EmptyMaterial,
        [LocalizeEnum.LocalizableName("ML_ProductNotAuthorized4FullMaterial")]
        NotAuthorized4FullMaterial
    }
}
