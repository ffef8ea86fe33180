/*
 * Wraps a ZMCT_MANUFACODE record and reads and writes its MANDT, MANUFACTURERID and DESCRIPTION
 * fields straight through; the parameterless constructor starts from a new record so the
 * properties have an object to work on.
 */
using SapWas;

namespace Vallalor.Babel.BO
{
    public class ManufacturingCode
    {
        private ZMCT_MANUFACODE manufCode;

        public ManufacturingCode() {
            manufCode = new ZMCT_MANUFACODE();
        }

        public ManufacturingCode(ZMCT_MANUFACODE manufCode)
        {
            this.manufCode = manufCode;
        }

        public string Mandt
        {
            get { return this.manufCode.MANDT; }
            set { this.manufCode.MANDT = value; }
        }

        public string ManufacturerId
        {
            get { return this.manufCode.MANUFACTURERID; }
            set { this.manufCode.MANUFACTURERID = value; }
        }

        public string Description
        {
            get { return this.manufCode.DESCRIPTION; }
            set { this.manufCode.DESCRIPTION = value; }
        }
    }
}
