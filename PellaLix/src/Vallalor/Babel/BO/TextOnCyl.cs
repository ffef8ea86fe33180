/*
 * Wraps a ZMCT_S_TEXTONCYL record and exposes its DESCRIPTION and TEXTID fields as read-write
 * properties.
 */
using Vallalor.Babel.BO;
using SapWas;

namespace Vallalor.Babel.BO
{
    public class TextOnCyl
    {
        private ZMCT_S_TEXTONCYL textOnCyl;

        /// <summary>
        /// Starts from an empty record, so the setters have a record to write into.
        /// </summary>
        public TextOnCyl()
        {
            this.textOnCyl = new ZMCT_S_TEXTONCYL();
        }

        public TextOnCyl(ZMCT_S_TEXTONCYL textOnCyl)
        {
            this.textOnCyl = textOnCyl;
        }

        public string Description
        {
            get { return this.textOnCyl.DESCRIPTION; }
            set { this.textOnCyl.DESCRIPTION = value; }
        }

        public string TextId
        {

            get { return this.textOnCyl.TEXTID; }
            set { this.textOnCyl.TEXTID = value; }
        }
    }
}
