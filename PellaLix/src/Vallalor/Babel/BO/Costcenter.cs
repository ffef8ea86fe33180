/*
 * Wraps a cost center record and exposes its KOSTL as Id and its KTEXT as Name. The setters are
 * private, so outside code can only read these values.
 */
using System;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using SapWas;

namespace Vallalor.Babel.BO
{
	public class Costcenter
	{
		//===============================================================
		//####################################
		//####################################
		// fields
		//####################################
		//####################################
		private SapWas.ZMCT_S_COSTCENTER costcenter;
		
		//===============================================================
		//####################################
		//####################################
		// constructors
		//####################################
		//####################################
		public Costcenter(SapWas.ZMCT_S_COSTCENTER costcenter)
		{
			this.costcenter = costcenter;
		}
		
		public Costcenter()
		{
			// Starts from a new empty record, so the properties read that record instead of
			// dereferencing null.
			costcenter = new SapWas.ZMCT_S_COSTCENTER();
		}
		
		//===============================================================
		//####################################
		//####################################
		// properties
		//####################################
		//####################################
		public virtual String Id 
		{
		    get { return costcenter.KOSTL; }
			private set { costcenter.KOSTL = value; }
		}
		
		public String Name
		{
		    get { return costcenter.KTEXT; }
			private set { costcenter.KTEXT = value; }
		}
	}
}
