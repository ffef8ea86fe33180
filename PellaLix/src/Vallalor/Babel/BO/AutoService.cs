using System;
using SapWas;

namespace Vallalor.Babel.BO
{
	/// <summary>
	/// Read-only view of an automatic-service rule record. Any non-empty flag string counts as set.
	/// </summary>
	public class AutoService
	{
		private ZMCT_AUTOSERVICE autoService;
		
		public AutoService(ZMCT_AUTOSERVICE autoService)
		{
			this.autoService = autoService;
		}
		
		/// <summary>
		/// PROPERTY: Get the companycode
		/// </summary>
		public string CompanyCode {
			get {
				return this.autoService.COMPANYCODE;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get the presentflag to decide wether to add something or not.
		/// </summary>
		public string PresentFlag {
			get {
				return this.autoService.PRESENT_FLAG;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get the itempresent to decide wether to scan this item or not.
		/// </summary>
		public string ItemFlag {
			get {
				return this.autoService.ITEM_FLAG;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get the offline flag
		/// </summary>
		public String OfflineFlag {
			get {
				return this.autoService.OFFLINE_FLAG;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get the correct deliverytype.
		/// </summary>
		public string DeliveryType {
			get {
				return this.autoService.DELIVERY_TYPE;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get the location where this autoservice should be hooked in.
		/// </summary>
		public string Priority {
			get {
				return this.autoService.PRIORITY;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get the unit of weight.
		/// </summary>
		public string Unit {
			get {
				return this.autoService.UNIT;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get the flag wether to add this service immediatly to the pallet.
		/// </summary>
		public string AddFlag {
			get {
				return this.autoService.ADD_FLAG;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get the itemspecificquantity to decide wether to use the quantity from the customerservice.
		/// </summary>
		public string ItemQtyFlag {
			get {
				return this.autoService.ITEM_QTY_FLAG;
			}
		}
            
		/// <summary>
		/// PROPERTY: Get the servicematerial
		/// </summary>
		public string ServiceMaterial {
			get {
				return this.autoService.MATNR_SERVICE;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get the movetype
		/// </summary>
		public string MoveTypeAction {
			get {
				return this.autoService.MOVETYPE_ACTION;
			}
		}
		                                  
		/// <summary>
		/// PROPERTY: Get the container type
		/// </summary>
		public string ContainerType {
			get {
				return this.autoService.CONTAINERTYPE;
			}
		}                                  
		                                  
		/// <summary>
		/// PROPERTY: Get the container status
		/// </summary>
		public string ContainerStatus {
			get {
				return this.autoService.CONTAINERSTATUS;
			}
		}
		
		/// <summary>
		/// PROPERTY: Get the controlservicematerial
		/// </summary>
		public string ControlMaterial {
			get {
				return this.autoService.MATNR_CONTROL;
			}
		}                                  
		
		/// <summary>
		/// PROPERTY: Get the controlservice movetype
		/// </summary>
		public string MoveTypeControl {
			get {
				return this.autoService.MOVETYPE_CONTROL;
			}
		}                                  

		/// <summary>
		/// PROPERTY: Get wether the presentflag has been set or not
		/// </summary>
		public bool IsPresent {
			get {
				// Only emptiness is tested, not the flag's content.
				return !this.autoService.PRESENT_FLAG.Equals(String.Empty);
			}
		}                                  
		
		/// <summary>
		/// PROPERTY: Get wether ITEM_FLAG has been set or not.
		/// </summary>
		public bool ItemPresent {
			get {
				return !this.autoService.ITEM_FLAG.Equals(String.Empty);
			}
		}
		                                  
		/// <summary>
		/// PROPERTY: Get the auto service quantity.
		/// </summary>
		public decimal Quantity {
			get {
				return this.autoService.QUANTITY;
			}
		}  
				                                  
		/// <summary>
		/// PROPERTY: Get wether the ADD_FLAG has been set or not.
		/// </summary>
		public bool IsAdded {
			get {
				return !this.autoService.ADD_FLAG.Equals(String.Empty);
			}
		}
		
		/// <summary>
		/// PROPERTY: Get wether the ITEM_QTY_FLAG has been set or not.
		/// </summary>
		public bool IsItemSpecificQuantity {
			get {
				// When set, callers are meant to take the quantity from the customer service
				// rather than Quantity (see the property above).
				return !this.autoService.ITEM_QTY_FLAG.Equals(String.Empty);
			}
		}
		
		/// <summary>
		/// Check the lineMode is set "whatever", otherwise check it.
		/// </summary>
		/// <param name="online">online flag</param>
		/// <returns>Result of online check</returns>
		public bool IsCorrectLineMode(bool online) {
			// "0" matches either mode, "1" only online and "2" only offline. Any other value never
			// matches. Example: "2" with online true gives false.
			if (!this.autoService.OFFLINE_FLAG.Equals("0")) {
				if (online) {
					return this.autoService.OFFLINE_FLAG.Equals("1");
				} else {
                    return this.autoService.OFFLINE_FLAG.Equals("2");
				}
			} else {
				return true;
			}
		}
		
		/// <summary>
		/// Check if deliverytype isnt specified or checks if the desired deliverytype equals the current deliverytype
		/// </summary>
		/// <param name="deliveryType">deliverytype to check against the current deliverytype</param>
		/// <returns>Result of the deliverytype check</returns>
		public bool IsCorrectDeliveryType(string deliveryType) {
			// An empty delivery type matches every delivery type.
			return (this.autoService.DELIVERY_TYPE.Equals(String.Empty) || 
			        this.autoService.DELIVERY_TYPE.Equals(deliveryType));
		}
	}
}
