/*
 * Keeps the positions of a container list keyed by barcode, so each barcode appears once.
 * IsStarted becomes true with the first added position and false again once all positions are
 * removed.
 */
using Vallalor.Babel.BO;
using System;
using System.Collections.Generic;

namespace Vallalor.Babel.Process
{
    public class ContainerListProcess
    {
        private Dictionary<string, ContainerListPosition> items = new Dictionary<string, ContainerListPosition>();
        private List<ContainerListPosition> addedItems = new List<ContainerListPosition>();
        private List<ContainerListPosition> removedItems = new List<ContainerListPosition>();
        
        public ContainerListProcess()
        {                        
        }

        public virtual ICollection<ContainerListPosition> ItemList
        {
            get { return this.items.Values; }
        }

        public virtual Boolean IsStarted
        {
            get { return this.items.Count > 0; }
        }

        public virtual Int32 ItemCount
        {
            get { return this.items.Count; }
        }

        public virtual void AddItem(ContainerListPosition clp)
        {
            // Duplicate barcodes are ignored, and the first position is kept. RemoveItem returns
            // early on a null position or barcode, but here the lookup itself receives the
            // barcode.
            if (!this.items.ContainsKey(clp.Barcode))
            {
                this.items.Add(clp.Barcode, clp);
                this.addedItems.Add(clp);
            }
        }

        public virtual void RemoveItem(ContainerListPosition clp)
        {
            if (clp == null || clp.Barcode == null)
            {
                return;
            }

            if (this.items.ContainsKey(clp.Barcode))
            {
                this.items.Remove(clp.Barcode);
                this.removedItems.Add(clp);
            }
        }

        /// <summary>
        /// There is no null guard here, so a null position or barcode throws instead of returning
        /// false.
        /// </summary>
        public virtual Boolean ContainsItem(ContainerListPosition clp)
        {
            return this.items.ContainsKey(clp.Barcode);
        }
    }
}
