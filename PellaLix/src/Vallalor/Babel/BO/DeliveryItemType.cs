/*
 * Item kinds numbered explicitly from 1 to 9, so the default value 0 matches no named member;
 * Return and AnyReturn share the ML_Return key.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public enum DeliveryItemType
    {
        [LocalizeEnum.LocalizableName("ML_Return")]
        Return = 1,
        [LocalizeEnum.LocalizableName("ML_Claim")]
        Claim = 2,
        [LocalizeEnum.LocalizableName("ML_Service")]
        Service = 3,
        [LocalizeEnum.LocalizableName("ML_Component")]
        Component = 4,
        [LocalizeEnum.LocalizableName("ML_Stock")]
        Stock = 5,
        [LocalizeEnum.LocalizableName("ML_Outbound")]
        Outbound = 6,
        [LocalizeEnum.LocalizableName("ML_Deliver")]
        AnyDeliver = 7,
        [LocalizeEnum.LocalizableName("ML_Return")]
        AnyReturn = 8,
        [LocalizeEnum.LocalizableName("ML_PO_Return")]
        DeliverReturnsPo = 9,
        /// <summary>
        /// MP and Normal are aliases with values 7 and 8. They compare equal to AnyDeliver and
        /// AnyReturn and cannot be told apart at run time.
        /// </summary>
        MP = AnyDeliver,
        Normal = AnyReturn
    }
}
