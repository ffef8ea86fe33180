/*
 * Models one goods movement item and keeps all of its values in a ZMCT_S_GM_ITEM_SOAP record,
 * which itemData hands over for transfer. Setting MatNr also resolves the cached Product through
 * the session service, and that product feeds the display members of IProductItem. Picked
 * containers are added and removed through the base class, after which QuantityActual is
 * recomputed. The Accepts overloads decide whether a scanned container, or an untracked product
 * with a batch, belongs to this item.
 */
using System;
using Vallalor.Babel.Util;
using SapWas;

namespace Vallalor.Babel.BO
{
    public class GMItem : AItem, IItem, IProductItem
    {
        private ZMCT_S_GM_ITEM_SOAP data; // Kapselt die SAP GoodsMvmtitem Informationen
        /// <summary>
        /// Resolved from MatNr by the session service; the display members that read it need it to
        /// be non-null.
        /// </summary>
        private Product product;

        /// <summary>
        /// The record is created first because every property below writes into it, and MatNr also
        /// resolves product. StorageLocation is not set here, so it keeps the record's default.
        /// </summary>
        public GMItem(int itemNr, string matNr, bool isFull, string batchNumber, string aufNr, string posNr)
        {
            this.data = new ZMCT_S_GM_ITEM_SOAP();

            this.ItemNumber = itemNr.ToString();
            this.MatNr = matNr;
            this.ContainerStatus = isFull ? "02" : "01"; // "02": Voll, "01" : Leer
            this.BatchNumber = batchNumber;
            this.SalesOrder = aufNr;
            this.SalesOrderItem = posNr;
            this.CorrespondingMatnr = string.Empty;
            this.OrderId = string.Empty;
            this.GlAccount = string.Empty;
        }

        /// <summary>
        /// Same as the first constructor but also sets StorageLocation, which Accepts(IContainer)
        /// compares.
        /// </summary>
        public GMItem(int itemNr, string matNr, bool isFull, string batchNumber, string aufNr, string posNr, string storageloc)
        {
            this.data = new ZMCT_S_GM_ITEM_SOAP();

            this.ItemNumber = itemNr.ToString();
            this.MatNr = matNr;
            this.ContainerStatus = isFull ? "02" : "01"; // "02": Voll, "01" : Leer
            this.BatchNumber = batchNumber;
            this.SalesOrder = aufNr;
            this.SalesOrderItem = posNr;
            this.StorageLocation = storageloc;
            this.CorrespondingMatnr = string.Empty;
            this.OrderId = string.Empty;
            this.GlAccount = string.Empty;
        }

        /// <summary>
        /// The MatNr setter has already looked the product up, so the passed product is kept only
        /// when that lookup left product null. ContainerStatus comes from the passed product's
        /// IsFull.
        /// </summary>
        public GMItem(int itemNr, Product product, string batchNumber, string aufNr, string posNr)
        {
            this.data = new ZMCT_S_GM_ITEM_SOAP();

            this.ItemNumber = itemNr.ToString();
            this.MatNr = product.ProductNumber;

            if (this.product == null)
            {
                this.product = product;
            }

            this.ContainerStatus = product.IsFull ? "02" : "01"; // "02": Voll, "01" : Leer
            this.BatchNumber = batchNumber;
            this.SalesOrder = aufNr;
            this.SalesOrderItem = posNr;
            this.CorrespondingMatnr = string.Empty;
            this.OrderId = string.Empty;
            this.GlAccount = string.Empty;
        }

        /// <summary>
        /// Wraps an existing record as is; product is not resolved.
        /// </summary>
        private GMItem(ZMCT_S_GM_ITEM_SOAP data)
        {
            this.data = data;
        }

        /// <summary>
        /// A container must pass every check in this order: status, material, sales order and item,
        /// batch for cylinders and bundles, and storage location. Pallets and generic containers
        /// skip the status check. The expected material is MatNrFull for a full container and
        /// MatNrEmpty otherwise, so a full cylinder with MatNrFull M matches only an item whose
        /// MatNr is M.
        /// </summary>
        public bool Accepts(IContainer container)
        {
            if (!this.ContainerStatus.Equals(container.Status) && !(container is Pallet) && !(container is GenericContainer))
            {
                return false;
            }
            if (!this.MatNr.Equals(container.IsFull ? container.MatNrFull : container.MatNrEmpty))
            {
                return false;
            }
            if (!this.SalesOrder.Equals(container.AufNr) ||
                !this.SalesOrderItem.Equals(container.PosNr))
            {
                return false;
            }
            // Only Cylinder and Bundle are checked for batch; other container types go straight on
            // to the storage location check.
            if (container is Cylinder)
            {
                if (!this.BatchNumber.Equals(((Cylinder)container).BatchNumber))
                {
                    return false;
                }
            }
            else if (container is Bundle)
            {
                if (!this.BatchNumber.Equals(((Bundle)container).BatchNumber))
                {
                    return false;
                }
            }
            if (!container.StorageLoc.Equals(this.StorageLocation))
            {
                return false;
            }

            return true;
        }

        // Akzeptiert auch Schüttgüter!
        public bool Accepts(IUntracked untracked, string batchNumber)
        {
            // Only material and batch are compared; status, sales order and storage location play
            // no part for untracked goods.
            if (!this.MatNr.Equals(untracked.Product.ProductNumber) ||
                !this.BatchNumber.Equals(batchNumber))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// QuantityActual depends on the container kind. An ice bin whose ContentMatNr equals this
        /// item's material adds its ActualAmount. Any other container sets the quantity to
        /// PickedContainerCount. Example: two picked cylinders give 2, and an ice bin of this
        /// material with ActualAmount 3.5 adds 3.5.
        /// </summary>
        public override void AddPickedContainer(IContainer container)
        {
            // Runs first so that PickedContainerCount already includes this container.
            base.AddPickedContainer(container);

            if ((container is IceBin) && this.MatNr.Equals(((IceBin)container).ContentMatNr))
            {
                this.QuantityActual += ((IceBin)container).ActualAmount;
            }
            else
            {
                this.QuantityActual = (decimal)this.PickedContainerCount;
            }
        }

        /// <summary>
        /// Reverse of AddPickedContainer: subtracts the ice bin amount, or sets the quantity to the
        /// container count left after the base removal.
        /// </summary>
        public override void RemovePickedContainer(IContainer container)
        {
            base.RemovePickedContainer(container);

            if ((container is IceBin) && this.MatNr.Equals(((IceBin)container).ContentMatNr))
            {
                this.QuantityActual -= ((IceBin)container).ActualAmount;
            }
            else
            {
                this.QuantityActual = (decimal)this.PickedContainerCount;
            }
        }

		#region properties to hold valued together while transfering

		/// <summary>
		/// Exposes the whole record for transfer; assigning it swaps the data behind every
		/// forwarding property but does not re-resolve product.
		/// </summary>
		public ZMCT_S_GM_ITEM_SOAP itemData
        {
			get
            {
                return this.data;
            }

			set
            {
                this.data = value;
            }
		}

		#endregion

		#region properties forwarding calls to ZMCT_S_GM_ITEM_SOAP

		public string BatchNumber
        {
			get
            {
                return this.data.BATCH;
            }

            set
            {
                this.data.BATCH = value;
            }
		}

		public string ContainerStatus
        {
			get
            {
                return this.data.CONTAINERSTATUS;
            }

			set
            {
                this.data.CONTAINERSTATUS = value;
            }
		}

		public string MatNr
        {
			get
            {
                return this.data.MATERIAL;
            }

			// Every assignment triggers a session lookup, and product is replaced by whatever that
			// lookup returns.
			set
            {
                this.data.MATERIAL = value;
                this.product = this.sessionService.GetProduct(value);
            }
		}

		public string MoveMatNr
        {
			get
            {
                return this.data.MOVE_MAT;
            }

			set
            {
                this.data.MOVE_MAT = value;
            }
		}

		public string MovePlant
        {
			get
            {
                return this.data.MOVE_PLANT;
            }

			set
            {
                this.data.MOVE_PLANT = value;
            }
		}

		public string MoveStoreLoc
        {
			get
            {
                return this.data.MOVE_STLOC;
            }

			set
            {
                this.data.MOVE_STLOC = value;
            }
		}

		public string MoveType
        {
			get
            {
                return this.data.MOVE_TYPE;
            }

			set
            {
                this.data.MOVE_TYPE = value;
            }
		}

		public string Plant
        {
			get
            {
                return this.data.PLANT;
            }

			set
            {
                this.data.PLANT = value;
            }
		}

		public string SalesOrderItem
        {
			get
            {
                return this.data.S_ORD_ITEM;
            }

			set
            {
                this.data.S_ORD_ITEM = value;
            }
		}

		public string SalesOrder
        {
			get
            {
                return this.data.SALES_ORD;
            }

			set
            {
                this.data.SALES_ORD = value;
            }
		}

		public string StockType
        {
			get
            {
                return this.data.STCK_TYPE;
            }

			set
            {
                this.data.STCK_TYPE = value;
            }
		}

		public string StorageLocation
        {
			get
            {
                return this.data.STGE_LOC;
            }

			set
            {
                this.data.STGE_LOC = value;
            }
		}

		public string UpdateFlag
        {
			get
            {
                return this.data.UPDATEFLAG;
            }

			set
            {
                this.data.UPDATEFLAG = value;
            }
		}

		public string CostCenter
        {
			get
            {
                return this.data.COSTCENTER;
            }

			set
            {
                this.data.COSTCENTER = value;
            }
		}

		public string SpecStock
        {
			get
            {
                return this.data.SPEC_STOCK;
            }

			set
            {
                this.data.SPEC_STOCK = value;
            }
		}

		public string Vendor
        {
			get
            {
                return this.data.VENDOR;
            }

			set
            {
                this.data.VENDOR = value;
            }
		}

		/// <summary>
		/// Goes through itemData rather than data; both read and write the same record.
		/// </summary>
		public string CorrespondingMatnr
        {
			get
            {
                return this.itemData.CORRESPONDING_MATNR;
            }

			set
            {
                this.itemData.CORRESPONDING_MATNR = value;
            }
        }

		public string OrderId
        {
			get
            {
                return this.data.ORDERID;
            }

			set
            {
                this.data.ORDERID = value;
            }
		}

		public string GlAccount
        {
			get
            {
                return this.itemData.GL_ACCOUNT;
            }

			set
            {
                this.itemData.GL_ACCOUNT = value;
            }
        }

        /// <summary>
        /// Write-only: the unit is stored in ENTRY_UOM and has no getter.
        /// </summary>
        public string Unit
        {
            set
            {
                this.itemData.ENTRY_UOM = value;
            }
        }

		/// <summary>
		/// Stored in ENTRY_QNT; AddPickedContainer and RemovePickedContainer keep it in step with
		/// the picked containers.
		/// </summary>
		public decimal QuantityActual
        {
			get
            {
                return this.data.ENTRY_QNT;
            }
			set
            {
                this.data.ENTRY_QNT = value;
            }
		}

		/// <summary>
		/// Held as a string; the constructors store the int item number via ToString, so 10 becomes
		/// "10".
		/// </summary>
		public string ItemNumber
        {
			get
            {
                return this.data.ITEM_NUMBER;
            }

			set
            {
                this.data.ITEM_NUMBER = value;
            }
		}

		#endregion

		#region IProductItem members

		public DisplayType DisplayType
        {
			get
            {
                return DisplayType.MaterialNr; // nur eine Materialnr., keine Anlage, Abfallflasche
            }
		}

		public string DisplayedDescription
        {
			get
            {
                return this.product.GetProductDescription().Description;
            }
		}

		public string DisplayedMaterialNumber
        {
			get
            {
                return this.MatNr;
            }
		}

		/// <summary>
		/// Whole values come back truncated, which drops trailing decimal places, so 9.000 shows as
		/// 9; values with a fractional part, such as 8.5, are returned unchanged.
		/// </summary>
		public decimal DisplayedQuantityActual
        {
			get
            {
                if (this.QuantityActual != decimal.Truncate(this.QuantityActual))
                {
                    return this.QuantityActual;
                }
                else
                {
                    // wegen Runden im SAP: 9 => 8.999: Workaround
                    return decimal.Truncate(this.QuantityActual);
                }
            }
		}

		/// <summary>
		/// Always zero; this item has no ordered quantity.
		/// </summary>
		public decimal DisplayedQuantityOrdered
        {
			get
            {
                return decimal.Zero;
            }
		}

		public string DisplayedSalesUnit
        {
			get
            {
                return this.product.GetUnitDescription();
            }
		}

		/// <summary>
		/// Only "02" counts as full; "01" and any other value show the empty text.
		/// </summary>
		public string DisplayedStatus
        {
			get
            {
                if (this.ContainerStatus.Equals("02"))
                {
                    return this.manager.GetString("FULL");
                }
                else
                {
                    return this.manager.GetString("EMPTY");
                }
            }
		}

		public string DisplayedVolume
        {
			get
            {
                return this.product.Volum.ToString();
            }
		}

		public string DisplayedVolumeUnit
        {
			get
            {
                return this.product.VolEh;
            }
		}

		public string DisplayedItemNumber
        {
			get
            {
                return this.ItemNumber;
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
                return this.product.IsContainerProduct;
            }
		}

		public bool IsError
        {
			get
            {
                // bei PGI gibts keine Fehler!
                return false;
            }
		}

		/// <summary>
		/// Always reports modified; assignments are ignored.
		/// </summary>
		public bool Modified
        {
			get
            {
                return true;
            }

			set
            {
                // nicht benötigt
            }
		}

		/// <summary>
		/// Plain flag with no effect on the item's data.
		/// </summary>
		public bool DetailsDisplayed { get; set; }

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
                return this.StockType;
            }
		}

		public string DisplayedStorageLocation
        {
			get
            {
                return this.StorageLocation;
            }
		}

		public string DisplayedContainerType
        {
			get
            {
                return this.product.ContainerType;
            }
		}

		/// <summary>
		/// Shown through StringUtil.CutLeadingZeros, while the stored SalesOrder keeps its original
		/// form for the Accepts comparisons.
		/// </summary>
		public string DisplayedSalesOrder
        {
			get
            {
                return StringUtil.CutLeadingZeros(this.SalesOrder);
            }
		}

		public string DisplayedSalesOrderItem
        {
			get
            {
                return StringUtil.CutLeadingZeros(this.SalesOrderItem);
            }
		}

		#endregion
	}
}
