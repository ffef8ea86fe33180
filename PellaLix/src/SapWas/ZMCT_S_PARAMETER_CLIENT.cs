using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_PARAMETER_CLIENT
    {

        private string cOMPANYCODEField;

        private string pARAMETERNAMEField;

        private string pARAMETERVALUEField;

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
        public string PARAMETERNAME
        {
            get
            {
                return this.pARAMETERNAMEField;
            }
            set
            {
                this.pARAMETERNAMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string PARAMETERVALUE
        {
            get
            {
                return this.pARAMETERVALUEField;
            }
            set
            {
                this.pARAMETERVALUEField = value;
            }
        }
    }

}
