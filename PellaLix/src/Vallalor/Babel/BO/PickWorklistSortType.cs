/*
 * Six sort keys numbered 0 to 5 in declared order, each with a LocalizableName key. DeliveryNumber
 * is the default, and CustomerName1 uses the key ML_CustomerName.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public enum PickWorklistSortType
    {
        [LocalizeEnum.LocalizableName("ML_DeliveryNr.")]
        DeliveryNumber,
        [LocalizeEnum.LocalizableName("ML_DeliveryDate")]
        DeliveryDate,
        [LocalizeEnum.LocalizableName("ML_CustomerName")]
        CustomerName1,
        [LocalizeEnum.LocalizableName("ML_ShipmentNumber")]
        ShipmentNumber,
        [LocalizeEnum.LocalizableName("ML_ShipToParty")]
        ShipToParty,
        [LocalizeEnum.LocalizableName("ML_DriverName")]
        DriverName
    }
}
