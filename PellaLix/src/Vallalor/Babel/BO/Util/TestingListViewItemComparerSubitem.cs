/*
 * Orders testing list rows by the text in one cell, putting rows with a null item or null cell
 * before all others.
 */
using System.Collections.Generic;

namespace Vallalor.Babel.BO.Util
{
    public class TestingListViewItemComparerSubitem : IComparer<TestingListViewItem>
    {
        private int subItemIndex;

        public TestingListViewItemComparerSubitem(int subItemIndex)
        {
            this.subItemIndex = subItemIndex;
        }

        /// <summary>
        /// An index outside SubItems throws IndexOutOfRangeException.
        /// </summary>
        public int Compare(TestingListViewItem x, TestingListViewItem y)
        {
            if (x == null || x.SubItems[subItemIndex] == null)
            {
                if (y == null || y.SubItems[subItemIndex] == null)
                {
                    return 0;
                }
                else
                {
                    // Null sorts first, e.g. x null and y "A" gives -1.
                    return -1;
                }
            }
            else if (y == null || y.SubItems[subItemIndex] == null)
            {
                return 1;
            }
            else
            {
                // string.CompareTo compares using the current culture, not ordinally.
                return x.SubItems[subItemIndex].CompareTo(y.SubItems[subItemIndex]);
            }
        }
    }
}
