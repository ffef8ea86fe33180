/*
 * Wraps a single ZMCT_AUTOSERVICE record and exposes each of its fields as a property whose getter
 * and setter read and write that record directly, so the wrapper keeps no copy of its own.
 * AutoService returns the same record instance, so a change made through either path shows up in
 * the other. The record is created along with the wrapper and is never replaced.
 */
using SapWas;

namespace Vallalor.Babel.Droid {
	/// <summary>
	/// Designed for handling SQLite operations
	/// </summary>
	internal class DbAutoService {
		public DbAutoService() {

		}

		public ZMCT_AUTOSERVICE AutoService {
			get { return autoService; }
		}
		public string CompanyCode {
			get { return autoService.COMPANYCODE; }
			set { autoService.COMPANYCODE = value; }
		}

		public string MatnrService {
			get { return autoService.MATNR_SERVICE; }
			set { autoService.MATNR_SERVICE = value; }
		}

		public string MoveTypeAction {
			get { return autoService.MOVETYPE_ACTION; }
			set { autoService.MOVETYPE_ACTION = value; }
		}

		public string ContainerType {
			get { return autoService.CONTAINERTYPE; }
			set { autoService.CONTAINERTYPE = value; }
		}

		public string ContainerStatus {
			get { return autoService.CONTAINERSTATUS; }
			set { autoService.CONTAINERSTATUS = value; }
		}

		public string MatnrControl {
			get { return autoService.MATNR_CONTROL; }
			set { autoService.MATNR_CONTROL = value; }
		}

		public string MoveTypeControl {
			get { return autoService.MOVETYPE_CONTROL; }
			set { autoService.MOVETYPE_CONTROL = value; }
		}

		public string PresentFlag {
			get { return autoService.PRESENT_FLAG; }
			set { autoService.PRESENT_FLAG = value; }
		}

		public string ItemFlag {
			get { return autoService.ITEM_FLAG; }
			set { autoService.ITEM_FLAG = value; }
		}

		public string OfflineFlag {
			get { return autoService.OFFLINE_FLAG; }
			set { autoService.OFFLINE_FLAG = value; }
		}

		public string DeliveryType {
			get { return autoService.DELIVERY_TYPE; }
			set { autoService.DELIVERY_TYPE = value; }
		}

		public string Priority {
			get { return autoService.PRIORITY; }
			set { autoService.PRIORITY = value; }
		}

		/// <summary>
		/// Quantity is the only numeric property, and it passes the record's decimal through
		/// unchanged.
		/// </summary>
		public decimal Quantity {
			get { return autoService.QUANTITY; }
			set { autoService.QUANTITY = value; }
		}

		public string Unit {
			get { return autoService.UNIT; }
			set { autoService.UNIT = value; }
		}

		public string AddFlag {
			get { return autoService.ADD_FLAG; }
			set { autoService.ADD_FLAG = value; }
		}

		public string ItemQtyFlag {
			get { return autoService.ITEM_QTY_FLAG; }
			set { autoService.ITEM_QTY_FLAG = value; }
		}

		/// <summary>
		/// This field is created with the wrapper and never reassigned, so every property and
		/// AutoService share this one record.
		/// </summary>
		private ZMCT_AUTOSERVICE autoService = new ZMCT_AUTOSERVICE();
	}
}
