using System;
using System.Collections.Generic;
using System.Text;
using Autofac;
using BabelGlobalUtil;
using SapWas;
using Vallalor.Babel.Config;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Holds the texts the company code defines (loaded with the configuration or from the offline
    /// database). A text is found by its text id, which SAP gives as the name of the TextId member
    /// (case is ignored), and is made of its lines in the order they came.
    /// </summary>
    public class CompanyCodeSpecificTextUtil
    {
        public static readonly CompanyCodeSpecificTextUtil instance = new CompanyCodeSpecificTextUtil();

        private List<CompanyCodeSpecificTextLine> textLines = new List<CompanyCodeSpecificTextLine>();

        private CompanyCodeSpecificTextUtil()
        {
        }

        /// <summary>
        /// All lines, in load order.
        /// </summary>
        public List<CompanyCodeSpecificTextLine> TextLines
        {
            get { return textLines; }
        }

        /// <summary>
        /// Replaces all lines with the given ones. Null gives an empty list.
        /// </summary>
        public void Init(ZMCT_S_SOAP_BUKRS_SPEC_TEXT[] texts)
        {
            textLines = new List<CompanyCodeSpecificTextLine>();
            if (texts == null)
            {
                return;
            }

            foreach (ZMCT_S_SOAP_BUKRS_SPEC_TEXT text in texts)
            {
                textLines.Add(new CompanyCodeSpecificTextLine(text));
            }
        }

        /// <summary>
        /// Gets the text in the active language, each line followed by a line break. If the text
        /// does not exist in that language and canReturnOtherLanguage is true, the text in the
        /// first language found is returned. Without any text the result is the empty string.
        /// </summary>
        public string GetText(TextId textId, bool canReturnOtherLanguage)
        {
            ILanguages languages = DIRegistration.Container.Resolve<ILanguages>();
            string language = languages.GetSapConnector(languages.ActiveLanguage);
            string id = textId.ToString();

            var languageDict = new Dictionary<string, List<CompanyCodeSpecificTextLine>>();
            foreach (CompanyCodeSpecificTextLine line in textLines)
            {
                if (line.TextId.Equals(id, StringComparison.OrdinalIgnoreCase))
                {
                    if (!languageDict.ContainsKey(line.Language))
                    {
                        languageDict.Add(line.Language, new List<CompanyCodeSpecificTextLine>());
                    }
                    languageDict[line.Language].Add(line);
                }
            }

            if (languageDict.ContainsKey(language))
            {
                return BuildText(languageDict[language]);
            }

            if (canReturnOtherLanguage)
            {
                foreach (List<CompanyCodeSpecificTextLine> lines in languageDict.Values)
                {
                    return BuildText(lines);
                }
            }

            return string.Empty;
        }

        private string BuildText(List<CompanyCodeSpecificTextLine> lines)
        {
            var stringBuilder = new StringBuilder();
            foreach (CompanyCodeSpecificTextLine line in lines)
            {
                stringBuilder.AppendLine(line.Text);
            }
            return stringBuilder.ToString();
        }
    }
}
