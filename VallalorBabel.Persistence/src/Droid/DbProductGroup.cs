/*
 * Wraps one ZMCT_S_PRODUCT_GROUP record whose fields are read and written through the properties,
 * and Group returns that record itself.
 */
using SapWas;

namespace Vallalor.Babel.Droid {
	public class DbProductGroup {

		private ZMCT_S_PRODUCT_GROUP group = new ZMCT_S_PRODUCT_GROUP();


		public DbProductGroup() {

		}

		public ZMCT_S_PRODUCT_GROUP Group {
			get { return group; }
		}

		/// <summary>
		/// Oid is not stored: it always reads as an empty string, and any value written to it is
		/// dropped.
		/// </summary>
		public string Oid {
			get { return String.Empty; }
			set { }
		}

		public string GasCode {
			get { return group.ZZ_PRODU; }
			set { group.ZZ_PRODU = value; }
		}

		public string Language {
			get { return group.LANGUAGE; }
			set { group.LANGUAGE = value; }
		}

		public string Description {
			get { return group.DESCRIPTION; }
			set { group.DESCRIPTION = value; }
		}

		public string BatchTerm {
			get { return group.BATCH_TERM; }
			set { group.BATCH_TERM = value; }
		}
	}
}
