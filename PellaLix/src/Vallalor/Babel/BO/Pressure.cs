/*
 * Eight values numbered 0 to 7 in declared order, each with a LocalizableName key. Bar300 is 0 and
 * therefore the default value of an unassigned field, not Empty or Undetermined.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public enum Pressure
    {
        [LocalizeEnum.LocalizableName("ML_Bar300")]
        Bar300,
        [LocalizeEnum.LocalizableName("ML_Bar200")]
        Bar200,
        [LocalizeEnum.LocalizableName("ML_Bar150")]
        Bar150,
        [LocalizeEnum.LocalizableName("ML_OtherPressure")]
        OtherPressure,
        [LocalizeEnum.LocalizableName("ML_Dissolved")]
        Dissolved,
        [LocalizeEnum.LocalizableName("ML_NotApplicable")]
        NotApplicable,
        [LocalizeEnum.LocalizableName("ML_emptyText")]
        Empty,
        [LocalizeEnum.LocalizableName("ML_Undetermined")]
        Undetermined
    }
}
