using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_COMP_IDENTIFICATION
    {

        private string cOMPANYCODEField;

        private string cOMPANYNAMEField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string COMPANYCODE
        {
            get
            {
                return this.cOMPANYCODEField;
            }
            set
            {
                this.cOMPANYCODEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string COMPANYNAME
        {
            get
            {
                return this.cOMPANYNAMEField;
            }
            set
            {
                this.cOMPANYNAMEField = value;
            }
        }
    }

}
