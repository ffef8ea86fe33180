using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_BUNDLEDATA
    {

        private string bATCHNUMBERField;

        private string bESTBEFOREDATEField;

        private string cLAIMLABELField;

        private string cONTAINERIDField;

        private int fILLCOUNTERField;

        private string iMEIField;

        private string mANDTField;

        private string nEXTIMPDATEField;

        private string sTAMPEDFORField;

        private string tEXTONCYLField;

        private string tOXICField;

        private string vALVESERNUMBERField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string IMEI
        {
            get
            {
                return this.iMEIField;
            }
            set
            {
                this.iMEIField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string STAMPEDFOR
        {
            get
            {
                return this.sTAMPEDFORField;
            }
            set
            {
                this.sTAMPEDFORField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string TEXTONCYL
        {
            get
            {
                return this.tEXTONCYLField;
            }
            set
            {
                this.tEXTONCYLField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string TOXIC
        {
            get
            {
                return this.tOXICField;
            }
            set
            {
                this.tOXICField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string VALVESERNUMBER
        {
            get
            {
                return this.vALVESERNUMBERField;
            }
            set
            {
                this.vALVESERNUMBERField = value;
            }
        }
    }

}
