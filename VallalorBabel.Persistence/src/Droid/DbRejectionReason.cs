/*
 * Wraps one ZMCT_S_REJECTION record that is created with the object. Augru, Language and Reason
 * map straight to its fields, and Rejection returns the same record, so edits made through either
 * are shared.
 */
using SapWas;

namespace Vallalor.Babel.Droid {
	/// <summary>
	/// Designed for handling SQLite operations
	/// </summary>
	internal class DbRejectionReason {

		private ZMCT_S_REJECTION rejection = new ZMCT_S_REJECTION();

		public DbRejectionReason() {

		}

		public ZMCT_S_REJECTION Rejection {
			get { return rejection; }
		}

		public string Augru {
			get { return rejection.AUGRU; }
			set { rejection.AUGRU = value; }
		}

		public string Language {
			get { return rejection.LANGUAGE; }
			set { rejection.LANGUAGE = value; }
		}

		public string Reason {
			get { return rejection.REASON; }
			set { rejection.REASON = value; }
		}
	}
}
