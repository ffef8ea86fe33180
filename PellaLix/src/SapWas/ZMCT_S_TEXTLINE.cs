using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_TEXTLINE
    {

        private string dELIVERY_NUMBERField;

        private string lANGUAGEField;

        private int lINE_NUMBERField;

        private bool lINE_NUMBERFieldSpecified;

        private string lINE_TEXTField;

        private string tEXT_IDField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string DELIVERY_NUMBER
        {
            get
            {
                return this.dELIVERY_NUMBERField;
            }
            set
            {
                this.dELIVERY_NUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string LANGUAGE
        {
            get
            {
                return this.lANGUAGEField;
            }
            set
            {
                this.lANGUAGEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public int LINE_NUMBER
        {
            get
            {
                return this.lINE_NUMBERField;
            }
            set
            {
                this.lINE_NUMBERField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool LINE_NUMBERSpecified
        {
            get
            {
                return this.lINE_NUMBERFieldSpecified;
            }
            set
            {
                this.lINE_NUMBERFieldSpecified = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string LINE_TEXT
        {
            get
            {
                return this.lINE_TEXTField;
            }
            set
            {
                this.lINE_TEXTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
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
