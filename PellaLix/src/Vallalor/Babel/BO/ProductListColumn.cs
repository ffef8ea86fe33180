/*
 * Holds one cell of a product list: a column type, an active width, a value of any type and a
 * translated label. The value is fixed at construction and is only handed out as text, through
 * Value.
 */
using System;
using Vallalor.Babel.BO;

namespace Vallalor.Babel.BO
{
    public class ProductListColumn<T>
    {
        private ProductListColumnType columnType;
        private T value;
        private String translation;
        private int columnActiveWidht;

        public ProductListColumn(ProductListColumnType type, int columnActiveWidht, T value, String translation)
        {
            this.columnType = type;
            this.value = value;
            this.translation = translation;
            this.ColumnActiveWidht = columnActiveWidht;
        }

        public ProductListColumnType Type
        {
            get { return columnType; }
        }
        public String Value
        {
            get
            {
                // A null reference value shows as an empty string. For a value-type T this test
                // never matches, so ToString is always used.
                if (value == null)
                    return String.Empty;
                else
                    return value.ToString();
            }
        }
        public String Translation
        {
            get { return translation; }
            set { translation = value; }
        }

        public int ColumnActiveWidht
        {
            get
            {
                return columnActiveWidht;
            }
            set
            {
                columnActiveWidht = value;
            }
        }
    }
}
