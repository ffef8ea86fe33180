using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_CONCONTENT_BC
    {

        private string bARCODE_SUBField;

        private string bARCODE_SUPERField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string BARCODE_SUB
        {
            get
            {
                return this.bARCODE_SUBField;
            }
            set
            {
                this.bARCODE_SUBField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string BARCODE_SUPER
        {
            get
            {
                return this.bARCODE_SUPERField;
            }
            set
            {
                this.bARCODE_SUPERField = value;
            }
        }
    }

}
