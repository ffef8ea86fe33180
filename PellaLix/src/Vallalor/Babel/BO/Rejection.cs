namespace Vallalor.Babel.BO
{
    using Vallalor.Babel.Interface;
    using SapWas;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Rejection object
    /// Encapsulation of SapWas.ZMCT_S_REJECTION
    /// </summary>
    public class Rejection : ABoObject, IMultipleChoiceItem
    {
        private string augru;

        private CultureInfo cultureInfo;

        private Dictionary<string, string> descriptions = new Dictionary<string, string>();

        /// <summary>
        /// Stores the reason code and at most one description, keyed by the upper-cased language. A
        /// null LANGUAGE adds no description, so GetDescription falls back to the code.
        /// </summary>
        public Rejection(ZMCT_S_REJECTION rejection)
        {
            this.augru = rejection.AUGRU;
            if (rejection.LANGUAGE != null)
            {
                descriptions.Add(rejection.LANGUAGE.ToUpper(), rejection.REASON);
            }
            // The culture is captured once here, so a later change of the actual culture does not
            // change what GetDescription() and MultipleChoiceText return.
            this.cultureInfo = this.languages.ActualCultureInfo;
        }

        /// <summary>
        /// Keys are upper-cased so that "de" and "DE" share one entry. The first description per
        /// language wins, later ones are ignored, and a null language is skipped.
        /// </summary>
        public void AddDescription(string language, string description)
        {
            if (language != null && !descriptions.ContainsKey(language.ToUpper()))
            {
                descriptions.Add(language.ToUpper(), description);
            }
        }

        public string GetDescription()
        {
            return GetDescription(cultureInfo.TwoLetterISOLanguageName);
        }

        public string GetDescription(string language)
        {
            // The language is mapped through GetSapConnector before lookup. The lookup order is
            // requested language, then whichever key the dictionary enumerates first, then the
            // bare reason code.
            language = languages.GetSapConnector(language);
            if (descriptions.ContainsKey(language.ToUpper()))
            {
                return descriptions[language.ToUpper()];
            }
            else
            {
                // Description is not available for requested language, so get the first available
                Dictionary<string, string>.KeyCollection.Enumerator firstKey = descriptions.Keys.GetEnumerator();
                if (firstKey.MoveNext())
                {
                    return descriptions[firstKey.Current];
                }
                else
                {
                    // no description is available, so return the rejection reason code
                    return augru;
                }
            }
        }

        /// <summary>
        /// Gets the multiple choice text.
        /// </summary>
        /// <value>
        /// The multiple choice text.
        /// </value>
        public string MultipleChoiceText
        {
            get
            {
                return this.GetDescription(cultureInfo.TwoLetterISOLanguageName);
            }
        }

        /// <summary>
        /// Gets the multiple choice text line separated.
        /// </summary>
        /// <value>
        /// The multiple choice text line separated.
        /// </value>
        public string MultipleChoiceTextLineSeparated
        {
            get
            {
                return this.MultipleChoiceText;
            }
        }

        public Dictionary<string, string> Descriptions
        {
            get { return this.descriptions; }
        }

        public string Augru
        {
            get { return this.augru; }
        }
    }
}
