/*
 * Checks whether requested quantities fit current stock, keyed by plant, storage location,
 * product, batch and unit. AddRequested sums requests per key, then CheckAvailability compares
 * each sum with stock read once from the session service and cached in entries, throwing
 * InsufficientStockException on the first shortfall. Built with evaluate false, it skips all of
 * this and every check passes.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Exceptions;
using SapWas;
using System.Collections;
using System.Collections.Generic;

namespace Vallalor.Babel.BO
{
    public class Stock : ABoObject
    {
        private Hashtable entries;
        private Hashtable requested;
        private bool generalAvailability;

        public bool GeneralAvailability
        {
            get { return this.generalAvailability; }
        }

        public Stock(bool evaluate)
        {
            // When evaluate is false neither table is created; every other member checks
            // generalAvailability first, so they are never touched.
            generalAvailability = !evaluate;
            if (!generalAvailability)
            {
                entries = new Hashtable();
                requested = new Hashtable();
            }
        }

        private bool Allows(StockEntry key, decimal value)
        {
            if (generalAvailability)
            {
                return true;
            }

            decimal availableStock = 0;

            // Stock is read from the service only on the first check of a key; later checks reuse
            // the cached figure until Reset.
            if (!entries.ContainsKey(key.ToString()))
            {
                availableStock = this.sessionService.ReadCurrentStock(key.Plant, key.StorageLocation, key.ProductNumber, key.Batch, key.Unit);
                entries.Add(key.ToString(), availableStock);
            }
            else
            {
                availableStock = (decimal)entries[key.ToString()];
            }
            return availableStock >= value;
        }

        public void Reset()
        {
            if (!generalAvailability)
            {
                entries.Clear();
                ResetRequested();
            }
        }

        internal void ResetRequested()
        {
            if (!generalAvailability)
            {
                requested.Clear();
            }
        }

        internal void AddRequested(DeliveryItem item, decimal value)
        {
            // Configurable products, service products and return items are left out of the check.
            if (!item.Product.IsConfigurable 
                && !item.Product.IsServiceOffline
                && !item.Product.IsServiceOnline
                && !item.IsAnyReturn)
            {
                AddRequested(item.Product.ProductNumber, item.Charge, item.Werks,
                    item.LgOrt, value, string.Empty);
            }
        }

        public void AddRequested(string productNumber, string batch, string werks,
            string storageLocation, decimal value, string unit)
        {
            if (!generalAvailability)
            {
                StockEntry key = new StockEntry(productNumber, werks, storageLocation, batch, unit);
                // Requests for the same key add up, e.g. 2 then 3 gives 5.
                if (requested.ContainsKey(key.ToString()))
                {
                    value += (decimal)requested[key.ToString()];
                    requested.Remove(key.ToString());
                }
                requested.Add(key.ToString(), value);
            }
        }

        public void CheckAvailability()
        {
            if (generalAvailability)
            {
                return;
            }

            foreach (object entrie in requested.Keys)
            {
                // Rebuilds the entry from its "plant:location:product:batch:unit" key, so ToString
                // gives back the same key for the lookups below.
                StockEntry key = new StockEntry(entrie.ToString());
                if (!Allows(key, (decimal)requested[key.ToString()]))
                {
                    throw new InsufficientStockException(key.Product, (decimal)entries[key.ToString()],
                        (decimal)requested[key.ToString()], key.Batch, this.manager);
                }
            }
            // Requests are cleared only when every key passed; after a shortfall they remain.
            ResetRequested();
        }

        /// <summary>
        /// Replaces all requests with one delivery's items, using actual quantities when picking
        /// and delivered quantities otherwise.
        /// </summary>
        internal void ResetRequested(Delivery delivery, bool picking)
        {
            if (!generalAvailability)
            {
                ResetRequested();
                foreach (DeliveryItem item in delivery.Items)
                {
                    AddRequested(item, picking ? item.QuantityActual : item.QuantityDelivered);
                }
            }
        }
    }
}
