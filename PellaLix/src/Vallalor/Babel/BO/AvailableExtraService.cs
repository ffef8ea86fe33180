using System;
using Autofac;
using Vallalor.Babel.Config;
using Vallalor.Babel.Persistence;

namespace Vallalor.Babel.BO
{
	/// <summary>
	/// Extracted from scanservice.
	/// </summary>
	public class AvailableExtraService : APersistentObject
	{
		/// <summary>
		/// Extra service offered for a product. The searchable key is company code plus product
		/// number.
		/// </summary>
		private Product product;
		private string productNumber;
		private string buKrs;

		private System.Globalization.CultureInfo cultureInfo;
		public AvailableExtraService()
		{
			// The culture is captured at construction and fixes the description language.
			ILanguages languages = BabelGlobalUtil.DIRegistration.Container.Resolve<ILanguages>();
			cultureInfo = languages.ActualCultureInfo;
		}
		
		public AvailableExtraService(Product product)
		{
			ILanguages languages = BabelGlobalUtil.DIRegistration.Container.Resolve<ILanguages>();
			cultureInfo = languages.ActualCultureInfo;
			this.product = product;
			// Without a product, ProductNumber and BuKrs stay null rather than empty.
			if (product != null) {
				ProductNumber = product.ProductNumber;
				BuKrs = product.BuKrs;
			}
		}
		                          
		/// <summary>
		/// PROPERTY: Get productnumber.
		/// </summary>
		public virtual String ProductNumber {
			get {
				return productNumber;
			}
			set {
				productNumber = value;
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
		/// PROPERTY: Get/Set Product.
		/// </summary>
		public virtual Product Product {
			get {
				return this.product;
			}
			protected set {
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
		/// PROPETY: Gets the product description.
		/// </summary>
		public string Description
		{
			get {
				ProductDescription prd = product.GetProductDescription(cultureInfo.TwoLetterISOLanguageName);
				if (prd != null) { 
					return prd.Description;
				} else {
					return product.ProductNumber;
				}
			}
		}
		
		/// <summary>
		/// Gets the oid for search
		/// </summary>
		public string Oid {
			get {
				// Built from the copied fields, while GetIdentifier reads the product directly.
				// Example: "1000#4711".
				return BuKrs + "#" + ProductNumber;
			}
			private set {}
		}
		
		/// <summary>
		/// PROPERTY: Get: checks if service is available offline.
		/// </summary>
		public virtual Boolean IsOfflineService {
			get {
				return product.IsServiceOffline;
			}
		}

		public override object GetIdentifier ()
		{
			// Requires a product, and includes the type name so other persistent types with the
			// same product stay distinct.
			return GetType().ToString() + "#" + product.BuKrs + "#" + product.ProductNumber;
		}
		
     	/// <summary>
     	/// Get the product description as string.
     	/// </summary> 
		public override string ToString ()
		{
			ProductDescription prd = product.GetProductDescription(cultureInfo.TwoLetterISOLanguageName);
			if (prd != null) { 
				return prd.Description;
			} else {
				return product.ProductNumber;
			}
		}
	}
}
