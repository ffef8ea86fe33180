/*
 * Holds the state of one fill batch: either a single chosen product or a product group, plus the
 * filling station and a map from each product to a Filling that owns that product's scanned
 * containers. SetProduct creates exactly one Filling for the product. SetProductGroup leaves the
 * map empty, and GetFilling4ProductGroup then adds fillings one product at a time after checking
 * the station and the pressure. Many read-only properties take their answer from the fillings,
 * often from the first one enumerated, so pressure, category and segment follow whichever filling
 * comes first. Setting BatchNumber stamps the containers already collected, so containers added
 * afterwards do not get it from that setter.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Printing.Layout;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Process
{
    public class FillBatch : IPrintableContent
    {
        /// <summary>
        /// Keyed by product, at most one Filling per product. ClearFillings replaces the whole
        /// dictionary, so a Filling obtained earlier through GetFilling is no longer part of the
        /// batch after a reset.
        /// </summary>
        private Dictionary<Product, Filling> fillings = new Dictionary<Product, Filling>();
        private ISession session;
        private IBabelSessionService sessionService;
        private string batchNumber = string.Empty;
        private ProductGroup productGroup;
        private Product product;
        private string bookingDate;
        private FillingStation fillingStation;
        private StorageLocation storageLocation;
        private bool autoCrossBorderMovement;
        private bool trackedUsedAsUntracked;
        private bool completed;

        public FillBatch(ISession session, IBabelSessionService sessionService) 
        {
            this.session = session;
            this.sessionService = sessionService;
        }

        public virtual Product Product
        {
            get { return product; }
        }

        public virtual ProductGroup ProductGroup
        {
            get { return productGroup; }
        }

        /// <summary>
        /// Returns the category of whichever filling the dictionary enumerates first. It returns an
        /// empty string when there are no fillings, for example right after SetProductGroup and
        /// before any product has been added.
        /// </summary>
        public virtual string ProductCategory
        {
            get {
                foreach (Filling filling in fillings.Values) {
                    return filling.Product.ProductCategory;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Works like ProductCategory: it uses the first enumerated filling, or returns an empty
        /// string when the map is empty.
        /// </summary>
        public virtual string ProductSegment
        {
            get {
                foreach (Filling filling in fillings.Values) {
                    return filling.Product.ProductSegment;
                }
                return string.Empty;
            }
        }

        public virtual string BookingDate
        {
            get { return bookingDate; }
            set { bookingDate = value; }
        }

        public virtual FillingStation FillingStation
        {
            get { return fillingStation; }
            set { fillingStation = value; }
        }

        public virtual string BatchNumber
        {
            get { return batchNumber; }
            // Stores the number and copies it, together with each filling's own best-before date,
            // onto every container currently held. Containers scanned later are not updated by
            // this setter.
            set {
                batchNumber = value;
                foreach (KeyValuePair<Product, Filling> entry in fillings) {
                    foreach (IBatchable ba in entry.Value.Container) {
                        ba.BatchNumber = batchNumber;
                        ba.BestBeforeDate = entry.Value.BestBeforeDate;
                    }
                }
            }
        }

        public virtual StorageLocation StorageLocation
        {
            get { return storageLocation; }
            set { storageLocation = value; }
        }

        public string InspectionPlan
        {
            // Only the first enumerated filling is consulted. The result is null when there are no
            // fillings or when that filling has no process order, even if another filling has one.
            get {
                foreach (KeyValuePair<Product, Filling> entry in fillings) {
                    if (entry.Value.ProcessOrder == null) {
                        return null;
                    }
                    return entry.Value.ProcessOrder.InspectionPlan;
                }

                return null;
            }
        }

        public virtual bool AutoCrossBorderMovement
        {
            get { return autoCrossBorderMovement; }
            set { autoCrossBorderMovement = value; }
        }

        public bool TrackedUsedAsUntracked
        {
            get { return trackedUsedAsUntracked; }
            set { trackedUsedAsUntracked = value; }
        }

        public virtual bool IsProductSpecified
        {
            get { return product != null; }
        }

        public virtual bool IsProductInformationAvailable
        {
            get { return product != null || productGroup != null; }
        }

        public virtual bool IsConfigurable
        {
            get {
                return product != null && product.IsConfigurable;
            }
        }

        public virtual bool IsSelectedProductAllowedAtFillstation
        {
            get
            {
                // Without a station, or with neither a product nor a group chosen, nothing can be
                // allowed.
                if (fillingStation == null || (product == null && productGroup == null)) 
                { 
                    return false; 
                }

                // A chosen product takes precedence: only AllowsProduct is asked. The group check
                // applies only when product is null.
                return (product != null && fillingStation.AllowsProduct(product)) ||
                       (productGroup != null && product == null && fillingStation.AllowsProductGroup(productGroup));
            }
        }

        public virtual bool IsCalibrationOk
        {
            // True whenever no calibration requirement applies: there is no station, the station
            // is calibrated, no product is set, or the product is not batch-managed. It is false
            // only for a batch-managed product at an uncalibrated station.
            get { return this.fillingStation == null || this.fillingStation.Calibration || !this.IsProductSpecified || !this.product.IsBatchManaged; }
        }

        public virtual bool IsTrackedHandling {
            get {
                // Group mode without a product always counts as tracked handling. With a product,
                // it counts only if that product is tracked or empty.
                return (!IsProductSpecified && productGroup != null) || (IsProductSpecified && (product.IsTracked || product.IsEmpty));
            }
        }

        public virtual bool IsBatchManaged {
            get {
                // With a product chosen, its own flag decides. In group mode the result is true if
                // any filling's product is batch-managed, and false when there are no fillings
                // yet.
                if (IsProductSpecified) {
                    return product.IsBatchManaged;
                } else {

                    foreach (KeyValuePair<Product, Filling> entry in fillings) {
                        if (entry.Value.Product.IsBatchManaged) {
                            return true;
                        }
                    }
                    return false;
                }
            }
        }

        public virtual bool IsBatchManagedOrSplitValidation
        {
            get
            {
                // Same pattern as IsBatchManaged, using each product's IsBatchOrSplitValuation
                // flag.
                if (IsProductSpecified)
                {
                    return product.IsBatchOrSplitValuation;
                }
                else
                {

                    foreach (KeyValuePair<Product, Filling> entry in fillings)
                    {
                        if (entry.Value.Product.IsBatchOrSplitValuation)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Property for indication if fillbatch was finalized
        /// </summary>
        public bool IsCompleted
        {
            get { return this.completed; }
            set { this.completed = value; }
        }

        /// <summary>
        /// Property for set if fillbatch contains unpalletized cylinders
        /// </summary>
        public bool HasUnpalletizedCylinder {
            get {
                // Stops at the first cylinder found that is not palletized. Containers that are
                // not cylinders are ignored.
                foreach (Filling f in fillings.Values) {
                    foreach (IBatchable b in f.Container) {
                        if (b is Cylinder && !(b as Cylinder).IsPalletized) {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        public virtual ContainerType RequiredContainerType
        {
            get 
            {
                // Group mode has no single container type, so it reports None.
                if (!IsProductSpecified) {
                    return ContainerType.None;
                }
                return product.TypeOfContainer; 
            }
        }

        public virtual List<IBatchable> Container {
            get {
                // Builds a new list on every call, so adding to or removing from the result does
                // not change the batch's fillings.
                List<IBatchable> container = new List<IBatchable>();

                foreach (KeyValuePair<Vallalor.Babel.BO.Product, Filling> entry in fillings) {
                    container.AddRange(entry.Value.Container);
                }

                return container;
            }
        }

        public List<IBatchable> Cylinder {
            get {
                List<IBatchable> cylinder = new List<IBatchable>();

                foreach (KeyValuePair<Vallalor.Babel.BO.Product, Filling> entry in fillings) {
                    // Only fillings whose product's container type is Cylinder contribute. All of
                    // their containers are included, palletized or not.
                    if (entry.Value.Product.TypeOfContainer.Equals(ContainerType.Cylinder)) {
                        cylinder.AddRange(entry.Value.Container);
                    }
                }

                return cylinder;
            }
        }

        public List<IBatchable> UnpalletizedCylinder {
            get {
                List<IBatchable> unpalletizedCylinder = new List<IBatchable>();

                // Goes through the containers of cylinder products only and keeps the ones whose
                // IsPalletized is false.
                foreach (Filling filling in fillings.Values) {
                    if (filling.Product.TypeOfContainer.Equals(ContainerType.Cylinder)) {
                        foreach (IBatchable container in filling.Container) {
                            if (!(container as Cylinder).IsPalletized) {
                                unpalletizedCylinder.Add(container);
                            }
                        }
                    }
                }

                return unpalletizedCylinder;
            }
        }

        public virtual List<Pallet> Pallets {
            get {
                // Collects the distinct pallets of the cylinders from Cylinder in first-seen
                // order, skipping cylinders that have no pallet. Duplicates are detected through
                // Pallet's equality.
                List<Pallet> pallets = new List<Pallet>();
                foreach (IBatchable con in Cylinder) {
                    Cylinder cylinder = con as Cylinder;
                    if (cylinder.Pallet != null) {
                        if (!pallets.Contains(cylinder.Pallet)) {
                            pallets.Add(cylinder.Pallet);
                        }
                    }
                }
                return pallets;
            }
        }

        public List<ContainerListPosition> ContainerListPositions {
            get {
                // Palletized cylinders are left out, because their pallet stands for them.
                // Example: three cylinders, two of them on a pallet, plus one non-cylinder
                // container give two positions.
                List<ContainerListPosition> listPositions = new List<ContainerListPosition>();
                foreach (Filling filling in fillings.Values) {
                    foreach (IBatchable container in filling.Container) {
                        if (!(container is Cylinder) || !(container as Cylinder).IsPalletized) {
                            listPositions.Add(new ContainerListPosition(container as IContainer, filling.Product));
                        }
                    }
                }
                return listPositions;
            }
        }

        public Pressure Pressure
        {
            get {
                // The pressure of the first enumerated filling's product. It is Undetermined when
                // the map is empty, which makes CheckProductPressure accept any first product.
                foreach (Filling filling in fillings.Values) {
                    return filling.Product.Pressure;
                }
                return Pressure.Undetermined;
            }
        }

        public string Description {
            get {
                // In group mode the text is the group description followed by the pressure string.
                // Both are read through the session's FillBatch.
                if (!IsProductSpecified) {
                    return session.FillBatch.ProductGroup.GetDescription() + StringUtil.GetPressureString(Pressure);
                }

                // With a product chosen, the product description of that product's filling is
                // used.
                Filling filling = this.session.FillBatch.GetFilling();
                return filling.Product.GetProductDescription().Description;
            }
        }

        public virtual void SetProduct(Product product)
        {
            // The group is derived from the product, so group-based checks still work in product
            // mode.
            this.product = product;
            this.productGroup = ProductGroupUtil.Instance.GetProductGroup(product);

            // Discards all fillings and their containers before creating one empty filling for the
            // product. Calling this again with the same product therefore resets the batch, which
            // is how Clear uses it.
            ClearFillings();

            CreateFilling();
        }

        public void SetProductGroup(Vallalor.Babel.BO.ProductGroup productgroup) 
        {
            // Clears the product and all fillings. No filling exists until GetFilling4ProductGroup
            // adds one.
            this.productGroup = productgroup;
            this.product = null;

            ClearFillings();
        }

        private void ClearFillings()
        {
            fillings = new Dictionary<Product, Filling>();
        }

        private Filling CreateFilling()
        {
            // Creates a filling only in product mode. In group mode it returns null.
            if (product != null) {
                return CreateFilling(product);
            }

            return null;
        }

        private Filling CreateFilling(Product product) {
            if (product != null) {
                // Reuses an existing filling for the product. A new one gets the session, the
                // service and the product.
                if (!fillings.ContainsKey(product)) {
                    fillings.Add(product, new Filling(session, sessionService));
                    fillings[product].Product = product;
                }
                return fillings[product];
            }
            return null;
        }

        public virtual Filling GetFilling()
        {
            if (!IsProductSpecified) {
                return null;
            }
            // Uses the indexer without a key check and relies on SetProduct having created this
            // product's filling.
            return fillings[product];
        }

        public virtual Filling GetFilling(Product product)
        {
            // In product mode the argument is ignored and the filling of the chosen product is
            // returned.
            if (IsProductSpecified) {
                return fillings[this.product];
            }
            if (product != null && fillings.ContainsKey(product)) {
                return fillings[product];
            }
            return null;
        }
        

        public bool RemoveFilling(Product product) 
        {
            // Removes the filling together with all of its containers. It returns false for null
            // or for a product with no filling.
            if (product != null && fillings.ContainsKey(product)) {
                fillings.Remove(product);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works only in group mode with a station; otherwise it returns null. If the product
        /// already belongs to the group (its ProductGroup equals the group's GasCode) and the
        /// station allows it, that product is used. Otherwise ExchangeGasCode maps it into the
        /// group, and the result is used if the station allows it. A pressure mismatch returns null
        /// without creating anything. Example: the first product added sets the batch pressure, so
        /// a later product with a different pressure gets null.
        /// </summary>
        public virtual Filling GetFilling4ProductGroup(Product initialProduct) {
            Filling filling = null;
            if (productGroup != null && fillingStation != null) {
                if (productGroup.GasCode.Equals(initialProduct.ProductGroup) && fillingStation.AllowsProduct(initialProduct)) {
                    if (!CheckProductPressure(initialProduct)) {
                        return null;
                    }
                    filling = CreateFilling(initialProduct);
                } else {
                    Product exchangeProduct = initialProduct.ExchangeGasCode(productGroup);
                    if (exchangeProduct != null && fillingStation.AllowsProduct(exchangeProduct)) {
                        if (!CheckProductPressure(exchangeProduct)) {
                            return null;
                        } 
                        filling = CreateFilling(exchangeProduct);
                    }
                }
            }
            return filling;
        }

        public List<Product> GetProducts4Group()
        {
            List<Product> products = new List<Product>();
            if (productGroup != null && fillingStation != null) {
                // Returns an empty list when there is no group or no station.
                products = fillingStation.GetAllowedProducts4Group(productGroup);
            }
            return products;
        }

        public void Clear()
        {
            // Re-applies the current selection. Product mode ends with one empty filling, and
            // group mode ends with no fillings. The station, batch number, booking date and flags
            // are kept.
            if (IsProductSpecified) {
                SetProduct(product);
            } else {
                SetProductGroup(productGroup);
            }
        }

        public virtual void PerformProductCorrection() {
            foreach (KeyValuePair<Product, Filling> entry in fillings) {
                // Each filling corrects its own containers. In product mode that is the single
                // filling, and in group mode every product added.
                entry.Value.PerformProductCorrection();
            }
        }

        public virtual void RemoveContainer(IContainer container) {
            foreach (KeyValuePair<Product, Filling> entry in fillings) {
                foreach (IBatchable item in entry.Value.Container) {
                    // Matches by barcode or container id. The return right after removal ends the
                    // enumeration, and only the first match is removed.
                    if (item.Barcode.Equals(container.Barcode) || item.ContainerId.Equals(container.ContainerId)) {
                        entry.Value.Container.Remove(item);
                        return;
                    }
                }
            }
        }

        public virtual List<Filling> GetFillings() {
            List<Filling> ret = new List<Filling>();
            // Returns a new list, so changing it does not add or remove fillings. The Filling
            // objects themselves are the live ones.
            ret.AddRange(fillings.Values);
            return ret;
        }

        public virtual bool ContainerAlreadyScanned(IContainer container, bool checkPalletized) {
            foreach (Filling filling in fillings.Values) {
                foreach (IBatchable b in filling.Container) {
                    // Matches by container id or barcode across all fillings.
                    if (b.ContainerId.Equals(container.ContainerId) || b.Barcode.Equals(container.Barcode)) {
                        // With checkPalletized set, a matching cylinder that is already palletized
                        // throws instead of returning true. UpdateUsedPallet passes false to avoid
                        // this.
                        if (checkPalletized && b is Cylinder && (b as Cylinder).IsPalletized) {
                            throw new FilledCylinderAlreadyPalletisedException(b as Cylinder);
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        public bool PalletAlreadyInUse(Pallet pallet) 
        {
            // Matches on ContainerId among the batch's pallets. If the barcode differs, the known
            // pallet takes the new barcode and pushes it to each of its cylinders' PalletBarcode.
            // Any id match returns true.
            foreach (Pallet p in Pallets) {
                if (p.ContainerId.Equals(pallet.ContainerId)) {
                    if (!p.Barcode.Equals(pallet.Barcode)) {
                        p.Barcode = pallet.Barcode;

                        foreach (Cylinder c in p.Cylinder) {
                            c.PalletBarcode = (p.Barcode);
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        public void UpdateUsedPallet(Pallet pallet, Cylinder cylinder) {
            foreach (Pallet p in Pallets) {
                // Acts only on the batch's pallet with the same ContainerId as the given one.
                if (p.ContainerId.Equals(pallet.ContainerId)) {
                    // With a cylinder given, only that cylinder is detached from the pallet and
                    // its Pallet is cleared. The break after removal ends the enumeration of the
                    // modified list.
                    if (cylinder != null) {
                        foreach (Cylinder c in p.Cylinder) {
                            if (c.ContainerId.Equals(cylinder.ContainerId)) {
                                p.Cylinder.Remove(c);
                                cylinder.Pallet = null;
                                break;
                            }
                        }
                    } else {
                        // Without a cylinder, cylinders no longer scanned into this batch are
                        // pruned. Iterating a copy allows removal from p.Cylinder during the loop.
                        foreach (Cylinder c in new List<Cylinder>(p.Cylinder)) {
                            if (!ContainerAlreadyScanned(c, false)) {
                                p.Cylinder.Remove(c);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check pressure of the product with that of fillbatch
        /// </summary>
        public bool CheckProductPressure(Product product)
        {
            Pressure fillBatchPressure = this.Pressure;
            // if pressure is undetermined, then don't check product currently being added to the fillbatch
            if (fillBatchPressure.Equals(Pressure.Undetermined)) { return true; }

            // Otherwise an exact pressure match is required.
            return product.Pressure.Equals(fillBatchPressure);
        }
    }
}
