/*
 * Copies any sequence into a new ObservableCollection in the same order, and a null source throws.
 */
using System.Collections.ObjectModel;

namespace BabelGlobalUtil.Util
{
    public static class Extensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
