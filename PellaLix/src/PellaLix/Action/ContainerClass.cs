/*
 * Names five container kinds; members take implicit values 0 through 4.
 */
namespace PellaLix.Action
{
    public enum ContainerClass
    {
        Cylinder,
        Bundle,
        IceBin,
        Pallet,
        Generic
    }
}
