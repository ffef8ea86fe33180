/*
 * Defines container kinds, each labelled through a resource key, and alias names that reuse
 * existing values.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// None comes first, so an unset container type reads as None.
    /// </summary>
    public enum ContainerType
    {
        [LocalizeEnum.LocalizableName("ML_noContainerType")]
        None,
        [LocalizeEnum.LocalizableName("ML_cylinder")]
        Cylinder,
        [LocalizeEnum.LocalizableName("ML_Bundle")]
        Bundle,
        [LocalizeEnum.LocalizableName("ML_IceBin")]
        IceBin,
        [LocalizeEnum.LocalizableName("ML_Pallet")]
        Pallet,
        [LocalizeEnum.LocalizableName("ML_GenericContainer")]
        Generic,
        [LocalizeEnum.LocalizableName("ML_Offline")]
        Offline,
        /// <summary>
        /// The aliases share values, so Any equals None (0), Bottle equals Cylinder (1), Tank
        /// equals IceBin (3) and Canister equals Generic (5); a switch cannot have cases for both
        /// names of a pair.
        /// </summary>
        Any = None,
        Bottle = Cylinder,
        Tank = IceBin,
        Canister = Generic
    }
}
