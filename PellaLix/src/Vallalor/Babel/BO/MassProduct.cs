/*
 * Represents a quantity of a product, with an optional batch, on top of AUntracked. It is
 * identified by a composite Oid string, which serves both as its identifier and as its key for
 * undo registration. The delivery-item constructor copies the picked and delivered quantities and
 * builds PickingNumber from delivery and item number.
 */
using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel.BO.Persistence;
using SapWas;

namespace Vallalor.Babel.BO
{
    public class MassProduct : AUntracked
    {
        public MassProduct(Product product, string batchNumber) : base(product, batchNumber)
        {
        }

        public MassProduct(Product product) : base(product, string.Empty)
        {
        }

        public MassProduct(Product product, ZMCT_S_DELIVERYITEM_MASSPROD diMassProd) :
            base(product, diMassProd.BATCHNUMBER)
        {
            this.Quantity = diMassProd.QUANTITY_PICKED;
            this.QuantityDelivered = diMassProd.QUANTITY_DELIVERED;
            // E.g. delivery 80001 with item 10 gives PickingNumber "80001#10".
            this.PickingNumber = diMassProd.DELIVERY_NUMBER + "#" + diMassProd.ITEM_NUMBER;
        }

        public MassProduct()
        {
        }

        public string Oid
        {
            get
            {
                // Joins company code, product number, batch and picking number with #, so the Oid
                // changes whenever any part differs; the private empty setter ignores assignments.
                return this.BuKrs + "#" + this.ProductNumber + "#" + this.BatchNumber + "#" + this.PickingNumber;
            }
            private set { }
        }

        public override object Clone()
        {
            // The clone refers to the same Product object. The base constructor gets an empty
            // batch, and the initializer then copies the real batch.
            return new MassProduct(Product)
            {
                PickingNumber = this.PickingNumber,
                BatchNumber = this.BatchNumber,
                BestBeforeDate = this.BestBeforeDate,
                Quantity = this.Quantity,
                QuantityDelivered = this.QuantityDelivered
            };
        }

        public override object GetIdentifier()
        {
            // Prefixing the runtime type name keeps identifiers of different types apart even when
            // their Oids are equal.
            return this.GetType().ToString() + "#" + this.Oid;
        }

        public override void Add2UndoTransaction()
        {
            IPersistenceConnection persistence = BabelGlobalUtil.DIRegistration.Container.Resolve<IPersistenceConnection>();
            // The object is registered only while an undo transaction is running; otherwise the
            // call does nothing.
            if (persistence.UndoTransactionRunning)
            {
                persistence.AddUndoObject(this, this.Oid);
            }
        }
    }
}
