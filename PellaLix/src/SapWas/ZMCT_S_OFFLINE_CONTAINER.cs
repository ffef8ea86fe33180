using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_OFFLINE_CONTAINER
    {

        private string bARCODEField;

        private string bATCHNUMBERField;

        private string bESTBEFOREDATEField;

        private string cONTAINERNUMBField;

        private string lOCKNUMBERField;

        private string lOCKTYPEField;

        private string mATNR_EMPTYField;

        private string mATNR_FULLField;

        private string pLANTField;

        private string sTATUSField;

        private string sTOCKTYPEField;

        private string sTORAGELOCField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string BARCODE
        {
            get
            {
                return this.bARCODEField;
            }
            set
            {
                this.bARCODEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string CONTAINERNUMB
        {
            get
            {
                return this.cONTAINERNUMBField;
            }
            set
            {
                this.cONTAINERNUMBField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string LOCKNUMBER
        {
            get
            {
                return this.lOCKNUMBERField;
            }
            set
            {
                this.lOCKNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string LOCKTYPE
        {
            get
            {
                return this.lOCKTYPEField;
            }
            set
            {
                this.lOCKTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string PLANT
        {
            get
            {
                return this.pLANTField;
            }
            set
            {
                this.pLANTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string STOCKTYPE
        {
            get
            {
                return this.sTOCKTYPEField;
            }
            set
            {
                this.sTOCKTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string STORAGELOC
        {
            get
            {
                return this.sTORAGELOCField;
            }
            set
            {
                this.sTORAGELOCField = value;
            }
        }
    }

}
