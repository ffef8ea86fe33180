/*
 * Green 0, Red 1 and Blue 2, each with a LocalizableName key; Green is the default value.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public enum DeliveryButtonColor
    {
        [LocalizeEnum.LocalizableName("ML_green")]
        Green = 0,
        [LocalizeEnum.LocalizableName("ML_Red")]
        Red = 1,
        [LocalizeEnum.LocalizableName("ML_blue")]
        Blue = 2
    }
}
