/*
 * Collects scanned containers into a goods movement whose move type and stock type are fixed at
 * construction, grouping them into GMItem lines. AllowsContainer decides whether a container may
 * join, first by the user's product rights and then, unless allowAllContainers is set, by
 * fillability and fill status. Add sends an ice bin in a goods-receipt movement to AddIcebin; any
 * other container goes onto the first existing item that accepts it, or onto a new item filled by
 * PopulateNewItem. A full ice bin also adds its content as an untracked mass product.
 */
namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Represents a destructive goods movement
    /// </summary>
    public class ScrapMovement : AGoodsMovement
    {
        /// <summary>
        /// Copied onto every new item as MoveType, and also returned by Number.
        /// </summary>
        private string moveType;
        private string stockType;
        private bool allowAllContainers;

        /// <summary>
        /// allowAllContainers set to true skips the fillability and empty checks in
        /// AllowsContainer; the authorization checks still apply.
        /// </summary>
        public ScrapMovement(string moveType, string stockType, bool allowAllContainers)
        {
            this.moveType = moveType;
            this.stockType = stockType;
            this.allowAllContainers = allowAllContainers;
        }

        #region implement abstract methods of AGoodsMovement

        protected override void PopulateNewItem(GMItem item)
        {
            // Source and target plant are both the session plant, so the item moves within one
            // plant and one storage location.
            item.Plant = this.session.Plant.Werks;
            item.MovePlant = this.session.Plant.Werks;
            // A null or empty location becomes "0001", the same value as
            // StorageLocation.DefaultStorageLocation.
            if (item.StorageLocation == null || item.StorageLocation.Equals(string.Empty))
            {
                item.StorageLocation = "0001";
            }
            item.MoveStoreLoc = item.StorageLocation;
            item.MoveType = this.moveType;
            item.StockType = this.stockType;
        }

        /// <summary>
        /// Returns GmAllowsError.None if the container can be added to the movement.
        /// Returns another GmAllowsError if container can not be added.
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        public override GmAllowsError AllowsContainer(IContainer container)
        {
            // Checks run in a fixed order and the first failure is returned, so a container
            // failing both product checks reports the empty-material error.
            if (!this.session.User.IsAllowedToHandleProduct(container.EmptyProduct))
            {
                return GmAllowsError.NotAuthorized4EmptyMaterial;
            }

            if (!this.session.User.IsAllowedToHandleProduct(container.FullProduct))
            {
                return GmAllowsError.NotAuthorized4FullMaterial;
            }

            if (this.allowAllContainers)
            {
                return GmAllowsError.None;
            }

            // Only IBatchable containers pass; an empty one is still rejected with Status.
            if (!(container is IBatchable))
            {
                return GmAllowsError.NotFillable;
            }

            if (container.IsEmpty)
            {
                return GmAllowsError.Status;
            }

            return GmAllowsError.None;
        }

        #endregion

        /// <summary>
        /// Returns the movement create number of the SAP create call
        /// </summary>
        public override string Number 
        {
            get
            {
                return moveType;
            }
            // Number is meant to be read here; assigning it throws.
            set
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// The stocktype called for this movement
        /// </summary>
        public string StockType
        {
            get { return this.stockType; }
        }

        /// <summary>
        /// Add a new container to a destructive movement
        /// </summary>
        public override void Add(IContainer container)
        {
            // Checked before the item search, so such an ice bin is never placed on a GMItem by
            // this method.
            if (container is Vallalor.Babel.BO.IceBin && moveType.Equals(AGoodsMovement.GoodsReceipt))
            {
                this.AddIcebin(container as Vallalor.Babel.BO.IceBin);
                return;
            }
            
            bool containerWasAdded = false;
            // Only the first accepting item gets the container; later items are not checked.
            foreach (GMItem item in this.Items)
            {
                if (item.Accepts(container))
                {
                    item.AddPickedContainer(container);
                    containerWasAdded = true;
                    break;
                }
            }

            if (!containerWasAdded)
            {
                // Only Cylinder and Bundle carry a batch; every other container gets an empty
                // batch.
                string batch = string.Empty;
                if (container is Vallalor.Babel.BO.Cylinder)
                {
                    batch = (container as Vallalor.Babel.BO.Cylinder).BatchNumber;
                }
                else if (container is Vallalor.Babel.BO.Bundle)
                {
                    batch = (container as Vallalor.Babel.BO.Bundle).BatchNumber;
                }
                
                // The material is MatNrFull for a full container and MatNrEmpty otherwise, so full
                // and empty containers of one product start separate items.
                GMItem newItem = new GMItem(
                                    GetNextItemNumber(), 
                                    container.IsFull ? container.MatNrFull : container.MatNrEmpty,
                                    container.IsFull, 
                                    batch,
                                    container.AufNr,
                                    container.PosNr,
                                    container.StorageLoc);
                this.PopulateNewItem(newItem);
                // Set after PopulateNewItem, which would otherwise overwrite it with this
                // movement's stock type.
                if (container is Vallalor.Babel.BO.IceBin)
                {
                    newItem.StockType = "1";
                }
                newItem.AddPickedContainer(container);
                this.Items.Add(newItem);
            }
            // Runs after the container was placed, whether it joined an existing item or a new
            // one.
            if (container is Vallalor.Babel.BO.IceBin && container.IsFull)
            {
                Vallalor.Babel.BO.IceBin icbcont = container as Vallalor.Babel.BO.IceBin;
                MassProduct massProduct = new MassProduct(this.sessionService.GetProduct(icbcont.ContentMatNr));
                // Convert.ToInt16 rounds a fractional amount to the nearest whole number, with
                // halves going to the even one, and throws OverflowException outside the Int16
                // range.
                massProduct.Quantity = System.Convert.ToInt16(icbcont.ActualAmount);
                massProduct.Unit = icbcont.AmountUnit;
                this.AddUntracked(massProduct, icbcont.BatchNumber);
            }
        }

        /// <summary>
        /// Returns true if all container can be allowed, false if only containers with full and empty product can be added
        /// </summary>
        public bool AllowAllContainers { get { return this.allowAllContainers; } }
    }
}
