/*
 * Six search fields numbered 0 to 5, each with a LocalizableName key. Barcode is the default, and
 * Containernumb uses the key ML_serialNumber.
 */
using BabelGlobalUtil.Localization;

namespace Vallalor.Babel.BO.Util
{
    public enum TestSearchCriteria
    {
        [LocalizeEnum.LocalizableName("ML_barcode")]
        Barcode,
        [LocalizeEnum.LocalizableName("ML_serialNumber")]
        Containernumb,
        [LocalizeEnum.LocalizableName("ML_ownerNumber")]
        CustomerNumber,
        [LocalizeEnum.LocalizableName("ML_manufacturer")]
        ManufacturerId,
        [LocalizeEnum.LocalizableName("ML_manufacturerSerialNumbder")]
        ManufCylNumber,
        [LocalizeEnum.LocalizableName("ML_stampedFor")]
        StampedFor
    }
}
