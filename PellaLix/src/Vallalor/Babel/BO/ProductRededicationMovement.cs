/*
 * Builds goods movement items that rededicate picked containers to a corresponding material
 * number, and decides which containers and untracked stock may join the movement. PopulateNewItem
 * fills each new item with the plant, the product as move material, one storage location used on
 * both sides, stock type 1 and a container status taken from the product's fill state.
 * AllowsContainer runs its checks in a fixed order and returns the first failure, so that order
 * decides which error is reported.
 */
using System;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.BO
{
    public class ProductRededicationMovement : AGoodsMovement
    {
        private Product product;
        private String correspondingMatnr;
        private String plant;

        public ProductRededicationMovement(Product product, String correspondingMatnr)
        {
            this.product = product;
            this.correspondingMatnr = correspondingMatnr;
            this.plant = session.Plant.Werks;
        }

        public ProductRededicationMovement(Product product, String correspondingMatnr, String plant)
        {
            this.product = product;
            this.correspondingMatnr = correspondingMatnr;
            // An empty plant falls back to the session plant, as in the two-argument constructor.
            this.plant = plant.Equals(String.Empty) ? session.Plant.Werks : plant;
        }

        public String MatNr
        {
            get { return product.ProductNumber; }
        }

        protected override void PopulateNewItem(GMItem item)
        {
            item.Plant = this.plant;
            item.MoveMatNr = product.ProductNumber;
            item.MovePlant = this.plant;

            // Defaults to "0001" and is then mirrored into MoveStoreLoc, so the move never changes
            // storage location.
            if (item.StorageLocation.Equals(String.Empty))
            {
                item.StorageLocation = "0001";
            }
            item.MoveStoreLoc = item.StorageLocation;

            item.StockType = "1";
            item.MoveType = ProductRededication;
            // Uses "02" for a full product and "01" for an empty one, the same status codes
            // PurchaseOrderItem reads as full and empty.
            item.ContainerStatus = product.IsFull ? "02" : "01";
            item.CorrespondingMatnr = correspondingMatnr;
        }

       /// <summary>
       /// Always reports the rededication movement type. Any value assigned is ignored.
       /// </summary>
       public override String Number
        {
            get
            {
                return ProductRededication;
            }
            set
            {
            }
        }

       public String CorrespondingMatnr
       {
           get
           {
               return correspondingMatnr;
           }
       }

       public override GmAllowsError AllowsContainer(IContainer container)
       {
           
           // The gas code check is switched on differently by fill state. For a full product it
           // uses ParameterActive; for an empty one it applies only when the parameter value is
           // exactly "X". When the check is on, the container's own full or empty product must
           // accept this product.
           if ( product.IsFull? session.User.ParameterActive("FILLING_USE_GASCODES"): session.User.GetParameterValue("FILLING_USE_GASCODES").Equals("X"))
           {
               if ((product.IsFull && !container.FullProduct.ProductIsCompatible(product.ProductNumber, false, CompatibilityCheck.FullRededication)) ||
                   (product.IsEmpty && !container.EmptyProduct.ProductIsCompatible(product.ProductNumber, false, CompatibilityCheck.EmptyRededication)))
               {
                   return GmAllowsError.IncompatibleProduct;
               }
           }

           String rqStloc = session.User.GetParameterValue("RETEST_QA_STLOC");
           // Locations "0001" and "0002" always pass. Any other location passes only for an empty
           // product, and only when it equals a non-empty RETEST_QA_STLOC value. For example, a
           // container in "0009" with that parameter set to "0009" passes for an empty product and
           // fails for a full one.
           if (!"0001".Equals(container.StorageLoc) && !"0002".Equals(container.StorageLoc))
           {
               if (rqStloc.Equals(String.Empty) || !rqStloc.Equals(container.StorageLoc) || !product.IsEmpty )
               {
                   return GmAllowsError.StorageLocation;
               }
           }

           if (!"1".Equals(container.StockType))
           {
               return GmAllowsError.Stocktype;
           }
           // The container's fill state must match the product's, except for product container
           // types "03" and "05".
           if (!container.IsFull.Equals(product.IsFull) && !product.ContainerType.Equals("03") && !product.ContainerType.Equals("05"))
           {
               return GmAllowsError.Status;
           }
           if (!container.ContainerType.Equals(product.ContainerType))
           {
               return GmAllowsError.Containertype;
           }
           
           return GmAllowsError.None;
       }

       public override GMAllowsUntrackedError AllowsUntracked(IUntracked untracked)
       {
           if (product.IsFull? session.User.ParameterActive("FILLING_USE_GASCODES"): session.User.GetParameterValue("FILLING_USE_GASCODES").Equals("X"))
           {
               if ((product.IsFull && untracked.Product.IsEmpty)||
                   (product.IsEmpty && untracked.Product.IsFull))
               {
                   return new GMAllowsUntrackedError(GmAllowsUntrackedError.IncompatibleProduct);
               }
           }
           // After the optional fill-state check, only products with Tracked "02" may be booked as
           // untracked stock.
           if (!product.Tracked.Equals("02"))
           {
               return new GMAllowsUntrackedError(GmAllowsUntrackedError.Tracked);
           }
           return new GMAllowsUntrackedError(GmAllowsUntrackedError.None);
       }       
    }
}
