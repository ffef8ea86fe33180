/*
 * Wraps a bundle's SAP bundle record together with the container data passed to the base class,
 * and tracks edits through PropertyChanged. Each string setter stores null as an empty string and
 * raises the flag when the value is null or differs from the stored one. The hidden
 * PropertyChanged also reports a change when the cylinder list's count differs from the count
 * recorded at the last reset. MinShelfLifeUnderRunDate derives a date from the best before date
 * and the full product's settings, and SetEmpty resets batch, date, order, position and status
 * data.
 */
using System;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Util;
using SapWas;

namespace Vallalor.Babel.BO
{
	public class Bundle : AContainer, IBatchable
	{
		private CylinderList cylinder;
		private ZMCT_BUNDLEDATA bundleData;
		private int cylCount;

		/// <summary>
		/// Copies each field of the passed record into a new ZMCT_BUNDLEDATA, so the setters below
		/// write to this bundle's own record rather than to the caller's.
		/// </summary>
		public Bundle(ZMCT_BUNDLEDATA bundleData, ZMCT_CONTAINDATA containerData) : base(containerData) {
			
			this.bundleData = new ZMCT_BUNDLEDATA();
			this.bundleData.BATCHNUMBER = bundleData.BATCHNUMBER;
			this.bundleData.BESTBEFOREDATE = bundleData.BESTBEFOREDATE;
			this.bundleData.CLAIMLABEL = bundleData.CLAIMLABEL;
			this.bundleData.CONTAINERID = bundleData.CONTAINERID;
			this.bundleData.MANDT = bundleData.MANDT;
			this.bundleData.NEXTIMPDATE = bundleData.NEXTIMPDATE;
			this.bundleData.STAMPEDFOR = bundleData.STAMPEDFOR;
			this.bundleData.TEXTONCYL = bundleData.TEXTONCYL;
			this.bundleData.TOXIC = bundleData.TOXIC;
			this.bundleData.VALVESERNUMBER = bundleData.VALVESERNUMBER;
			this.bundleData.FILLCOUNTER = bundleData.FILLCOUNTER;
			this.bundleData.IMEI = bundleData.IMEI;

			cylinder = new CylinderList(null, this);
		}

		/// <summary>
		/// Every string field starts empty so the Equals calls in the setters and in
		/// MinShelfLifeUnderRunDate are not made on null; FillCounter -1 is what CheckFillingItem
		/// displays as "-".
		/// </summary>
		public Bundle() {
			bundleData = new ZMCT_BUNDLEDATA();
			ContainerType = "02";
			bundleData.BATCHNUMBER = String.Empty;
			bundleData.BESTBEFOREDATE = String.Empty;
			bundleData.CLAIMLABEL = String.Empty;
			bundleData.CONTAINERID = String.Empty;
			bundleData.MANDT = String.Empty;
			bundleData.NEXTIMPDATE = String.Empty;
			bundleData.STAMPEDFOR = String.Empty;
			bundleData.TEXTONCYL = String.Empty;
			bundleData.TOXIC = String.Empty;
			bundleData.VALVESERNUMBER = String.Empty;
			bundleData.FILLCOUNTER = -1;
			bundleData.IMEI = String.Empty;
			cylinder = new CylinderList(null, this);
		}

		/// <summary>
		/// Hides the base flag: the getter returns true when the cylinder count differs from the
		/// count recorded when the flag was last set to false. For example, clearing with 3
		/// cylinders and then adding a fourth gives true even though the base flag is false.
		/// Setting false records the current cylinder count as the new baseline.
		/// </summary>
		public new Boolean PropertyChanged {
			get {
				if (this.cylCount != cylinder.Count) {
					return true;
				} else {
					return base.PropertyChanged;
				}
			}
			set {
				if (value == false) {
					this.cylCount = cylinder.Count;
				}
				base.PropertyChanged = value;
			}
		}
		                              
		/// <summary>
		/// PROPERTY: Get response, see definition of SAP RFC ZMCT_CONTAINERDATAGET
		/// </summary>
		public ZMCT_BUNDLEDATA BundleData {
			get {
				return bundleData;
			}
		}

		/// <summary>
		/// Gets or sets wether the bundle was part of claim.
		/// </summary>
		public String ClaimLabel {
			get { return bundleData.CLAIMLABEL; }
			set { 
				// Null is stored as an empty string, and the flag is raised whenever the incoming
				// value is null or differs; the same pattern repeats in the setters below except
				// BatchNumber.
				if (value == null || ! value.Equals(bundleData.CLAIMLABEL)) {
					if (value != null) {
						bundleData.CLAIMLABEL = value;
					} else {
						bundleData.CLAIMLABEL = String.Empty;
					}
					PropertyChanged = true;
				}
			}
		}

		public String StampedFor {
			get { return bundleData.STAMPEDFOR; }
			set { 
				if (value == null || ! value.Equals(bundleData.STAMPEDFOR)) {
					if (value != null) {
						bundleData.STAMPEDFOR = value;
					} else {
						bundleData.STAMPEDFOR = String.Empty;
					}
					PropertyChanged = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the best before date.
		/// </summary>
		public String BestBeforeDate {
			get { return bundleData.BESTBEFOREDATE; }
			set { 
				if (value == null || ! value.Equals(bundleData.BESTBEFOREDATE)) {
					if (value != null) {
						bundleData.BESTBEFOREDATE = value;
					} else {
						bundleData.BESTBEFOREDATE = String.Empty;
					}
					PropertyChanged = true;
				}
			}
		}

		/// <summary>
		/// Gets the shelf life under run date.
		/// </summary>
		public virtual DateTime MinShelfLifeUnderRunDate {
			get {
				// Returns DateTime.MaxValue when there is no best before date, no full product,
				// the product is not batch managed, or the date conversion throws.
				if (!bundleData.BESTBEFOREDATE.Equals(String.Empty) && FullProduct != null && FullProduct.IsBatchManaged) {
					try {
						DateTime bestBeforeDate = StringUtil.ConvertString2DateTime(bundleData.BESTBEFOREDATE);
						double mhdRz = (double)FullProduct.MhdRz;
						// Iprkz picks the unit of MhdRz: days, weeks, months or years. For
						// example, with MhdRz 2 and Iprkz "1" the result is 14 days before the
						// best before date. Months and years truncate MhdRz to a whole number, and
						// any other Iprkz returns the best before date unchanged.
						switch(FullProduct.Iprkz) {
							case "": return bestBeforeDate.AddDays(-mhdRz);
							case "1": return bestBeforeDate.AddDays(-(mhdRz * 7));
							case "2": return bestBeforeDate.AddMonths((int)-mhdRz);
							case "3": return bestBeforeDate.AddYears((int)-mhdRz);
							default: return bestBeforeDate;
						}
					} catch {
						//Catch exception cause of invalid time
					}
				}
				return DateTime.MaxValue;
			}
		}
		/// <summary>
		/// Gets or sets the next implementation date.
		/// </summary>
		public String NextImpDate {
			get { return bundleData.NEXTIMPDATE; }
			set { 
				if (value == null || ! value.Equals(bundleData.NEXTIMPDATE)) {
					// Any change sets all four retest values on CheckResult to 1 before the new
					// date is stored.
					CheckResult.RetestMdm = CheckResult.RetestSto = CheckResult.RetestFilling = CheckResult.Retest = 1;
					if (value != null) {
						bundleData.NEXTIMPDATE = value;
					} else {
						bundleData.NEXTIMPDATE = String.Empty;
					}
					PropertyChanged = true;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the text on cylinder.
		/// </summary>
		public String TextOnCyl {
			get { return bundleData.TEXTONCYL; }
			set { 
				if (value == null || ! value.Equals(bundleData.TEXTONCYL)) {
					if (value != null) {
						bundleData.TEXTONCYL = value;
					} else {
						bundleData.TEXTONCYL = String.Empty;
					}
					PropertyChanged = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the batch number.
		/// </summary>
		public String BatchNumber {
			get { return bundleData.BATCHNUMBER; }
			set {
				// Stored upper-cased, so "ab12" and "AB12" compare equal and raise no flag; the
				// value must not be null because ToUpper is called first.
				String val = value.ToUpper();
				if (! val.Equals(bundleData.BATCHNUMBER)) {
					bundleData.BATCHNUMBER = val;
					PropertyChanged = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the toxic.
		/// </summary>
		public String Toxic {
			get { return bundleData.TOXIC; }
			set { 
				if (value == null || ! value.Equals(bundleData.TOXIC)) {
					if (value != null) {
						bundleData.TOXIC = value;
					} else {
						bundleData.TOXIC = String.Empty;
					}
					PropertyChanged = true;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the valve serial number.
		/// </summary>
		public String ValveSerNumber {
			get { return bundleData.VALVESERNUMBER; }
			set { 
				if (value == null || ! value.Equals(bundleData.VALVESERNUMBER)) {
					if (value != null) {
						bundleData.VALVESERNUMBER = value;
					} else {
						bundleData.VALVESERNUMBER = String.Empty;
					}
					PropertyChanged = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the property CylinderList.
		/// </summary>
		public CylinderList Cylinder {
			get { return cylinder; }
			// Replacing the list does not update the recorded cylinder count, so PropertyChanged
			// compares the new list's count with the old baseline.
			set { cylinder = value; }
		}
		
		/// <summary>
		/// Gets the property VDA is bundle
		/// </summary>
		public bool IsBundle {
			get { return true; }
		}
		
		/// <summary>
		/// Gets the property VDA is cylinder
		/// </summary>
		public bool IsCylinder {
			get { return false; }
		}
		
		/// <summary>
		/// Gets the property IsIceBin
		/// </summary>
		public bool IsIceBin {
			get { return false; }
		}
		
		/// <summary>
		/// Gets or sets the property FillCounter
		/// </summary>
		public int FillCounter {
			get { return bundleData.FILLCOUNTER; }
			set { bundleData.FILLCOUNTER = value; }
		}
		/// <summary>
		/// Batch number and best before date go through their setters and raise PropertyChanged
		/// when they change; AufNr, PosNr and Status are set on the base class.
		/// </summary>
		public void SetEmpty() {
			BatchNumber = string.Empty;
			BestBeforeDate = string.Empty;
			AufNr = string.Empty;
			PosNr = string.Empty;
			Status = "01";
		}
	}
}
