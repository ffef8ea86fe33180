using SapWas;

namespace Vallalor.Babel.BO;

/// <summary>
/// Holds the unload items of one return unload. Picked goods go to an item that requires them, else
/// to one that accepts them as extraload, else to a new extraload item.
/// </summary>
public class UnloadCollection : IDeliverable
{
    private List<IItem> items = new List<IItem>();

    public bool IsPicked { get => false; set { } }

    // not relevant, since there can not be a delivered unload
    public bool IsLoaded => false;

    // not relevant, since there can not be a delivered unload
    public bool IsUpdated => false;

    public string Number
    {
        get
        {
            return string.Empty;
        }
        set
        {
        }
    }

    public List<IItem> Items
    {
        get
        {
            return items;
        }
    }

    /// <summary>
    /// Every entry is cast to UnloadItem. Any other IItem in the list gives null from the cast and
    /// throws here.
    /// </summary>
    public bool Needs(IContainer container)
    {
        foreach (IItem item in items)
        {
            if ((item as UnloadItem).Requires(container))
            {
                return true;
            }
        }

        return false;
    }

    public bool Needs(IUntracked untracked)
    {
        foreach (IItem item in items)
        {
            if ((item as UnloadItem).Requires(untracked))
            {
                return true;
            }
        }

        return false;
    }

    public void Add(IContainer container)
    {
        UnloadItem unloadItem;

        //first look if this container is required in any unload-item
        foreach (IItem item in items)
        {
            if ((item as UnloadItem).Requires(container))
            {
                (item as UnloadItem).AddPickedContainer(container); // this container is supplier and required in required-unload

                return;
            }
        }

        //second look if there can be a unload-item, which allows this container as extraLoad
        foreach (IItem item in items)
        {
            if ((item as UnloadItem).AllowsContainerAsExtraload(container))
            {
                (item as UnloadItem).AddPickedContainer(container); //this container is supplier as extraLoad

                return;
            }
        }

        //now there is no unload-item for this container, so make a new one 
        unloadItem = new UnloadItem(container.Status.Equals("02") ? container.FullProduct : container.EmptyProduct, GetNextItemNumber(), true);
        items.Add(unloadItem);
        unloadItem.AddPickedContainer(container);
    }

    public void Add(IUntracked untracked)
    {
        IItem itemWithUntracked = null;

        // This is a single pass, so the first item that either requires or accepts the untracked
        // takes it. An extraload item listed before the required one of the same material would
        // get the quantity.
        foreach (IItem item in items)
        {
            // first look if there are items of this untracked required
            // second look if there are already items of this untracked as extraload
            if ((item as UnloadItem).Requires(untracked) || (item as UnloadItem).AllowsUntrackedAsExtraload(untracked))
            {
                (item as UnloadItem).AddPickedUntracked(untracked);
                itemWithUntracked = item;
                break;
            }
        }

        //Vorhandenes fehlendes Extraload hat PickedQuantity 0 und muss entfernt werden
        if (itemWithUntracked != null && (itemWithUntracked as UnloadItem).IsExtraload && itemWithUntracked.QuantityActual == 0)
        {
            items.Remove(itemWithUntracked);
        }

        //kein Item gefunden und Pickquantity muss größer 0 sein
        if (itemWithUntracked == null && untracked.Quantity > 0)
        {
            UnloadItem uI = new UnloadItem(untracked.Product, GetNextItemNumber(), true);
            items.Add(uI);
            uI.AddPickedUntracked(untracked);
        }
    }

    public void Remove(IContainer container)
    {
        IItem itemWithPickedContainer = null;
        //first look in which unload-item this container is supplied
        foreach (IItem item in items)
        {
            if (item.ContainerIsAlreadyPicked(container))
            {
                (item as UnloadItem).RemovePickedContainer(container);
                itemWithPickedContainer = item;

                break;
            }
        }

        //second look if this container is a extraload -> then this item has to be removed
        if (itemWithPickedContainer != null && (itemWithPickedContainer as UnloadItem).IsExtraload && itemWithPickedContainer.QuantityActual == 0)
        {
            items.Remove(itemWithPickedContainer);
        }
    }

    /// <summary>
    /// Matching is by material number only, so required entries of several batches share one item.
    /// The first item with that number is reused even if it was created as extraload.
    /// </summary>
    public void AddRequiredUntracked(IUntracked untracked)
    {
        UnloadItem unloadItem = null;

        // look if a item already exists
        foreach (IItem item in items)
        {
            if (item.MatNr.Equals(untracked.ProductNumber))
            {
                unloadItem = item as UnloadItem;

                break;
            }
        }

        // if no existing item is found, create new one
        if (unloadItem == null)
        {
            unloadItem = new UnloadItem(untracked.Product, GetNextItemNumber(), false);

            items.Add(unloadItem);
        }

        unloadItem.AddRequiredUntracked(untracked);
    }

    /// <summary>
    /// Numbers step by ten above the highest numeric item number: items "10" and "30" give "40",
    /// and an empty collection gives "10". Item numbers that are not numeric are ignored.
    /// </summary>
    public string GetNextItemNumber()
    {
        int highestItemNumber = 0;
        int thisItemNumber = 0;

        foreach (IItem item in items)
        {
            try
            {
                //try to convert item-number
                thisItemNumber = int.Parse(item.ItemNumber);

                if (thisItemNumber > highestItemNumber)
                {
                    highestItemNumber = thisItemNumber;
                }
            }
            catch
            {
            }
        }

        //add next 10th number
        highestItemNumber += 10;

        return highestItemNumber.ToString();
    }

    /// <summary>
    /// Keys "02" and "01" are always present, even when empty. Items whose IsEmpty is true go under
    /// "01", all others under "02".
    /// </summary>
    public Dictionary<string, List<string>> GetRequiredBarcodes()
    {
        Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
        dic.Add("02", new List<string>());
        dic.Add("01", new List<string>());

        foreach (IItem item in items)
        {
            List<string> required = (item as UnloadItem).GetRequiredBarcodes();

            if ((item as UnloadItem).IsEmpty)
            {
                dic["01"].AddRange(required);
            }
            else
            {
                dic["02"].AddRange(required);
            }
        }

        return dic;
    }

    /// <summary>
    /// Same split as GetRequiredBarcodes, but lists picked containers that no item requires.
    /// </summary>
    public Dictionary<string, List<string>> GetExtraloadBarcodes()
    {
        Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
        dic.Add("02", new List<string>());
        dic.Add("01", new List<string>());

        foreach (IItem item in items)
        {
            List<string> extraload = (item as UnloadItem).GetExtraloadBarcodes();

            if ((item as UnloadItem).IsEmpty)
            {
                dic["01"].AddRange(extraload);
            }
            else
            {
                dic["02"].AddRange(extraload);
            }
        }

        return dic;
    }
}
