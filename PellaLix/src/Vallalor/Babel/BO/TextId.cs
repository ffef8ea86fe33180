/*
 * Five text identifiers numbered 0 to 4, each with a LocalizableName key. CompanyName uses
 * ML_textCompanyName and PrintFooter uses ML_labelPrintFooterText.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    public  enum TextId
    {
        [LocalizeEnum.LocalizableName("ML_FillingMedical")]
        FillingMedical,
        [LocalizeEnum.LocalizableName("ML_Analysis")]
        Analysis,
        [LocalizeEnum.LocalizableName("ML_textCompanyName")]
        CompanyName,
        [LocalizeEnum.LocalizableName("ML_labelPrintFooterText")]
        PrintFooter,
        [LocalizeEnum.LocalizableName("ML_RetestQA")]
        RetestQa,
    }
}
