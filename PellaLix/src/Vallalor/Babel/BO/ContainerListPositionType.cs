/*
 * Six position kinds with explicit values 0 to 5, each tagged with a LocalizableName key. None is
 * 5, not 0, so an unassigned field of this type holds GoodsMovement; test for None explicitly
 * rather than relying on the default.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public enum ContainerListPositionType
    {
        [LocalizeEnum.LocalizableName("ML_ContainerListPositionTypeGoodsMovement")]
        GoodsMovement = 0,
        [LocalizeEnum.LocalizableName("ML_ContainerListPositionTypeDelivery")]
        Delivery = 1,
        [LocalizeEnum.LocalizableName("ML_ContainerListPositionTypeUnchanged")]
        Unchanged = 2,
        [LocalizeEnum.LocalizableName("ML_ContainerListPositionTypeCostCenter")]
        CostCenter = 3,
        [LocalizeEnum.LocalizableName("ML_ContainerListPositionTypeProductionOrder")]
        ProductionOrder = 4,
        [LocalizeEnum.LocalizableName("ML_ContainerListPositionTypeNone")]
        None = 5,
    }
}
