/*
 * Sorts deliverables so that each object whose exact runtime type is ChangeStoreLocMovement comes
 * after every other kind. Subclasses count as other kinds, and any same-kind pair compares as 0,
 * so their relative order depends on the sort used.
 */
using System;
using System.Collections.Generic;
using BabelGlobalInterface;

namespace Vallalor.Babel.BO
{
    public class IGoodsMovementChangeStoreLocLastComparer : IComparer<IDeliverable>
    {
        public int Compare(IDeliverable x, IDeliverable y)
        {
            if (x.GetType().Equals(typeof(ChangeStoreLocMovement)) && !y.GetType().Equals(typeof(ChangeStoreLocMovement)))
            {
                return 1;
            }
            else
            {
                if (!x.GetType().Equals(typeof(ChangeStoreLocMovement)) && y.GetType().Equals(typeof(ChangeStoreLocMovement)))
                {
                    return -1;
                }
                return 0;
            }
        }
    }
}
