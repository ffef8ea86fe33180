/*
 * Wraps one service-item container record from the SapWas layer and exposes its material numbers,
 * container id, barcode and cylinder number as read-only strings. Every property reads straight
 * through to the wrapped record, so the values always match that record's current content.
 * CServiceItemContainerData returns the record itself for callers that need it as a whole.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using SapWas;

namespace Vallalor.Babel.BO
{
	public class CServiceItemContainer
	{
		//===============================================================
		//####################################
		//####################################
		// fields
		//####################################
		//####################################
		private SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER cServiceItemContainer;
		
		/// <summary>
		/// Private, so instances can only be created through the constructor that takes a record,
		/// and the properties always have a record to read from.
		/// </summary>
		private CServiceItemContainer()
		{
		}
		
		//===============================================================
		//####################################
		//####################################
		// constructors
		//####################################
		//####################################
		public CServiceItemContainer(SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER cServiceItemContainer)
		{
			this.cServiceItemContainer = cServiceItemContainer;
		}
		
		//===============================================================
		//####################################
		//####################################
		// properties
		//####################################
		//####################################
		public string ContMatnr
		{
		    get { return cServiceItemContainer.CONT_MATNR; }
		}
		
		public string ServiceMatnr
		{
		    get { return cServiceItemContainer.SERVICE_MATNR; }
		}
		
		public string ContainerId
		{
		    get { return cServiceItemContainer.CONTAINERID; }
		}
		
		public string Barcode
		{
		    get { return cServiceItemContainer.BARCODE; }
		}
		
		public string CylNum
		{
		    get { return cServiceItemContainer.CYLNUM; }
		}
		
		/// <summary>
		/// Gives callers the underlying record for fields that the properties above do not expose.
		/// </summary>
		public SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER CServiceItemContainerData
		{
			get { return cServiceItemContainer; }
		}
	}
}
