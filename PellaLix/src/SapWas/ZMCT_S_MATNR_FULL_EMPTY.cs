using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_MATNR_FULL_EMPTY
    {

        private string mATNR_EMPTYField;

        private string mATNR_FULLField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string MATNR_EMPTY
        {
            get
            {
                return this.mATNR_EMPTYField;
            }
            set
            {
                this.mATNR_EMPTYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string MATNR_FULL
        {
            get
            {
                return this.mATNR_FULLField;
            }
            set
            {
                this.mATNR_FULLField = value;
            }
        }
    }

}
