using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_CYLINDDATA
    {

        private decimal aCTUALTAREField;

        private string bASEPLATEField;

        private string bATCHNUMBERField;

        private string bESTBEFOREDATEField;

        private string cERTIFNUMBERField;

        private string cERTIFTYPEField;

        private string cLAIMLABELField;

        private string cOLERETTEField;

        private decimal cOMPLETETAREField;

        private string cONTAINERIDField;

        private string cYLMATField;

        private decimal dIAMETERField;

        private int fILLCOUNTERField;

        private string fRAMESUPPLIERField;

        private string gEWEIField;

        private string hEIGHTField;

        private string iMPSLOPEField;

        private string iMPSLOPEPOSField;

        private string iNITIALACETDATEField;

        private string iNITIALCERTDATEField;

        private string iNITIALIMPDATEField;

        private string lASTCERTDATEField;

        private string lASTCHECKDATEField;

        private string lASTIMPDATEField;

        private string mANDTField;

        private string mANUFACTURERIDField;

        private string mANUFBATCHField;

        private string mANUFCYLNUMBERField;

        private string mANUFDATEField;

        private string nEXTIMPDATEField;

        private string oGIVESField;

        private decimal oRIGINALTAREField;

        private string pOROUSMASSAField;

        private string pRCTRField;

        private string pREVIMPDATEField;

        private string rEGULATIONField;

        private string rEMARKSField;

        private string sALEDATEField;

        private string sTAMPEDFORField;

        private string tESTINTERVALField;

        private string tESTLOCATIONIDField;

        private decimal tESTPRESSUREField;

        private string tEXTONCYLField;

        private decimal tHICKNESSField;

        private string tOXICField;

        private string vALVESERNUMBERField;

        private decimal wATERCAPAField;

        private decimal wATERCAPATHField;

        private string wATERVOLUNITField;

        private decimal wEIGHTField;

        private decimal wORKINGPRESSUREField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public decimal ACTUALTARE
        {
            get
            {
                return this.aCTUALTAREField;
            }
            set
            {
                this.aCTUALTAREField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string BASEPLATE
        {
            get
            {
                return this.bASEPLATEField;
            }
            set
            {
                this.bASEPLATEField = value;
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
        public string CERTIFNUMBER
        {
            get
            {
                return this.cERTIFNUMBERField;
            }
            set
            {
                this.cERTIFNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string CERTIFTYPE
        {
            get
            {
                return this.cERTIFTYPEField;
            }
            set
            {
                this.cERTIFTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string COLERETTE
        {
            get
            {
                return this.cOLERETTEField;
            }
            set
            {
                this.cOLERETTEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public decimal COMPLETETARE
        {
            get
            {
                return this.cOMPLETETAREField;
            }
            set
            {
                this.cOMPLETETAREField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string CYLMAT
        {
            get
            {
                return this.cYLMATField;
            }
            set
            {
                this.cYLMATField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public decimal DIAMETER
        {
            get
            {
                return this.dIAMETERField;
            }
            set
            {
                this.dIAMETERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string FRAMESUPPLIER
        {
            get
            {
                return this.fRAMESUPPLIERField;
            }
            set
            {
                this.fRAMESUPPLIERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public string GEWEI
        {
            get
            {
                return this.gEWEIField;
            }
            set
            {
                this.gEWEIField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
        public string HEIGHT
        {
            get
            {
                return this.hEIGHTField;
            }
            set
            {
                this.hEIGHTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 16)]
        public string IMPSLOPE
        {
            get
            {
                return this.iMPSLOPEField;
            }
            set
            {
                this.iMPSLOPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 17)]
        public string IMPSLOPEPOS
        {
            get
            {
                return this.iMPSLOPEPOSField;
            }
            set
            {
                this.iMPSLOPEPOSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 18)]
        public string INITIALACETDATE
        {
            get
            {
                return this.iNITIALACETDATEField;
            }
            set
            {
                this.iNITIALACETDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 19)]
        public string INITIALCERTDATE
        {
            get
            {
                return this.iNITIALCERTDATEField;
            }
            set
            {
                this.iNITIALCERTDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 20)]
        public string INITIALIMPDATE
        {
            get
            {
                return this.iNITIALIMPDATEField;
            }
            set
            {
                this.iNITIALIMPDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 21)]
        public string LASTCERTDATE
        {
            get
            {
                return this.lASTCERTDATEField;
            }
            set
            {
                this.lASTCERTDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 22)]
        public string LASTCHECKDATE
        {
            get
            {
                return this.lASTCHECKDATEField;
            }
            set
            {
                this.lASTCHECKDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 23)]
        public string LASTIMPDATE
        {
            get
            {
                return this.lASTIMPDATEField;
            }
            set
            {
                this.lASTIMPDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 24)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 25)]
        public string MANUFACTURERID
        {
            get
            {
                return this.mANUFACTURERIDField;
            }
            set
            {
                this.mANUFACTURERIDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 26)]
        public string MANUFBATCH
        {
            get
            {
                return this.mANUFBATCHField;
            }
            set
            {
                this.mANUFBATCHField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 27)]
        public string MANUFCYLNUMBER
        {
            get
            {
                return this.mANUFCYLNUMBERField;
            }
            set
            {
                this.mANUFCYLNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 28)]
        public string MANUFDATE
        {
            get
            {
                return this.mANUFDATEField;
            }
            set
            {
                this.mANUFDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 29)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 30)]
        public string OGIVES
        {
            get
            {
                return this.oGIVESField;
            }
            set
            {
                this.oGIVESField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 31)]
        public decimal ORIGINALTARE
        {
            get
            {
                return this.oRIGINALTAREField;
            }
            set
            {
                this.oRIGINALTAREField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 32)]
        public string POROUSMASSA
        {
            get
            {
                return this.pOROUSMASSAField;
            }
            set
            {
                this.pOROUSMASSAField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 33)]
        public string PRCTR
        {
            get
            {
                return this.pRCTRField;
            }
            set
            {
                this.pRCTRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 34)]
        public string PREVIMPDATE
        {
            get
            {
                return this.pREVIMPDATEField;
            }
            set
            {
                this.pREVIMPDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 35)]
        public string REGULATION
        {
            get
            {
                return this.rEGULATIONField;
            }
            set
            {
                this.rEGULATIONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 36)]
        public string REMARKS
        {
            get
            {
                return this.rEMARKSField;
            }
            set
            {
                this.rEMARKSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 37)]
        public string SALEDATE
        {
            get
            {
                return this.sALEDATEField;
            }
            set
            {
                this.sALEDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 38)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 39)]
        public string TESTINTERVAL
        {
            get
            {
                return this.tESTINTERVALField;
            }
            set
            {
                this.tESTINTERVALField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 40)]
        public string TESTLOCATIONID
        {
            get
            {
                return this.tESTLOCATIONIDField;
            }
            set
            {
                this.tESTLOCATIONIDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 41)]
        public decimal TESTPRESSURE
        {
            get
            {
                return this.tESTPRESSUREField;
            }
            set
            {
                this.tESTPRESSUREField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 42)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 43)]
        public decimal THICKNESS
        {
            get
            {
                return this.tHICKNESSField;
            }
            set
            {
                this.tHICKNESSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 44)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 45)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 46)]
        public decimal WATERCAPA
        {
            get
            {
                return this.wATERCAPAField;
            }
            set
            {
                this.wATERCAPAField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 47)]
        public decimal WATERCAPATH
        {
            get
            {
                return this.wATERCAPATHField;
            }
            set
            {
                this.wATERCAPATHField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 48)]
        public string WATERVOLUNIT
        {
            get
            {
                return this.wATERVOLUNITField;
            }
            set
            {
                this.wATERVOLUNITField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 49)]
        public decimal WEIGHT
        {
            get
            {
                return this.wEIGHTField;
            }
            set
            {
                this.wEIGHTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 50)]
        public decimal WORKINGPRESSURE
        {
            get
            {
                return this.wORKINGPRESSUREField;
            }
            set
            {
                this.wORKINGPRESSUREField = value;
            }
        }
    }

}
