/*
 * Defines analysis modes, each labelled through a resource key, and alias names that reuse the
 * numbers of labelled modes.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Analysis modes; each member's label comes from the resource key in its attribute.
    /// </summary>
    public enum Analysis
    {
        [LocalizeEnum.LocalizableName("ML_NoAnalysis")]
        NoAnalysis,
        [LocalizeEnum.LocalizableName("ML_IndividualAnalysis")]
        IndividualAnalyses,
        [LocalizeEnum.LocalizableName("ML_FillingStationBatchAnalysis")]
        FillingStationBatchAnalysis,
        [LocalizeEnum.LocalizableName("ML_R3BatchAnalysis")]
        R3BatchAnalysis,
        [LocalizeEnum.LocalizableName("ML_R3BatchGroupAnalysis")]
        R3BatchGroupAnalysis,
        /// <summary>
        /// The aliases take their targets' values, so AcceptanceOfProducts equals
        /// FillingStationBatchAnalysis (2) and ExportAnalysis equals R3BatchGroupAnalysis (4).
        /// </summary>
        AcceptanceOfProducts = FillingStationBatchAnalysis,
        StorageAcceptance = R3BatchAnalysis,
        ExportAnalysis = R3BatchGroupAnalysis,
    }
}
