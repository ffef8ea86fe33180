/*
 * Pallet is a container whose cylinders are held in a CylinderList and whose capacity comes from
 * the pallet record's maximum cylinder quantity. Palletisation takes a pallet and groups its
 * cylinders into PalletisationItems by product number and status, keeping the pallet's cylinder
 * list in step as cylinders are added or removed. PalletisationItem counts the cylinders of one
 * group through the inherited picked-container count and supplies product data for display. Pallet
 * also snapshots its cylinder list for undo, and CloneUndoData must run before PerformUndo.
 */
using System;
using System.Collections.Generic;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.BO
{

    public class Pallet : AContainer
    {
        private CylinderList cylinder;
		private SapWas.ZMCT_PALLETDATA palletData;
        private List<Cylinder> undoCylinder;

        #region ctor
		public Pallet(SapWas.ZMCT_PALLETDATA palletData, SapWas.ZMCT_CONTAINDATA containerData) 
			: base (containerData)
        {
			// Builds its own pallet record, taking only CONTAINERID, MANDT and MAXCYLQTY from the
			// argument, and starts with an empty cylinder list.
			this.palletData = new SapWas.ZMCT_PALLETDATA();
			this.palletData.CONTAINERID = palletData.CONTAINERID;
			this.palletData.MANDT = palletData.MANDT;
			this.palletData.MAXCYLQTY = palletData.MAXCYLQTY;
            cylinder = new CylinderList(this, null);
        }

		public Pallet()
        {
            palletData = new SapWas.ZMCT_PALLETDATA();

            // MaxCylinderQuantity starts empty, so it must be set to an integer string before
            // Palletisation.AddCylinder parses it.
            MaxCylinderQuantity = string.Empty;

            ContainerType = "03";
            cylinder = new CylinderList(this, null);
        }
        #endregion ctor

        #region Properties
		public virtual SapWas.ZMCT_PALLETDATA PalletData
		{
			get
			{
				return palletData;
			}
		}

		public virtual string MaxCylinderQuantity
		{
			get { return palletData.MAXCYLQTY; }
			set 
			{
				// Only a change sets PropertyChanged: "10" over "10" does nothing, and "12" over
				// "10" stores the new value. Null is stored as an empty string and always flags a
				// change.
				if (value == null || (!(value.Equals(palletData.MAXCYLQTY))))
				{
					palletData.MAXCYLQTY = (value != null? value : string.Empty);
					this.PropertyChanged = true;
				}
			}
		}

        public virtual CylinderList Cylinder
        {
            get { return cylinder; }
            set { cylinder = value; }
        }

        /// <summary>
        /// A pallet reports itself as both full and empty, and assignments to either property are
        /// ignored.
        /// </summary>
        public override bool IsFull
        {
            get
            {
                return true;
            }
            set
            {}
        }

        public override bool IsEmpty
        {
            get
            {
                return true;
            }
            set
            {}
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Überprüft ob die transmittierte Flasche Bestandteil 
        /// dieser Palette ist.
        /// </summary>
        /// <param name="cyl">zu überprüfende Flasche</param>
        /// <returns>true wenn zugeordnet</returns>
        public bool ContainsCylinder(Cylinder cyl)
        {
            foreach(Cylinder existingCyl in cylinder)
            {
                // Matches on ContainerId rather than on the Cylinder object passed in.
                if (cyl.ContainerId == existingCyl.ContainerId)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion Methods

        #region Overrides
        public override void CloneUndoData()
        {
            base.CloneUndoData();
            // Copies the current cylinder references into a new list, so later changes to Cylinder
            // do not alter the snapshot.
            undoCylinder = new List<Cylinder>();
            foreach (Cylinder c in Cylinder)
            {
                undoCylinder.Add(c);
            }
        }

        public override void DeleteUndoData()
        {
            base.DeleteUndoData();
            undoCylinder = null;
        }

        public override void PerformUndo()
        {
            base.PerformUndo();
            // The cylinder list is rebuilt from the snapshot only while the session is offline;
            // undoCylinder must have been filled by CloneUndoData first, or the foreach has no
            // list to read.
            if (!session.BabelIsOnline)
            {
                Cylinder = new CylinderList(this, null);
                foreach (Cylinder c in undoCylinder)
                {
                    Cylinder.Add(c);
                }
            }
        }
        #endregion Overrides
    }

    public class Palletisation
    {
        #region Members
        /// <summary>
        /// Außenverpackung 
        /// </summary>
        private Pallet pallet = null;
        /// <summary>
        /// Liste PalletisationItems
        /// </summary>
        private List<PalletisationItem> palletisationItems = new List<PalletisationItem>();
        /// <summary>
        /// Aktuelle Itemnummer
        /// </summary>
        private int currentItemNumber = 0;
        #endregion Members

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="pallet"></param>
        public Palletisation(Pallet pallet)
        {
            this.pallet = pallet;
            // These cylinders are already on the pallet, so AddCylinder skips both the capacity
            // check and the list add for them, and the list being enumerated is not modified.
            foreach (Cylinder cyl in pallet.Cylinder)
            {
                AddCylinder(cyl);
            }
        }

        /// <summary>
        /// Property über die die PalletisationItems abgearbeitet werden können.
        /// </summary>
        public List<PalletisationItem> PalletisationItems
        {
            get { return palletisationItems; }
        }

        #region Properties
        /// <summary>
        /// Package
        /// </summary>
        public Pallet Pallet
        {
            get { return pallet; }
            set { pallet = value; }
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Fügt einen Flasche in die Außenverpackung hinzu.
        /// </summary>
        /// <param name="cylinder">Der Flasche</param>
        public void AddCylinder(Cylinder cylinder)
        {
            Product product = null;
            bool addToPallet = false;
            // Capacity applies only to cylinders not yet on the pallet. With MaxCylinderQuantity
            // "2" and two cylinders loaded, a third throws PalletIsFullException, while re-adding
            // one of the two passes.
            if (pallet.Cylinder.Count >= Int32.Parse(pallet.MaxCylinderQuantity) && !pallet.ContainsCylinder(cylinder))
            {
                throw new PalletIsFullException();
            }
            // The grouping product follows the status: "02" uses the full product and "01" the
            // empty one. The status must be one of these, because product is dereferenced below.
            if (cylinder.Status.Equals("02"))
            {
                product = cylinder.FullProduct;
            }
            else if (cylinder.Status.Equals("01"))
            {
                product = cylinder.EmptyProduct;
            }      
                  
            // Every item with the same product number and status receives the cylinder, while the
            // pallet gets it only once.
            foreach (PalletisationItem item in palletisationItems)
            {
                if (product.ProductNumber.Equals(item.Productnumber) && cylinder.Status.Equals(item.Status))
                {
                    item.AddPickedContainer(cylinder);
                    if (!pallet.ContainsCylinder(cylinder))
                    {
                        pallet.Cylinder.Add(cylinder);
                    }
                    addToPallet = true;
                }
            }

            // When no item matches, a new one is opened with the next item number, e.g. "3" after
            // two items were created.
            if (!addToPallet)
            {
                PalletisationItem item = new PalletisationItem(product, cylinder.Status, GetNextItemNumber());
                item.AddPickedContainer(cylinder);
                palletisationItems.Add(item);
                if (!pallet.ContainsCylinder(cylinder))
                {
                    pallet.Cylinder.Add(cylinder);
                }
            }            
        }

        public void RemoveCylinder(Cylinder cylinder)
        {
            // Removes the cylinder from the pallet and from the items holding it; an item left
            // with no cylinders is dropped.
            foreach (PalletisationItem item in palletisationItems)
            {
                pallet.Cylinder.Remove(cylinder);

                if (item.ContainerIsAlreadyPicked(cylinder))
                {
                    item.RemovePickedContainer(cylinder);
                    if (item.QuantityActual == 0)
                    {
                        palletisationItems.Remove(item);
                        // Returning right after Remove is needed, because continuing the foreach
                        // over the changed list throws.
                        return;
                    }
                }         
            }
        }

        /// <summary>
        /// Löst die Palette auf.
        /// </summary>
        public void BreakPallet()
        {
            // Clears items and pallet cylinders together; the item counter is not reset, so new
            // items continue the numbering.
            palletisationItems.Clear();
            pallet.Cylinder.Clear();
        }
        #endregion Public Methods

        private string GetNextItemNumber()
        {
            // Increments before formatting, so the first item is "1"; numbers are never reused
            // within one Palletisation.
            currentItemNumber++;
            return currentItemNumber.ToString();
        }
    }

    /// <summary>
    /// One group of pallet cylinders sharing a product and a status, shown in product item lists
    /// with fixed values for fields that do not apply to it.
    /// </summary>
    public class PalletisationItem : AItem, IProductItem
    {
        /// <summary>
        /// Das Produkt
        /// </summary>
        private Product product;
        /// <summary>
        /// Der Status voll/leer in Flaggenform
        /// </summary>
        private string status;
        /// <summary>
        /// eigene Itemnummer zur eindeutigen Identifizierung
        /// </summary>
        private string itemNumber;

        public PalletisationItem(Product product, string status, string itemNumber)
        {
            this.product = product;
            this.status = status;
            this.itemNumber = itemNumber;
        }

        #region Properties
        /// <summary>
        /// Produktenummer
        /// </summary>
        public string Productnumber
        {
            get
            {
                return product.ProductNumber;
            }
        }
        /// <summary>
        /// Status (voll in Flaggenform)
        /// </summary>
        public string Status
        {
            get { return status; }
            set { }
        }
        /// <summary>
        /// Zugeordnete Gefäße
        /// </summary>
        public int QuantityActual
        {
            // The count is the inherited picked-container count; assignments are ignored, as they
            // are for Status.
            get { return PickedContainerCount; }
            set { }
        }
        #endregion

        public string GetStatusString()
        {
            // The resource text follows the stored status, with "02" giving FULL and anything else
            // EMPTY, whereas DisplayedStatus asks the product instead.
            if (status.Equals("02"))
            {
                return manager.GetString("FULL");
            }
            return manager.GetString("EMPTY");
        }

        public DisplayType DisplayType
        {
            get
            {
                return DisplayType.Palletisation;
            }
        }

        public string DisplayedDescription
        {
            get
            {
                return product.GetProductDescription().Description;
            }
        }

        public string DisplayedMaterialNumber
        {
            get
            {
                return product.ProductNumber;
            }
        }

        public decimal DisplayedQuantityActual
        {
            get
            {
                return QuantityActual;
            }
        }

        public decimal DisplayedQuantityOrdered
        {
            get
            {
                // A pallet group has no ordered quantity, so zero is returned.
                return decimal.Zero;
            }
        }

        public string DisplayedSalesUnit
        {
            get 
            {
                return product.GetUnitDescription();
            }
        }

        public string DisplayedStatus
        {
            get
            {
                if (product.IsFull)
                {
                    return manager.GetString("FULL");
                }
                else
                {
                    return manager.GetString("EMPTY");
                }
            }
        }

        public string DisplayedVolume
        {
            get
            {
                return product.Volum.ToString();
            }
        }

        public string DisplayedVolumeUnit
        {
            get
            {
                return product.VolEh;
            }
        }

        public bool IsCustomerOwned
        {
            get
            {
                return product.IsCustomerOwned;
            }
        }

        public bool IsContainerProduct
        {
            get
            {
                return product.IsContainerProduct;
            }
        }

        public bool IsError
        {
            get
            {
                return false;
            }
        }

        public bool Modified
        {
            get
            {
                // Always reports itself as modified; assignments are ignored.
                return true;
            }
            set
            {
                //ignore!
            }
        }


        public bool DetailsDisplayed
        {
            get;
            set;
        }

        public string DisplayedItemType
        {
            get
            {
                return string.Empty;
            }
        }

        public string DisplayedStockType
        {
            get
            {
                return string.Empty;
            }
        }

        public string DisplayedStorageLocation
        {
            get
            {
                return string.Empty;
            }
        }

        public string DisplayedContainerType
        {
            get
            {
                return product.ContainerType;
            }
        }

        public string DisplayedSalesOrder
        {
            get
            {
                return string.Empty;
            }
        }

        public string DisplayedSalesOrderItem
        {
            get
            {
                return string.Empty;
            }
        }

        public string DisplayedItemNumber
        {
            get
            {
                // The number Palletisation assigned at creation, unique within that Palletisation.
                return itemNumber;
            }
        }
    }
}
