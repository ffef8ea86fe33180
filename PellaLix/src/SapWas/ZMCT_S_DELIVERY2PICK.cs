using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_DELIVERY2PICK
    {

        private string dELIVERY_DATEField;

        private string dELIVERY_NUMBERField;

        private string dRIVERNAMEField;

        private string nAME1Field;

        private string sHIPMENT_NUMBERField;

        private string sHIPTO_PARTYField;

        private string sTATUSField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string DELIVERY_DATE
        {
            get
            {
                return this.dELIVERY_DATEField;
            }
            set
            {
                this.dELIVERY_DATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string DRIVERNAME
        {
            get
            {
                return this.dRIVERNAMEField;
            }
            set
            {
                this.dRIVERNAMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string NAME1
        {
            get
            {
                return this.nAME1Field;
            }
            set
            {
                this.nAME1Field = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string SHIPMENT_NUMBER
        {
            get
            {
                return this.sHIPMENT_NUMBERField;
            }
            set
            {
                this.sHIPMENT_NUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string SHIPTO_PARTY
        {
            get
            {
                return this.sHIPTO_PARTYField;
            }
            set
            {
                this.sHIPTO_PARTYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string STATUS
        {
            get
            {
                return this.sTATUSField;
            }
            set
            {
                this.sTATUSField = value;
            }
        }
    }

}
