using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_CONTAINDATA
    {

        private string aEDATField;

        private string aENAMField;

        private string aETYPEField;

        private string aUFNRField;

        private string bARCODEField;

        private string cOMPANYCODEField;

        private string cONTAINERIDField;

        private string cONTAINERNUMBField;

        private string cONTAINERTYPEField;

        private string cUSTDEPTIDField;

        private string cUSTOMERNUMBERField;

        private string dELETIONFLAGField;

        private string eRDATField;

        private string eRNAMField;

        private string eRTYPEField;

        private string iNVENTORYMISSEDField;

        private string lABELDATEField;

        private string lABELNUMBERField;

        private string lASTMOVEMENTNRField;

        private string lOCKNUMBERField;

        private string lOCKTYPEField;

        private string lOCKUSERField;

        private string lOCKUSERTYPEField;

        private string mANDTField;

        private string mATNR_EMPTYField;

        private string mATNR_FULLField;

        private string oRIGINCODEField;

        private string pLANTField;

        private string pOSNRField;

        private string sTATUSField;

        private string sTOCKTYPEField;

        private string sTORAGELOCField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string AEDAT
        {
            get
            {
                return this.aEDATField;
            }
            set
            {
                this.aEDATField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string AENAM
        {
            get
            {
                return this.aENAMField;
            }
            set
            {
                this.aENAMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string AETYPE
        {
            get
            {
                return this.aETYPEField;
            }
            set
            {
                this.aETYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string AUFNR
        {
            get
            {
                return this.aUFNRField;
            }
            set
            {
                this.aUFNRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string CONTAINERTYPE
        {
            get
            {
                return this.cONTAINERTYPEField;
            }
            set
            {
                this.cONTAINERTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string CUSTDEPTID
        {
            get
            {
                return this.cUSTDEPTIDField;
            }
            set
            {
                this.cUSTDEPTIDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string CUSTOMERNUMBER
        {
            get
            {
                return this.cUSTOMERNUMBERField;
            }
            set
            {
                this.cUSTOMERNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string DELETIONFLAG
        {
            get
            {
                return this.dELETIONFLAGField;
            }
            set
            {
                this.dELETIONFLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public string ERDAT
        {
            get
            {
                return this.eRDATField;
            }
            set
            {
                this.eRDATField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string ERNAM
        {
            get
            {
                return this.eRNAMField;
            }
            set
            {
                this.eRNAMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public string ERTYPE
        {
            get
            {
                return this.eRTYPEField;
            }
            set
            {
                this.eRTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
        public string INVENTORYMISSED
        {
            get
            {
                return this.iNVENTORYMISSEDField;
            }
            set
            {
                this.iNVENTORYMISSEDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 16)]
        public string LABELDATE
        {
            get
            {
                return this.lABELDATEField;
            }
            set
            {
                this.lABELDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 17)]
        public string LABELNUMBER
        {
            get
            {
                return this.lABELNUMBERField;
            }
            set
            {
                this.lABELNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 18)]
        public string LASTMOVEMENTNR
        {
            get
            {
                return this.lASTMOVEMENTNRField;
            }
            set
            {
                this.lASTMOVEMENTNRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 19)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 20)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 21)]
        public string LOCKUSER
        {
            get
            {
                return this.lOCKUSERField;
            }
            set
            {
                this.lOCKUSERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 22)]
        public string LOCKUSERTYPE
        {
            get
            {
                return this.lOCKUSERTYPEField;
            }
            set
            {
                this.lOCKUSERTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 23)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 24)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 25)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 26)]
        public string ORIGINCODE
        {
            get
            {
                return this.oRIGINCODEField;
            }
            set
            {
                this.oRIGINCODEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 27)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 28)]
        public string POSNR
        {
            get
            {
                return this.pOSNRField;
            }
            set
            {
                this.pOSNRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 29)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 30)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 31)]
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
