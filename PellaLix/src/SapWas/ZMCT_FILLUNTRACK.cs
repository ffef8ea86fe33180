using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_FILLUNTRACK
    {

        private string aNALYSISDATEField;

        private string aNALYSISTIMEField;

        private string aNALYSISUSERField;

        private string aPPROVALDATEField;

        private string aPPROVALTIMEField;

        private string aPPROVALUSERField;

        private string bATCHNUMBERField;

        private string cOMPANYCODEField;

        private string fILLDATEField;

        private string fILLSTATIONField;

        private string fILLTIMEField;

        private string fILLUSERField;

        private string iNTERNALBATCHField;

        private string mATNRField;

        private decimal qUANTITYField;

        private string uNITField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string ANALYSISDATE
        {
            get
            {
                return this.aNALYSISDATEField;
            }
            set
            {
                this.aNALYSISDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string ANALYSISTIME
        {
            get
            {
                return this.aNALYSISTIMEField;
            }
            set
            {
                this.aNALYSISTIMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string ANALYSISUSER
        {
            get
            {
                return this.aNALYSISUSERField;
            }
            set
            {
                this.aNALYSISUSERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string APPROVALDATE
        {
            get
            {
                return this.aPPROVALDATEField;
            }
            set
            {
                this.aPPROVALDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string APPROVALTIME
        {
            get
            {
                return this.aPPROVALTIMEField;
            }
            set
            {
                this.aPPROVALTIMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string APPROVALUSER
        {
            get
            {
                return this.aPPROVALUSERField;
            }
            set
            {
                this.aPPROVALUSERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string BATCHNUMBER
        {
            get
            {
                return this.bATCHNUMBERField;
            }
            set
            {
                this.bATCHNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string FILLDATE
        {
            get
            {
                return this.fILLDATEField;
            }
            set
            {
                this.fILLDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string FILLSTATION
        {
            get
            {
                return this.fILLSTATIONField;
            }
            set
            {
                this.fILLSTATIONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string FILLTIME
        {
            get
            {
                return this.fILLTIMEField;
            }
            set
            {
                this.fILLTIMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string FILLUSER
        {
            get
            {
                return this.fILLUSERField;
            }
            set
            {
                this.fILLUSERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public string INTERNALBATCH
        {
            get
            {
                return this.iNTERNALBATCHField;
            }
            set
            {
                this.iNTERNALBATCHField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string MATNR
        {
            get
            {
                return this.mATNRField;
            }
            set
            {
                this.mATNRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public decimal QUANTITY
        {
            get
            {
                return this.qUANTITYField;
            }
            set
            {
                this.qUANTITYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
        public string UNIT
        {
            get
            {
                return this.uNITField;
            }
            set
            {
                this.uNITField = value;
            }
        }
    }

}
