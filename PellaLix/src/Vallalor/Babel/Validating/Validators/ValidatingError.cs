/*
 * Lists the validation results as a plain enum with no explicit values, each member naming one
 * result.
 */
namespace Vallalor.Babel.Validating.Validators;

/// Validierungsergebnisse.
public enum ValidatingError
{
    /// <summary>
    /// No member sets a value, so this one is 0 and each later member counts up by one in
    /// declaration order. Inserting, removing or reordering members shifts every value after that
    /// point, which matters anywhere these results are stored or compared as integers.
    /// </summary>
    ContainerPicked,
    PlantChangeWithoutAuth,
    WrongCompanyCode,
    ContainerOffline,
    WrongContainerType,
    IncompleteServerData,
    TemporaryContainerScanned,
    TemporaryBarcodeScanned,
    WrongDateTimeFormat,
    NoValidEmptyMaterial,
    NoValidFullMaterial,
    NoValidContentMaterial,
    NoValidActualAmount,
    NoValidCustomerNumber,
    MissingAufnr,
    MissingMaxCylQty,
    MissingNextImpdate,
    MissingContainerNumb,
    MissingActualtare,
    MissingCertifnumber,
    MissingCleandate,
    MissingCompletetare,
    MissingManufbatch,
    MissingManufcylnumber,
    MissingManufdate,
    MissingManufId,
    MissingOrigincode,
    MissingTestPressure,
    MissingTextoncyl,
    MissingValvesernumber,
    MissingWatercapa,
    MissingWeight,
    MissingWorkingpressure,
    MissingPorousMass,
    MissingBatchNumber,
    IncompleteClientData,
    BundledCylinderScanned,
    WrongPlant,
    WrongStorageLocation,
    WrongStockType,
    WrongContainerState,
    ExpiredTestDate,
    ExpiredBestBeforeDate,
    UnderRunMinRemainingShelfLife,
    ContainerMessageError,
    ContainerMessageInfo,
    ExistingManufDataCylinder,
    ContainerScrapped,
    OwnershipMismatch,
    /// <summary>
    /// Fiftieth member, so its value is 49.
    /// </summary>
    UnexpectedError
}
