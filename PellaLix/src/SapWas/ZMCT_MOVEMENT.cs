using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_MOVEMENT
    {

        private string aGGREGATIONIDField;

        private decimal aMOUNTField;

        private string aNALYSENUMBERField;

        private string bARCODEField;

        private string bATCHNUMBERField;

        private string cLAIMLABELField;

        private string cOMPANYCODEField;

        private string cONTAINERIDField;

        private string cONTENTMATNRField;

        private string cORRECTIONREASONField;

        private string cORRECTIONTYPEField;

        private string cUSTDEPTIDField;

        private string cUSTOMERNUMBERField;

        private string dELIVEREDTOField;

        private string dELIVERYDATEField;

        private string dELIVERYITEMField;

        private string dELIVERYNUMBERField;

        private string eNDPLANTField;

        private string fILLSTATIONField;

        private string iNTERNALBATCHField;

        private string iNVENTORYITEMField;

        private string iNVENTORYNUMBERField;

        private string mANDTField;

        private string mATDOCNUMBERField;

        private string mATNRField;

        private string mATNR_EMPTYField;

        private string mATNR_FULLField;

        private string mOVEMENTDATEField;

        private string mOVEMENTNUMBERField;

        private string mOVEMENTSTATUSField;

        private string mOVEMENTTIMEField;

        private string mOVEMENTTYPEField;

        private string mOVEMENTUSERField;

        private string mOVEMENTUSERTYPEField;

        private string oRDERITEMField;

        private string oRDERNUMBERField;

        private string oRDERREASONField;

        private string sEPITEMField;

        private string sEPPROCESSField;

        private string sTARTPLANTField;

        private string sTATUSField;

        private string sTOCKTYPEField;

        private string sTORAGELOCATIONField;

        private string tOURNUMBERField;

        private string uNITField;

        private string vENDORNUMBERField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string AGGREGATIONID
        {
            get
            {
                return this.aGGREGATIONIDField;
            }
            set
            {
                this.aGGREGATIONIDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public decimal AMOUNT
        {
            get
            {
                return this.aMOUNTField;
            }
            set
            {
                this.aMOUNTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string ANALYSENUMBER
        {
            get
            {
                return this.aNALYSENUMBERField;
            }
            set
            {
                this.aNALYSENUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string CORRECTIONREASON
        {
            get
            {
                return this.cORRECTIONREASONField;
            }
            set
            {
                this.cORRECTIONREASONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string CORRECTIONTYPE
        {
            get
            {
                return this.cORRECTIONTYPEField;
            }
            set
            {
                this.cORRECTIONTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string DELIVEREDTO
        {
            get
            {
                return this.dELIVEREDTOField;
            }
            set
            {
                this.dELIVEREDTOField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public string DELIVERYDATE
        {
            get
            {
                return this.dELIVERYDATEField;
            }
            set
            {
                this.dELIVERYDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
        public string DELIVERYITEM
        {
            get
            {
                return this.dELIVERYITEMField;
            }
            set
            {
                this.dELIVERYITEMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 16)]
        public string DELIVERYNUMBER
        {
            get
            {
                return this.dELIVERYNUMBERField;
            }
            set
            {
                this.dELIVERYNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 17)]
        public string ENDPLANT
        {
            get
            {
                return this.eNDPLANTField;
            }
            set
            {
                this.eNDPLANTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 18)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 19)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 20)]
        public string INVENTORYITEM
        {
            get
            {
                return this.iNVENTORYITEMField;
            }
            set
            {
                this.iNVENTORYITEMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 21)]
        public string INVENTORYNUMBER
        {
            get
            {
                return this.iNVENTORYNUMBERField;
            }
            set
            {
                this.iNVENTORYNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 22)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 23)]
        public string MATDOCNUMBER
        {
            get
            {
                return this.mATDOCNUMBERField;
            }
            set
            {
                this.mATDOCNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 24)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 25)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 26)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 27)]
        public string MOVEMENTDATE
        {
            get
            {
                return this.mOVEMENTDATEField;
            }
            set
            {
                this.mOVEMENTDATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 28)]
        public string MOVEMENTNUMBER
        {
            get
            {
                return this.mOVEMENTNUMBERField;
            }
            set
            {
                this.mOVEMENTNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 29)]
        public string MOVEMENTSTATUS
        {
            get
            {
                return this.mOVEMENTSTATUSField;
            }
            set
            {
                this.mOVEMENTSTATUSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 30)]
        public string MOVEMENTTIME
        {
            get
            {
                return this.mOVEMENTTIMEField;
            }
            set
            {
                this.mOVEMENTTIMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 31)]
        public string MOVEMENTTYPE
        {
            get
            {
                return this.mOVEMENTTYPEField;
            }
            set
            {
                this.mOVEMENTTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 32)]
        public string MOVEMENTUSER
        {
            get
            {
                return this.mOVEMENTUSERField;
            }
            set
            {
                this.mOVEMENTUSERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 33)]
        public string MOVEMENTUSERTYPE
        {
            get
            {
                return this.mOVEMENTUSERTYPEField;
            }
            set
            {
                this.mOVEMENTUSERTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 34)]
        public string ORDERITEM
        {
            get
            {
                return this.oRDERITEMField;
            }
            set
            {
                this.oRDERITEMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 35)]
        public string ORDERNUMBER
        {
            get
            {
                return this.oRDERNUMBERField;
            }
            set
            {
                this.oRDERNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 36)]
        public string ORDERREASON
        {
            get
            {
                return this.oRDERREASONField;
            }
            set
            {
                this.oRDERREASONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 37)]
        public string SEPITEM
        {
            get
            {
                return this.sEPITEMField;
            }
            set
            {
                this.sEPITEMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 38)]
        public string SEPPROCESS
        {
            get
            {
                return this.sEPPROCESSField;
            }
            set
            {
                this.sEPPROCESSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 39)]
        public string STARTPLANT
        {
            get
            {
                return this.sTARTPLANTField;
            }
            set
            {
                this.sTARTPLANTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 40)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 41)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 42)]
        public string STORAGELOCATION
        {
            get
            {
                return this.sTORAGELOCATIONField;
            }
            set
            {
                this.sTORAGELOCATIONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 43)]
        public string TOURNUMBER
        {
            get
            {
                return this.tOURNUMBERField;
            }
            set
            {
                this.tOURNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 44)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 45)]
        public string VENDORNUMBER
        {
            get
            {
                return this.vENDORNUMBERField;
            }
            set
            {
                this.vENDORNUMBERField = value;
            }
        }
    }

}
