/*
 * Error codes for session, user and object handling. Every member has an explicit value from 1 to
 * 25 with no gaps, so 0, the default of an unset ErrorType, matches no named member.
 */
namespace Vallalor.Babel.Session
{
    public enum ErrorType
    {
        SessionTimestampNotUpdatable =1,
        UserAlreadyRunsASession = 2,
        ConnectionNotPossible = 3,
        SessionDataNotValid = 4,
        UserNotExists = 5,
        UserNotUpdatable = 6,
        WrongPasswd = 7,
        ObjectNotLoadable = 8,
        ObjectNotRemovable = 9,
        ParameterNotExists = 10,
        ObjectNotRestorable = 11,
        ContainerNotFoundForId = 12,
        ContainerNotFoundForBarcode = 13,
        EnterIdOrBarcode = 14,
        InvalidType = 15,
        ContainerLocked = 16,
        LegacyMappingBC = 17,
        LegacyMappingID = 18,
        SessionNotExists = 19,
        LegacyMappingManufData = 20,
        LegacyMappingProduct = 21,
        LegacyMappingCustomer = 22,
        LoginToPlantNotAllowed = 23,
        ObjectNotFound = 24,
        InvalidUserPlant = 25
    }
}
