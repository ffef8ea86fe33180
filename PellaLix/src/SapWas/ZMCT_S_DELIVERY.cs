using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_DELIVERY
    {

        private string aUARTField;

        private string bEROTField;

        private string bSTDKField;

        private string bSTKDField;

        private string bUKRSField;

        private string dELIVERY_DATEField;

        private string dELIVERY_NUMBERField;

        private string dELIVERY_TYPEField;

        private string dEPALLET_STOField;

        private string dRIVER_IDField;

        private string dRIVER_NAMEField;

        private string eKGRPField;

        private string gM_TESTERS_STOField;

        private string mAX_ITEM_NUMBERField;

        private string oRDER_REASONField;

        private string rEJECTION_REASONField;

        private string sHIPTO_PARTYField;

        private string sOLDTO_PARTYField;

        private string sPARTField;

        private string sTATUSField;

        private string sTO2STEPField;

        private string uPDATEFLAGField;

        private string vEHICLE_IDField;

        private string vKBURField;

        private string vKORGField;

        private string vSTELField;

        private string vTWEGField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string BEROT
        {
            get
            {
                return this.bEROTField;
            }
            set
            {
                this.bEROTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string BSTDK
        {
            get
            {
                return this.bSTDKField;
            }
            set
            {
                this.bSTDKField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string BSTKD
        {
            get
            {
                return this.bSTKDField;
            }
            set
            {
                this.bSTKDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string BUKRS
        {
            get
            {
                return this.bUKRSField;
            }
            set
            {
                this.bUKRSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string DELIVERY_TYPE
        {
            get
            {
                return this.dELIVERY_TYPEField;
            }
            set
            {
                this.dELIVERY_TYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string DEPALLET_STO
        {
            get
            {
                return this.dEPALLET_STOField;
            }
            set
            {
                this.dEPALLET_STOField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string DRIVER_ID
        {
            get
            {
                return this.dRIVER_IDField;
            }
            set
            {
                this.dRIVER_IDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string DRIVER_NAME
        {
            get
            {
                return this.dRIVER_NAMEField;
            }
            set
            {
                this.dRIVER_NAMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string EKGRP
        {
            get
            {
                return this.eKGRPField;
            }
            set
            {
                this.eKGRPField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public string GM_TESTERS_STO
        {
            get
            {
                return this.gM_TESTERS_STOField;
            }
            set
            {
                this.gM_TESTERS_STOField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string MAX_ITEM_NUMBER
        {
            get
            {
                return this.mAX_ITEM_NUMBERField;
            }
            set
            {
                this.mAX_ITEM_NUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public string ORDER_REASON
        {
            get
            {
                return this.oRDER_REASONField;
            }
            set
            {
                this.oRDER_REASONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
        public string REJECTION_REASON
        {
            get
            {
                return this.rEJECTION_REASONField;
            }
            set
            {
                this.rEJECTION_REASONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 16)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 17)]
        public string SOLDTO_PARTY
        {
            get
            {
                return this.sOLDTO_PARTYField;
            }
            set
            {
                this.sOLDTO_PARTYField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 18)]
        public string SPART
        {
            get
            {
                return this.sPARTField;
            }
            set
            {
                this.sPARTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 19)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 20)]
        public string STO2STEP
        {
            get
            {
                return this.sTO2STEPField;
            }
            set
            {
                this.sTO2STEPField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 21)]
        public string UPDATEFLAG
        {
            get
            {
                return this.uPDATEFLAGField;
            }
            set
            {
                this.uPDATEFLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 22)]
        public string VEHICLE_ID
        {
            get
            {
                return this.vEHICLE_IDField;
            }
            set
            {
                this.vEHICLE_IDField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 23)]
        public string VKBUR
        {
            get
            {
                return this.vKBURField;
            }
            set
            {
                this.vKBURField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 24)]
        public string VKORG
        {
            get
            {
                return this.vKORGField;
            }
            set
            {
                this.vKORGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 25)]
        public string VSTEL
        {
            get
            {
                return this.vSTELField;
            }
            set
            {
                this.vSTELField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 26)]
        public string VTWEG
        {
            get
            {
                return this.vTWEGField;
            }
            set
            {
                this.vTWEGField = value;
            }
        }
    }

}
