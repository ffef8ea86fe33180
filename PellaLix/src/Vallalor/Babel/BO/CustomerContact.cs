/*
 * Wraps one partner entry of a customer together with the customer-specific material numbers
 * attached to it. Most properties read and write the wrapped record directly, while IsWe, IsAg,
 * IsDefaultPartner and AllowsExtraload derive flags from its string fields. GetDictionaryId builds
 * the key under which Customer stores the contact. AllowsContainerDelivery enforces the contact's
 * maximum cylinder production year. The two formatted text properties supply entries for a
 * multiple-choice list.
 */
using System;
using System.Text;
using System.Collections;
using Vallalor.Babel.Util;
using StringUtil = Vallalor.Babel.Util.StringUtil;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using BabelGlobalUtil;
using BabelGlobalInterface.Interface;
using System.Collections.Generic;

namespace Vallalor.Babel.BO
{
	public class CustomerContact : ABoObject, IMultipleChoiceItem
	{
		//===============================================================
		//####################################
		// fields
		//####################################
		private SapWas.ZMCT_S_CUSTOMER_CONTACT contact;

		//===============================================================
		//####################################
		// fields
		//####################################
		private Dictionary<string, CustomerMaterial> materials = new Dictionary<string, CustomerMaterial>();

		//===============================================================
		//####################################
		// fields
		//####################################
		private long oid = -1;
		
		//===============================================================
		//####################################
		//####################################
		// constructor
		//####################################
		//####################################
		public CustomerContact(SapWas.ZMCT_S_CUSTOMER_CONTACT contact)
		{
			this.contact = contact;
		}
		
		//===============================================================
		//####################################
		//####################################
		// constructor
		//####################################
		//####################################
		public CustomerContact()
		{
			this.contact = new SapWas.ZMCT_S_CUSTOMER_CONTACT();
		}
		
		//===============================================================
		//####################################
		//####################################
		// porperties
		//####################################
		//####################################
		public long Oid 
		{
		    get { return oid; }
			private set { oid = value; }
		}
		
		//===============================================================
		//####################################
		//####################################
		// porperties
		//####################################
		//####################################
		public string KunNr 
		{
		    get { return contact.KUNNR; }
		    set { contact.KUNNR = value; }
		}
		
		public virtual string KunNr2
		{
		    get { return contact.KUNN2; }
		    set { contact.KUNN2 = value; }
		}
		
		public virtual string Name1
		{
		    get { return contact.NAME1; }
		    set { contact.NAME1 = value; }
		}
		
		public string Name2
		{
		    get { return contact.NAME2; }
		    set { contact.NAME2 = value; }
		}
		
		public string Ort01
		{
		    get { return contact.ORT01; }
		    set { contact.ORT01 = value; }
		}
		
		public string ParVw
		{
		    get { return contact.PARVW; }
		    set { contact.PARVW = value; }
		}
		
		public string ParZa
		{
		    get { return contact.PARZA; }
		    set { contact.PARZA = value; }
		}
		
		public string Pstlz
		{
		    get { return contact.PSTLZ; }
		    set { contact.PSTLZ = value; }
		}
		
		public string Regio
		{
		    get { return contact.REGIO; }
		    set { contact.REGIO = value; }
		}
		
		public string Spart
		{
		    get { return contact.SPART; }
		    set { contact.SPART = value; }
		}
		
		public string Stras
		{
		    get { return contact.STRAS; }
		    set { contact.STRAS = value; }
		}
		
		public string Telf1
		{
		    get { return contact.TELF1; }
		    set { contact.TELF1 = value; }
		}
		
		public string VkOrg
		{
		    get { return contact.VKORG; }
		    set { contact.VKORG = value; }
		}
		
		public string VtWeg
		{
		    get { return contact.VTWEG; }
		    set { contact.VTWEG = value; }
		}
		
		public string DefPa
		{
		    get { return contact.DEFPA; }
		    set { contact.DEFPA = value; }
		}
		
		public string NoExtraload
		{
		    get { return contact.ZZ_EXTRALOAD; }
		    set { contact.ZZ_EXTRALOAD = value; }
		}
		
		public bool IsWe
		{ 
		    // WE and AG are the same partner function codes that Customer uses for its ship-to and
		    // sold-to lookups.
		    get { return contact.PARVW.Equals("WE"); }
		}
		
		public bool IsAg
		{ 
		    get { return contact.PARVW.Equals("AG"); }
		}
		
		//===============================================================
		//####################################
		//####################################
		// porperties
		//####################################
		//####################################
		public virtual bool IsDefaultPartner
		{
		    // Any non-empty DEFPA value marks the default partner, whatever that value is.
		    get { return !contact.DEFPA.Equals(string.Empty); }
		}
		
		public virtual bool AllowsExtraload
		{
		    // The stored flag is a negative, as NoExtraload shows: extraload is allowed only while
		    // ZZ_EXTRALOAD is empty.
		    get { return contact.ZZ_EXTRALOAD.Equals(string.Empty); }
		}
		
		public string MaxCylProdYear
		{
		    get { return contact.ZZ_MAX_CYL_PROD_YEAR; }
		    set { contact.ZZ_MAX_CYL_PROD_YEAR = value; }
		}
		
		//===============================================================
		//####################################
		//####################################
		// methods
		//####################################
		//####################################
		public void AllowsContainerDelivery(IContainer container)
		{
			// Only cylinders are checked, and only when the contact has a maximum production year;
			// every other case passes.
			if (!(container is Cylinder) || contact.ZZ_MAX_CYL_PROD_YEAR.Equals(string.Empty))
			{
				return;
			}
			
			Cylinder cylinder = container as Cylinder;
			DateTime maxProdDate;
			
			// A year that cannot be parsed, or is out of range for DateTime, makes the check pass
			// without an error instead of stopping the delivery.
			try
			{
				maxProdDate = new DateTime(int.Parse(contact.ZZ_MAX_CYL_PROD_YEAR), 1, 1);
			}
			catch
			{
				return;
			}
			
			// The limit is January 1 of the stored year. With a year Y, a cylinder made on or
			// after January 1 of Y is rejected, and one made during Y-1 passes.
			if (maxProdDate <= cylinder.ManufDateDT)
			{
				throw new ContainerNotAllowedForCustomerException(container, maxProdDate, contact.KUNN2, manager);
			}
		}
		
		//===============================================================
		//####################################
		//####################################
		// porperties
		//####################################
		//####################################
		public virtual string MultipleChoiceText
		{
		    get 
		    { 
		    	// Joins KunNr2 after StringUtil.CutLeadingZeros, a " (X)" marker for the default
		    	// partner, then name, street, postal code and city, separated by commas into one
		    	// list line.
		    	return StringUtil.CutLeadingZeros(KunNr2) + (IsDefaultPartner ? " (X)" : string.Empty) + ", " + Name1 + ", " + Stras + ", " + Pstlz + " " + Ort01;
		    }
		}
		
		public string MultipleChoiceTextLineSeparated
		{
		    get 
		    { 
		    	// Multi-line variant with KunNr2, VkOrg, VtWeg and Spart on the first line. For
		    	// the default partner it adds a localized note after a blank line.
		    	return StringUtil.CutLeadingZeros(KunNr2) + ", " + VkOrg + ", " + VtWeg + ", " + Spart + "\n" + Name1 + "\n" + Stras + "\n" + Pstlz + " " + Ort01
		    		+ (IsDefaultPartner ? "\n\n" + manager.GetString("CUSTOMER_DEFAULT_PARTNER") : string.Empty);
		    }
		}
		
		public string DictionaryId
		{
		    get { return GetDictionaryId(ParVw, KunNr2); }
		}
		
		public ICollection<CustomerMaterial> CustomerMaterials
		{
		    get { return materials.Values; }
		}
		
		//===============================================================
		//####################################
		//####################################
		// methods
		//####################################
		//####################################
		public static string GetDictionaryId(string ParVw, string KunNr2)
		{
			// The key is the partner function, "#" and the partner number, so "WE" and "0000123"
			// give "WE#0000123". A null part becomes empty, because StringBuilder treats a null
			// string as empty.
			return new StringBuilder(ParVw).Append("#").Append(KunNr2).ToString();
		}
		
		public void AddCustomerMaterial(CustomerMaterial customerMaterial)
		{
			// Keyed by Matnr; a second entry for the same material is ignored.
			if (!materials.ContainsKey(customerMaterial.Matnr))
			{
				materials.Add(customerMaterial.Matnr, customerMaterial);
			}
		}
		
		public string GetCustomerMaterial(string productNumber)
		{
			// An unknown product gives an empty string rather than null or an exception.
			if (!materials.ContainsKey(productNumber))
			{
				return string.Empty;
			}
			
			return materials[productNumber].KdMat;
		}
	}
}
