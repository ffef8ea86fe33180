using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_COSTCENTER
    {

        private string kOSTLField;

        private string kTEXTField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string KOSTL
        {
            get
            {
                return this.kOSTLField;
            }
            set
            {
                this.kOSTLField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string KTEXT
        {
            get
            {
                return this.kTEXTField;
            }
            set
            {
                this.kTEXTField = value;
            }
        }
    }

}
