/*
 * Manages picked containers: add, remove, read by index, clear all, and test whether a container
 * is already picked.
 */
namespace Vallalor.Babel.BO
{
    public interface IPickable
    {
        public void AddPickedContainer(IContainer container);
        public void RemovePickedContainer(IContainer container);
        public IContainer GetPickedContainer(int index);
        public void ClearPickedItems();

        public bool ContainerIsAlreadyPicked(IContainer container);
    }
}
