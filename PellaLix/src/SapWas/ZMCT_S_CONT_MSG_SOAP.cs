using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_CONT_MSG_SOAP
    {

        private string cONTAINERIDField;

        private string eXPIRYDATEField;

        private string mESSAGENUMBERField;

        private string mESSAGETEXTField;

        private string mESSAGETYPEField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string CONTAINERID
        {
            get
            {
                return this.cONTAINERIDField;
            }
            set
            {
                this.cONTAINERIDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string EXPIRYDATE
        {
            get
            {
                return this.eXPIRYDATEField;
            }
            set
            {
                this.eXPIRYDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string MESSAGENUMBER
        {
            get
            {
                return this.mESSAGENUMBERField;
            }
            set
            {
                this.mESSAGENUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string MESSAGETEXT
        {
            get
            {
                return this.mESSAGETEXTField;
            }
            set
            {
                this.mESSAGETEXTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string MESSAGETYPE
        {
            get
            {
                return this.mESSAGETYPEField;
            }
            set
            {
                this.mESSAGETYPEField = value;
            }
        }
    }

}
