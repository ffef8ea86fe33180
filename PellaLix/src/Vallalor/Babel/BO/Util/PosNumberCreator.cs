using System;
using Vallalor.Babel.Util;


namespace Vallalor.Babel.BO.Util 
{
    /// <summary>
    /// Returns the Next possible Number in the Delivery.
    /// </summary>
	public class PosNumberCreator : ABoUtil
	{
        /// <summary>
        /// Purchase-order items added through this class are numbered from 50000 up.
        /// </summary>
        private const int PoExtraloadMinPos = 50000;

        /// <summary>
        /// Returns the Next Number in the Delivery.
        /// With an Interval of 10 and maximum length of 6
        /// </summary>
        /// <param name="delivery">The Delviery to search the maximum number in</param>
        /// <returns>A string with the Next Number to be used.</returns>
        public static string GetNextNumber(Delivery delivery)
        {
            return GetNextNumber(delivery, 10, 6);
        }

        private static string GetNextNumber(ADeliverable deliverable, int interval, int length) 
        {
            int intervalBase = interval;
            // Int32.Parse throws FormatException if MaxItemNumber is not a number.
            int number = Int32.Parse(deliverable.MaxItemNumber);

            // Below the base, the base is used; otherwise the maximum plus 10, whatever the
            // interval. Delivery maximum 0 gives 10 and 30 gives 40; purchase-order maximum 20
            // gives 50000 and 50000 gives 50010.
            number = number < intervalBase ? intervalBase : number + 10;

            return StringUtil.FillLeadingZeros(number.ToString(), length);
        }

        /// <summary>
        /// Returns the Next Number in the PurchaseOrder.
        /// Starting at 50000 with a maximum length of 5
        /// </summary>
        /// <param name="po">The PurchaseOrder to search the maximum number in</param>
        /// <returns>A string with the Next Number to be used.</returns>
        public static string GetNextNumber(PurchaseOrder po)
        {
            return GetNextNumber(po, PoExtraloadMinPos, 5);
        }
	}
}
