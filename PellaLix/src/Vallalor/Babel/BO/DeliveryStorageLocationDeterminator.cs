/*
 * Picks a storage location for a product on one delivery from a set of rule rows. Each row is
 * wrapped in a DeliveryStorageLocationDeterminatorItem and stored under its InternalKey, which is
 * six fields joined by "#". DetermineStorageLocation builds keys with the same field order from
 * the product, item type and ship-to party, tries them from most to least specific, and returns
 * the first match. Rows must be loaded through the constructor or AddEntry before any lookup. When
 * nothing matches, or when any step throws, the default "0001" is returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SapWas;


namespace Vallalor.Babel.BO {
	public class DeliveryStorageLocationDeterminator {
		private string deliveryNumber;
		/// <summary>
		/// Rule rows keyed by InternalKey; only the first row added for a key is kept.
		/// </summary>
		private Dictionary<string, DeliveryStorageLocationDeterminatorItem> determination 
			= new Dictionary<string, DeliveryStorageLocationDeterminatorItem>();

#region constructor
		public DeliveryStorageLocationDeterminator(string deliveryNumber) {
			this.deliveryNumber= deliveryNumber;
		}
		
		/// <summary>
		/// Loads every row of stLocData through AddEntry in array order, so for duplicate keys the
		/// earlier row wins; a null array throws NullReferenceException.
		/// </summary>
		public DeliveryStorageLocationDeterminator(string deliveryNumber, ZMCT_S_STLOC_DATA[] stLocData) {
			this.deliveryNumber= deliveryNumber;
			
			for (int i = 0; i < stLocData.Length; i++) {
				this.AddEntry(stLocData[i]);
			}
		}
#endregion
		
		/// <summary>
		/// Live view of the stored rows: rows added later through AddEntry show up in it.
		/// </summary>
		public Dictionary<string, DeliveryStorageLocationDeterminatorItem>.ValueCollection Items {
			get {
				return determination.Values;
			}
		}
	
		/// <summary>
		/// Six lookups, each blanking more fields. ProductType, item type and CustomerOwned are in
		/// every key, so a row only matches when those agree exactly. Example with ProductType T,
		/// ProductNumber M, item type I, Spart S, ship-to C and CustomerOwned X: the keys tried are
		/// T#M#I#S#C#X, T#M#I#S##X, T##I#S#C#X, T##I#S##X, T##I##C#X and T##I###X, so a
		/// material-specific row beats a ship-to-specific one.
		/// </summary>
		public string DetermineStorageLocation(Product product, string itemType, string shiptoParty) {
			try {
				string key = this.GetFullKey(product, product.ProductNumber, itemType, shiptoParty, product.Spart);
				
				if (determination.ContainsKey(key)) {
					return determination[key].StorageLocation;
				}
	
				key = this.GetKeyLevel2(product, itemType);
				
				if (determination.ContainsKey(key)) {
					return determination[key].StorageLocation;
				}
	
				key = this.GetKeyLevel3(product, itemType, shiptoParty);
				
				if (determination.ContainsKey(key)) {
					return determination[key].StorageLocation;
				}
	
				key = this.GetKeyLevel4(product, itemType);
				
				if (determination.ContainsKey(key)) {
					return determination[key].StorageLocation;
				}
	
				key = this.GetKeyLevel5(product, itemType, shiptoParty);
				
				if (determination.ContainsKey(key)) {
					return determination[key].StorageLocation;
				}
	
				key = this.GetKeyLevel6(product, itemType);
				
				if (determination.ContainsKey(key)) {
					return determination[key].StorageLocation;
				}
			}
			catch (Exception) {
			}
				
			// Reached when no key matches, or after any exception in the lookups such as a null
			// product.
			return "0001";
		}

		/// <summary>
		/// The field order must match the InternalKey built in
		/// DeliveryStorageLocationDeterminatorItem, or no row will match. A null argument appends
		/// nothing, so it behaves like an empty string.
		/// </summary>
		protected string GetFullKey(Product product, string matnr, string itemType, string shiptoParty, string spart) {
			StringBuilder key= new StringBuilder(product.ProductType); 
				key.Append("#")
				.Append(matnr)
				.Append("#")
				.Append(itemType)
				.Append("#")
				.Append(spart)
				.Append("#")
				.Append(shiptoParty)
				.Append("#")
				.Append(product.CustomerOwned);

			return key.ToString();
		}
		
		/// <summary>
		/// Level 2: ship-to party blanked.
		/// </summary>
		protected string GetKeyLevel2(Product product, string itemType) {
			return this.GetFullKey(product, product.ProductNumber, itemType, string.Empty, product.Spart);
		}
		
		/// <summary>
		/// Level 3: material blanked, ship-to party kept.
		/// </summary>
		protected string GetKeyLevel3(Product product, string itemType, string shiptoParty) {
			return this.GetFullKey(product, string.Empty, itemType, shiptoParty, product.Spart);
		}
		
		/// <summary>
		/// Level 4: material and ship-to party blanked.
		/// </summary>
		protected string GetKeyLevel4(Product product, string itemType) {
			return this.GetFullKey(product, string.Empty, itemType, string.Empty, product.Spart);
		}
		
		/// <summary>
		/// Level 5: material and Spart blanked, ship-to party kept.
		/// </summary>
		protected string GetKeyLevel5(Product product, string itemType, string shiptoParty) {
			return this.GetFullKey(product, string.Empty, itemType, shiptoParty, string.Empty);
		}
		
		/// <summary>
		/// Level 6: only ProductType, item type and CustomerOwned are left.
		/// </summary>
		protected string GetKeyLevel6(Product product, string itemType) {
			return this.GetFullKey(product, string.Empty, itemType, string.Empty, string.Empty);
		}

		/// <summary>
		/// Duplicate keys are ignored without notice, so the first row loaded for a combination is
		/// the one lookups return.
		/// </summary>
		public void AddEntry(ZMCT_S_STLOC_DATA stLocData) {
			DeliveryStorageLocationDeterminatorItem item= new DeliveryStorageLocationDeterminatorItem(deliveryNumber, stLocData);
			
			if (!determination.ContainsKey(item.InternalKey)) {
				determination.Add(item.InternalKey, item);
			}
		}
	}

	/// <summary>
	/// Wraps one rule row together with the delivery it was loaded for. Oid adds the delivery
	/// number and ZZ_WERKS to the row fields and plays no part in lookups. InternalKey leaves both
	/// out, so rows that differ only in ZZ_WERKS collide and the first one wins in AddEntry.
	/// </summary>
	public class DeliveryStorageLocationDeterminatorItem {
		private string oid;
		private string internalKey;
				
		private string deliveryNumber;
		private ZMCT_S_STLOC_DATA stLocData;

		public DeliveryStorageLocationDeterminatorItem(string deliveryNumber, ZMCT_S_STLOC_DATA stLocData) {
			this.deliveryNumber= deliveryNumber;
			this.stLocData= stLocData;
			
			StringBuilder oidsb= new StringBuilder(deliveryNumber);
			oidsb.Append("#")
				.Append(stLocData.ZZ_WERKS)
				.Append("#")
				.Append(stLocData.ZZ_MTART)
				.Append("#")
				.Append(stLocData.ZZ_MATNR)
				.Append("#")
				.Append(stLocData.ZZ_PSTYV)
				.Append("#")
				.Append(stLocData.ZZ_SPART)
				.Append("#")
				.Append(stLocData.ZZ_KUNNR)
				.Append("#")
				.Append(stLocData.ZZ_CUSTOMER_CYL);

			this.oid= oidsb.ToString();

			// Same field order as GetFullKey: ZZ_MTART, ZZ_MATNR, ZZ_PSTYV, ZZ_SPART, ZZ_KUNNR,
			// ZZ_CUSTOMER_CYL. A row with blank fields is reached only by the lookup level whose
			// key blanks exactly those fields.
			StringBuilder sbIk= new StringBuilder(stLocData.ZZ_MTART); 
			sbIk.Append("#")
				.Append(stLocData.ZZ_MATNR)
				.Append("#")
				.Append(stLocData.ZZ_PSTYV)
				.Append("#")
				.Append(stLocData.ZZ_SPART)
				.Append("#")
				.Append(stLocData.ZZ_KUNNR)
				.Append("#")
				.Append(stLocData.ZZ_CUSTOMER_CYL);
				
			this.internalKey= sbIk.ToString();
		}

		public string Oid {
			get {
				return oid;
			}
		}
		
		public string InternalKey {
			get {
				return internalKey;
			}
		}
		
		public string DeliveryNumber {
			get {
				return deliveryNumber;
			}
		}

		public string Werks {
			get {
				return stLocData.ZZ_WERKS;
			}
		}
		
		public string Mtart {
			get {
				return stLocData.ZZ_MTART;
			}
		}

		public string Matnr {
			get {
				return stLocData.ZZ_MATNR;
			}
		}
		
		public string Pstyv {
			get {
				return stLocData.ZZ_PSTYV;
			}
		}
		
		public string Spart {
			get {
				return stLocData.ZZ_SPART;
			}
		}
		
		public string Kunnr {
			get {
				return stLocData.ZZ_KUNNR;
			}
		}

		public string CustomerOwned {
			get {
				return stLocData.ZZ_CUSTOMER_CYL;
			}
		}

		/// <summary>
		/// The value DetermineStorageLocation returns on a match.
		/// </summary>
		public string StorageLocation {
			get {
				return stLocData.ZZ_LGORT;
			}
		}
	}
}
