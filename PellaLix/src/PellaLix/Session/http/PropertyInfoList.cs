/*
 * Keeps properties sorted by name, ignoring case, with underscores swapped for '!' in the keys;
 * this order fixes the field order of the rows that SapHttpClientProtocol writes and reads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PellaLix.Session.http
{
    public class PropertyInfoList : IComparer<string>
    {
        private SortedList<string, PropertyInfo> infos;

        public SortedList<string, PropertyInfo> Infos => infos;

        public PropertyInfoList(int length)
        {
            infos = new SortedList<string, PropertyInfo>(length, this);
        }

        public void Add(PropertyInfo info)
        {
            // Example: "A_B" becomes "A!B", which sorts before "AB" because '!' comes before
            // letters in ordinal order. Two names that are equal when case is ignored collide, and
            // Add throws.
            infos.Add(info.Name.Replace('_', '!'), info);
        }

        public int Compare(string x, string y)
        {
            return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
        }
    }
}
