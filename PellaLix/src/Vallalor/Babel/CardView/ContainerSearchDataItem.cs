/*
 * Wraps one SearchResult with a set of string display fields. Each FieldNVisible property reports
 * whether the field stored under that digit's key holds any text.
 */
using Vallalor.Babel.BO;
using System.Collections.Generic;

namespace Vallalor.Babel.CardView
{
    public class ContainerSearchDataItem
    {
        public Dictionary<string, string> Fields { get; set; }
        public SearchResult Result { get; set; }

        public ContainerSearchDataItem(SearchResult result)
        {
            Fields = new Dictionary<string, string>();
            Result = result;
        }

        public void AddField(string key, string value)
        {
            // An existing key keeps its first value, so adding key "1" twice leaves the first
            // value in place.
            if (!Fields.ContainsKey(key))
            {
                Fields[key] = value;
            }
        }

        public string GetField(string key)
        {
            // A missing key reads as an empty string, which the visibility properties treat as
            // hidden.
            if (!Fields.ContainsKey(key))
            {
                return string.Empty;
            }
            return Fields[key];
        }

        public void Clear ()
        {
            Fields.Clear();
        }

        /// <summary>
        /// Field "N" counts as visible only when it is present and not empty.
        /// </summary>
        public bool Field1Visible => !string.IsNullOrEmpty(GetField("1"));
        public bool Field2Visible => !string.IsNullOrEmpty(GetField("2"));
        public bool Field3Visible => !string.IsNullOrEmpty(GetField("3"));
        public bool Field4Visible => !string.IsNullOrEmpty(GetField("4"));
        public bool Field5Visible => !string.IsNullOrEmpty(GetField("5"));
        public bool Field6Visible => !string.IsNullOrEmpty(GetField("6"));
    }
}
