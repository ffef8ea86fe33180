using System;
using System.Collections.Generic;
using Vallalor.Babel.Util;
using Vallalor.Babel.Persistence;

namespace Vallalor.Babel.BO
{
	/// <summary>
	/// This class represents goods movements on containers.
	/// </summary>
	public abstract class AGoodsMovement : ABoObject, IGoodsMovement
    {
        #region Constants

		// From Blocked/ claimed
		public const string FromBlocked = "343";
		public const string FromClaimed = "453";

		// Move to blocked/claimed
		public const string ToBlocked = "344";
		public const string ToClaimed = "454";

        /// <summary>
        /// Goods movements to a different storage location, can be reversed in last transaction
        /// </summary>
        public const string ToOtherStorageLocation = "311";

		/// <summary>
		/// Product rededication can be reversed in last transaction
		/// </summary>
		public const string ProductRededication = "309";

		/// <summary>
		/// Movement type "release quality inspection order to unlimited use stock"
		/// </summary>
		public const string Quality2Free = "321";

		/// <summary>
		/// Movement type 553 - Other scrap
		/// </summary>
		public const string Scrap = "553";
		
		//
		// GR movements
		// 
		
		/// <summary>
		/// Valid for QS, BS, CS and FU container
		/// </summary>
		public const string GoodsReceipt = "101";

		/// <summary>
		/// P2P
		/// </summary>
		public const string P2P = "301";

		/// <summary>
		/// P2P no SAP update
		/// </summary>
		public const string P2PNoSapUpdate = "300";

		/// <summary>
		/// From blocked/ claimed with SAP/BW update for storage location,
		/// cannot be reversed
		/// </summary>
		public const string P2PClaim = "455";
		
		public const string GiCostcenter = "201";
		public const string GrCostcenter = "202";
		
		public const string GiProductionOrder = "261";
		public const string GrProductionOrder = "262";
		
		public const string GiWithoutOrder = "501";
		public const string GiSubcontract = "541";

		/// <summary>
		/// Unknown Movement from BW report
		/// </summary>
		public const string UnknownMovement = "222";
		
		public const string SpecStockVendor = "O";
		public const string SpecStockCustomer = "E";

        #endregion

        #region Members

		/// <summary>
		/// The number generator for the items
		/// </summary>
		private int nextItemNr = 0;

		/// <summary>
		/// List containing goods movement items
		/// </summary>
        private List<IItem> items = new List<IItem>();

		bool picked = false;

        protected string postingDate = string.Empty;
        protected string headerText = string.Empty;
        #endregion

        #region Constructors

        /// <summary>
        /// Default empty constructor
        /// </summary>
        public AGoodsMovement()
        {
        }

        #endregion

        #region Functions

		/// <summary>
		/// Add a new container that is picked.
        /// 
		/// create a new goods movement item for that container
		/// if it doesn't exist
		/// </summary>
		/// <param name="container">container</param>
        public virtual void Add(IContainer container)
        {
            bool isAdded = false;
            // Every entry in items must be a GMItem, or this cast throws InvalidCastException.
            foreach (GMItem item in this.items)
            {
                //Iron out remaining quantiy 		

                if (item.Accepts(container))
                {
                    // The first accepting item wins, so the order of items decides where the
                    // container goes.
                    item.AddPickedContainer(container);
                    isAdded = true;
                    break;
                }
            }

			if(!isAdded)
			{
				// Only cylinders and bundles carry a batch number; other containers start a new
				// item with an empty batch.
				string batchNumber = string.Empty;
				if(container is Cylinder)
					batchNumber = (container as Cylinder).BatchNumber;
				else if(container is Bundle)
					batchNumber = (container as Bundle).BatchNumber;

				// The material follows the fill state: the full material for full containers,
				// otherwise the empty one.
				GMItem newItem = new GMItem(GetNextItemNumber(), 
					container.IsFull ? container.MatNrFull : container.MatNrEmpty, 
					container.IsFull,
					batchNumber,
					container.AufNr, container.PosNr, container.StorageLoc);

				// Lets the subclass fill in the item before the container and the item are added.
				PopulateNewItem(newItem);
				newItem.AddPickedContainer(container);
				items.Add(newItem);
			}

            // A full ice bin also books its content as an untracked quantity under the bin's
            // batch. Convert.ToInt16 throws OverflowException outside -32768 to 32767.
            if (container is IceBin && container.IsFull)
            {
                IceBin icebin = container as IceBin;
                MassProduct massProduct = new MassProduct(this.sessionService.GetProduct(icebin.ContentMatNr));
                massProduct.Quantity = Convert.ToInt16(icebin.ActualAmount);
                massProduct.Unit = icebin.AmountUnit;
                this.AddUntracked(massProduct, icebin.BatchNumber);
            }
        }

        protected virtual void AddIcebin(IceBin icebin)
        {
            // Used here only to find a matching item; this quantity is never added to the item.
            MassProduct massProduct = new MassProduct(this.sessionService.GetProduct(icebin.ContentMatNr));
            massProduct.Quantity = Convert.ToInt16(icebin.ActualAmount);


            bool added = false;
            foreach (GMItem item in this.items)
            {
                //Iron out remaining quantiy 		
                if (item.Accepts(massProduct, icebin.BatchNumber))
                {
                    item.AddPickedContainer(icebin);
                    return;
                }
            }

            if (!added)
            {
                GMItem newItem = new GMItem(GetNextItemNumber(), 
                    icebin.ContentMatNr, true, 
                    icebin.BatchNumber,
                    icebin.AufNr, icebin.PosNr, icebin.StorageLoc);

                PopulateNewItem(newItem);
                newItem.Unit = icebin.AmountUnit;
                newItem.AddPickedContainer(icebin);
                items.Add(newItem);
            }
        }

        /// <summary>
        /// Adds an amount of goods without container.
        /// </summary>
        /// <param name="untracked">untracked goods with product and quantity</param>
        /// <param name="batchnumber">batch number</param>
        public virtual void AddUntracked(IUntracked untracked, string batchnumber)
        {
            bool added = false;

            // Returning right after Remove is what keeps the foreach safe from a
            // modified-collection exception.
            foreach (GMItem item in items)
            {
                //Iron out remaining quantiy 		
                if (item.Accepts(untracked, batchnumber))
                {
                    // A negative quantity reduces the item. Example: 5 plus -7 gives -2, which is
                    // clamped to 0, and the item is removed.
                    item.QuantityActual = item.QuantityActual + untracked.Quantity;

                    if (item.QuantityActual <= 0)
                    {
                        item.QuantityActual = 0;
                        this.items.Remove(item);
                    }
                    return;
                }
            } 

            // With no matching item, a zero or negative quantity is ignored and no item is
            // created.
            if (!added && untracked.Quantity > 0)
            {
                GMItem item = new GMItem(this.GetNextItemNumber(), untracked.Product, batchnumber, "", "");
                this.PopulateNewItem(item);
                item.Unit = untracked.Unit;
                item.QuantityActual = item.QuantityActual + untracked.Quantity;
                this.items.Add(item);
            }
        }

		/// <summary>
		/// Returns if there're still containers that need to be 
		/// palletised.
		/// </summary>
		/// <value>
        /// true|false is there are containers that need to be palletised.
		/// </value>
		public bool HasCylinders2Palletise
		{
            get
            {
                foreach (GMItem item in Items)
                {
                    foreach (IContainer container in item.PickedContainer)
                    {
                        // A picked cylinder with no pallet still needs palletising; bundles and
                        // other containers never do.
                        if (container is Cylinder && (container as Cylinder).Pallet == null)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
		}

		/// <summary>
		/// Returns a list of all cylinders tthat have been picked and still 
		/// need to be palletised by palletisation dialog.
		/// </summary>
		public virtual List<Cylinder> GetCylinders2Palletise()
		{
			List<Cylinder> cylinders2palletise = new List<Cylinder>();
			foreach(IItem item in items)
			{
				foreach(IContainer container in (item as GMItem).PickedContainer)
				{
					// Same rule as HasCylinders2Palletise. Both must stay in step.
					if(container is Cylinder && (container as Cylinder).Pallet == null)
					{
						cylinders2palletise.Add(container as Cylinder);
					}
				}
			}
			return cylinders2palletise;
		}

		/// <summary>
		/// Expensive search method to find all configurable items on delivery.
		/// </summary>
		/// <returns>Configurable items.</returns>
        public List<GMItem> GetConfigurableItems()
        {
            List<GMItem> configurableItems = new List<GMItem>();
            
            foreach (GMItem item in this.items)
            {
                // An item counts as configurable when it has a sales order; SalesOrder must be
                // non-null.
                if (!item.SalesOrder.Equals(string.Empty))
                {
                    configurableItems.Add(item);
                }
            }

            return configurableItems;
        }
      
        /// <summary>
        /// This methods check whether a untracked product can be added
        /// beeing stored in a gm object. This method must be overridden 
        /// by container object. Untracked products as ABP need to allow
        /// containers to ensure driver can not book twice. A second booking
        /// needs to change the quantity on the existing container.
        /// </summary>
        /// <returns>true if allowed, false otherwise</returns>
        public virtual GMAllowsUntrackedError AllowsUntracked(IUntracked untracked)
        {
            // The default allows any untracked product.
            return new GMAllowsUntrackedError(GmAllowsUntrackedError.None);
        }

		/// <summary>
		/// Resets all attributes of the goods movement.
		/// </summary>
		public virtual void Clear()
		{
			// Numbering restarts at 1 and a new list replaces the old one, so references taken
			// earlier from Items no longer see changes. The posting date and header text are kept.
			nextItemNr = 0;
			items = new List<IItem>();
			picked = false;
        }

        protected abstract void PopulateNewItem(GMItem item);

        /// <summary>
        /// This method checks wheter a goods movement allows the given container.
        /// </summary>
        /// <param name="container">container (Cylinder, Bundle)</param>
        /// <returns>true if allowed, false otherwise</returns>
        public abstract GmAllowsError AllowsContainer(IContainer container);

        #endregion

        #region Properties

        /// <summary>
        /// Returns the goods movemtn number.
		/// </summary>
		public abstract string Number { get; set; }

        /// <summary>
		/// Returns the posting date of the goods movement.
		/// </summary>
		public String PostingDate 
        {
			get 
            { 
                return this.postingDate; 
            }
			set 
            { 
                this.postingDate = value; 
            }
		}

		/// <summary>
		/// Returns the header text of the goods movement.
		/// </summary>
		public String HeaderText 
        {
			get 
            { 
                return this.headerText; 
            }
			set 
            { 
                this.headerText = value; 
            }
		}

        /// <summary>
        /// Returns the list of goods movement items.
        /// </summary>
        public virtual List<IItem> Items
        {
            get { return this.items; }
        }
		
        /// <summary>
        /// Goods movement can be picked and posted by the driver. If for example 
		/// a container has been picked, but not been delivered the driver can 
		/// store the container as pickup abd post it later on to the inventory.
        /// </summary>
        /// <returns>true, if the item is picked, else false.</returns>
        public bool IsPicked
        {
            get { return picked; }
            set { picked = value; }
        }

        /// <summary>
        /// Checks whether subclasses are loaded.
        /// </summary>
        public bool IsLoaded
        {
            get { return false; }
        }

        /// <summary>
        /// Checks whether an goods movemnt has beec uploaded.
        /// </summary>
        public bool IsUpdated
        {
            get { return false; }
        }

		/// <summary>
		/// Returns the next item number. The counter
		/// is increased by 1 and returned back.
		/// </summary>
		/// <returns>next item number</returns>
		protected int GetNextItemNumber()
		{
			// Pre-increment, so the first call after construction or Clear returns 1.
			return ++nextItemNr;
		}

		/// <summary>
		/// Is it possible to pick containers from a storage location.
        /// </summary>
        /// <param name="storageLocation">storage location</param>
        /// <returns>true, if allowed, else false.</returns>
		public bool AllowsStorageocation(String storageLocation)
		{
		    // Every storage location is allowed, whatever the argument.
		    return true;
		}

        #endregion
    }
}
