/*
 * Wraps one ZMCT_GASCODE row stating whether two gas codes are compatible for filling, full
 * rededication and empty rededication. It also builds the "#"-joined keys under which such rows
 * are looked up.
 */
using System;
using System.Text;
using SapWas;

namespace Vallalor.Babel.BO {
	/// <summary>
	///  SAP gases compatibility entity
	/// </summary>
	public class GasCode {
		private ZMCT_GASCODE gasCode;

		public GasCode(ZMCT_GASCODE gasCode) {
			this.gasCode= gasCode;
		}
		
		/// <summary>
		/// Forward key: gasCode1 then gasCode2, so A and B give "A#B".
		/// </summary>
		public static string GetDicionaryId(string gasCode1, string gasCode2) {
			StringBuilder id= new StringBuilder(gasCode1);
			id.Append("#");
			id.Append(gasCode2);

			return id.ToString();
		}
		
		/// <summary>
		/// The same codes swapped, so A and B give "B#A".
		/// </summary>
		public static string GetReverseDictionaryId(string gasCode1, string gasCode2) {
			StringBuilder id= new StringBuilder(gasCode2);
			id.Append("#");
			id.Append(gasCode1);

			return id.ToString();
		}

		public string DictionaryId {
			get {
				return GasCode.GetDicionaryId(this.gasCode.GASCODE1, this.gasCode.GASCODE2);
				
			}
		}

		public string ReverseDictionaryId {
			get {
				return GasCode.GetReverseDictionaryId(this.gasCode.GASCODE1, this.gasCode.GASCODE2);
				
			}
		}

		/// <summary>
		/// Any non-empty FILLING value means compatible; the other two flags work the same way on
		/// their own fields.
		/// </summary>
		public bool IsCompatibleFilling {
			get {
				return !this.gasCode.FILLING.Equals(string.Empty);
			}
		}
		
		public bool IsCompatibleFullRededication {
			get {
				return !this.gasCode.FULL_REDEDICATION.Equals(string.Empty);
			}
		}
		
		public bool IsCompatibleEmptyRededication {
			get {
				return !this.gasCode.EMPTY_REDEDICATION.Equals(string.Empty);
			}
		}
	}	
}
