/*
 * Copies one company-code text line out of the SAP structure; every setter turns null into the
 * empty string. CompanyCodeSpecificTextUtil keeps these lines in load order, groups them by
 * Language and joins their Text values with line breaks.
 */
using System;
using SapWas;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// One line of a text that the company code defines, in one language.
    /// </summary>
    public class CompanyCodeSpecificTextLine
    {
        private string language = String.Empty;
        private string textId = String.Empty;
        private string lineId = String.Empty;
        private string text = String.Empty;

        public CompanyCodeSpecificTextLine()
        {
        }

        /// <summary>
        /// Goes through the setters, so null fields from SAP become empty strings.
        /// </summary>
        public CompanyCodeSpecificTextLine(ZMCT_S_SOAP_BUKRS_SPEC_TEXT textLine)
        {
            this.Language = textLine.LANGUAGE;
            this.TextId = textLine.TEXTID;
            this.LineId = textLine.LINEID;
            this.Text = textLine.TEXT;
        }

        /// <summary>
        /// Compared exactly, case included, with the active language's SAP connector code.
        /// </summary>
        public string Language
        {
            get { return language; }
            set { language = value ?? String.Empty; }
        }

        /// <summary>
        /// Matched against a TextId member name, ignoring case.
        /// </summary>
        public string TextId
        {
            get { return textId; }
            set { textId = value ?? String.Empty; }
        }

        public string LineId
        {
            get { return lineId; }
            set { lineId = value ?? String.Empty; }
        }

        public string Text
        {
            get { return text; }
            set { text = value ?? String.Empty; }
        }
    }
}
