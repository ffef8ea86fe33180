/*
 * Holds one filling station's SAP data plus lists of material numbers and user ids and a set of
 * per-language descriptions, all filled by callers after construction. The material list drives
 * the product checks. AllowsProduct tests membership directly. The group methods resolve each
 * listed material through the session service and compare its ProductGroup with the group's
 * GasCode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SapWas;

namespace Vallalor.Babel.BO {
	public class FillingStation : ABoObject {
		private ZMCT_S_FILLSTATIONDATA fillStationData;
		
		private bool calibration;
		/// <summary>
		/// Maps language to description; AddDescription keeps the first description per language,
		/// so ClearDescriptions is needed before reloading.
		/// </summary>
		private Hashtable descriptions= new Hashtable();

		private List<string> matNumbers= new List<string>();
		private List<string> userIds= new List<string>();
		
		/// <summary>
		/// Starts with an empty data record, so the forwarding properties read that record's
		/// default field values.
		/// </summary>
		public FillingStation() {
			this.fillStationData= new ZMCT_S_FILLSTATIONDATA();
		}
		
		public FillingStation(ZMCT_S_FILLSTATIONDATA fillStationData) {
			this.fillStationData= fillStationData;
		}
		
		/// <summary>
		/// Station and company code joined with "#".
		/// </summary>
		private string Oid {
			get {
				return this.FillStation + "#" + this.CompanyCode;
			}
			
		}

		public virtual string FillStation {
			get {
				return fillStationData.FILLSTATION;
			}
		}
		
		public string CompanyCode {
			get {
				return fillStationData.COMPANYCODE;
			}
		}

		public virtual string Plant {
			get {
				return this.fillStationData.PLANT;
			}
		}

		public Hashtable Descriptions {
			get {
				return this.descriptions;
			}
		}

		/// <summary>
		/// Returned by reference; callers add the allowed material numbers to this list.
		/// </summary>
		public virtual List<string> MatNumbers {
			get {
				return this.matNumbers;
			}
		}

		public List<string> UserIds {
			get {
				return this.userIds;
			}
		}

		public bool Calibration {
			get {
				return calibration;
			}

			set {
				this.calibration= value;
			}
		}
		
		public void ClearDescriptions() {
			this.descriptions.Clear();
		}
		
		public void AddDescription(string lang, string description) {
			if (!this.descriptions.ContainsKey(lang)) {
				this.descriptions.Add(lang, description);
			}
		}
		
		/// <summary>
		/// A null product yields false; otherwise this is plain membership of its ProductNumber.
		/// </summary>
		public bool AllowsProduct(Product product) {
			return (product == null ? false : this.matNumbers.Contains(product.ProductNumber));
		}

		/// <summary>
		/// True as soon as one listed material resolves to a product of this group that is neither
		/// ice bin content nor configurable; materials the session cannot resolve are skipped.
		/// </summary>
		public bool AllowsProductGroup(ProductGroup group) {
			foreach (string id in this.matNumbers) {
				Product product= this.sessionService.GetProduct(id);
				
				if (product != null) {
					if (product.ProductGroup.Equals(group.GasCode)) {
						if (!product.IsIceBinContent && !product.IsConfigurable) {
							return true;
						}
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Unlike AllowsProductGroup, this keeps ice bin content and configurable products, so a
		/// non-empty result does not imply that AllowsProductGroup is true. The order follows
		/// MatNumbers.
		/// </summary>
		public List<Product> GetAllowedProducts4Group(ProductGroup group) {
			List<Product> products= new List<Product>();
			
			foreach (string id in this.matNumbers) {
				Product product= this.sessionService.GetProduct(id);
				
				if (product != null) {
					if (product.ProductGroup.Equals(group.GasCode)) {
						products.Add(product);
					}
				}
			}
			
			return products;
		}
	}
}
