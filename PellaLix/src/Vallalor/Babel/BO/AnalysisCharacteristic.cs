using System;
using System.Collections.Generic;
using System.Globalization;
using Vallalor.Babel.Exceptions;
using SapWas;

namespace Vallalor.Babel.BO
{
	/// <summary>
	/// One inspection characteristic with its limits and the values recorded for it. Values are
	/// stored as copies of the source record, one per container barcode.
	/// </summary>
	public class AnalysisCharacteristic : IComparable
	{
		private ZMCT_S_INSPCHAR_VALUE inspCharValue;
		private List<ZMCT_S_INSPCHAR_VALUE> valueEntries = new List<ZMCT_S_INSPCHAR_VALUE>();
		private bool isSetAutomatically;
		
		private const string degreeCelsius = "oC";
		private const string degreeCelsiusCorrected = "°C";

		/// <summary>
		/// Inspection type: Quantitative
		/// </summary>
		private const string charTypeQuantitative = "01";
		/// <summary>
		/// Inspection type: Qualitative
		/// </summary>
		private const string charTypeAttribute = "02";
		/// <summary>
		/// Inspection type: Nonconforming units
		/// </summary>
		private const string charTypeNumberOfNonconformingUnits = "03";
		/// <summary>
		/// Inspection type: Defects
		/// </summary>
		private const string charTypeNumberOfDefects = "04";
		
		private const string attributeTilde = "~";
		private const string attributeAsterisk = "*";
		private const string attributeLower = "<";

		private const decimal INVALID_DECIMAL = Decimal.MaxValue;
		private const decimal MINUS_BIG_NUMBER = Decimal.MinValue;
		
		public AnalysisCharacteristic(ZMCT_S_INSPCHAR_VALUE inspCharValue, string charContainerOk) {
			this.inspCharValue = inspCharValue;
			// Set automatically only when the master characteristic equals the given container-ok
			// characteristic and the type is qualitative.
			this.isSetAutomatically = this.inspCharValue.MSTR_CHAR.Equals(charContainerOk) && this.inspCharValue.CHAR_TYPE.Equals(charTypeAttribute);
		}
		
		/// <summary>
		/// Gets the recorded values.
		/// </summary>
		public List<ZMCT_S_INSPCHAR_VALUE> InspCharValues {
			get {
				return valueEntries;
			}
		}
		
		/// <summary>
		/// Gets the mean value of the recorded values.
		/// </summary>
		public string MeanValue {
			get {
				// Only the first recorded entry is read. With no entries the mean is an empty
				// string, which then fails the decimal parse in CheckMeanValue.
				foreach (ZMCT_S_INSPCHAR_VALUE charValue in valueEntries) {
					return charValue.MEAN_VALUE;
				}
				return String.Empty;
			}
		}
		
		/// <summary>
		/// Gets the description of the inspection characteristic.
		/// </summary>
		public string Description {
			get {
				return inspCharValue.CHAR_DESCR;
			}
		}
		
		/// <summary>
		/// Gets whether the inspection characteristic is mandatory to fill or not.
		/// </summary>
		public bool IsObligatory {
			get {
				return inspCharValue.OBLIGATORY.Equals("X");
			}
		}
		
		/// <summary>
		/// Gets whether the inspection characteristic is set separately for each container.
		/// </summary>
		public bool IsSetAutomatically {
			get {
				return isSetAutomatically;
			}
		}
		
		/// <summary>
		/// Gets whether the inspection characteristic is set once for all containers.
		/// </summary>
		private bool IsSingleRes {
			get {
				return !inspCharValue.SINGLE_RES.Equals(String.Empty);
			}
		}
		
		/// <summary>
		/// Gets the upper limit.
		/// </summary>
		public string UpperLimit {
			get {
				return inspCharValue.UP_TOL_LMT;
			}
		}

		/// <summary>
		/// Gets the lower limit.
		/// </summary>
		public string LowerLimit {
			get {
				return inspCharValue.LW_TOL_LMT;
			}
		}

		/// <summary>
		/// Gets the upper limit as decimal.
		/// </summary>
		public decimal UpperLimitDecimal {
			get {
				decimal value = ConvertValue2Decimal(inspCharValue.UP_TOL_LMT);
				// A missing upper tolerance limit yields Decimal.MaxValue, so no value exceeds it.
				// An unparseable one becomes zero. A quantitative mean is then compared against 0.
				if (!value.Equals(INVALID_DECIMAL)) {
					return value;
				} else if (inspCharValue.UP_TOL_LMT.Trim().Equals(String.Empty)) {
					return INVALID_DECIMAL;
				} else {
					return Decimal.Zero;
				}
			}
		}

		/// <summary>
		/// Gets the lower limit as decimal.
		/// </summary>
		public decimal LowerLimitDecimal {
			get {
				decimal value = ConvertValue2Decimal(inspCharValue.LW_TOL_LMT);
				if (!value.Equals(INVALID_DECIMAL)) {
					return value;
				} else {
					return Decimal.Zero;
				}
			}
		}

		/// <summary>
		/// Gets the upper plausibility limit.
		/// </summary>
		public string UpperPlausibilityLimit {
			get {
				return inspCharValue.UP_PLS_LMT;
			}
		}

		/// <summary>
		/// Gets the lower plausibility limit.
		/// </summary>
		public string LowerPlausibilityLimit {
			get {
				return inspCharValue.LW_PLS_LMT;
			}
		}

		/// <summary>
		/// Gets whether an upper plausibility limit is available
		/// </summary>
		private bool UpperPlausibilityLimitAvailable {
			get {
				return !inspCharValue.UP_PLS_LMT.Equals(String.Empty);
			}
		}

		/// <summary>
		/// Gets whether a lower plausibility limit is available.
		/// </summary>
		private bool LowerPlausibilityLimitAvailable {
			get {
				return !inspCharValue.LW_PLS_LMT.Equals(String.Empty);
			}
		}

		/// <summary>
		/// Gets the upper plausibility limit as decimal.
		/// </summary>
		public decimal UpperPlausibilityLimitDecimal {
			get {
				// A missing upper limit yields Decimal.MaxValue, so no value exceeds it. An
				// unparseable one yields Decimal.MinValue, so every parsed mean fails
				// CheckUpperPlausibility.
				if (UpperPlausibilityLimitAvailable) {
					decimal value = ConvertValue2Decimal(inspCharValue.UP_PLS_LMT);
					if (!value.Equals(INVALID_DECIMAL)) {
						return value;
					} else {
						return MINUS_BIG_NUMBER;
					}
				} else {
					return INVALID_DECIMAL;
				}
			}
		}

		/// <summary>
		/// Gets the lower plausibility limit as decimal.
		/// </summary>
		public decimal LowerPlausibilityLimitDecimal {
			get {
				// Mirrors the upper limit. A missing lower limit yields Decimal.MinValue, which is
				// never undercut. An unparseable one yields Decimal.MaxValue, so every parsed mean
				// fails CheckLowerPlausibility.
				if (LowerPlausibilityLimitAvailable) {
					decimal value = ConvertValue2Decimal(inspCharValue.LW_PLS_LMT);
					if (!value.Equals(INVALID_DECIMAL)) {
						return value;
					} else {
						return INVALID_DECIMAL;
					}
				} else {
					return MINUS_BIG_NUMBER;
				}
			}
		}

		/// <summary>
		/// Gets the unit.
		/// </summary>
		public string Unit {
			get {
				// Example: "oC" is shown as "°C".
				if (inspCharValue.MEAS_UNIT.IndexOf(degreeCelsius) >= 0) {
					return inspCharValue.MEAS_UNIT.Replace(degreeCelsius, degreeCelsiusCorrected);
				} else {
					return inspCharValue.MEAS_UNIT;
				}
			}
		}

		/// <summary>
		/// Get the inspection operation.
		/// </summary>
		public string Id {
			get {
				// Also the sort key for CompareTo, e.g. "0010 TEMP".
				return inspCharValue.INSPOPER + " " + inspCharValue.MSTR_CHAR;
			}
		}

		/// <summary>
		/// Gets the default value.
		/// </summary>
		public string Default {
			get {
				return inspCharValue.DEFAULT_VALUE;
			}
		}

		private decimal ConvertValue2Decimal(string value) {
			decimal valDecimal = 0;
			try {
				string dec = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
				// Either separator is accepted by rewriting it to the current culture's separator.
				// Example with a comma culture: "1.5" becomes "1,5". Decimal.MaxValue is the
				// failure sentinel.
				if (value.IndexOf('.') > 0) {
					valDecimal = Decimal.Parse(value.Replace('.', dec[0]));
				} else {
					valDecimal = Decimal.Parse(value.Replace(',', dec[0]));
				}
			} catch {
				return INVALID_DECIMAL;
			}
			return valDecimal;
		}

		private int ConvertValue2Integer(string value) {
			int valInt = 0;
			try {
				valInt = int.Parse(value);
			} catch {
				// Int32.MaxValue is the failure sentinel checked by callers.
				return Int32.MaxValue;
			}
			return valInt;
		}

		#region IComparable Members

		public int CompareTo(object obj) {
			AnalysisCharacteristic analysis = obj as AnalysisCharacteristic;
			if (analysis == null) {
				// Anything that is not an AnalysisCharacteristic, including null, sorts before
				// this one.
				return 1;
			} else {
				return this.Id.CompareTo(analysis.Id);
			}
		}

		#endregion

		#region Reception methods

		/// <summary>
		/// Sets the mean value for the given barcodes.
		/// </summary>
		/// <param name="value">value</param>
		/// <param name="barcodes">barcodes</param>
		/// <param name="analysedBarcode">barcode of the analysed container</param>
		/// <param name="reset">specifies whether to reset all previously set values</param>
		/// <returns><c>true</c> if the value has been set correctly</returns>
		public bool SetMeanValue(string value, ICollection<string> barcodes, string analysedBarcode, bool reset) {
			// The reset happens before validation, so a rejected value still clears the earlier
			// values.
			if (reset) {
				ResetMeanValues();
			}
				
			if (inspCharValue.OBLIGATORY.Equals("X") && value.Trim().Equals(String.Empty)) {
				return false;
			}
			if (inspCharValue.CHAR_TYPE.Equals(charTypeQuantitative)) {
				// One leading marker is cut off before parsing. Example: "~0.1" is parsed as 0.1,
				// and "0.1" is what gets stored. A lone "~" is not cut and fails the parse.
				string attribute = Check4Attribute(value);
				
				//decimal separator checken
				if (value.Length > attribute.Length) {
					value = value.Substring(attribute.Length);
				}
				decimal valDecimal = ConvertValue2Decimal(value);
				if (valDecimal.Equals(INVALID_DECIMAL)) {
					return false;
				} else {
					// Must run before CreateValueEntries, because each new entry copies CHAR_ATTR
					// from the source record.
					SetAttribute(valDecimal, attribute);
				}
			} else if (inspCharValue.CHAR_TYPE.Equals(charTypeNumberOfDefects) || inspCharValue.CHAR_TYPE.Equals(charTypeNumberOfNonconformingUnits)) {
				int valInt = ConvertValue2Integer(value);
				if (valInt.Equals(Int32.MaxValue)) {
					return false;
				}
			}
            // Qualitative values are stored unparsed. With an empty barcode collection nothing is
            // stored, yet true is returned.
            CreateValueEntries(value, barcodes, analysedBarcode);
			return true;			
		}

		/// <summary>
		/// Resets the recorded values.
		/// </summary>
		public void ResetMeanValues() {
            valueEntries.Clear();
		}

		/// <summary>
		/// Checks, whether the mean value is above the lower plausibility limit.
		/// </summary>
		/// <returns><c>true</c> if the mean value is above the lower plausibility limit</returns>
		public bool CheckLowerPlausibility() {
			// Skipped (true) for non-quantitative types, a missing limit, or a mean that doesn't
			// parse. That includes no value at all.
			if (LowerPlausibilityLimitAvailable && inspCharValue.CHAR_TYPE.Equals(charTypeQuantitative)) {
				decimal value = ConvertValue2Decimal(MeanValue);
				if (!value.Equals(INVALID_DECIMAL)) {
					if (value < LowerPlausibilityLimitDecimal) {
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Checks, whether the mean value is below the upper plausibility limit.
		/// </summary>
		/// <returns><c>true</c> if the mean value is below the upper plausibility limit</returns>
		public bool CheckUpperPlausibility() {
			if (UpperPlausibilityLimitAvailable && inspCharValue.CHAR_TYPE.Equals(charTypeQuantitative)) {
				decimal value = ConvertValue2Decimal(MeanValue);
				if (!value.Equals(INVALID_DECIMAL)) {
					if (value > UpperPlausibilityLimitDecimal) {
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Checks, wether the mean value is within the limits.
		/// </summary>
		/// <returns><c>true</c> if the mean value is within the upper and the lower limit</returns>
		public bool CheckMeanValue() {
			if (inspCharValue.CHAR_TYPE.Equals(charTypeQuantitative)) {
				decimal value = ConvertValue2Decimal(MeanValue);
				if (value.Equals(INVALID_DECIMAL) || value > UpperLimitDecimal || value < LowerLimitDecimal) {
						return false;
				}
			} else if (inspCharValue.CHAR_TYPE.Equals(charTypeNumberOfDefects) || inspCharValue.CHAR_TYPE.Equals(charTypeNumberOfNonconformingUnits)) {
				int value = ConvertValue2Integer(MeanValue);
				// Count types are parsed as integers but compared against the decimal tolerance
				// limits.
				if (value.Equals(Int32.MaxValue) || value > UpperLimitDecimal || value < LowerLimitDecimal) {
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Checks for attribute in a value. Attribute can be "~", "&lt;" or "*".
		/// </summary>
		/// <param name="value">recorded value</param>
		/// <returns>attribute if found, otherwise <c>String.Empty</c></returns>
		private string Check4Attribute(string value) {
			// All three markers are normalized to "~".
			if (value.StartsWith(attributeTilde) || value.StartsWith(attributeAsterisk) || value.StartsWith(attributeLower)) {
				return attributeTilde;
			} else {
				return String.Empty;
			}
		}
		
		/// <summary>
		/// Sets the attribute if required.
		/// </summary>
		/// <param name="value">recorded value</param>
		/// <param name="attribute">attribute of recorded value</param>
		private void SetAttribute(decimal value, string attribute) {
			// The "~" attribute is kept only when the value equals the lower plausibility limit,
			// e.g. "<0.1" with a lower limit of 0.1. Otherwise it is cleared.
			if (attribute.Equals(attributeTilde) && value == LowerPlausibilityLimitDecimal) {
				inspCharValue.CHAR_ATTR = attribute;
			} else {
				inspCharValue.CHAR_ATTR = String.Empty;
			}
		}

		/// <summary>
		/// Creates a ValueEntry for each container in barcodes.
		/// </summary>
		/// <param name="value">value</param>
		/// <param name="barcodes">barcodes</param>
		private void CreateValueEntries(string value, ICollection<string> barcodes, string analysedBarcode) {
			// Single-result and automatic characteristics get one entry per barcode. All others
			// get one entry for the analysed container only.
			if (IsSingleRes || isSetAutomatically) {
				foreach (string barcode in barcodes) {
					CreateValueEntry(barcode, value);
				}
			} else {
				CreateValueEntry(analysedBarcode, value);
			}
		}

		/// <summary>
		/// Creates a Value entry for a single container.
		/// </summary>
		/// <param name="barcode">container id</param>
		/// <param name="value">value</param>
		private void CreateValueEntry(string barcode, string value) {
			ZMCT_S_INSPCHAR_VALUE valueEntry = new ZMCT_S_INSPCHAR_VALUE();
			valueEntry.CHAR_ATTR = inspCharValue.CHAR_ATTR;
			valueEntry.CHAR_DESCR = inspCharValue.CHAR_DESCR;
			valueEntry.CHAR_TYPE = inspCharValue.CHAR_TYPE;
			valueEntry.DEFAULT_VALUE = inspCharValue.DEFAULT_VALUE;
			valueEntry.INSPOPER = inspCharValue.INSPOPER;
			valueEntry.LW_PLS_LMT = inspCharValue.LW_PLS_LMT;
			valueEntry.LW_TOL_LMT = inspCharValue.LW_TOL_LMT;
			valueEntry.MEAS_UNIT = inspCharValue.MEAS_UNIT;
			valueEntry.MSTR_CHAR = inspCharValue.MSTR_CHAR;
			valueEntry.OBLIGATORY = inspCharValue.OBLIGATORY;
			valueEntry.SINGLE_RES = inspCharValue.SINGLE_RES;
			valueEntry.UP_PLS_LMT = inspCharValue.UP_PLS_LMT;
			valueEntry.UP_TOL_LMT = inspCharValue.UP_TOL_LMT;
			valueEntry.CONTAINERNUMB = barcode;
			valueEntry.MEAN_VALUE = value;
			valueEntries.Add(valueEntry);
		}
		#endregion
	}
}
