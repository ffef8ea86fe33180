/*
 * Builds IContainer objects in three ways (from an offline record, from full and empty products
 * for a delivery, or from a ContainerType value) and resets an existing container so it can be
 * reused as a template. Each builder picks the concrete class (Bundle, Cylinder, GenericContainer,
 * IceBin or Pallet) and then fills the shared IContainer fields. Values come from the static
 * session and sessionService inherited from ABoUtil, except where a session is passed in.
 * Container IDs are drawn from the session service, so each such call uses up the next ID.
 */
using System;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.BO.Util
{
    public class ContainerCreator : ABoUtil
    {
        // Adding an optional dependency injection hook for unit tests: 
        // If you set this hook to a function, then that function will control the result of any calls on GetContainer.
        private static Func<PellaLix.Session.ISession, OfflineContainer, IContainer> overrideForTests = null;

        /// <summary>
        /// Returns null when the record or its Material is null, or when the material's container
        /// type matches none of the five codes.
        /// </summary>
        public static IContainer GetContainer(PellaLix.Session.ISession session, OfflineContainer offlineContainer)
        {
            // A set hook replaces the whole method, including the null checks below.
            if (overrideForTests != null)
            {
                return overrideForTests(session, offlineContainer);
            }

            if (offlineContainer == null || offlineContainer.Material == null)
            {
                return null;
            }

            IContainer container = null;

            // Material.ContainerType must be non-null here because Equals is called on it;
            // matching is case- and whitespace-sensitive.
            if (offlineContainer.Material.ContainerType.Equals("02"))
            {
                // Only Bundle, Cylinder and IceBin take batch number and best-before date from the
                // record; GenericContainer and Pallet get neither.
                Bundle bundle = new Bundle();
                bundle.BatchNumber = offlineContainer.BatchNumber;
                bundle.BestBeforeDate = offlineContainer.BestBeforeDate;
                container = bundle;
            }
            else if (offlineContainer.Material.ContainerType.Equals("01"))
            {
                Cylinder cyl = new Cylinder();
                cyl.BatchNumber = offlineContainer.BatchNumber;
                cyl.BestBeforeDate = offlineContainer.BestBeforeDate;
                container = cyl;
            }
            else if (offlineContainer.Material.ContainerType.Equals("05"))
            {
                container = new GenericContainer();
            }
            else if (offlineContainer.Material.ContainerType.Equals("04"))
            {
                IceBin iceBin = new IceBin();
                iceBin.BatchNumber = offlineContainer.BatchNumber;
                iceBin.BestBeforeDate = offlineContainer.BestBeforeDate;
                container = iceBin;
            }
            else if (offlineContainer.Material.ContainerType.Equals("03"))
            {
                container = new Pallet();
            }

            if (container != null)
            {
                container.Barcode = offlineContainer.Barcode;
                container.MatNrEmpty = offlineContainer.MatNrEmpty;
                container.MatNrFull = offlineContainer.MatNrFull;
                container.FullProduct = offlineContainer.MatFull;
                container.EmptyProduct = offlineContainer.MatEmpty;
                container.Plant = offlineContainer.Plant;
                container.StorageLoc = offlineContainer.StorageLoc;
                container.StockType = offlineContainer.StockType;
                container.Status = offlineContainer.Status;
                container.LockType = offlineContainer.LockType;
                container.LockNumber = offlineContainer.LockNumber;
                container.ContainerNumb = offlineContainer.ContainerNumb;
                // Mandt and ID come from the passed session, and CompanyCode is read from
                // session.CompanyCode, whereas the other builders use session.User.CompanyCode.
                container.Mandt = session.User.Mandt;
                container.ContainerId = ContainerCreator.GetUniqueContainerId(session);
                container.CompanyCode = session.CompanyCode;
            }

            return container;
        }

        /// <summary>
        /// Throws ArgumentException or ArgumentNullException for a blank barcode, a null delivery
        /// or a missing product for the requested state. Example: full true with a fullProduct of
        /// type "01" gives a Cylinder with IsFull true, both products attached, lock type "X" on
        /// the delivery's ship-to party and storage location "0001". A type code outside the five
        /// known ones returns null instead of throwing.
        /// </summary>
        public static IContainer GetContainer(Product fullProduct, Product emptyProduct, string barcode, Delivery delivery, bool full)
        {
            // Perform some precondition checks.

            if (string.IsNullOrWhiteSpace(barcode))
            {
                throw new ArgumentException("Barcode cannot be null or empty", nameof(barcode));
            }

            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            if (full && fullProduct == null)
            {
                throw new ArgumentNullException(nameof(fullProduct), "Full product cannot be null when creating a full container");
            }
            else if (!full && emptyProduct == null)
            {
                throw new ArgumentNullException(nameof(emptyProduct), "Empty product cannot be null when creating an empty container");
            }

            // Decide based on the product type which container instance to use.
            // If it's the full material, then we can always use the "container_type" of that material, no need for examining the empty product as well.
            Product product = emptyProduct;
            // The empty product may be null when full is true, since only the chosen product is
            // read.
            if (full) product = fullProduct;

            if (string.IsNullOrWhiteSpace(product.ContainerType))
            {
                throw new ArgumentException("Product.ContainerType must not be null or empty", full ? nameof(fullProduct) : nameof(emptyProduct));
            }

            IContainer container = null;

            // Ordinal comparison, so a code with padding or other characters matches nothing and
            // the method returns null.
            if (string.Equals(product.ContainerType, "02", StringComparison.Ordinal))
            {
                container = new Bundle();
            }
            else if (string.Equals(product.ContainerType, "01", StringComparison.Ordinal))
            {
                container = new Cylinder();
            }
            else if (string.Equals(product.ContainerType, "05", StringComparison.Ordinal))
            {
                container = new GenericContainer();
            }
            else if (string.Equals(product.ContainerType, "04", StringComparison.Ordinal))
            {
                container = new IceBin();
            }
            else if (string.Equals(product.ContainerType, "03", StringComparison.Ordinal))
            {
                container = new Pallet();
            }

            if (container != null)
            {
                // Basic settings which both empty and full containers share:
                container.IsFull = full;
                // Both products are stored whatever the full flag is, so a full container may
                // still carry a null EmptyProduct and vice versa.
                container.FullProduct = fullProduct;
                container.EmptyProduct = emptyProduct;

                // Command-specific settings:
                container.IsFull = full;
                container.Barcode = barcode;
                container.Plant = session.Plant.Werks;
                container.Mandt = session.User.Mandt;
                // The new container is locked to the delivery's ship-to party through LockNumber.
                container.LockNumber = delivery.ShipToParty;
                container.LockType = "X";
                container.ContainerId = GetUniqueContainerId(session);
                container.CompanyCode = session.User.CompanyCode;
                container.StorageLoc = "0001";
            }

            return container;
        }

        /// <summary>
        /// Unlike the other builders, this one assigns no ContainerId and no Mandt. An enum value
        /// outside the five cases leaves container null, which is returned.
        /// </summary>
        public static IContainer GetContainer(ContainerType type, String barcode)
        {
            // Perform some precondition checks.

            if (string.IsNullOrWhiteSpace(barcode))
            {
                throw new ArgumentException("Barcode cannot be null or empty", nameof(barcode));
            }

            IContainer container = null;

            switch (type)
            {
                case ContainerType.Bundle: container = new Bundle(); break;
                case ContainerType.Cylinder: container = new Cylinder(); break;
                case ContainerType.Generic: container = new GenericContainer(); break;
                case ContainerType.IceBin: container = new IceBin(); break;
                case ContainerType.Pallet: container = new Pallet(); break;
            }

            if (container != null)
            {
                container.Barcode = barcode;
                container.CompanyCode = session.User.CompanyCode;
                container.Status = "01"; //scanned
                container.Plant = session.Plant.Werks;
                container.StorageLoc = StorageLocation.DefaultStorageLocation;
                container.StockType = "1"; //unrestricted
                container.ErNam = session.User.UserId;
                // The creation date is the local date as day.month.year text, with two-digit day
                // and month and a four-digit year.
                container.ErDat = DateTime.Now.Date.ToString("dd.MM.yyyy");
                container.ErType = "01"; //scanned
                container.CompanyCode = session.User.CompanyCode;
            }

            return container;
        }

        /// <summary>
        /// If the template's type differs from the requested type, it is left untouched and a fresh
        /// container from GetContainer(type, barcode) is returned. Otherwise the same template
        /// object is changed in place and returned. The template must be non-null, since its
        /// TypeOfContainer is read first.
        /// </summary>
        public static IContainer GetContainerWithTemplate(IContainer template, ContainerType type, String barcode)
        {
            if (!template.TypeOfContainer.Equals(type))
            {
                // If the template type doesn't match the required type, we cannot use the template and must return a fresh, empty container
                template = ContainerCreator.GetContainer(type, barcode);
                return template;
            }

            // ContainerId and ContainerNumb are blanked and nothing here assigns new ones.
            template.ContainerId = "";
            template.Barcode = barcode;
            template.ContainerNumb = "";

            template.Status = "01";   //scanned
            template.Plant = session.Plant.Werks;
            template.StorageLoc = StorageLocation.DefaultStorageLocation;
            template.StockType = "1"; //unrestricted

            template.LabelDate = DateTime.Now.Date.ToString("dd.MM.yyyy");
            template.LabelNumber = "1";
            template.ErNam = session.User.UserId;
            template.ErDat = DateTime.Now.Date.ToString("dd.MM.yyyy");
            template.ErType = "01"; //scanned
            template.CompanyCode = session.User.CompanyCode;

            #region clear identical props
            template.DeletionFlag = "";
            template.LockUser = "";
            template.LockUserType = "";
            template.LockType = "";
            template.LockNumber = "";
            template.AufNr = "";
            template.PosNr = "";
            template.InventoryMissed = "";
            template.LastMovementNr = "";

            // Messages and check results from the template are discarded so they do not carry
            // over.
            template.Messages.Clear();
            template.CheckResult = new CheckResult();
            #endregion

            #region clear data depending on container type
            // This switch reads the ContainerType string, not TypeOfContainer, and relies on that
            // code agreeing with the runtime class for the cast. Code "05" has no case, so a
            // GenericContainer only gets the common resets above.
            switch (template.ContainerType)
            {
                case "01":
                    Cylinder cyl = (template as Cylinder);
                    // The chained assignment sets every listed cylinder field to the empty string.
                    cyl.ManufCylNr =
                        cyl.Remarks =
                        cyl.BatchNumber =
                        cyl.ClaimLabel =
                        cyl.NextImpDate =
                        cyl.LastImpDate =
                        cyl.PrevImpDate =
                        cyl.ManufDate =
                        cyl.BestBeforeDate =
                        cyl.ValveSerNumber = "";
                    cyl.CylinderData.CONTAINERID = "";
                    break;
                case "02":
                    Bundle bundle = (template as Bundle);
                    bundle.BatchNumber =
                        bundle.BestBeforeDate =
                        bundle.ClaimLabel =
                        bundle.NextImpDate = "";
                    // The bundle gets a fresh list built with a null pallet, so cylinders added
                    // later point back to the bundle and record no undo step.
                    bundle.Cylinder = new CylinderList(null, bundle);
                    bundle.BundleData.CONTAINERID = "";
                    break;
                case "03":
                    Pallet plt = (template as Pallet);
                    // if overwriting the CylinderList, IT MUST HAVE THE CORRECT CONSTRUCTOR VALUES!
                    plt.Cylinder = new CylinderList(plt, null);
                    plt.PalletData.CONTAINERID = "";
                    break;
                case "04":
                    IceBin icebin = (template as IceBin);
                    icebin.FillDate =
                        icebin.CleanDate = "";
                    // ActualAmount is reset to zero alongside the cleared fill and clean dates.
                    icebin.ActualAmount = 0;
                    icebin.BatchNumber =
                        icebin.BestBeforeDate = "";
                    icebin.IceBinData.CONTAINERID = "";
                    break;
            }
            #endregion

            return template;
        }

        /// <summary>
        /// Returns the next ID from the shared session service; the session argument is not read.
        /// </summary>
        protected static string GetUniqueContainerId(PellaLix.Session.ISession session)
        {
            return sessionService.GetNextContainerId();
        }
    }
}
