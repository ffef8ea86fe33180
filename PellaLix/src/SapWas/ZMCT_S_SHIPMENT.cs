using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_SHIPMENT
    {

        private string cOMPANY_CODEField;

        private decimal dISTANCEField;

        private string dISTANCE_UNITField;

        private decimal dURATIONField;

        private string eND_DATEField;

        private string eND_TIMEField;

        private string pLANNING_POINTField;

        private decimal rEST_PERIODField;

        private string sHIPMENT_NUMBERField;

        private string sTART_DATEField;

        private string sTART_TIMEField;

        private string sTATUSField;

        private string uPDATEFLAGField;

        private string vEHICLEField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string COMPANY_CODE
        {
            get
            {
                return this.cOMPANY_CODEField;
            }
            set
            {
                this.cOMPANY_CODEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public decimal DISTANCE
        {
            get
            {
                return this.dISTANCEField;
            }
            set
            {
                this.dISTANCEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string DISTANCE_UNIT
        {
            get
            {
                return this.dISTANCE_UNITField;
            }
            set
            {
                this.dISTANCE_UNITField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public decimal DURATION
        {
            get
            {
                return this.dURATIONField;
            }
            set
            {
                this.dURATIONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string END_DATE
        {
            get
            {
                return this.eND_DATEField;
            }
            set
            {
                this.eND_DATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string END_TIME
        {
            get
            {
                return this.eND_TIMEField;
            }
            set
            {
                this.eND_TIMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string PLANNING_POINT
        {
            get
            {
                return this.pLANNING_POINTField;
            }
            set
            {
                this.pLANNING_POINTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public decimal REST_PERIOD
        {
            get
            {
                return this.rEST_PERIODField;
            }
            set
            {
                this.rEST_PERIODField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string SHIPMENT_NUMBER
        {
            get
            {
                return this.sHIPMENT_NUMBERField;
            }
            set
            {
                this.sHIPMENT_NUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string START_DATE
        {
            get
            {
                return this.sTART_DATEField;
            }
            set
            {
                this.sTART_DATEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public string START_TIME
        {
            get
            {
                return this.sTART_TIMEField;
            }
            set
            {
                this.sTART_TIMEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string VEHICLE
        {
            get
            {
                return this.vEHICLEField;
            }
            set
            {
                this.vEHICLEField = value;
            }
        }
    }

}
