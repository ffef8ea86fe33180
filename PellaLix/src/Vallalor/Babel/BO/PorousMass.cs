/*
 * Wraps a porous-mass record read-only, exposing its id and its description, which ToString also
 * returns.
 */
using System;

namespace Vallalor.Babel.BO
{
    public class PorousMass
    {
        private SapWas.ZMCT_POROUS_MASS porousMass;
        public PorousMass(SapWas.ZMCT_POROUS_MASS porousMass)
        {
            this.porousMass = porousMass;
        }
        public PorousMass()
        {
            // The parameterless form fills both fields with empty strings, so the getters and
            // ToString return "" rather than null.
            this.porousMass = new SapWas.ZMCT_POROUS_MASS();
            this.porousMass.POROUSMASSA = String.Empty;
            this.porousMass.DESCRIPTION = String.Empty;
        }
        public virtual String PorousMassId
        {
            get
            {
                return porousMass.POROUSMASSA;
            }
        }

        public String Description
        {
            get
            {
                return porousMass.DESCRIPTION;
            }
        }
        public override String ToString()
        {
            return Description;
        }
    }
}
