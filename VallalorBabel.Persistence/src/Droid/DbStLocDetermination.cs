/*
 * Wraps one ZMCT_S_STLOC_DATA record and maps each property to one of its ZZ_-prefixed fields,
 * with CustomerOwned mapped to ZZ_CUSTOMER_CYL. Data returns that record itself.
 */
using SapWas;

namespace Vallalor.Babel.Droid {
	/// <summary>
	/// Handling SQLite
	/// </summary>
	internal class DbStLocDetermination {
		/// <summary>
		/// This value is kept only on the wrapper, not in the record, so it is absent from anything
		/// read through Data.
		/// </summary>
		private string deliveryNumber;
		private ZMCT_S_STLOC_DATA data = new ZMCT_S_STLOC_DATA();

		public DbStLocDetermination() {
		}

		public ZMCT_S_STLOC_DATA Data {
			get { return data; }
		}

		public string DeliveryNumber {
			get { return deliveryNumber; }
			set { deliveryNumber = value; }
		}

		public string Werks {
			get { return data.ZZ_WERKS; }
			set { data.ZZ_WERKS = value; }
		}

		public string Mtart {
			get { return data.ZZ_MTART; }
			set { data.ZZ_MTART = value; }
		}

		public string Matnr {
			get { return data.ZZ_MATNR; }
			set { data.ZZ_MATNR = value; }
		}

		public string Pstyv {
			get { return data.ZZ_PSTYV; }
			set { data.ZZ_PSTYV = value; }
		}

		public string Kunnr {
			get { return data.ZZ_KUNNR; }
			set { data.ZZ_KUNNR = value; }
		}

		public string CustomerOwned {
			get { return data.ZZ_CUSTOMER_CYL; }
			set { data.ZZ_CUSTOMER_CYL = value; }
		}

		public string Lgort {
			get { return data.ZZ_LGORT; }
			set { data.ZZ_LGORT = value; }
		}
	}
}
