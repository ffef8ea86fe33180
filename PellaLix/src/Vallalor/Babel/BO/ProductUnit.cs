/*
 * Wraps one SAP unit record and exposes its two unit codes and two conversion factors read-only.
 * ToString returns the Mseh3 code, so the unit displays as that code. The parameterless
 * constructor gives empty codes and sets both factors to 1.
 */
using System;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.BO
{
	public class ProductUnit
	{
		private SapWas.ZMCT_S_UNIT unit = new SapWas.ZMCT_S_UNIT();
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public ProductUnit()
		{
			unit.MEINH = String.Empty;
			unit.MSEH3 = String.Empty;
			unit.UMREN = 1;
			unit.UMREZ = 1;
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="unit"></param>
		public ProductUnit(SapWas.ZMCT_S_UNIT unit)
		{
			this.unit = unit;
		}

        public virtual String Meinh
        {
            get{ return unit.MEINH; }
        }
		
		public String Mseh3
		{
			get{ return unit.MSEH3; }
		}


		public virtual decimal Umrez
		{
			get{ return unit.UMREZ; }
		}
		
		public decimal Umren
		{
			get{ return unit.UMREN; }
		}
		
		public override String ToString()
		{
			return Mseh3;
		}
	}
}
