using System;
using Vallalor.Babel.Process;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// One scanned container in a container list, with the return plant or product it was listed
    /// for. Position type and status are set by the process that lists it.
    /// </summary>
    public class ContainerListPosition : ABoObject
    {
        private IContainer container;
        private string returnPlant = String.Empty;
        private Product product;
        private ContainerListPositionType positionType;
        private SelectionItemType status = SelectionItemType.None;

        public ContainerListPosition(IContainer container)
        {
            this.container = container;
        }

        public ContainerListPosition(IContainer container, string returnPlant) : this(container)
        {
            this.returnPlant = returnPlant;
        }

        public ContainerListPosition(IContainer container, Product product) : this(container)
        {
            this.product = product;
        }

        public IContainer Container
        {
            get { return container; }
        }

        public string Barcode
        {
            get { return container.Barcode; }
        }

        public Product Product
        {
            get { return product; }
        }

        public string ReturnPlant
        {
            get { return returnPlant; }
        }

        public ContainerListPositionType PositionType
        {
            get { return positionType; }
            set { positionType = value; }
        }

        public SelectionItemType Status
        {
            get { return status; }
            set { status = value; }
        }

        public string DisplayedBarcode
        {
            get { return container.Barcode; }
        }

        /// <summary>
        /// The listed product's number if one was given, else the container's material for its
        /// current fill state.
        /// </summary>
        public string DisplayedMaterialNumber
        {
            get
            {
                if (product != null)
                    return product.ProductNumber;
                return container.IsFull ? container.MatNrFull : container.MatNrEmpty;
            }
        }

        public string DisplayedScannedType
        {
            get { return container.IsFull ? manager.GetString("FULL") : manager.GetString("EMPTY"); }
        }

        public string DisplayedReturnPlant
        {
            get { return returnPlant; }
        }
    }
}
