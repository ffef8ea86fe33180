using System;
using System.Collections;
using System.Collections.Generic;

using BabelGlobalInterface;
using Vallalor.Babel;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Util;


namespace Vallalor.Babel.BO.Util
{
	/// <summary>
	/// used to Collect all Products contained in a Order.
	/// </summary>
	public class ItemCollection : ABoUtil, ICloneable
	{
        /// <summary>
        /// The collection that contains information about the articles of interest.
        /// Product.MaterialNumber is Key. Value is QuantityCacheItem that contains
        /// Quantity, Description and SalesUnit.
        /// </summary>
        private Hashtable items = new Hashtable();


        /// <summary>
        /// Keyed by material number, or by the composite key from GetKey, with QuantityCacheItem
        /// values. Replacing the table drops all tallies.
        /// </summary>
        public Hashtable Items 
        {
            get 
            {
                return items;
            }
            set 
            {
                items = value;
            }
        }


        /// <summary>
        /// The collection that contains information about the articles that were newly assigned
        /// to the delivery
        /// </summary>
        private Hashtable changedItems = new Hashtable();

        /// <summary>
        /// Filled by Assign during Needs and cleared by ResetAssignment. Entries for keys also in
        /// Items are the same QuantityCacheItem objects.
        /// </summary>
        public Hashtable ChangedItems 
        {
            get 
            {
                return changedItems;
            }
        }


        /// <summary>
        /// Adds a Product an its quantity to the collection.
        /// Materialnumber is Key. Value is QuantityCacheItem that contains
        /// Quantity, Description and SalesUnit.
        /// </summary>
        /// <param name="item"></param>
        public void Add(DeliveryItem item)
        {
            // A repeated key adds the item's ordered quantity to the existing entry and leaves
            // Actual unchanged.
            object key = GetKey(item);
            if (items.ContainsKey(key)) 
            {
                QuantityCacheItem qci = (items[key] as QuantityCacheItem);
                qci.Ordered += item.QuantityOrdered;
            }
            else
            {
                items.Add(key, new QuantityCacheItem(item));
            }
        }

        private object GetKey(DeliveryItem item) 
        {
            // With CONFIGURABLE_NEEDS_ORDER_REF active, full configurable items are keyed per
            // order line, so they never merge with other orders. For example, material "A", order
            // "100" and item "10" give "A#100#10".
            if (item.Product.IsConfigurable && item.Status.Equals("02") && session.User.ParameterActive("CONFIGURABLE_NEEDS_ORDER_REF")) 
            {
                //One assignment for each container
                return item.MatNr + "#" + item.VgBel + "#" + item.VgPos;
            }
            return item.MatNr;
        }

        /// <summary>
        /// Must produce the same key as GetKey(DeliveryItem) for a container of that item. Full
        /// configurable containers use their order and position, other full containers their full
        /// material, and empty containers their empty material.
        /// </summary>
        private object GetKey(IContainer container)
        {
            if (container.IsFull && container.FullProduct.IsConfigurable && session.User.ParameterActive("CONFIGURABLE_NEEDS_ORDER_REF")) 
            {
                //One assignment for each container
                return container.MatNrFull + "#" + container.AufNr + "#" + container.PosNr;
            }
            else if (!container.IsFull) 
            {
               return container.MatNrEmpty;
            }
            return container.MatNrFull;
        }

        /// <summary>
        /// Always keyed by the plain material number, never by the composite key. A first call
        /// creates the entry with Ordered 0, and each call adds quantity to Actual.
        /// </summary>
        public void Collect(string matNr, string status, decimal quantity, string stockType, string storageLocation) 
        {
            if (!this.items.ContainsKey(matNr)) 
            {
                Product product = sessionService.GetProduct(matNr);

                this.items.Add(
                        matNr, 
                        new QuantityCacheItem(
                                matNr, 
                                status, 
                                 0m,
                                product.GetProductDescription().Description,
                                product.SalesUnit,
                                 product.Volum.ToString(),
                                 product.VolEh,
                                 product.IsCustomerOwned,
                                 stockType,
                                storageLocation,
                                product.ContainerType,
                                product.IsContainerProduct)
                       );
            }
            
            (this.items[matNr] as QuantityCacheItem).Actual += quantity;
    
        }



        /// <summary>
        /// Removes one Container from the collection.
        /// </summary>
        /// <param name="Container"></param>
        public void Remove(IContainer container)
        {
            // Removes one unit from Actual. The entry is dropped only when both Ordered and Actual
            // are zero, and an unknown key is ignored.
            object key = GetKey(container);
            if (items.ContainsKey(key))
            {
                (items[key] as QuantityCacheItem).Actual -= 1;

                if ((items[key] as QuantityCacheItem).Ordered==0
                    && (items[key] as QuantityCacheItem).Actual==0)
                {
                    items.Remove(key);
                }
            }
        }



        /// <summary>
        /// Adds a Container to the collection.
        /// </summary>
        /// <param name="container">The Container.</param>
        public void Add(IContainer container)
        {
            // A new entry starts with Ordered 0, and each call counts one container into Actual.
            object key = GetKey(container);
            if (!items.ContainsKey(key))
            {
                Product product = container.IsFull ? container.FullProduct : container.EmptyProduct;
                items.Add(key, new QuantityCacheItem(key.ToString(), 
                                                     container.Status,
                                                     0m,
                                                     product.GetProductDescription().Description,
                                                     product.SalesUnit,
                                                     product.Volum.ToString(),
                                                     product.VolEh, 
                                                     product.IsCustomerOwned,
                                                     container.StockType,
                                                     container.StorageLoc,
                                                     product.ContainerType,
                                                     product.IsContainerProduct
                                                    ));
            }
            (items[key] as QuantityCacheItem).Actual++;

        }

        /// <summary>
        /// Checks if a Container or the given collection Needs additional Container and assigns the given
        /// Containers to the corresponding ItemCollectionItem.
        /// </summary>
        /// <param name="affectedContainers"></param>
        /// <param name="extraload"></param>
        internal bool Needs(List<IContainer> affectedContainers, List<IContainer> extraload) 
        {
            // Returns true only if every container fits an ordered quantity. Containers that do
            // not are appended to extraload, which is not cleared here.
            bool isAssigned = true;
            ResetAssignment();
            //Iteriert durch alle angegebenen Behälter, bildet den KEY und testet, ob der Behälter einem
            //ItemCollectionItem zugeordnet werden kann.
            foreach (IContainer container in affectedContainers) 
            {
                // Full configurable containers always go to extraload. Because of the
                // short-circuit, Assign is never called for them, so they do not enter
                // changedItems.
                if ((container.IsFull && container.FullProduct.IsConfigurable) || !Assign(container)) 
                {
                    isAssigned = false;
                    extraload.Add(container);
                }
            }

            return isAssigned;
        }

        /// <summary>
        /// resets the temporary information about the items
        /// that were newly assigned to the delivery.
        /// </summary>
        internal void ResetAssignment()
        {
            // Clears the containers and Additional collected by the previous run. Entries shared
            // with Items are the same objects, so this also clears them there.
            foreach (DictionaryEntry entry in changedItems)
            {
                QuantityCacheItem qcItem = entry.Value as QuantityCacheItem;
                qcItem.Container.Clear();
                qcItem.Additional = 0;
            }
            changedItems.Clear();
        }

        private bool Assign(IContainer container)
        {
            bool isAssigned = true;

            object key = GetKey(container);
            QuantityCacheItem item = null;
            //Behälter ist noch nicht in der Items Collection oder changedItems
            //Dann in der changedItems Collection aufnehmen, isAssigned = false zurückgeben
            if (!items.ContainsKey(key) && !changedItems.ContainsKey(key))
            {
                item = new QuantityCacheItem(container);
                changedItems.Add(key, item);
                isAssigned = false;
            }
            //Behälter ist nicht in den Items, aber in der changedItems Collection
            //changedItems: Item herausholen
            //isAssigned = false
            else
            {
                // Hashtable returns null for a missing key, which marks a key known only from
                // changedItems.
                item = items[key] as QuantityCacheItem;
                if (item == null) //Noch nicht zugeordneter Behälter
                {
                    item = changedItems[key] as QuantityCacheItem;
                    isAssigned = false;
                }
                else
                {
                    //Can another container be assigned while still having Additional left?
                    //No need to check products that need a separate order here. A separate order was already assigned to the product
                    isAssigned = item.Ordered > (item.Actual + item.Container.Count);
                }
            }

            // The check above runs before this container is added. For example, with Ordered 5 and
            // Actual 3, the first two containers are assigned (5 > 3, 5 > 4) and the third is not
            // (5 > 5 fails).
            item.Container.Add(container);
            
            //Aktualisiert das Item in der Collection, bei ChangedItems brauchen wir nicht aktualisieren, 
            //da dort das Objekt direkt verändert wird.
            if (!changedItems.ContainsKey(key))
            {
                // Entries taken from Items are registered in changedItems on first use, so
                // ResetAssignment can clear them later.
                changedItems.Add(key, item);
            }

            return isAssigned;
        }

        /// <summary>
        /// Removes all Items with Quantity 0
        /// </summary>
        public void ResetCollection()
        {
            // Keys are collected first because removing from a Hashtable while enumerating it
            // throws.
            Hashtable tmp = new Hashtable();
            foreach (DictionaryEntry entry in Items) 
            {
                QuantityCacheItem item = entry.Value as QuantityCacheItem;
                //Wichtig, die ausgelieferte Anzahl zurücksetzen, sonst bleiben die alten Angaben im Delivery
                item.Container.Clear();
                // Entries with an ordered quantity stay with Actual 0; only entries with Ordered 0
                // are removed.
                item.Actual = 0;
                if (item.Ordered == 0) 
                {
                    tmp.Add(entry.Key, entry.Value);
                }
            }
            foreach (DictionaryEntry entry in tmp) 
            {
                Items.Remove(entry.Key);

            }
        }

        public object Clone()
        {
            ItemCollection ic = new ItemCollection();
            // Hashtable.Clone is shallow, so both collections share the same QuantityCacheItem
            // objects and quantity changes through the clone show in the original.
            ic.items = items.Clone() as Hashtable;
            ic.changedItems = changedItems.Clone() as Hashtable;
            return ic;
        }
    }
}
