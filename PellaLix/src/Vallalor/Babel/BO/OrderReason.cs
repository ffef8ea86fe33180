/*
 * Wraps an order reason record, exposing its code, description and language fields, and presents
 * code and description as a multiple-choice entry.
 */
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.BO
{
	/// <summary>
	/// Represents ZMCT_S_ORDER_REASON
	/// </summary>
	public class OrderReason : IMultipleChoiceItem
	{
		private SapWas.ZMCT_S_ORDER_REASON reason;
        /// <summary>
        /// Stays at -1 until an Oid is assigned.
        /// </summary>
        private long oid = -1;

		public OrderReason(SapWas.ZMCT_S_ORDER_REASON reason)
		{
			this.reason = reason;
		}

		public OrderReason() 
		{
			this.reason = new SapWas.ZMCT_S_ORDER_REASON();
		}

        public long Oid
        {
            get
            {
                return oid;
            }
            set
            {
                this.oid = value;
            }
        }
		
		public string Augru 
		{
			get { return reason.AUGRU; }
			set { reason.AUGRU = value; }
		}
		
		public string Bezei 
		{
			get { return reason.BEZEI; }
			set { reason.BEZEI = value; }
		}
		
		public string Spras 
		{
			get { return reason.SPRAS; }
			set { reason.SPRAS = value; }
		}

        #region IMultipleChoiceItem implemenation
        /// <summary>
        /// Interface methode um die Liste anzuzeigen
        /// <seealso cref="Vallalor.Babel.Interface.IMultipleChoiceItem"/>
        /// </summary>
        public string MultipleChoiceText
        {
            get
            {
                // Joins code and description, e.g. Augru "X1" and Bezei "Text" give "X1 - Text";
                // the line-separated variant returns the same string.
                return Augru + " - " + Bezei;
            }
        }

        public string MultipleChoiceTextLineSeparated
        {
            get
            {
                return Augru + " - " + Bezei;
            }
        }
        #endregion

        public override string ToString()
        {
            // Returns only the description, without the code, unlike the multiple-choice text.
            return Bezei;
        }
	}
}
