/*
 * Five cases numbered 0 to 4, with Product as the default.
 */
namespace Vallalor.Babel.BO.Util
{
    public enum AvailableDataForQuantity
    {
        Product, 
        ContainerTypeOnly,
        ContainerStatusOnly,
        ContainerTypeAndStatus,
        NoContainerNoStatus
    }
}
