using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_STLOC_DATA
    {

        private string zZ_CUSTOMER_CYLField;

        private string zZ_KUNNRField;

        private string zZ_LGORTField;

        private string zZ_MATNRField;

        private string zZ_MTARTField;

        private string zZ_PSTYVField;

        private string zZ_SPARTField;

        private string zZ_WERKSField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string ZZ_CUSTOMER_CYL
        {
            get
            {
                return this.zZ_CUSTOMER_CYLField;
            }
            set
            {
                this.zZ_CUSTOMER_CYLField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string ZZ_KUNNR
        {
            get
            {
                return this.zZ_KUNNRField;
            }
            set
            {
                this.zZ_KUNNRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string ZZ_LGORT
        {
            get
            {
                return this.zZ_LGORTField;
            }
            set
            {
                this.zZ_LGORTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string ZZ_MATNR
        {
            get
            {
                return this.zZ_MATNRField;
            }
            set
            {
                this.zZ_MATNRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string ZZ_MTART
        {
            get
            {
                return this.zZ_MTARTField;
            }
            set
            {
                this.zZ_MTARTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string ZZ_PSTYV
        {
            get
            {
                return this.zZ_PSTYVField;
            }
            set
            {
                this.zZ_PSTYVField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string ZZ_SPART
        {
            get
            {
                return this.zZ_SPARTField;
            }
            set
            {
                this.zZ_SPARTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string ZZ_WERKS
        {
            get
            {
                return this.zZ_WERKSField;
            }
            set
            {
                this.zZ_WERKSField = value;
            }
        }
    }

}
