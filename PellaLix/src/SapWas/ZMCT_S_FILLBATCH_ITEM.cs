using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_FILLBATCH_ITEM
    {

        private string aMEINField;

        private string aUARTField;

        private string bATCHField;

        private string bUDATField;

        private string bWTTYField;

        private decimal fILLED_QUANTITYField;

        private string iS_CONSUMPTION_ONLYField;

        private string kZKFGField;

        private string lGORTField;

        private string lGORT_CONSUMEDField;

        private string lGORT_EMPTYField;

        private string lIQUID2GASField;

        private string mATNRField;

        private string mATNR_CONSUMEDField;

        private string mEINSField;

        private string oRDER_NUMBERField;

        private string oRDER_POSITIONField;

        private string pROCESS_ORDERField;

        private decimal pSMNGField;

        private decimal qUANT_CONSUMED_BMEField;

        private decimal qUANT_CONSUMED_EMEField;

        private decimal rESIDUAL_QUANTITYField;

        private string sTOCKTYPEField;

        private string uSERNAMEField;

        private string wERKSField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string AMEIN
        {
            get
            {
                return this.aMEINField;
            }
            set
            {
                this.aMEINField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string AUART
        {
            get
            {
                return this.aUARTField;
            }
            set
            {
                this.aUARTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string BATCH
        {
            get
            {
                return this.bATCHField;
            }
            set
            {
                this.bATCHField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string BUDAT
        {
            get
            {
                return this.bUDATField;
            }
            set
            {
                this.bUDATField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string BWTTY
        {
            get
            {
                return this.bWTTYField;
            }
            set
            {
                this.bWTTYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public decimal FILLED_QUANTITY
        {
            get
            {
                return this.fILLED_QUANTITYField;
            }
            set
            {
                this.fILLED_QUANTITYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string IS_CONSUMPTION_ONLY
        {
            get
            {
                return this.iS_CONSUMPTION_ONLYField;
            }
            set
            {
                this.iS_CONSUMPTION_ONLYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string KZKFG
        {
            get
            {
                return this.kZKFGField;
            }
            set
            {
                this.kZKFGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string LGORT
        {
            get
            {
                return this.lGORTField;
            }
            set
            {
                this.lGORTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string LGORT_CONSUMED
        {
            get
            {
                return this.lGORT_CONSUMEDField;
            }
            set
            {
                this.lGORT_CONSUMEDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string LGORT_EMPTY
        {
            get
            {
                return this.lGORT_EMPTYField;
            }
            set
            {
                this.lGORT_EMPTYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string LIQUID2GAS
        {
            get
            {
                return this.lIQUID2GASField;
            }
            set
            {
                this.lIQUID2GASField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string MATNR_CONSUMED
        {
            get
            {
                return this.mATNR_CONSUMEDField;
            }
            set
            {
                this.mATNR_CONSUMEDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public string MEINS
        {
            get
            {
                return this.mEINSField;
            }
            set
            {
                this.mEINSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
        public string ORDER_NUMBER
        {
            get
            {
                return this.oRDER_NUMBERField;
            }
            set
            {
                this.oRDER_NUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 16)]
        public string ORDER_POSITION
        {
            get
            {
                return this.oRDER_POSITIONField;
            }
            set
            {
                this.oRDER_POSITIONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 17)]
        public string PROCESS_ORDER
        {
            get
            {
                return this.pROCESS_ORDERField;
            }
            set
            {
                this.pROCESS_ORDERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 18)]
        public decimal PSMNG
        {
            get
            {
                return this.pSMNGField;
            }
            set
            {
                this.pSMNGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 19)]
        public decimal QUANT_CONSUMED_BME
        {
            get
            {
                return this.qUANT_CONSUMED_BMEField;
            }
            set
            {
                this.qUANT_CONSUMED_BMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 20)]
        public decimal QUANT_CONSUMED_EME
        {
            get
            {
                return this.qUANT_CONSUMED_EMEField;
            }
            set
            {
                this.qUANT_CONSUMED_EMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 21)]
        public decimal RESIDUAL_QUANTITY
        {
            get
            {
                return this.rESIDUAL_QUANTITYField;
            }
            set
            {
                this.rESIDUAL_QUANTITYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 22)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 23)]
        public string USERNAME
        {
            get
            {
                return this.uSERNAMEField;
            }
            set
            {
                this.uSERNAMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 24)]
        public string WERKS
        {
            get
            {
                return this.wERKSField;
            }
            set
            {
                this.wERKSField = value;
            }
        }
    }

}
