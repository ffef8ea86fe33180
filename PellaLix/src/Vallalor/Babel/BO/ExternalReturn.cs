/*
 * Read-only view over one ZMCT_RETURN_EXT record that exposes its fields under readable names;
 * three of them are virtual, so subclasses can override them.
 */
using System;

using SapWas;

namespace Vallalor.Babel.BO {
	public class ExternalReturn {
		private ZMCT_RETURN_EXT returnExt;
		
		public ExternalReturn(ZMCT_RETURN_EXT returnExt) {
			this.returnExt= returnExt;
		}
		
		public string Barcode {
			get {
				return returnExt.BARCODE;
			}
		}

		public virtual string DeliveryNumber {
			get {
				return returnExt.VBELN;
			}
		}

		public virtual string DeliveryDate {
			get {
				return returnExt.LFDAT;
			}
		}

		public string CustomerNumber {
			get {
				return returnExt.KUNNR;
			}
		}

		public string CompanyCode {
			get {
				return returnExt.BUKRS;
			}
		}
		
		public virtual string DeliveryType {
			get {
				return returnExt.DELIVERY_TYPE;
			}
		}
		
		public string DeliveredCustomerNumber {
			get {
				return returnExt.KUNNR_DELIVERED;
			}
		}
		
		/// <summary>
		/// Any non-empty PROCESSED value counts as processed; a null PROCESSED throws
		/// NullReferenceException.
		/// </summary>
		public bool Processed {
			get {
				return !returnExt.PROCESSED.Equals(string.Empty);
			}
		}
	}
}
