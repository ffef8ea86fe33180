using SapWas;

namespace PellaLix.Session
{
    /// <summary>
    /// Thin wrapper over a ZMCT_S_COMP_IDENTIFICATION record: the company code and the name
    /// printed for it. Every property reads and writes the record directly.
    /// </summary>
    public class CompanyIdentification
    {
        private ZMCT_S_COMP_IDENTIFICATION identification;

        public CompanyIdentification(ZMCT_S_COMP_IDENTIFICATION identification)
        {
            this.identification = identification;
        }

        public string CompanyCode
        {
            get { return this.identification.COMPANYCODE; }
            set { this.identification.COMPANYCODE = value; }
        }

        public string CompanyName
        {
            get { return this.identification.COMPANYNAME; }
            set { this.identification.COMPANYNAME = value; }
        }
    }
}
