using System.Globalization;

using PellaLix.Action;

namespace Vallalor.Babel.Converters
{
    /// <summary>
    /// Returns whether the given entry is new for the inventory scan container action.
    /// </summary>
    public class IsNewEntryMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Needs at least two values, in the order action then entry. Missing, null or
            // wrong-typed values give false instead of throwing.
            if (values.Length >= 2 && values[0] is InventoryScanContainerAction action && values[1] is string entry)
                return action.IsNewEntry(entry);

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way binding only.
            throw new NotSupportedException();
        }
    }
}
