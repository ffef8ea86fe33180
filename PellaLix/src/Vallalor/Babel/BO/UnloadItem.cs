/*
 * Tracks one unload line for a single material. It records what is required (SAP container rows
 * keyed by container id, and untracked quantities) and what has been picked (scanned containers
 * and untracked scans). It keeps quantityRequired and quantityActual in step with these.
 * UnloadCollection routes each scan here through Requires and the AllowsXAsExtraload checks, then
 * calls AddPickedContainer or AddPickedUntracked. The barcode and SOAP methods compare picked
 * entries against required ones to report missing, extra and delivered containers.
 */
using Vallalor.Babel.Util;
using SapWas;

namespace Vallalor.Babel.BO;

/// <summary>
/// contains infos about a required or extraload item
/// </summary>
public class UnloadItem : ABoObject, IItem, IProductItem, IPickable
{
    private Product product;
    private List<IContainer> pickedContainer = new List<IContainer>();
    /// <summary>
    /// Keyed by CONTAINERID, with the SAP ZMCT_S_UNLOAD_ITEM_CONTAINER row as the value.
    /// </summary>
    private System.Collections.Hashtable requiredContainer = new System.Collections.Hashtable();
    private List<IUntracked> requiredUntracked = new List<IUntracked>();
    private List<IUntracked> extraloadUntracked = new List<IUntracked>();
    private decimal quantityActual;
    /// <summary>
    /// Counts one per distinct required container plus the summed quantities of the required
    /// untracked entries.
    /// </summary>
    private decimal quantityRequired;
    private string itemNumber = string.Empty;
    private string matnr = string.Empty;
    /// <summary>
    /// "01" marks the item empty (see IsEmpty), and "02" is shown as full.
    /// </summary>
    private string status = "01";

    private bool isExtraload; //extraload has to be removed from collection if no item was picked for it

    /// <summary>
    /// Built from an SAP row, so isExtraload stays false and the status comes directly from
    /// CONTAINERSTATUS.
    /// </summary>
    public UnloadItem(SapWas.ZMCT_S_UNLOAD_ITEM unloaditem)
    {
        product = sessionService.GetProduct(unloaditem.MATNR);

        itemNumber = unloaditem.ITEM_NUMBER;
        matnr = unloaditem.MATNR;
        status = unloaditem.CONTAINERSTATUS;
    }

    public UnloadItem(Product product, string itemNumber, bool isExtraload)
    {
        this.product = product;
        this.itemNumber = itemNumber;
        this.isExtraload = isExtraload;

        matnr = product.ProductNumber;
        // The material number and the full/empty status are taken from the product.
        status = product.IsFull ? "02" : "01";
    }

    #region IItem

    public Product Product => product;

    /// <summary>
    /// equal to DELIVER_BO.IsTrackedItem == true
    /// </summary>
    public bool IsTrackedItem => requiredContainer.Keys.Count > 0 || pickedContainer.Count > 0;

    /// <summary>
    /// whether this item is an extraload
    /// </summary>
    public bool IsExtraload => isExtraload;

    public bool IsEmpty => status.Equals("01");

    public int PickedContainerCount => pickedContainer.Count;

    public decimal QuantityActual
    {
        get
        {
            return quantityActual;
        }
        set
        {
            quantityActual = value;
        }
    }

    public string ItemNumber
    {
        get
        {
            return itemNumber;
        }
        set
        {
            itemNumber = value;
        }
    }

    public string MatNr
    {
        get
        {
            return matnr;
        }
        set
        {
            matnr = value;
        }
    }

    public IContainer GetPickedContainer(int index) => pickedContainer.Count > index ? pickedContainer[index] : null;

    public DisplayType DisplayType => DisplayType.Default;

    /// <summary>
    /// Falls back from the product's description to its product number, and then to MatNr when
    /// there is no product.
    /// </summary>
    public string DisplayedDescription => Product != null
                ? Product.GetProductDescription() is { } desc
                    ? desc.Description
                    : Product.ProductNumber
                : MatNr;

    public string DisplayedMaterialNumber => MatNr;

    public string DisplayedItemType => string.Empty;

    /// <summary>
    /// A whole value is truncated, which drops its scale: 3.00 is shown as 3, while 2.5 stays 2.5.
    /// </summary>
    public decimal DisplayedQuantityActual => quantityActual != decimal.Truncate(quantityActual) ? quantityActual : decimal.Truncate(quantityActual);

    public decimal DisplayedQuantityOrdered => quantityRequired != decimal.Truncate(quantityRequired) ? quantityRequired : decimal.Truncate(quantityRequired);

    public string DisplayedSalesUnit => string.Empty;

    /// <summary>
    /// Any status other than "02", including "01", is shown as empty.
    /// </summary>
    public string DisplayedStatus => status == "02" ? manager.GetString("FULL") : manager.GetString("EMPTY");

    public string DisplayedStockType => string.Empty;

    public string DisplayedStorageLocation => string.Empty;

    public string DisplayedVolume => string.Empty;

    public string DisplayedVolumeUnit => string.Empty;

    public string DisplayedContainerType => product?.ContainerType ?? string.Empty;

    public string DisplayedSalesOrder => string.Empty;

    public string DisplayedSalesOrderItem => string.Empty;

    public string DisplayedItemNumber => ItemNumber;

    public bool IsCustomerOwned => product is { IsCustomerOwned: true };

    public bool IsContainerProduct => product is { IsContainerProduct: true };

    public bool IsError => false;

    /// <summary>
    /// Always reports modified, and the setter ignores its value.
    /// </summary>
    public bool Modified { get => true; set { } }

    public bool DetailsDisplayed { get; set; }

    public void ClearPickedItems()
    {
        // Resets the picked counters and required untracked deliveries; extraloadUntracked itself
        // is left as it is.
        quantityActual = 0;
        pickedContainer.Clear();

        foreach (IUntracked untracked in requiredUntracked)
        {
            untracked.QuantityDelivered = 0;
        }
    }
    #endregion IItem

    /// <summary>
    /// adds a picked container and calculates quantityactual
    /// </summary>
    /// <param name="container"></param>
    public void AddPickedContainer(IContainer container)
    {
        // There is no duplicate check, so adding the same container twice counts it twice.
        pickedContainer.Add(container);
        quantityActual++;
    }

    public void RemovePickedContainer(IContainer container)
    {
        // The count goes down even when the container was not in the list. UnloadCollection.Remove
        // calls this only after ContainerIsAlreadyPicked has matched, which keeps the count in
        // line with the list.
        pickedContainer.Remove(container);
        quantityActual--;
    }

    public bool ContainerIsAlreadyPicked(IContainer container)
    {
        return pickedContainer.Contains(container);
    }

    public void AddRequiredContainer(ZMCT_S_UNLOAD_ITEM_CONTAINER unloadItemContainer)
    {
        // A container id that is already present is ignored, so quantityRequired counts distinct
        // containers.
        if (!requiredContainer.ContainsKey(unloadItemContainer.CONTAINERID))
        {
            requiredContainer.Add(unloadItemContainer.CONTAINERID, unloadItemContainer);

            quantityRequired++;
        }
    }

    public void AddRequiredUntracked(IUntracked untracked)
    {
        // Entries are not merged. Two entries for the same product and batch both add to
        // quantityRequired.
        requiredUntracked.Add(untracked);

        quantityRequired += untracked.Quantity;
    }

    public bool Requires(IContainer container)
    {
        return requiredContainer.ContainsKey(container.ContainerId);
    }

    public bool Requires(IUntracked untracked)
    {
        foreach (IUntracked requiredUT in requiredUntracked)
        {
            // The first entry with the same product and batch decides the result. A positive scan
            // must fit the remaining quantity: with 10 required and 7 delivered, a scan of 4 gives
            // false and a scan of 3 gives true. A zero or negative scan always passes.
            if (requiredUT.ProductNumber.Equals(untracked.ProductNumber)
                && requiredUT.BatchNumber.Equals(untracked.BatchNumber))
            {
                //quantity of 0 is valid and signalises that it is allowed to scan anything; quantity will then be increased
                if (untracked.Quantity > 0 && requiredUT.Quantity - requiredUT.QuantityDelivered < untracked.Quantity)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void AddPickedUntracked(IUntracked untracked)
    {
        IUntracked extUT = null;

        // A matching required entry takes the scan even when it exceeds the remaining quantity,
        // because Requires is not checked here.
        foreach (IUntracked requiredUT in requiredUntracked)
        {
            if (requiredUT.ProductNumber.Equals(untracked.ProductNumber)
                && requiredUT.BatchNumber.Equals(untracked.BatchNumber))
            {
                AddUntracked(untracked, requiredUT);

                return;
            }
        }

        // There is no break, so every matching extraload entry gets the amount, and extUT ends up
        // as the last match.
        foreach (IUntracked extraUT in extraloadUntracked)
        {
            if (extraUT.ProductNumber.Equals(untracked.ProductNumber)
                && extraUT.BatchNumber.Equals(untracked.BatchNumber))
            {
                AddUntracked(untracked, extraUT);

                extUT = extraUT;
            }
        }

        if (extUT == null && untracked.Quantity > 0)
        {
            // The scan object itself becomes the extraload entry. Its Quantity moves into
            // QuantityDelivered: a scan of 5 leaves QuantityDelivered 5, Quantity 0 and
            // quantityActual up by 5.
            untracked.QuantityDelivered = untracked.Quantity;
            untracked.Quantity = 0.0m;
            extraloadUntracked.Add(untracked);

            quantityActual += untracked.QuantityDelivered;
        }

        //entferne extraload mit QDeli = 0
        if (extUT != null && extUT.QuantityDelivered == 0)
        {
            extraloadUntracked.Remove(extUT);
        }
    }

    /// <summary>
    /// adds the quantity of the source utracked to the quantity of the destination untracked
    /// </summary>
    /// <param name="source"></param>
    /// <param name="destination"></param>
    private void AddUntracked(IUntracked source, IUntracked destination)
    {
        // Negative sources reduce the delivered amount but never below zero. With 3 delivered and
        // a source of -5 the sum is -2, so quantityActual drops by only 3 and delivered becomes 0.
        if (destination.QuantityDelivered + source.Quantity < 0)
        {
            quantityActual -= destination.QuantityDelivered;
            destination.QuantityDelivered = 0;
        }
        else
        {
            quantityActual += source.Quantity;
            destination.QuantityDelivered += source.Quantity;
        }
    }

    /// <summary>
    /// returns all barcodes that are required but not already picked
    /// </summary>
    /// <returns></returns>
    public List<string> GetRequiredBarcodes()
    {
        // Hashtable.Clone is shallow, so removing keys from the copy leaves requiredContainer
        // untouched.
        System.Collections.Hashtable pickedRequired = requiredContainer.Clone() as System.Collections.Hashtable;
        List<string> returnObj = new List<string>();

        foreach (IContainer pickedCont in pickedContainer)
        {
            if (pickedRequired.ContainsKey(pickedCont.ContainerId))
            {
                pickedRequired.Remove(pickedCont.ContainerId);
            }
        }

        foreach (ZMCT_S_UNLOAD_ITEM_CONTAINER unloadItemCont in pickedRequired.Values)
        {
            returnObj.Add(unloadItemCont.BARCODE);
        }

        return returnObj;
    }

    /// <summary>
    /// all scanned containers, that are not required; could be extraloaded
    /// </summary>
    /// <returns></returns>
    public List<string> GetExtraloadBarcodes()
    {
        List<string> returnObj = new List<string>();

        foreach (IContainer pickedCont in pickedContainer)
        {
            // A picked container counts as extraload only when its id is not among the required
            // ones.
            if (!Requires(pickedCont))
                returnObj.Add(pickedCont.Barcode);
        }

        return returnObj;
    }

    public bool AllowsContainerAsExtraload(IContainer container)
    {
        // The container's empty/full state must match the item's state. Then the item material is
        // compared with the container's empty or full material number. For example, an empty item
        // with material X accepts an empty container whose MatNrEmpty is X.
        if (container.IsEmpty.Equals(IsEmpty))
        {
            string matNr = IsEmpty ? container.MatNrEmpty : container.MatNrFull;

            if (matnr.Equals(matNr))
            {
                return true;
            }
        }

        return false;
    }

    public bool AllowsUntrackedAsExtraload(IUntracked untracked)
    {
        // Only the product number is compared, and the batch is ignored.
        return matnr.Equals(untracked.ProductNumber);
    }

    public ZMCT_S_UNLOAD_ITEM GetSoapStructure()
    {
        return new ZMCT_S_UNLOAD_ITEM
        {
            ITEM_NUMBER = itemNumber,
            MATNR = matnr,
            CONTAINERSTATUS = status
        };
    }

    public List<ZMCT_S_UNLOAD_ITEM_CONTAINER> GetContainerSoapStructure()
    {
        List<ZMCT_S_UNLOAD_ITEM_CONTAINER> returnObj = new List<ZMCT_S_UNLOAD_ITEM_CONTAINER>();

        // The copy is shallow, so the rows read from it are the same objects stored in
        // requiredContainer. The EXCEPT_STATUS values written below therefore stay on the stored
        // rows.
        System.Collections.Hashtable reqClone = requiredContainer.Clone() as System.Collections.Hashtable; // this clone holds all the required container, that are not picked
        foreach (IContainer pickedCont in pickedContainer)
        {
            ZMCT_S_UNLOAD_ITEM_CONTAINER itemCont = new ZMCT_S_UNLOAD_ITEM_CONTAINER();

            if (reqClone.ContainsKey(pickedCont.ContainerId))
            {
                itemCont = reqClone[pickedCont.ContainerId] as ZMCT_S_UNLOAD_ITEM_CONTAINER;
                itemCont.EXCEPT_STATUS = "3"; // required but delivered

                reqClone.Remove(pickedCont.ContainerId);
            }
            else
            {
                // A container that was picked but never required has no SAP row, so one is built
                // from the container. Its tour, delivery and movement numbers are left blank.
                itemCont.ITEM_NUMBER = itemNumber;
                itemCont.CONTAINERID = pickedCont.ContainerId;
                itemCont.BARCODE = pickedCont.Barcode;
                itemCont.EXCEPT_STATUS = "2"; // not required but delivered

                if (pickedCont is IBatchable)
                {
                    itemCont.BATCHNUMBER = (pickedCont as IBatchable).BatchNumber;
                }

                itemCont.TOURNUMBER = string.Empty;
                itemCont.DELIVERYNUMBER = string.Empty;
                itemCont.MOVEMENTNUMBER = string.Empty;
            }

            returnObj.Add(itemCont);
        }

        // The list has picked containers first, in pick order, followed by the required containers
        // that were not picked.
        foreach (ZMCT_S_UNLOAD_ITEM_CONTAINER requiredCont in reqClone.Values)
        {
            requiredCont.EXCEPT_STATUS = "1"; // required but not delivered

            returnObj.Add(requiredCont);
        }

        return returnObj;
    }

    public List<ZMCT_S_UNLOAD_UNTRACK> GetUntrackedSoapStructure()
    {
        List<ZMCT_S_UNLOAD_UNTRACK> returnObj = new List<ZMCT_S_UNLOAD_UNTRACK>();

        // Required entries come first, followed by extraload entries.
        foreach (IUntracked untracked in requiredUntracked)
        {
            returnObj.Add(GetUntrackedSoapStructure(untracked));
        }

        foreach (IUntracked untracked in extraloadUntracked)
        {
            returnObj.Add(GetUntrackedSoapStructure(untracked));
        }

        return returnObj;
    }

    private ZMCT_S_UNLOAD_UNTRACK GetUntrackedSoapStructure(IUntracked untracked)
    {
        // QUANTITY is the requested amount, which is 0 for extraload entries created from a scan,
        // and SCANNED_QUANTITY is what was delivered.
        return new ZMCT_S_UNLOAD_UNTRACK
        {
            MATNR = untracked.ProductNumber,
            BATCHNUMBER = untracked.BatchNumber,
            QUANTITY = untracked.Quantity,
            UNIT = untracked.Product.SalesUnit,
            SCANNED_QUANTITY = untracked.QuantityDelivered
        };
    }
}
