/*
 * Checks a scanned container against the rules of the current transaction and collects at most one
 * localized message per ValidatingError kind in a Hashtable. The caller sets Container first.
 * CheckMandatoryFields then runs general checks, and Validate runs the checks for a transaction
 * code, dispatching to one private Validate4 method per transaction group. Both methods read the
 * user, plant, deliverable and batches from the session and take their message texts from the
 * resource manager. Apart from the retest checks replacing ExpiredTestDate, entries are never
 * removed here, so results from successive calls accumulate. HasErrors, IsError and
 * GetErrorMessage read the results back.
 */
#region

using System;
using System.Collections;
using Vallalor.Babel.BO;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using System.Text;
using Vallalor.Babel.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;

#endregion

namespace Vallalor.Babel.Validating.Validators
{
  /// <summary>
  /// Abstraction of a container data validator.
  /// </summary>
  public class AValidator : IValidator
  {
    protected IBabelResourceManager manager;
    protected ISession session;
    protected IBabelSessionService sessionService;
    /// <summary>
    /// Maps each ValidatingError to its message string. Hashtable.Add throws ArgumentException on
    /// an existing key, so several checks test Contains first or remove the old entry.
    /// </summary>
    private Hashtable errors = new Hashtable();
    /// <summary>
    /// The container under check. While it is null, Validate and CheckMandatoryFields report only
    /// UnexpectedError.
    /// </summary>
    private IContainer container;

    ///<summary>
    /// Constructor of AValidator class.
    ///</summary>
    ///<param name="manager">IBabelResourceManager instance</param>
    ///<param name="session">ISession instance</param>
    ///<param name="sessionService">manager class for the current session</param>
    public AValidator(IBabelResourceManager manager, ISession session, IBabelSessionService sessionService)
    {
      this.manager = manager;
      this.session = session;
      this.sessionService = sessionService;
    }

    ///<summary>
    /// Stores issues in a hashtable if they are of type ValidatingError.
    ///</summary>
    public virtual Hashtable Errors
    {
      // Returns the live table rather than a copy, so derived classes and callers can add or
      // remove entries directly.
      get { return errors; }
    }

    /// <inheritdoc/>
    public virtual void Validate(Transactions code)
    {
      // No check can run without a container. The Contains guard lets Validate be called
      // repeatedly without Add throwing on an existing UnexpectedError key.
      if (container == null)
      {
        if (!errors.Contains(ValidatingError.UnexpectedError))
        {
          errors.Add(ValidatingError.UnexpectedError, manager.GetString("ERROR_UNEXPECTED"));
        }
        return;
      }

      // Transactions that share rules share a branch: OnlineDelivery goes with Picking, and
      // OnlineDeliveryReturn with OnlineDeliveryClaim. CheckFilling runs the fill-counting check.
      switch (code)
      {
        case Transactions.MasterdataMaintenance:
          Validate4Mdm();
          break;
        case Transactions.OnlineDelivery:
        case Transactions.Picking:
          Validate4Picking();
          break;
        case Transactions.OnlineDeliveryReturn:
        case Transactions.OnlineDeliveryClaim:
          Validate4OnlineDeliveryReturnClaim();
          break;
        case Transactions.StockTaking:
          Validate4Inventory();
          break;
        case Transactions.Sorting:
          Validate4Sorting();
          break;
        case Transactions.Palletisation:
          Validate4Palletisation();
          break;
        case Transactions.Filling:
          Validate4Filling();
          break;
        case Transactions.SortingArea:
          Validate4SortingArea();
          break;
        case Transactions.Testing:
          Validate4Testing();
          break;
        case Transactions.ContainerServices:
          Validate4ContainerServices();
          break;
        case Transactions.TollManufacturing:
          Validate4TollManufacturing();
          break;
        case Transactions.Lims:
          Validate4Lims();
          break;
        case Transactions.CheckFilling:
          Validate4FillCounting();
          break;
        default:
          // Any other transaction code throws, so callers must pass only the codes handled above.
          throw new NotSupportedException();
      }
    }

    private void Validate4ContainerServices()
    {
      // Accepted locations are "0001", "0002" and the user's RETEST_QA_STLOC value. The requested
      // list names the parameter only when it is set; for example, with "0005" configured the
      // message ends with "0001, 0002, 0005".
      string retestQaStLoc = session.User.GetParameterValue("RETEST_QA_STLOC");
      if (!container.StorageLoc.Equals("0002") && !container.StorageLoc.Equals("0001") && !container.StorageLoc.Equals(retestQaStLoc))
      {
        Errors.Add(ValidatingError.WrongStorageLocation,
                   string.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText) + " " +
                   string.Format(manager.GetString("REQUESTED_IS"), (retestQaStLoc.Equals(string.Empty) ? "0001, 0002" : "0001, 0002, " + retestQaStLoc)));
      }
    }

    private void Validate4Testing()
    {
      // Only IBatchable containers pass the type check. The message names ContainerType.None as
      // the required type.
      if (!(container is IBatchable))
      {
        string wrong = StringUtil.GetContainerTypeString(container.TypeOfContainer);
        string required = StringUtil.GetContainerTypeString(ContainerType.None);
        errors.Add(ValidatingError.WrongContainerType, string.Format(manager.GetString("WRONG_CONTAINERTYPE_SCANNED"), wrong, required));
      }
      // A full container is rejected only while RETEST_QA_STLOC is empty. With a retest location
      // configured, full containers pass.
      if (container.IsFull && session.User.GetParameterValue("RETEST_QA_STLOC").Equals(string.Empty))
      {
        Errors.Add(ValidatingError.WrongContainerState, string.Format(manager.GetString("ERROR_WRONG_CONTAINER_STATE"), manager.GetString("FULL"), manager.GetString("EMPTY")));
      }
      // Unlike container services, testing accepts only storage location "0002", whatever the
      // retest parameter holds.
      if (!container.StorageLoc.Equals("0002"))
      {
        Errors.Add(ValidatingError.WrongStorageLocation,
                   string.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText) + " " +
                   string.Format(manager.GetString("REQUESTED_IS"), "0002"));
      }
    }

    private void Validate4SortingArea()
    {
      // The Contains guard keeps any ExpiredTestDate already in the table and avoids a
      // duplicate-key exception. The cast assumes an IBatchable container.
      if (!Errors.Contains(ValidatingError.ExpiredTestDate) && container.CheckResult.RetestFilling <= 0)
      {
        Errors.Add(ValidatingError.ExpiredTestDate, string.Format(manager.GetString("ERROR_TEST_DATE_EXPIRED"), ((IBatchable)container).NextImpDate));
      }
    }

    private void Validate4Filling()
    {
      // Runs first, so ExpiredTestDate reflects the filling retest counter regardless of what an
      // earlier check left in the table.
      RetestCheck4Filling();

      if (!"1".Equals(container.StockType))
      {
        errors.Add(ValidatingError.WrongStockType,
                   string.Format(manager.GetString("ERROR_WRONG_STOCK_TYPE"), container.StockTypeDescription,
                                 StringUtil.GetStocktypeDescription("1")));
      }

      // The storage location is enforced only when the session's fill batch names one; otherwise
      // any location passes.
      if (session.FillBatch.StorageLocation != null && !session.FillBatch.StorageLocation.Number.Equals(container.StorageLoc))
      {
        errors.Add(ValidatingError.WrongStorageLocation,
                   string.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText) + " " +
                   string.Format(manager.GetString("REQUESTED_IS"), session.FillBatch.StorageLocation.Number));
      }

      ContainerType required_type = session.FillBatch.RequiredContainerType;
      // If the batch requires a type, the container must match it exactly; if the requirement is
      // None, a Cylinder or a Bundle is accepted. For example, with None required an IceBin fails,
      // and the message names None as required.
      if ((!required_type.Equals(ContainerType.None) && !required_type.Equals(container.TypeOfContainer)) ||
          (required_type.Equals(ContainerType.None) &&
           !container.TypeOfContainer.Equals(ContainerType.Cylinder) && !container.TypeOfContainer.Equals(ContainerType.Bundle)))
      {
        string wrong = StringUtil.GetContainerTypeString(container.TypeOfContainer);
        string required = StringUtil.GetContainerTypeString(session.FillBatch.RequiredContainerType);
        errors.Add(ValidatingError.WrongContainerType, string.Format(manager.GetString("WRONG_CONTAINERTYPE_SCANNED"), wrong, required));
      }
    }

    private void Validate4Sorting()
    {
      // Movements numbered "343" or "453" take their own branches before the type tests. A
      // movement with such a number therefore never reaches the ClaimsP2PMovement or ScrapMovement
      // rules.
      AGoodsMovement gm = session.ScannedDeliverable as AGoodsMovement;
      string retestQaStLoc = session.User.GetParameterValue("RETEST_QA_STLOC");

      if ("343".Equals(gm.Number))
      {
        if (!container.StockType.Equals("3"))
        {
          errors.Add(ValidatingError.WrongStockType,
                     string.Format(manager.GetString("ERROR_WRONG_STOCK_TYPE"), container.StockTypeDescription,
                                   StringUtil.GetStocktypeDescription("3")));
        }
      }
      else if ("453".Equals(gm.Number))
      {
        if (!container.StockType.Equals("4"))
        {
          errors.Add(ValidatingError.WrongStockType,
                     string.Format(manager.GetString("ERROR_WRONG_STOCK_TYPE"), container.StockTypeDescription,
                                   StringUtil.GetStocktypeDescription("4")));
        }
        else if (container is Pallet && "01".Equals((gm as OutOfBlockedStockMovement).Status))
        {
          // Reached only when the stock type is already "4". A Pallet on an
          // OutOfBlockedStockMovement with Status "01" is rejected as a container type error with
          // a fixed message.
          errors.Add(ValidatingError.WrongContainerType, manager.GetString("ERROR_SORTING_PALLET_CLAIM2EMPTY"));
        }
      }
      else if (session.ScannedDeliverable is ClaimsP2PMovement)
      {
        if (!container.StockType.Equals("4"))
        {
          errors.Add(ValidatingError.WrongStockType,
                     string.Format(manager.GetString("ERROR_WRONG_STOCK_TYPE"), container.StockTypeDescription,
                                   StringUtil.GetStocktypeDescription("4")));
        }
      }
      else if (session.ScannedDeliverable is ScrapMovement)
      {
        // The required stock type comes from the scrap movement itself rather than from a fixed
        // value.
        if (!container.StockType.Equals(((ScrapMovement)session.ScannedDeliverable).StockType))
        {
          errors.Add(ValidatingError.WrongStockType,
                     string.Format(manager.GetString("ERROR_WRONG_STOCK_TYPE"), container.StockTypeDescription,
                                   StringUtil.GetStocktypeDescription(((ScrapMovement)session.ScannedDeliverable).StockType)));
        }
        // Unless the movement allows all containers, the container must be in "0001", "0002",
        // "0006", "0106" or "0108", or in "0003" when "0003" is not the retest QA location. For
        // example, with RETEST_QA_STLOC "0003", a container in "0003" is rejected.
        if (!(session.ScannedDeliverable as ScrapMovement).AllowAllContainers && !container.StorageLoc.Equals("0001") &&
            !container.StorageLoc.Equals("0002") && (!container.StorageLoc.Equals("0003") || retestQaStLoc.Equals("0003")) &&
            (!container.StorageLoc.Equals("0106") && !container.StorageLoc.Equals("0108") && !container.StorageLoc.Equals("0006")))
        {
          // The requested list names "0006", "0106" and "0108" only when the session plant has
          // each location; "0003" is left out when it is the retest location.
          StringBuilder emgloclist = new StringBuilder().Append("0001").Append(", ").Append("0002");
          if (!retestQaStLoc.Equals("0003"))
          {
            emgloclist.Append(", ").Append("0003");
          }
          if (session.Plant.HasStorageLocation("0006"))
          {
            emgloclist.Append(", ").Append("0006");
          }
          if (session.Plant.HasStorageLocation("0106"))
          {
            emgloclist.Append(", ").Append("0106");
          }
          if (session.Plant.HasStorageLocation("0108"))
          {
            emgloclist.Append(", ").Append("0108");
          }

          errors.Add(ValidatingError.WrongStorageLocation,
                     string.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText) + " " +
                     string.Format(manager.GetString("REQUESTED_IS"), emgloclist.ToString()));
        }
      }
      else
      {
        // Any other movement requires stock type "1" and rejects storage location "0003". Both
        // errors can be added for the same container.
        if (!"1".Equals(container.StockType))
        {
          errors.Add(ValidatingError.WrongStockType,
                     string.Format(manager.GetString("ERROR_WRONG_STOCK_TYPE"), container.StockTypeDescription,
                                   StringUtil.GetStocktypeDescription("1")));
        }
        if ("0003".Equals(container.StorageLoc))
        {
          errors.Add(ValidatingError.WrongStorageLocation,
                     string.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText) + " " +
                     string.Format(manager.GetString("REQUESTED_IS"),"0001, 0002, 0011"));
        }
      }
    }

    private void Validate4Picking()
    {
      // A shipment reports a location mismatch without the REQUESTED_IS suffix. Deliveries go
      // through Validate4PickingDeliveryCheck, and the scanned delivery takes precedence over the
      // session's selected one.
      if (session.ScannedDeliverable is Shipment)
      {
        if (!(((Shipment)session.ScannedDeliverable).AllowsStorageLocation(container.StorageLoc)))
        {
          errors.Add(ValidatingError.WrongStorageLocation, string.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText));
        }
      }
      else if (session.ScannedDeliverable is Delivery)
      {
        Validate4PickingDeliveryCheck(session.ScannedDeliverable as Delivery);
      }
      else if (session.SelectedDelivery != null)
      {
        Validate4PickingDeliveryCheck(session.SelectedDelivery);
      }

      // These stock type checks run for every deliverable. Type "2" gets the quality-inspection
      // message, and "3" or "4" gets a wrong-stock-type message requesting "1". The branches
      // exclude each other, so only one WrongStockType is added here.
      if ("2".Equals(container.StockType))
      {
        errors.Add(ValidatingError.WrongStockType, manager.GetString("ERROR_CONTAINER_NEEDS_QUALITIY_INSPECTION"));
      }
      else if ("3".Equals(container.StockType) || "4".Equals(container.StockType))
      {
        errors.Add(ValidatingError.WrongStockType, string.Format(manager.GetString("ERROR_WRONG_STOCK_TYPE"), container.StockTypeDescription,
                                                                 StringUtil.GetStocktypeDescription("1")));
      }
    }

    private void Validate4OnlineDeliveryReturnClaim()
    {
      // Resolves the delivery the same way as picking. If neither the scanned nor the selected
      // delivery exists, deliv stays null and no check below runs.
      Delivery deliv = null;
      if (session.ScannedDeliverable is Delivery)
      {
        deliv = session.ScannedDeliverable as Delivery;
      }
      else if (session.SelectedDelivery != null)
      {
        deliv = session.SelectedDelivery;
      }

      if (deliv != null)
      {
        // The location is checked only for stock deliveries and only while the delivery
        // storage-location parameter is active. Unlike picking, no retest check runs here.
        if (deliv.IsStock || deliv.IsStockCC)
        {
          if (session.User.ParameterActive("DELIVER_USE_SAP_STLOC_DET") &&
              !(deliv.AllowsStorageLocation(container.StorageLoc)))
          {
            errors.Add(ValidatingError.WrongStorageLocation,
                       string.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText));
          }
        }
      }

      // Customer deliveries reject containers of stock type "4", independently of the location
      // check.
      if (deliv != null && deliv.IsCustomerDelivery && "4".Equals(container.StockType))
      {
        errors.Add(ValidatingError.WrongStockType,
                   string.Format(manager.GetString("ERROR_WRONG_STOCK_TYPE"), container.StockTypeDescription,
                                 StringUtil.GetStocktypeDescription("4")));
      }
    }

    private void Validate4Inventory()
    {
      // Assumes the deliverable is an Inventory. Resetting CurrentItem means validation also
      // changes inventory state, not only the error table.
      Inventory inv = (session.ScannedDeliverable as Inventory);
      inv.CurrentItem = null;
      if (!inv.StorageLocation.Equals(container.StorageLoc))
      {
          Errors.Add(ValidatingError.WrongStorageLocation,
                     string.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText) + " " +
                     string.Format(manager.GetString("REQUESTED_IS"), inv.StorageLocation));
      }
      if (!inv.StockType.Equals(container.StockType))
      {
        Errors.Add(ValidatingError.WrongStockType,
                   string.Format(manager.GetString("ERROR_WRONG_STOCK_TYPE"), container.StockTypeDescription,
                                 StringUtil.GetStocktypeDescription(inv.StockType)));
      }
      // Pallets skip the status comparison; every other container must have the status the
      // inventory expects.
      if (!(container is Pallet) && !inv.ContainerStatus.Equals(container.Status))
      {
          Errors.Add(ValidatingError.WrongContainerState,
                     string.Format(manager.GetString("ERROR_WRONG_CONTAINER_STATE"), container.Status, inv.ContainerStatus));
      }
    }

    private void Validate4TollManufacturing()
    {
      // Reuses the filling retest check, then applies the same stock type rules as picking.
      RetestCheck4Filling();
      if ("2".Equals(container.StockType))
      {
        errors.Add(ValidatingError.WrongStockType, manager.GetString("ERROR_CONTAINER_NEEDS_QUALITIY_INSPECTION"));
        return;
      }
      if ("3".Equals(container.StockType) || "4".Equals(container.StockType))
      {
        errors.Add(ValidatingError.WrongStockType, string.Format(manager.GetString("ERROR_WRONG_STOCK_TYPE"), container.StockTypeDescription,
                                                                 StringUtil.GetStocktypeDescription("1")));
        return;
      }
    }

    private void Validate4Mdm()
    {
      // Drops any earlier ExpiredTestDate, so the entry reflects only the master-data retest
      // counter and the Add below cannot hit an existing key. The cast assumes an IBatchable
      // container.
      if(Errors.Contains(ValidatingError.ExpiredTestDate))
      {
        Errors.Remove(ValidatingError.ExpiredTestDate);
      }

      if(container.CheckResult.RetestMdm <= 0)
      {
        Errors.Add(ValidatingError.ExpiredTestDate, string.Format(manager.GetString("ERROR_TEST_DATE_EXPIRED"), ((IBatchable)container).NextImpDate));
      }

    }

    private void Validate4Palletisation()
    {
      // Only cylinders of stock type "3" or "4" are checked, and only while a palletisation is
      // active. The pallet's stock type must then equal the cylinder's; for example, a "3"
      // cylinder for a "4" pallet is rejected.
      if (container is Cylinder)
      {
        if (container.StockType.Equals("4") || container.StockType.Equals("3"))
        {
          if (session.Palletisation != null && !session.Palletisation.Pallet.StockType.Equals(container.StockType))
          {
            errors.Add(ValidatingError.WrongStockType, string.Format(manager.GetString("ERROR_WRONG_STOCK_TYPE"), container.StockTypeDescription,
                                                                     session.Palletisation.Pallet.StockTypeDescription));
          }
        }
      }
    }

    private void Validate4Lims()
    {
      // Enforces the LIMS filling's container type unless it is None. The message arguments are
      // passed to GetString itself rather than to string.Format.
      ContainerType begtype = session.LimsFillBatch.Filling.ContainerType;
      if (!begtype.Equals(ContainerType.None) && !begtype.Equals(container.TypeOfContainer))
      {
        string wrong = StringUtil.GetContainerTypeString(container.TypeOfContainer);
        string required = StringUtil.GetContainerTypeString(begtype);
        errors.Add(ValidatingError.WrongContainerType,manager.GetString("WRONG_CONTAINERTYPE_SCANNED", wrong, required));
      }
      // A full container is always an error here.
      if(container.IsFull)
      {
        errors.Add(ValidatingError.WrongContainerState, manager.GetString( "QUESTION_WRONG_CONTAINERSTATE", container.Barcode, manager.GetString("FULL"), manager.GetString("EMPTY"))); 
      }
    }

    private void Validate4FillCounting()
    {
      // Accepts only Cylinder, Bundle and IceBin. Any other type gets a message listing those
      // three, followed by a period, as the required types.
      if(! container.TypeOfContainer.Equals(ContainerType.Cylinder) && !container.TypeOfContainer.Equals(ContainerType.Bundle) && !container.TypeOfContainer.Equals(ContainerType.IceBin))
      {
        ContainerType begtype = ContainerType.Cylinder;
        ContainerType warnicebintype = ContainerType.IceBin;

        string wrong = StringUtil.GetContainerTypeString(container.TypeOfContainer);
        string required = string.Format("{0}, {1}, {2}.", StringUtil.GetContainerTypeString(begtype), StringUtil.GetContainerTypeString(ContainerType.Bundle), StringUtil.GetContainerTypeString(warnicebintype));
        errors.Add(ValidatingError.WrongContainerType,manager.GetString("WRONG_CONTAINERTYPE_SCANNED", wrong, required));
      }
    }

    /// <summary>
    /// IContainer instance.
    /// </summary>
    public IContainer Container
    {
      // Must be set before Validate or CheckMandatoryFields. Setting a new container does not
      // clear errors recorded for the previous one.
      get { return container; }
      set { container = value; }
    }

    /// <inheritdoc/>
    public virtual bool HasErrors
    {
      // Counts every entry, so an informational entry such as ContainerMessageInfo also makes this
      // true.
      get { return errors.Count > 0; }
    }

    /// <summary>
    /// Clears all errors stored so far.
    /// </summary>
    protected void ClearErrors()
    {
      errors.Clear();
    }

    /// <inheritdoc/>
    public bool IsError(ValidatingError error)
    {
      // The Hashtable indexer returns null for a missing key, so an absent kind reports false
      // instead of throwing.
      return errors[error] != null;
    }

    /// <inheritdoc/>
    public string GetErrorMessage(ValidatingError error)
    {
      object result = errors[error];
      return result == null ? string.Empty : result.ToString();
    }

    /// <inheritdoc/>
    public virtual void CheckMandatoryFields(Transactions transaction)
    {
      if (container == null)
      {
        errors.Add(ValidatingError.UnexpectedError, manager.GetString("ERROR_UNEXPECTED"));
        return;
      }

      // Containers with DeletionFlag "X" are reported as scrapped unless ALLOW_SCRAPPED_CONTAINER
      // is active.
      if (container.DeletionFlag.Equals("X") && !session.User.ParameterActive("ALLOW_SCRAPPED_CONTAINER"))
      {
        Errors.Add(ValidatingError.ContainerScrapped, string.Format(manager.GetString("ERROR_CONTAINER_SCRAPPED"), container.Barcode));
      }

      // Users authorized for ChangeContainerPlant skip this check. For everyone else, a non-empty
      // container plant that differs from the user's plant gives PlantChangeWithoutAuth, worded by
      // the offline flag.
      if (!session.User.Credentials.IsValidTransaction(Transactions.ChangeContainerPlant) &&
          !container.Plant.Equals(string.Empty) && !container.Plant.Equals(session.User.Plant.Werks))
      {
        if (container.CheckResult.OfflineFlag.Equals("X"))
        {
          Errors.Add(ValidatingError.PlantChangeWithoutAuth,
                     string.Format(manager.GetString("ERROR_PLANT_CHANGE_WITHOUT_AUTH_OFFLINE"), container.Plant, session.User.Plant.Werks));
        }
        else
        {
          Errors.Add(ValidatingError.PlantChangeWithoutAuth,
                     string.Format(manager.GetString("ERROR_PLANT_CHANGE_WITHOUT_AUTH_ONLINE"), container.Plant, session.User.Plant.Werks));
        }
      }

      // Offline containers are reported only while CHECK_OFFLINE is active. Lock types "01" to
      // "04" map to a text; any other lock type leaves the description empty, but the error is
      // still added.
      if (container.CheckResult.OfflineFlag.Equals("X") && session.User.ParameterActive("CHECK_OFFLINE"))
      {
        string lockTypeDesc = string.Empty;
        switch (container.LockType)
        {
          case "01":
            lockTypeDesc = manager.GetString("LOCKTYPE_CUSTOMER");
            break;
          case "02":
            lockTypeDesc = manager.GetString("LOCKTYPE_VENDOR");
            break;
          case "03":
            lockTypeDesc = manager.GetString("LOCKTYPE_STO");
            break;
          case "04":
            lockTypeDesc = manager.GetString("LOCKTYPE_GM");
            break;
        }
        Errors.Add(ValidatingError.ContainerOffline, string.Format(manager.GetString("ERROR_CONTAINER_OFFLINE"), lockTypeDesc, container.LockNumber));
      }

      // IncompleteServerData suppresses the company code and plant checks below, so incomplete
      // data yields one error rather than follow-up errors.
      if (!container.CheckResult.IncompleteFlag.Equals(string.Empty) && !errors.Contains(ValidatingError.IncompleteServerData))
      {
        errors.Add(ValidatingError.IncompleteServerData, manager.GetString("ERROR_NOT_ALL_CONTAINERDATA_SPECIFIED"));
      }
      if (!container.CompanyCode.Equals(session.User.CompanyCode) && !errors.Contains(ValidatingError.IncompleteServerData))
      {
        errors.Add(ValidatingError.WrongCompanyCode,
                   string.Format(manager.GetString("ERROR_WRONG_COMPANY_CODE"), container.CompanyCode));
      }
      // The plant is compared with the session plant here, not the user's plant, and the check is
      // skipped once the company code has failed.
      if (!container.Plant.Equals(session.Plant.Werks) && !errors.Contains(ValidatingError.IncompleteServerData) && 
        !errors.Contains(ValidatingError.WrongCompanyCode))
      {
        errors.Add(ValidatingError.WrongPlant, string.Format(manager.GetString("ERROR_WRONG_PLANT"), container.Plant));
      }
      if (!container.CheckResult.PickingNumber.Equals(string.Empty))
      {
        errors.Add(ValidatingError.ContainerPicked, string.Format(manager.GetString("ERROR_CONTAINER_PICKED"), container.CheckResult.PickingNumber));
      }
      // The empty product is invalid if missing, of another container type, or not a container
      // product. A non-container product passes only in MasterdataMaintenance, and only when it is
      // a mass product and MDM_ALLOW_UNTRACKED is active.
      if ((container.EmptyProduct == null || !container.EmptyProduct.ContainerType.Equals(container.ContainerType) ||
           (!container.EmptyProduct.IsContainerProduct &&
            (!session.Transaction.Transaction.Equals(Transactions.MasterdataMaintenance) || !container.EmptyProduct.IsMassproduct ||
             !session.User.ParameterActive("MDM_ALLOW_UNTRACKED")))))
      {
        if (!errors.Contains(ValidatingError.IncompleteClientData))
        {
          errors.Add(ValidatingError.IncompleteClientData, manager.GetString("ERROR_NOT_ALL_CONTAINERDATA_SPECIFIED"));
        }
        errors.Add(ValidatingError.NoValidEmptyMaterial, manager.GetString("ERROR_INVALID_PRODUCT"));
      }
      else if ((container.FullProduct == null || !container.FullProduct.ContainerType.Equals(container.ContainerType) ||
                (!container.FullProduct.IsContainerProduct &&
                 (!session.Transaction.Transaction.Equals(Transactions.MasterdataMaintenance) || !container.FullProduct.IsMassproduct ||
                  !session.User.ParameterActive("MDM_ALLOW_UNTRACKED")))))
      {
        // The full product is checked by the same rule only after the empty product passes, so at
        // most one material error is added. IncompleteClientData is shared across checks and added
        // once.
        if (!errors.Contains(ValidatingError.IncompleteClientData))
        {
          errors.Add(ValidatingError.IncompleteClientData, manager.GetString("ERROR_NOT_ALL_CONTAINERDATA_SPECIFIED"));
        }
        errors.Add(ValidatingError.NoValidFullMaterial, manager.GetString("ERROR_INVALID_PRODUCT"));
      }
      else
      {
        // Reached only when both products are valid. A full container of a configurable product
        // needs AufNr and PosNr while CONFIGURABLE_NEEDS_ORDER_REF is active; a missing reference
        // skips the batch check.
        bool orderRefMissing = false;
        if (container.FullProduct.IsConfigurable &&
            container.IsFull && session.User.ParameterActive("CONFIGURABLE_NEEDS_ORDER_REF"))
        {
          if (container.AufNr.Equals(string.Empty) || container.PosNr.Equals(string.Empty))
          {
            errors.Add(ValidatingError.MissingAufnr, manager.GetString("ERROR_MISSING_SDO_INFO_CONFIGURABLE"));
            orderRefMissing = true;
          }
        }
        if (!orderRefMissing && container.IsFull)
        {
          // Ice bins are judged by their content product and other containers by their full
          // product. The message depends on whether the product is batch managed.
          Product p = (container is IceBin ? ((IceBin)container).ContentProduct : container.FullProduct);
          if (p != null && p.IsBatchOrSplitValuation && (container is IBatchable) && ((IBatchable)container).BatchNumber.Equals(string.Empty))
          {
            errors.Add(ValidatingError.MissingBatchNumber,
                       (p.IsBatchManaged ? manager.GetString("ERROR_EMPTY_BATCHNUMBER") : manager.GetString("ERROR_EMPTY_VALUATION_TYPE")))
              ;
          }
        }
      }

      // Runs when ALERT_OWNERSHIP_MISMATCH holds any value. A mismatch with either product is
      // suppressed if the product checks above already added IncompleteClientData.
      if (!session.User.GetParameterValue("ALERT_OWNERSHIP_MISMATCH").Equals(string.Empty))
      {
        if (container.IsOwnershipMismatch(container.FullProduct) || container.IsOwnershipMismatch(container.EmptyProduct))
        {
          if (!errors.Contains(ValidatingError.IncompleteClientData))
          {
            errors.Add(ValidatingError.OwnershipMismatch,
                       (container.IsCustomerOwned ? manager.GetString("ERROR_OWNERSHIP_CUSTOMER") : manager.GetString("ERROR_OWNERSHIP_MESSER")))
              ;
          }
        }
      }

      // A temporary barcode also marks client data incomplete. If ContainerId is empty, the
      // container is reported as existing only from vendor data.
      if (container.CheckResult.TempBarcodeFlag.Equals("X"))
      {
        if (!errors.Contains(ValidatingError.IncompleteClientData))
        {
          errors.Add(ValidatingError.IncompleteClientData, manager.GetString("ERROR_NOT_ALL_CONTAINERDATA_SPECIFIED"));
        }
        errors.Add(ValidatingError.TemporaryBarcodeScanned,
                   manager.GetString(container.ContainerId.Equals(string.Empty) ? "ERROR_CONTAINER_ONLY_EXISTS_FROM_VENDOR_DATA" : "ERROR_TEMPORARY_BARCODE_SCANNED"));
      }
      // A temporary container is reported on its own and does not mark client data incomplete.
      if (container.IsTempCont)
      {
          errors.Add(ValidatingError.TemporaryContainerScanned, manager.GetString("ERROR_TEMPORARY_CONTAINER_SCANNED"));
      }

      if (!container.CheckResult.InvalidCustomerFlag.Equals(string.Empty))
      {
        if (!errors.Contains(ValidatingError.IncompleteClientData))
        {
          errors.Add(ValidatingError.IncompleteClientData, manager.GetString("ERROR_NOT_ALL_CONTAINERDATA_SPECIFIED"));
        }
        errors.Add(ValidatingError.NoValidCustomerNumber, manager.GetString("ERROR_INVALID_CUSTOMERNUMBER"));
      }

      // The origin code and the container number are required only when the session service marks
      // that master-data field mandatory.
      if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.OriginCode) &&
          container.OriginCode.Equals(string.Empty))
      {
        if (!errors.Contains(ValidatingError.IncompleteClientData))
        {
          errors.Add(ValidatingError.IncompleteClientData, manager.GetString("ERROR_NOT_ALL_CONTAINERDATA_SPECIFIED"));
        }
        errors.Add(ValidatingError.MissingOrigincode, manager.GetString("ERROR_EMPTY_ORIGINCODE"));
      }

      if (sessionService.MdmPropertyIsMandatory(MdmScreenConfig.ContainerNumb) &&
          container.ContainerNumb.Equals(string.Empty))
      {
        if (!errors.Contains(ValidatingError.IncompleteClientData))
        {
          errors.Add(ValidatingError.IncompleteClientData, manager.GetString("ERROR_NOT_ALL_CONTAINERDATA_SPECIFIED"));
        }
        errors.Add(ValidatingError.MissingContainerNumb, manager.GetString("ERROR_EMPTY_CONTAINERNUMB"));
      }

      // Container messages are shown only while SHOW_CONTAINER_MESSAGES is active. An error
      // message for this transaction outranks an information message, and all messages are
      // formatted into a single entry.
      if (container.Messages.Count > 0 && session.User.ParameterActive("SHOW_CONTAINER_MESSAGES"))
      {
        string errorType = string.Empty;
        if (container.HasErrorMessage(transaction))
        {
          errorType = "E"; //hard messages
        }
        else if (container.HasInformationMessage(transaction))
        {
          errorType = "I"; //information
        }
        
        if (!errorType.Equals(string.Empty))
        {
          string messages = StringUtil.FormatContainerMessages(container.Messages);
          Errors.Add(errorType.Equals("E") ? ValidatingError.ContainerMessageError : ValidatingError.ContainerMessageInfo, messages);
        }
      }
    }

    /// <inheritdoc/>
    public void AddWrongDateTimeFormatError(string ErrorText)
    {
      // Keeps the first text, so repeated calls neither throw nor replace it.
      if (!Errors.Contains(ValidatingError.WrongDateTimeFormat))
      {
        Errors.Add(ValidatingError.WrongDateTimeFormat, ErrorText);
      }
    }

    /// <summary>
    /// Replaces any earlier ExpiredTestDate. A counter of zero or below adds a new entry, but only
    /// for IBatchable containers, since the message needs NextImpDate.
    /// </summary>
    private void RetestCheck4Filling()
    {
      if (Errors.Contains(ValidatingError.ExpiredTestDate))
      {
        Errors.Remove(ValidatingError.ExpiredTestDate);
      }
      if (container.CheckResult.RetestFilling <= 0)
      {
        IBatchable batchable_container = container as IBatchable;
        if (batchable_container != null)
          Errors.Add(ValidatingError.ExpiredTestDate,
                     string.Format(manager.GetString("ERROR_TEST_DATE_EXPIRED"), batchable_container.NextImpDate));
      }
    }

    /// <summary>
    /// Works like the filling check but reads CheckResult.RetestSto; for example, RetestSto 0 on a
    /// batchable container adds ExpiredTestDate.
    /// </summary>
    private void RetestCheck4Sto()
    {
      if (Errors.Contains(ValidatingError.ExpiredTestDate))
      {
        Errors.Remove(ValidatingError.ExpiredTestDate);
      }
      if (container.CheckResult.RetestSto <= 0)
      {
        IBatchable batchable_container = container as IBatchable;
        if (batchable_container != null)
          Errors.Add(ValidatingError.ExpiredTestDate,
                     string.Format(manager.GetString("ERROR_TEST_DATE_EXPIRED"), batchable_container.NextImpDate));
      }
    }

    /// <summary>
    /// Used by picking for both scanned and selected deliveries. A disallowed location is reported
    /// without REQUESTED_IS, and stock deliveries also get the retest check.
    /// </summary>
    private void Validate4PickingDeliveryCheck(Delivery delivery)
    {
      if (!(delivery.AllowsStorageLocation(container.StorageLoc)))
      {
          errors.Add(ValidatingError.WrongStorageLocation, string.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLocText));
      }
      if (delivery.IsStock || delivery.IsStockCC)
      {
        RetestCheck4Sto();
      }
    }
  }
}
