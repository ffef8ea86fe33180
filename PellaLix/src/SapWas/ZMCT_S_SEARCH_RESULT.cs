using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_SEARCH_RESULT
    {

        private string bARCODEField;

        private string cONTAINERIDField;

        private string cONTAINERNUMBField;

        private string cUSTOMERNUMBERField;

        private string gEWEIField;

        private string mANUFACTURERIDField;

        private string mANUFCYLNUMBERField;

        private string mATNRField;

        private decimal wATERCAPAField;

        private string wATERVOLUNITField;

        private decimal wEIGHTField;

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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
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
    }

}
