/*
 * Holds a product quantity with a delivered quantity, batch, best-before date, picking number and
 * unit. It is cloneable, and as an IUndoObject it can be passed to
 * IPersistenceConnection.AddUndoObject.
 */
using Vallalor.Babel.Persistence;
using System;

namespace Vallalor.Babel.BO
{
    public interface IUntracked : ICloneable, IUndoObject
    {
        public decimal QuantityDelivered { get; set; }
        public decimal Quantity { get; set; }

        public string Description { get;  }
        public string ProductNumber { get; }
        public string BatchNumber { get; set; }
        public string BestBeforeDate { get; set; }
        public string PickingNumber { get; set; }
        public string Unit { get; set; }
        public Product Product { get; }

        public string ToString();
    }
}
