using System.Collections.Generic;

namespace Vallalor.Babel.Interface
{
    /// <summary>
    /// Sort by multiple choice item value in ascending order
    /// </summary>
    public class MultipleChoiceItemSortAscending : IComparer<IMultipleChoiceItem>
    {
        /// <summary>
        /// Nulls sort first, and two nulls compare equal. Non-null items are ordered by the
        /// CompareTo of MultipleChoiceText.
        /// </summary>
        public int Compare(IMultipleChoiceItem x, IMultipleChoiceItem y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;  // Both are null
                }
                else
                {
                    return -1; // x is null and y is not, so x is before y
                }
            }
            else if (y == null)
            {
                return 1; // x is not null and y is null, so y is before x
            }
            else
            {
                return x.MultipleChoiceText.CompareTo(y.MultipleChoiceText);
            }
        }
    }
}
