namespace Vallalor.Babel.Util;

/// <summary>
/// Compares two product item objects by their to-item-number.
/// </summary>
public class ProcessingStatusItemNumberComparer : IComparer<IProductItem>
{
    /// <summary>
    /// Compares two product item objects by their to-item-number.
    /// </summary>
    /// <param name="x">First product item object to compare.</param>
    /// <param name="y">Second product item object to compare.</param>
    /// <returns>-1 if x is less than y, 0 if equal or 1 if x is greater than y.</returns>
    public int Compare(IProductItem x, IProductItem y)
    {
        if (x == null)
        {
            // Null sorts before any item and two nulls are equal.
            return y == null ? 0 : -1;
        }
        else if (y == null)
        {
            return 1;
        }
        else
        {
            // completed Items sorts bottom
            bool item1Complete = IsCompleted(x);
            bool item2Complete = IsCompleted(y);
            // Completed items sort after open ones regardless of item number.
            if (item1Complete && !item2Complete)
            {
                return 1;
            }
            else if (!item1Complete && item2Complete)
            {
                return -1;
            }

            // sorts by ItemNumber
            int number1 = 0;
            // A non-numeric item number parses as 0, so it sorts ahead of item 1 and ties with
            // other unparsable numbers.
            int.TryParse(x.DisplayedItemNumber, out number1);
            int number2 = 0;
            int.TryParse(y.DisplayedItemNumber, out number2);
            return number1.CompareTo(number2);
        }
    }

    /// <summary>
    /// Is the item considered completed.
    /// </summary>
    /// <param name="item">Item object to be checked.</param>
    /// <returns>True, if completed, otherwise false.</returns>
    private bool IsCompleted(IProductItem item)
    {
        // Over-delivery also counts as completed, for example 12 actual against 10 ordered.
        return item.DisplayedQuantityActual >= item.DisplayedQuantityOrdered;
    }
}
