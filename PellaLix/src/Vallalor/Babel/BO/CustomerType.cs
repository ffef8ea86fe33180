/*
 * Principal is 0 and therefore the default, Recipient is 1, and both carry LocalizableName keys.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public enum CustomerType
    {
        [LocalizeEnum.LocalizableName("ML_principal")]
        Principal,
        [LocalizeEnum.LocalizableName("ML_recipient")]
        Recipient
    }
}
