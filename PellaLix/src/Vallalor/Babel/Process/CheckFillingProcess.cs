/*
 * Collects check-filling items keyed by each item's barcode, so a barcode is listed only once, and
 * exposes the containers behind the items. Reset support works on the containers' fill counters:
 * CanReset is true while any scanned container has a counter above zero, and RefreshAfterReset
 * sets those counters back to zero.
 */
using Vallalor.Babel.BO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Vallalor.Babel.Process
{
    public class CheckFillingProcess
    {
        private Dictionary<String, CheckFillingItem> items = new Dictionary<string, CheckFillingItem>();
        private List<CheckFillingItem> addedItems = new List<CheckFillingItem>();
        private List<CheckFillingItem> removedItems = new List<CheckFillingItem>();

        public CheckFillingProcess()
        {
        }

        public ICollection<CheckFillingItem> ItemList
        {
            get { return this.items.Values; }
        }

        public bool CanReset
        {
            get { return this.GetAlreadyFilledContainers().Any(); }
        }

        public Int32 ItemCount
        {
            get { return this.items.Count; }
        }

        public virtual void AddItem(CheckFillingItem clp)
        {
            // A second item with a barcode that is already listed is ignored, and the first item
            // is kept.
            if (!this.items.ContainsKey(clp.Barcode))
            {
                this.items.Add(clp.Barcode, clp);
                this.addedItems.Add(clp);
            }
        }

        public virtual void RemoveItem(CheckFillingItem clp)
        {
            if (this.items.ContainsKey(clp.Barcode))
            {
                this.items.Remove(clp.Barcode);
                this.removedItems.Add(clp);
            }
        }

        public virtual Boolean ContainsItem(CheckFillingItem clp)
        {
            return this.items.ContainsKey(clp.Barcode);
        }

        public List<IBatchable> GetScannedContainers()
        {
            if (this.ItemList == null)
            {
                return new List<IBatchable>();
            }
            else
            {
                // A new list is built on each call from the current items, so it reflects later
                // adds and removes.
                return this.ItemList.Select(i => i.Container).ToList();
            }
        }

        public List<IBatchable> GetAlreadyFilledContainers()
        {
            // Only containers with FillCounter above zero count as already filled. For example,
            // counters 0, 2 and 1 give two containers.
            return this.GetScannedContainers().Where(container => container.FillCounter > 0).ToList();
        }

        public void RefreshAfterReset()
        {
            foreach (IBatchable container in this.GetAlreadyFilledContainers())
            {
                container.FillCounter = 0;
            }
        }
    }
}
