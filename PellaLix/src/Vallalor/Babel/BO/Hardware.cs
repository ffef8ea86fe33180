/*
 * Wraps a hardware product so it can be listed with container items and treated as a service; the
 * display values come from the product, and the user's check mark is kept in IsChecked.
 */
using System.Runtime;
using System.Resources;
using Vallalor.Babel.BO.Persistence;
using Autofac;

namespace Vallalor.Babel.BO {
	public class Hardware : ABoObject, IService, IContainerItem {
		private Product product;
		private bool isChecked= false;
		
		public Hardware(Product product) {
			this.product= product;
		}

		public Product Product {
			get {
				return product;
			}
		}

		#region ContainerItem members

	    /// <summary>
	    /// Barcode and material number both show the product number.
	    /// </summary>
	    public string DisplayedBarcode {
			get {
				return this.product.ProductNumber;
			}
		}
		
		/// <summary>
		/// Localized label read with resource key HARDWARE.
		/// </summary>
		public string DisplayedContainerType {
			get {
				return this.manager.GetString("HARDWARE");
			}
		}
		
		public string DisplayedMaterialNumber {
			get {
				return this.product.ProductNumber;
			}
		}
		
		/// <summary>
		/// Scanned type, return plant and fill counter are always empty for hardware.
		/// </summary>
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
		
		/// <summary>
		/// Selection flag, false until set and not derived from the product.
		/// </summary>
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
	}
}
