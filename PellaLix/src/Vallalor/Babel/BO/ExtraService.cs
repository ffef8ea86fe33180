/*
 * Represents a service product attached to a picking as an untracked item and supplies the display
 * fields used when it is listed among container items. Its identity is derived from company code,
 * product number and picking number. That Oid also keys its registration in a running undo
 * transaction.
 */
using System.Resources;
using Vallalor.Babel.BO.Persistence;
using BabelGlobalUtil;
using Autofac;

namespace Vallalor.Babel.BO {
	public class ExtraService : AUntracked, IService, IContainerItem {

		private bool isChecked= false;

		#region constructor

		public ExtraService(Product product)
		: base (product, string.Empty) { }

		public ExtraService()
		: base() {}

		#endregion

		/// <summary>
		/// Computed on every read, so it changes whenever BuKrs, ProductNumber or PickingNumber
		/// change; the setter discards the value.
		/// </summary>
		public string Oid {
			get {
				return this.BuKrs + "#" + this.ProductNumber + "#" + this.PickingNumber;
			}

			private set {}
		}
		
		public bool IsOnlineService {
			get {
				return this.Product.IsServiceOnline;
			}
		}

		public bool IsOfflineService {
			get {
				return this.Product.IsServiceOffline;
			}
		}

		/// <summary>
		/// Prefixes the runtime type name so the identifier differs from that of another type with
		/// the same Oid.
		/// </summary>
		public override object GetIdentifier() {
			return this.GetType().ToString() + "#" + this.Oid;
		}
		
		/// <summary>
		/// Copies picking number, batch, best-before date and both quantities; IsChecked is not
		/// copied, so the clone starts unchecked.
		/// </summary>
		public override object Clone() {
			ExtraService clone= new ExtraService(this.Product);
			clone.PickingNumber= this.PickingNumber;
			clone.BatchNumber= this.BatchNumber;
			clone.BestBeforeDate= this.BestBeforeDate;
			clone.Quantity= this.Quantity;
			clone.QuantityDelivered= this.QuantityDelivered;
			return clone;			
		}

		#region ContainerItem members

	    public string DisplayedBarcode {
			get {
				return this.Product.ProductNumber;
			}
		}
		
		public string DisplayedContainerType {
			get {
				return this.manager.GetString("EXTRA_SERVICE");
			}
		}
		
		public string DisplayedMaterialNumber {
			get {
				return this.Product.ProductNumber;
			}
		}
		
		public string DisplayedScannedType {
			get {
				return "";
			}
		}
		
		public string DisplayedMaterialDescr {
			get {
				return this.Product.GetProductDescription().Description;
			}
		}
		
		public string DisplayedReturnPlant {
			get {
				return "";
			}
		}
		
		public bool IsChecked {
			get {
				return isChecked;
			}
			set {
				isChecked= value;
			}
		}
		
		public string DisplayedFillCounter {
			get {
				return "";
			}
		}

		#endregion
		
		/// <summary>
		/// Resolves the connection from the DI container on each call and records this object under
		/// its Oid only while an undo transaction is running; otherwise nothing happens.
		/// </summary>
		public override void Add2UndoTransaction() {
			IPersistenceConnection connection= DIRegistration.Container.Resolve<IPersistenceConnection>();
			if (connection.UndoTransactionRunning) {				
				connection.AddUndoObject(this, this.Oid);
			}
		}
	}
}
