/*
 * Holds a gas code and its per-language description records, kept in a case-insensitive dictionary
 * keyed by trimmed language. Every read and write of that dictionary happens inside the same lock.
 * Lookups convert the requested language through languages.GetSapConnector and fall back to the
 * first stored record, returning empty text when nothing is stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Vallalor.Babel.BO
{
    public class ProductGroup : ABoObject
    {
        private readonly string gasCode;
        private readonly CultureInfo cultureInfo;
        private readonly object descriptionsLock = new object();
        /// <summary>
        /// Keys compare ignoring case, so 'de' and 'DE' address the same entry.
        /// </summary>
        private readonly Dictionary<string, SapWas.ZMCT_S_PRODUCT_GROUP> descriptions = new Dictionary<string, SapWas.ZMCT_S_PRODUCT_GROUP>(StringComparer.OrdinalIgnoreCase);

        public ProductGroup(string gasCode)
        {
            // The gas code is trimmed, and a null gas code becomes empty.
            this.gasCode = gasCode?.Trim() ?? string.Empty;
            this.cultureInfo = languages.ActualCultureInfo;
        }

        #region Properties
        public virtual string GasCode
        {
            get { return gasCode; }
        }

        /// <summary>
        /// Returns a new list of the values copied under the lock, so enumerating it does not touch
        /// the dictionary.
        /// </summary>
        public List<SapWas.ZMCT_S_PRODUCT_GROUP> Descriptions
        {
            get
            {
                lock (descriptionsLock)
                {
                    return descriptions.Values.ToList();
                }
            }
        }
        #endregion Properties

        #region BackendCall
        /// <summary>
        /// Ignores null entries and entries without a language; a later entry for the same language
        /// replaces the earlier one.
        /// </summary>
        public void AddDescription(SapWas.ZMCT_S_PRODUCT_GROUP entry)
        {
            if (entry == null)
                return;

            var language = entry.LANGUAGE?.Trim();
            if (string.IsNullOrWhiteSpace(language))
                return;

            lock (descriptionsLock)
            {
                descriptions[language] = entry;
            }
        }
        #endregion BackendCall

        #region Language
        /// <summary>
        /// An exact language hit returns its text, with null turned into empty, and does not fall
        /// back. Only a missing or blank language falls through to the first value the dictionary
        /// enumerates.
        /// </summary>
        public string GetDescription(string lang)
        {
            var sapLang = languages.GetSapConnector(lang)?.Trim();
            if (!string.IsNullOrWhiteSpace(sapLang))
            {
                lock (descriptionsLock)
                {
                    if (descriptions.TryGetValue(sapLang, out var description))
                    {
                        return description.DESCRIPTION ?? string.Empty;
                    }
                }
            }

            lock (descriptionsLock)
            {
                return descriptions.Values.FirstOrDefault()?.DESCRIPTION ?? string.Empty;
            }
        }

        public string GetDescription()
        {
            return GetDescription(cultureInfo.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// Same lookup and fallback as GetDescription, but reading BATCH_TERM.
        /// </summary>
        public string GetBatchTerm(string lang)
        {
            var sapLang = languages.GetSapConnector(lang)?.Trim();
            if (!string.IsNullOrWhiteSpace(sapLang))
            {
                lock (descriptionsLock)
                {
                    if (descriptions.TryGetValue(sapLang, out var description))
                    {
                        return description.BATCH_TERM ?? string.Empty;
                    }
                }
            }

            lock (descriptionsLock)
            {
                return descriptions.Values.FirstOrDefault()?.BATCH_TERM ?? string.Empty;
            }
        }

        public string GetBatchTerm()
        {
            return GetBatchTerm(cultureInfo.TwoLetterISOLanguageName);
        }
        #endregion Language
    }
}
