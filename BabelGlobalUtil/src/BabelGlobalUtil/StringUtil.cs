/*
 * Projects each multiple-choice item to its line-separated text in input order, and an empty
 * sequence gives an empty array.
 */
using Vallalor.Babel.Interface;

namespace BabelGlobalUtil
{
    public class StringUtil
    {
        public static string[] GetMultipleChoiceTexts(IEnumerable<IMultipleChoiceItem> items)
        {
            return items.Select<IMultipleChoiceItem, string>((IMultipleChoiceItem item) =>
            {
                return item.MultipleChoiceTextLineSeparated;
            }).ToArray<string>();
        }
    }
}
