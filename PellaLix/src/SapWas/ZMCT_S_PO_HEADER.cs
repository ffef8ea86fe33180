using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_PO_HEADER
    {

        private string cOMP_CODEField;

        private string cREAT_DATEField;

        private string cREATED_BYField;

        private string cROSSCOMPANYField;

        private string pO_NUMBERField;

        private string vENDORField;

        private string vENDORNAMEField;

        private string vPER_ENDField;

        private string vPER_STARTField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string COMP_CODE
        {
            get
            {
                return this.cOMP_CODEField;
            }
            set
            {
                this.cOMP_CODEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string CREAT_DATE
        {
            get
            {
                return this.cREAT_DATEField;
            }
            set
            {
                this.cREAT_DATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string CREATED_BY
        {
            get
            {
                return this.cREATED_BYField;
            }
            set
            {
                this.cREATED_BYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string CROSSCOMPANY
        {
            get
            {
                return this.cROSSCOMPANYField;
            }
            set
            {
                this.cROSSCOMPANYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string PO_NUMBER
        {
            get
            {
                return this.pO_NUMBERField;
            }
            set
            {
                this.pO_NUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string VENDOR
        {
            get
            {
                return this.vENDORField;
            }
            set
            {
                this.vENDORField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string VENDORNAME
        {
            get
            {
                return this.vENDORNAMEField;
            }
            set
            {
                this.vENDORNAMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string VPER_END
        {
            get
            {
                return this.vPER_ENDField;
            }
            set
            {
                this.vPER_ENDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string VPER_START
        {
            get
            {
                return this.vPER_STARTField;
            }
            set
            {
                this.vPER_STARTField = value;
            }
        }
    }

}
