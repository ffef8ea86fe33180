/*
 * Wraps one customer-material record that links a customer and partner to a material number and to
 * the customer's own material code. The parameterless constructor sets all four fields to empty
 * strings, so the read-only properties return empty text instead of null. CustomerContact stores
 * these objects keyed by Matnr and returns KdMat for a product number.
 */
namespace Vallalor.Babel.BO
{
	public class CustomerMaterial
	{
		//===============================================================
		//####################################
		// fields
		//####################################
		private SapWas.ZMCT_S_CUSTOMER_KDMAT kdMat;
		
		//===============================================================
		//####################################
		//####################################
		// constructors
		//####################################
		//####################################
		public CustomerMaterial(SapWas.ZMCT_S_CUSTOMER_KDMAT kdMat)
		{
			this.kdMat = kdMat;
		}
		
		public CustomerMaterial()
		{
			kdMat = new SapWas.ZMCT_S_CUSTOMER_KDMAT();
			kdMat.KUNNR = string.Empty;
			kdMat.KUNN2 = string.Empty;
			kdMat.MATNR = string.Empty;
			kdMat.KDMAT = string.Empty;
		}
		
		//===============================================================
		//####################################
		//####################################
		// properties
		//####################################
		//####################################
		public string KunNr
		{
		    get { return kdMat.KUNNR; }
		}
		
		public string KunNr2
		{
		    get { return kdMat.KUNN2; }
		}
		
		public string Matnr
		{
		    get { return kdMat.MATNR; }
		}

		
		public string KdMat
		{
		    get { return kdMat.KDMAT; }
		}
	}
}
