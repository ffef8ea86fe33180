using System;
using Vallalor.Babel.Exceptions;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Item of a ContainerList: the containers listed on it, whatever their product. Each listed
    /// container counts one into the actual quantity.
    /// </summary>
    public class ContainerListItem : AItem, IItem
    {
        private string itemNumber = String.Empty;
        private string matNr = String.Empty;
        private decimal quantityActual = 0;

        public ContainerListItem()
        {
        }

        /// <summary>
        /// Lists a container.
        /// </summary>
        /// <exception cref="ContainerAlreadyDeliveredException">
        /// Thrown if the container is already on this item.
        /// </exception>
        public void Add(IContainer container)
        {
            if (ContainerIsAlreadyPicked(container))
                throw new ContainerAlreadyDeliveredException();
            pickedContainer.Add(container);
            quantityActual++;
        }

        public void Remove(IContainer container)
        {
            if (pickedContainer.Remove(container))
                quantityActual--;
        }

        public decimal QuantityActual
        {
            get { return quantityActual; }
            set { quantityActual = value; }
        }

        public string ItemNumber
        {
            get { return itemNumber; }
            set { itemNumber = value; }
        }

        public string MatNr
        {
            get { return matNr; }
            set { matNr = value; }
        }
    }
}
