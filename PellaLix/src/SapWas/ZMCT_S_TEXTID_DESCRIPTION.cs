using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_TEXTID_DESCRIPTION
    {

        private string tDTEXTField;

        private string tEXT_IDField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string TDTEXT
        {
            get
            {
                return this.tDTEXTField;
            }
            set
            {
                this.tDTEXTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string TEXT_ID
        {
            get
            {
                return this.tEXT_IDField;
            }
            set
            {
                this.tEXT_IDField = value;
            }
        }
    }

}
