/*
 * Seven column kinds, numbered 0 to 6 in declared order, each tagged with a LocalizableName key.
 * Their names match the Displayed properties of IContainerItem one for one, from Barcode through
 * FillCounter.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public enum ContainerListColumnType
    {
        [LocalizeEnum.LocalizableName("ML_Barcode")]
        Barcode,
        [LocalizeEnum.LocalizableName("ML_ScannedType")]
        ScannedType,
        [LocalizeEnum.LocalizableName("ML_ContainerType")]
        ContainerType,
        [LocalizeEnum.LocalizableName("ML_MaterialNumber")]
        MaterialNumber,
        [LocalizeEnum.LocalizableName("ML_MaterialDescription")]
        MaterialDescr,
        [LocalizeEnum.LocalizableName("ML_ReturnPlant")]
        ReturnPlant,
        [LocalizeEnum.LocalizableName("ML_FillCounter")]
        FillCounter
    }
}
