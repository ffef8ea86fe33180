using System;
using System.Collections;
using System.Collections.Generic;
using BabelGlobalInterface;
using PellaLix.Session.Service;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.BO.Util 
{
    /// <summary>
    /// Holds information about the relations between EmptyProductNumer and FullProductNumber
    /// </summary>
    public class ProductMapper : ABoUtil, ICloneable 
    {
        private IPersistenceConnection persistenceConnection;

        private string buKrs = string.Empty;

        /// <summary>
        /// Keyed by full number with the empty number as value; empty2Full holds the reverse. Only
        /// RereadHashes fills both.
        /// </summary>
        private Dictionary<string, string> full2Empty = new Dictionary<string, string>();

        private Dictionary<string, string> empty2Full = new Dictionary<string, string>();

        private Dictionary<string, ProductMapping> productMappings = new Dictionary<string, ProductMapping>();

        public ProductMapper(string buKrs, IPersistenceConnection persistenceConnection)
        {
            this.buKrs = buKrs;
            this.persistenceConnection = persistenceConnection;
        }


        public ProductMapper()
        {
        }


        #region Methods

        /// <summary>
        /// List of Full Products with no empty assigned.
        /// </summary>
        /// <returns></returns>
        public List<Product> GetFullProductsWithoutEmptyAssignment(string containerType)
        {
            // Only the constructor taking a connection sets it, so an instance from the
            // parameterless constructor throws here.
            if (this.persistenceConnection == null) throw new ArgumentNullException("persistenceConnection", "Persistence connection is null");

            List<Product> products = new List<Product>();
            try
            {
                Hashtable allProducts = this.persistenceConnection.GetProducts();
                if (allProducts?.Values == null) return products;

                foreach (object o in allProducts.Values)
                {
                    Product product = o as Product;
                    if (product == null) continue;
                    // Keeps tracked finished products of the given container type that have no
                    // empty product mapped. Container types are compared case-insensitively, with
                    // null treated as empty.
                    try
                    {
                        // nur Produkte machen Sinn, die Full sind und getrackt werden
                        if (!product.IsFert) continue;
                        if (!product.IsTracked) continue;

                        // ContainerType muss passen
                        if (!string.Equals(product.ContainerType ?? string.Empty, containerType ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                            continue;

                        // genau dann übernehmen, wenn kein leeres zugeordnet ist
                        string assignedEmpty = this.GetEmpty(product.ProductNumber);
                        if (!string.IsNullOrEmpty(assignedEmpty)) continue;

                        products.Add(product);
                    }
                    catch (Exception)
                    {
                        // A product that throws is skipped. A failure reading the products returns
                        // an empty list, so callers cannot tell an error from no match.
                        continue;
                    }
                }
            }
            catch (Exception)
            {
                return new List<Product>();
            }

            return products;
        }

        /// <summary>
        /// Gets the EmptyProductNumber for the given FullProductNumber
        /// </summary>
        /// <param name="number">Number maybe leff than 18 digits</param>
        /// <returns></returns>
        public virtual string GetEmpty(string number)
        {
            if (string.IsNullOrEmpty(number))
                return string.Empty;

            // Exact, case-sensitive lookup. Returns an empty string when unmapped or before
            // RereadHashes has run.
            if (full2Empty.TryGetValue(number, out var empty) && empty != null)
                return empty;

            return string.Empty;
        }

        /// <summary>
        /// Gets the FullProductNumber for the given EmptyProductNumber
        /// </summary>
        /// <param name="number">Number maybe less than 18 digits</param>
        /// <returns></returns>
        public virtual string GetFull(string number)
        {
            if (string.IsNullOrEmpty(number))
                return string.Empty;

            //Nur Flaschen ohne Mapping, und nur, wenn es für die Flasche eine Ware gibt.
            //Alte Logik, wenn eine Ware explizit angelegt ist, dann gibt es eine Rücklieferung bei der keine Ware anderer Größe angenommen wird!

            string full = string.Empty;
            // bestehendes Mapping nutzen
            if (empty2Full.TryGetValue(number, out var mapped) && mapped != null)
                full = mapped;

            // Without a mapping, bundles and cylinders fall back to the user's default material
            // for that type. Other container types get an empty string.
            if (string.IsNullOrEmpty(full))
            {
                try
                {
                    Product product = ABoUtil.sessionService?.GetProduct(number);
                    if (product != null)
                    {
                        // NEUE LOGIK: nur für Bundles/Zylinder ohne Mapping
                        var type = product.TypeOfContainer;
                        if (type == ContainerType.Bundle || type == ContainerType.Cylinder)
                        {
                            // je nach Typ Default-MatNr aus User-Parametern holen
                            string candidate =
                                type == ContainerType.Bundle
                                    ? (ABoUtil.session?.User?.GetParameterValue("DEFAULT_CONF_MATNR_BUNDLE") ?? string.Empty)
                                    : (ABoUtil.session?.User?.GetParameterValue("DEFAULT_CONF_MATNR_CYLINDER") ?? string.Empty);

                            full = candidate;

                            // SICHERHEIT: Das Produkt aus der Default-MatNr muss vorhanden sein UND denselben ContainerType haben.
                            if (!string.IsNullOrEmpty(full))
                            {
                                // The default is accepted only if its product exists and has the
                                // same container type, compared case-insensitively. This fallback
                                // is not stored in the tables.
                                Product fullProduct = ABoUtil.sessionService?.GetProduct(full);
                                if (fullProduct == null ||
                                    !string.Equals(fullProduct.ContainerType, product.ContainerType, StringComparison.OrdinalIgnoreCase))
                                {
                                    // falscher/fehlender ContainerType → nicht mappen
                                    full = string.Empty;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception in the fallback yields an empty string instead of propagating.
                    full = string.Empty;
                }
            }
            return full;
        }


        /// <summary>
        /// Returns a list of all Full Products mapped to a given Empty Product
        /// and having the same ContainerType and Tracked properties.
        /// </summary>
        /// <param name="emptyProduct">Empty Product to match</param>
        /// <returns>List of matching Full Products</returns>
        public virtual List<Product> GetFullProducts4Empty(Product emptyProduct)
        {
            List<Product> fullProductList = new List<Product>();
            if (emptyProduct == null || emptyProduct.ProductNumber == null)
            {
                return fullProductList;
            }
            string emptyProductNumber = emptyProduct.ProductNumber;
            // Scans every mapping, so cost grows with their number. A full product is only
            // returned if Tracked and ContainerType also match, case-insensitively.
            foreach (ProductMapping mapping in productMappings.Values)
            {
                if (mapping?.EmptyNumber != null && string.Equals(mapping.EmptyNumber, emptyProductNumber, StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        Product fullProduct = sessionService?.GetProduct(mapping.FullNumber);
                        if (fullProduct != null)
                        {
                            bool trackedMatch = string.Equals(fullProduct.Tracked ?? string.Empty, emptyProduct.Tracked ?? string.Empty, StringComparison.OrdinalIgnoreCase);
                            bool containerTypeMatch = string.Equals(fullProduct.ContainerType ?? string.Empty, emptyProduct.ContainerType ?? string.Empty, StringComparison.OrdinalIgnoreCase);
                            if (trackedMatch && containerTypeMatch)
                            {
                                fullProductList.Add(fullProduct);
                            }
                        }
                    }
                    catch (Exception) { }
                }
            }
            return fullProductList;
        }


        /// <summary>
        /// Redefines the hashtables new. Might take a while to complete the process.
        /// </summary>
        public void RereadHashes() 
        {
            // Must be called after AddProductMapping, since adding a mapping does not update the
            // lookup tables.
            full2Empty.Clear();
            empty2Full.Clear();
            foreach (ProductMapping mapping in productMappings.Values)
            {
                if (mapping == null) continue;
                string fullProductKey = mapping.FullNumber;
                string emptyProductValue = mapping.EmptyNumber;
                if (string.IsNullOrEmpty(fullProductKey) || string.IsNullOrEmpty(emptyProductValue)) continue;
                try
                {
                    // On duplicate keys the first mapping enumerated wins. For example, a full
                    // number mapped under two company codes keeps only one empty number.
                    if (!full2Empty.ContainsKey(fullProductKey))
                    {
                        full2Empty.Add(fullProductKey, emptyProductValue);
                    }
                    if (!empty2Full.ContainsKey(emptyProductValue))
                    {
                        empty2Full.Add(emptyProductValue, fullProductKey);
                    }
                }
                catch (ArgumentException) { }
                catch (Exception) { }
            }
        }

        public void AddProductMapping(ProductMapping mapping)
        {
            if (mapping == null) return;
            if (string.IsNullOrEmpty(mapping.Oid)) return;
            // A mapping with the same Oid replaces the earlier one.
            if (productMappings.ContainsKey(mapping.Oid))
            {
                productMappings.Remove(mapping.Oid);
            }
            productMappings.Add(mapping.Oid, mapping);
        }

        public Dictionary<string, ProductMapping>.ValueCollection ProductMappings
        {
            get { return productMappings.Values; }
        }
        #endregion


        public string BuKrs 
        {
            get 
            {
                return buKrs;
            }
            set 
            {
                buKrs = value;
            }
        }

        #region ICloneable Members

        /// <summary>
        /// always returns this object as cloned object.
        /// </summary>
        /// <returns>this</returns>
        public object Clone()
        {
            // Returns the same instance, so changes made through the clone affect the original.
            return this;
        }

        #endregion
    }
}
