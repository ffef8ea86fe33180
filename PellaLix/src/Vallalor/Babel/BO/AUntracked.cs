using System;
using System.Globalization;
using Autofac;
using Vallalor.Babel.Config;
using Vallalor.Babel.Persistence;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.BO
{
	/// <summary>
	/// Represents untracked deliveries in the product enabling creation of such deliveries as a whole.
	/// </summary>
	public abstract class AUntracked : APersistentObject, IUntracked, ICloneable, IUndoObject
	{
		/// <summary>
		/// Untracked delivery line identified by type, company code, product and batch. Only
		/// QuantityDelivered takes part in undo.
		/// </summary>
		private Product product;
		private string batchNumber = string.Empty;
		private string bestBeforeDate = string.Empty;
		private decimal quantity;
		private decimal quantityDelivered;
		private string unit = string.Empty;
		
		private string pickingNumber;
		private string productNumber;
		private string buKrs;
		
		private decimal undoQuantityDelivered;
		private object undoIdentifier = new object();

		private CultureInfo cultureInfo;
		
		public AUntracked(Product product, string batchNumber)
		{
			// The culture is captured once here. Later language changes don't alter descriptions
			// of existing instances.
			ILanguages languages = BabelGlobalUtil.DIRegistration.Container.Resolve<ILanguages>();
			cultureInfo = languages.ActualCultureInfo;
			Product = product;
			BatchNumber = batchNumber;
		}
		
		protected AUntracked()
		{
			ILanguages languages = BabelGlobalUtil.DIRegistration.Container.Resolve<ILanguages>();
			cultureInfo = languages.ActualCultureInfo;
		}

		/// <summary>
		/// Get/Set product.
		/// </summary>
		public virtual Product Product {
			get {
				return this.product;
			}
			// Keeps ProductNumber and BuKrs in step with the product. A null product clears both
			// to empty.
			set {
				product = value;
				if (product != null) {
					ProductNumber = product.ProductNumber;
					buKrs = product.BuKrs;
				} else {
					ProductNumber = String.Empty;
					buKrs = String.Empty;
				}
			}
		}
		
		/// <summary>
		/// Get/Set BuKrs, the company code.
		/// </summary>
		public string BuKrs {
			get {
				return buKrs;
			}
			set {
				buKrs = value;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get/Set product number.
		/// </summary>
		public String ProductNumber {
			get {
				return productNumber;
			}
			set {
				productNumber = value;
			}
		}

		/// <summary>
		/// PROPERTY: Get/Set delivery quantity or cost center quantity.
		/// </summary>		
		public virtual decimal Quantity {
			get {
				return this.quantity;
			}
			set {
				this.quantity = value;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get/Set sap controlled quantity.
		/// </summary>		
		public decimal QuantityDelivered
		{
			get {
				return this.quantityDelivered;
			}
			set {
				this.quantityDelivered = value;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get description.
		/// </summary>		
		public string Description
		{
			get {
				return ToString();
			}
		}
		
		/// <summary>
		/// PROPERTY: Get/Set pickingnumber.
		/// </summary>		
		public String PickingNumber {
			get {
				return pickingNumber;
			}
			set {
				pickingNumber = value;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get/Set batch number.
		/// </summary>
		public String BatchNumber {
			get {
				return batchNumber;
			}
			set {
				batchNumber = value;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get/Set best before date.
		/// </summary>
		public String BestBeforeDate {
			get {
				return bestBeforeDate;
			}
			set {
				bestBeforeDate = value;
			}
		}
		
		/// <summary>
		/// Gets the identification of matnr used in the business connectors.
		/// </summary>
		public string MatnrOid {
			get {
				// Example: company code "1000" and product "4711" give "1000#4711".
				return BuKrs + "#" + ProductNumber;
			}
			private set {}
		}
		
		/// <summary>
		/// PROPERTY: Get/Set unit.
		/// </summary>
		public String Unit {
			get {
				return unit;
			}
			set {
				unit = value;
			}
		}

		/// <summary>
		/// Get the unique identifier
		/// </summary>
		/// <returns>identifier</returns>
		public override object GetIdentifier () {
			// The type name keeps different subclasses with the same product and batch apart.
			return GetType().ToString() + "#" + BuKrs + "#" + ProductNumber + "#" + BatchNumber;
		}
		
		public override string ToString() {
			if (product == null) {
				return ProductNumber ?? String.Empty;
			}
			ProductDescription desc = product.GetProductDescription(cultureInfo.TwoLetterISOLanguageName);
			if (desc != null) {
				return desc.Description;
			} else {
				return product.ProductNumber;
			}
		}
		
		/// <summary>
		/// Create a new instance based on the actual one.
		/// Note, that AUntracked must be abstract to force each concrete class to implement this method.
		/// </summary>
		/// <returns>deep copy of actual object</returns>
		public virtual object Clone()
		{
			throw new Exception("Method not implemented");
		}
		
		/// <summary>
		/// Create deep copy.
		/// </summary>
		public virtual void CloneUndoData() {
			// Only QuantityDelivered is snapshotted. Quantity, batch, date and unit are not
			// restored by PerformUndo.
			undoQuantityDelivered= QuantityDelivered;
		}

		/// <summary>
		/// Delete the deep copy.
		/// </summary>
		public virtual void DeleteUndoData() {
			undoQuantityDelivered = System.Decimal.Zero;
		}
		
		/// <summary>
		/// Undo all changes done to the object using the stored copy.
		/// </summary>
		public virtual void PerformUndo() {
			// After DeleteUndoData this sets QuantityDelivered to zero.
			QuantityDelivered = undoQuantityDelivered;
		}

		/// <summary>
		/// Get the unique undo identifier.
		/// </summary>
		public int UndoIdentifier {
			// Stable for the lifetime of the instance, since it hashes a private object created
			// once.
			get { return undoIdentifier.GetHashCode(); }
		}
		
		/// <summary>
		/// Add the actual instance to the undo transaction.
		/// </summary>
		public abstract void Add2UndoTransaction();
	}
}
