using System.Collections.Generic;

namespace Vallalor.Babel.Navigation
{
    /// <summary>
    /// The views visited since the last reset, newest last; one shared instance records the
    /// history of all navigators.
    /// </summary>
    public class HistoryStack
    {
        public static readonly HistoryStack instance = new HistoryStack();

        private readonly List<HistoryEntry> entries = new List<HistoryEntry>();

        public int Count => entries.Count;

        public void Add(HistoryEntry entry)
        {
            entries.Add(entry);
        }

        public void Clear()
        {
            entries.Clear();
        }

        /// <summary>
        /// The newest entry, or null when the history is empty.
        /// </summary>
        public HistoryEntry? Peek()
        {
            return entries.Count == 0 ? null : entries[entries.Count - 1];
        }

        /// <summary>
        /// Removes and returns the newest entry, or null when the history is empty.
        /// </summary>
        public HistoryEntry? Pop()
        {
            HistoryEntry? last = Peek();
            if (last != null)
            {
                entries.RemoveAt(entries.Count - 1);
            }
            return last;
        }
    }
}
