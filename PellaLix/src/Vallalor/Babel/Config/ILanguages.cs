using System;
using System.Collections.Generic;
using System.Globalization;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Config
{
    /// <summary>
    /// Chooses the SAP connector and culture for the active language.
    /// </summary>
    public interface ILanguages
    {
        /// <summary>
        /// Liefert einen String mit Verbindungsdaten zur der SAP-XML-EndPunkt URL fuer die vorgabe ISO-Sprachcode 
        /// zurueck. Wird der Parameter isocode nicht uebergeben oder entspricht nicht einem der verfuegbaren ISO- 
        /// Sprachcodes, so wird der zur Spracheinstellung des DataStores (Singleton) gehoerende Verbindungsstring
        /// zurueckgegeben.
        /// </summary>
        /// <param name="isoLanguage"> ISO-Sprachcode in UpperCase. </param>
        public string GetSapConnector(string isoLanguage);

        /// <summary>
        /// liefert eine Culture-Info mit dem vorgegebenen ISO-Sprachschluessel zurueck
        /// </summary>
        public CultureInfo GetCultureInfo(string language);

        /// <summary>
        /// Available ISO language codes; ActiveLanguage is expected to be one of them.
        /// </summary>
        public List<string> Langs { get; }
        public string ActiveLanguage { get; set; }
        /// <summary>
        /// Nullable, so both may be null until a language has been chosen.
        /// </summary>
        public CultureInfo? ActualCultureInfo { get; }
        public string? ActualConnector { get; }
    }
}
