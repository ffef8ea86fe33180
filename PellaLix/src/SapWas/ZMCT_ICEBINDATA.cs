using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_ICEBINDATA
    {

        private decimal aCTUALAMOUNTField;

        private string aMOUNTUNITField;

        private string bATCHNUMBERField;

        private string bESTBEFOREDATEField;

        private string cLAIMLABELField;

        private string cLEANDATEField;

        private string cONTAINERIDField;

        private string cONTENTMATNRField;

        private int fILLCOUNTERField;

        private string fILLDATEField;

        private string mANDTField;

        private string nEXTIMPDATEField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public decimal ACTUALAMOUNT
        {
            get
            {
                return this.aCTUALAMOUNTField;
            }
            set
            {
                this.aCTUALAMOUNTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string AMOUNTUNIT
        {
            get
            {
                return this.aMOUNTUNITField;
            }
            set
            {
                this.aMOUNTUNITField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string BESTBEFOREDATE
        {
            get
            {
                return this.bESTBEFOREDATEField;
            }
            set
            {
                this.bESTBEFOREDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string CLAIMLABEL
        {
            get
            {
                return this.cLAIMLABELField;
            }
            set
            {
                this.cLAIMLABELField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string CLEANDATE
        {
            get
            {
                return this.cLEANDATEField;
            }
            set
            {
                this.cLEANDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string CONTENTMATNR
        {
            get
            {
                return this.cONTENTMATNRField;
            }
            set
            {
                this.cONTENTMATNRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public int FILLCOUNTER
        {
            get
            {
                return this.fILLCOUNTERField;
            }
            set
            {
                this.fILLCOUNTERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string MANDT
        {
            get
            {
                return this.mANDTField;
            }
            set
            {
                this.mANDTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string NEXTIMPDATE
        {
            get
            {
                return this.nEXTIMPDATEField;
            }
            set
            {
                this.nEXTIMPDATEField = value;
            }
        }
    }

}
