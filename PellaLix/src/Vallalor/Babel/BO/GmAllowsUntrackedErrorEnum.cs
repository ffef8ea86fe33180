/*
 * IncompatibleProduct is 0 and the default, with GmIncompatibleProduct as an alias for it.
 * UntrackedPending has no key, and None is 3.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public enum GmAllowsUntrackedError
    {
        [LocalizeEnum.LocalizableName("ML_IncompatibleProduct")]
        IncompatibleProduct,
        [LocalizeEnum.LocalizableName("ML_ProductIsTracked")]
        Tracked,
        UntrackedPending,
        [LocalizeEnum.LocalizableName("ML_emptyText")]
        None,
        GmIncompatibleProduct = IncompatibleProduct
    }
}
