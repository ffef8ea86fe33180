/*
 * Picked containers are read one at a time by index next to PickedContainerCount; QuantityActual,
 * ItemNumber and MatNr are settable.
 */
namespace Vallalor.Babel.BO
{
    public interface IItem
    {
        public int PickedContainerCount { get;  }
        public decimal QuantityActual { get; set; }
        public IContainer GetPickedContainer(int index);
        public bool ContainerIsAlreadyPicked(IContainer container);
        public string ItemNumber { get; set; }
        public string MatNr { get; set; }
    }
}
