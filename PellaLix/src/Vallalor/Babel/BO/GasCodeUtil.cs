/*
 * Keeps the gas code compatibility rows keyed by their forward DictionaryId and answers whether an
 * ordered pair of codes is compatible for a chosen check. Rows must be added through AddGasCode
 * after any Reset.
 */
using System;
using System.Collections.Generic;

namespace Vallalor.Babel.BO {
	public class GasCodeUtil {
		Dictionary<string, GasCode> compatibility= new Dictionary<string, GasCode>();
		
		public void Reset() {
			this.compatibility.Clear();
		}
		
		/// <summary>
		/// The first row per key wins; later duplicates are ignored.
		/// </summary>
		public void AddGasCode(GasCode gasCode) {
            String id= gasCode.DictionaryId;
            
            if (!this.compatibility.ContainsKey(id)) {
                this.compatibility.Add(id, gasCode);
			}
		}
		
		/// <summary>
		/// Only the forward key is tried, so (A, B) finds a row stored as A#B but not one stored as
		/// B#A. An unknown pair, or a check type other than the three handled, returns false.
		/// </summary>
		public bool GasCodesCompatible(string gasCode1, string gasCode2, CompatibilityCheck checkType) {
			string id= GasCode.GetDicionaryId(gasCode1, gasCode2);
			
			if (this.compatibility.ContainsKey(id)) {
				if (checkType.Equals(CompatibilityCheck.Filling)) {
					return this.compatibility[id].IsCompatibleFilling;
				} else if (checkType.Equals(CompatibilityCheck.FullRededication)) {
					return this.compatibility[id].IsCompatibleFullRededication;
				} else if (checkType.Equals(CompatibilityCheck.EmptyRededication)) {
					return this.compatibility[id].IsCompatibleEmptyRededication;
				}
			}
			
			return false;
		}
	}
}
