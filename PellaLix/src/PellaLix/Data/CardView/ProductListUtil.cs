/*
 * Static helpers that turn a product list column into a header entry, but only when both its Value
 * and its Translation hold non-blank text. The first returns a pair of translation and value, or
 * null. The second appends a ToggleHeader to the group's Details.
 */
using System.Collections.Generic;
using Vallalor.Babel.BO;
using PellaLix.Data.Objects;


namespace PellaLix.Data.CardView
{
    public class ProductListUtil
    {
        public static KeyValuePair<string, string>? AddToGroupedHeaders(ProductListColumn<object> column)
        {
            if (column.Value != null && !string.IsNullOrWhiteSpace(column.Value)
                && column.Translation != null && !string.IsNullOrWhiteSpace(column.Translation))
            {
                return new KeyValuePair<string, string>(column.Translation, column.Value);
            }

            return null;
        }

        public static void AddToggleHeaderIfExists(ProductList group, ProductListColumn<object> column, bool isVisible = true, bool initialVisibility = false)
        {
            if (column.Value == null || string.IsNullOrWhiteSpace(column.Value) || column.Translation == null || string.IsNullOrWhiteSpace(column.Translation))
            {
                return;
            }

            // When the group does not accept the translation as a key, the column is skipped and
            // nothing is added.
            if (!group.TryRegisterKey(column.Translation))
            {
                return;
            }

            group.Details.Add(new ToggleHeader
            {
                Key = column.Translation,
                Value = column.Value,
                IsVisible = isVisible,
                InitialVisibility = initialVisibility
            });
        }
    }
}
