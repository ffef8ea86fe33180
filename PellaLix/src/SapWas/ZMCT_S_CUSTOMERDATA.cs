using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_CUSTOMERDATA
    {

        private string aUFSDField;

        private string aUFSD_ACTIVEField;

        private string cASSDField;

        private string fAKSDField;

        private string kTOKDField;

        private string kUNNRField;

        private string lIFSDField;

        private string lIFSD_ACTIVEField;

        private string sPERRField;

        private string vKBURField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string AUFSD
        {
            get
            {
                return this.aUFSDField;
            }
            set
            {
                this.aUFSDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string AUFSD_ACTIVE
        {
            get
            {
                return this.aUFSD_ACTIVEField;
            }
            set
            {
                this.aUFSD_ACTIVEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string CASSD
        {
            get
            {
                return this.cASSDField;
            }
            set
            {
                this.cASSDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string FAKSD
        {
            get
            {
                return this.fAKSDField;
            }
            set
            {
                this.fAKSDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string KTOKD
        {
            get
            {
                return this.kTOKDField;
            }
            set
            {
                this.kTOKDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string KUNNR
        {
            get
            {
                return this.kUNNRField;
            }
            set
            {
                this.kUNNRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string LIFSD
        {
            get
            {
                return this.lIFSDField;
            }
            set
            {
                this.lIFSDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string LIFSD_ACTIVE
        {
            get
            {
                return this.lIFSD_ACTIVEField;
            }
            set
            {
                this.lIFSD_ACTIVEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string SPERR
        {
            get
            {
                return this.sPERRField;
            }
            set
            {
                this.sPERRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string VKBUR
        {
            get
            {
                return this.vKBURField;
            }
            set
            {
                this.vKBURField = value;
            }
        }
    }

}
