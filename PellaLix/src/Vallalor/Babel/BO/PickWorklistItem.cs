/*
 * Wraps a delivery-to-pick record as a read-only worklist item and supplies comparers that sort
 * such items by one column each. The constructor builds a new record and copies seven fields into
 * it, so reassigning fields on the passed record afterwards does not change the item. The
 * comparers read the item properties through null-conditional access, so a null item counts the
 * same as a null value. All of them use culture-sensitive String.Compare.
 */
using System;
using System.Collections.Generic;

namespace Vallalor.Babel.BO
{
    public class PickWorklistItem
    {
        /// <summary>
        /// Private copy built by the constructor; any field not copied there keeps its default
        /// value.
        /// </summary>
        SapWas.ZMCT_S_DELIVERY2PICK delivery2pick;
        public PickWorklistItem(SapWas.ZMCT_S_DELIVERY2PICK delivery2pick)
        {
            this.delivery2pick = new SapWas.ZMCT_S_DELIVERY2PICK();
            this.delivery2pick.DELIVERY_DATE = delivery2pick.DELIVERY_DATE;
            this.delivery2pick.DELIVERY_NUMBER = delivery2pick.DELIVERY_NUMBER;
            this.delivery2pick.NAME1 = delivery2pick.NAME1;
            this.delivery2pick.SHIPMENT_NUMBER = delivery2pick.SHIPMENT_NUMBER;
            this.delivery2pick.SHIPTO_PARTY = delivery2pick.SHIPTO_PARTY;
            this.delivery2pick.STATUS = delivery2pick.STATUS;
            this.delivery2pick.DRIVERNAME = delivery2pick.DRIVERNAME;
            
        }

        public String DeliveryDate
        {
            get
            {
                return delivery2pick.DELIVERY_DATE;
            }
        }
        public String DeliveryNumber
        {
            get
            {
                return delivery2pick.DELIVERY_NUMBER;
            }
        }
        public String CustomerName1
        {
            get
            {
                return delivery2pick.NAME1;
            }
        }
        public String ShipmentNumber
        {
            get
            {
                return delivery2pick.SHIPMENT_NUMBER;
            }
        }
        public String ShipToParty
        {
            get
            {
                return delivery2pick.SHIPTO_PARTY;
            }
        }
        public String DriverName
        {
            get
            {
                return delivery2pick.DRIVERNAME;
            }
        }
        public Boolean IsPicked
        {
            get
            {
                // An item counts as picked only when STATUS is exactly "01"; any other code means
                // not picked. STATUS must not be null, because Equals is called on it.
                return delivery2pick.STATUS.Equals("01");
            }
        }
    }
    public class pickWorklistDeliveryNumberComparer : IComparer<PickWorklistItem>
    {
        public int Compare(PickWorklistItem x, PickWorklistItem y)
        {
            // A null item or a null number sorts before any string, and two nulls compare as
            // equal.
            return String.Compare(x?.DeliveryNumber, y?.DeliveryNumber);
        }
    }
    public class pickWorklistDeliveryDateComparer : IComparer<PickWorklistItem>
    {
        public int Compare(PickWorklistItem x, PickWorklistItem y)
        {
            // Dates are compared as text, not parsed, so the order follows the characters of the
            // stored format.
            return String.Compare(x?.DeliveryDate, y?.DeliveryDate);
        }
    }
    public class pickWorklistShipmentNumberComparer : IComparer<PickWorklistItem>
    {
        public int Compare(PickWorklistItem x, PickWorklistItem y)
        {
            return String.Compare(x?.ShipmentNumber, y?.ShipmentNumber);
        }
    }
    public class pickWorklistShipToPartyComparer : IComparer<PickWorklistItem>
    {
        public int Compare(PickWorklistItem x, PickWorklistItem y)
        {
            return String.Compare(x?.ShipToParty, y?.ShipToParty);
        }
    }
    public class pickWorklistCustomerName1Comparer : IComparer<PickWorklistItem>
    {
        public int Compare(PickWorklistItem x, PickWorklistItem y)
        {
            return String.Compare(x?.CustomerName1, y?.CustomerName1);
        }
    }
    /// <summary>
    /// Places items with a driver name before items without one, unlike the other comparers, which
    /// put null first.
    /// </summary>
    public class pickWorklistDriverNameComparer : IComparer<PickWorklistItem>
    {
        public int Compare(PickWorklistItem x, PickWorklistItem y)
        {
            // empty strings
            if (!String.IsNullOrEmpty(x?.DriverName))
            {
                // Example: x "B" and y "" gives -1, so x comes first.
                if (String.IsNullOrEmpty(y?.DriverName)) return -1;
            }
            if (String.IsNullOrEmpty(x?.DriverName))
            {
                // Example: x null and y "B" gives 1. When both are null or empty, the call below
                // still places null before "".
                if (!String.IsNullOrEmpty(y?.DriverName)) return 1;
            }
            return String.Compare(x?.DriverName, y?.DriverName);
        }
    }
}
