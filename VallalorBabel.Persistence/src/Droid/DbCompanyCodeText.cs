/*
 * Wraps one ZMCT_S_SOAP_BUKRS_SPEC_TEXT record that is created with the object. Language, TextId,
 * LineId and Text read and write its fields directly, and Data returns that same record rather
 * than a copy.
 */
using SapWas;

namespace Vallalor.Babel.Droid {
	/// <summary>
	/// Designed for handling SQLite operations
	/// </summary>
	internal class DbCompanyCodeText {

		private ZMCT_S_SOAP_BUKRS_SPEC_TEXT data = new ZMCT_S_SOAP_BUKRS_SPEC_TEXT();


		public DbCompanyCodeText() {

		}

		public ZMCT_S_SOAP_BUKRS_SPEC_TEXT Data {
			get { return data; }
		}

		public string Language {
			get { return data.LANGUAGE; }
			set { data.LANGUAGE = value; }
		}

		public string TextId {
			get { return data.TEXTID; }
			set { data.TEXTID = value; }
		}

		public string LineId {
			get { return data.LINEID; }
			set { data.LINEID = value; }
		}

		public string Text {
			get { return data.TEXT; }
			set { data.TEXT = value; }
		}
	}
}
