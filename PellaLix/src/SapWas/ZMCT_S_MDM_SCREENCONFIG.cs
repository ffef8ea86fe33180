using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_MDM_SCREENCONFIG
    {

        private string fIELDNAMEField;

        private string mANDATORYField;

        private string vISIBILITYField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string FIELDNAME
        {
            get
            {
                return this.fIELDNAMEField;
            }
            set
            {
                this.fIELDNAMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string MANDATORY
        {
            get
            {
                return this.mANDATORYField;
            }
            set
            {
                this.mANDATORYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string VISIBILITY
        {
            get
            {
                return this.vISIBILITYField;
            }
            set
            {
                this.vISIBILITYField = value;
            }
        }
    }

}
