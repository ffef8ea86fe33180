/*
 * Builds list-view rows from testing container records using a configurable set of columns.
 * AddItem keeps a column only if its property exists on ZMCT_S_TESTING_CONT_DATA with a getter,
 * storing item and getter at the same index. GetListViewItem calls the getters in that order to
 * fill the row's cells.
 */
using SapWas;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Vallalor.Babel.BO.Util
{
    public class TestingListViewConfig
    {
        private List<TestingListViewConfigItem> items;
        /// <summary>
        /// Index-aligned with items; adding columns through AddItem keeps both lists the same
        /// length.
        /// </summary>
        private List<MethodInfo> methodInfos;

        public TestingListViewConfig()
        {
            this.items = new List<TestingListViewConfigItem>();
            this.methodInfos = new List<MethodInfo>();
        }

        public virtual List<TestingListViewConfigItem> Items
        {
            get { return items; }
        }

        public void AddItem(TestingListViewConfigItem item)
        {
            // Columns with zero or negative width are dropped silently, as are unknown property
            // names.
            if (item.ColumnWidth > 0)
            {
                PropertyInfo property = typeof(ZMCT_S_TESTING_CONT_DATA).GetProperty(item.PropertyName);
                if (property != null)
                {
                    MethodInfo methodInfo = property.GetGetMethod();
                    if (methodInfo != null)
                    {
                        items.Add(item);
                        methodInfos.Add(methodInfo);
                    }
                }
            }
        }

        public TestingListViewItem GetListViewItem(ZMCT_S_TESTING_CONT_DATA contData)
        {
            List<string> subItems = new List<string>();
            foreach (MethodInfo methodInfo in this.methodInfos)
            {
                // Each getter result is cast to string, so a property of another type throws
                // InvalidCastException; a null value is stored as null.
                subItems.Add((string)methodInfo.Invoke(contData, null));
            }
            // Cell order follows the order of AddItem calls, not ColumnIndex.
            return new TestingListViewItem(subItems.ToArray(), contData.CONTAINERID);
        }
    }
}
