/*
 * Three check kinds, Filling 0, FullRededication 1 and EmptyRededication 2, each tagged with a
 * LocalizableName key; Filling is the default value.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public enum CompatibilityCheck
    {
        [LocalizeEnum.LocalizableName("ML_stationCheckFilling")]
        Filling = 0,
        [LocalizeEnum.LocalizableName("ML_stationCheckFullRededication")]
        FullRededication = 1,
        [LocalizeEnum.LocalizableName("ML_stationCheckEmptyRededication")]
        EmptyRededication = 2
    }
}
