using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_CUSTOMER_KDMAT
    {

        private string kDMATField;

        private string kUNN2Field;

        private string kUNNRField;

        private string mATNRField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string KDMAT
        {
            get
            {
                return this.kDMATField;
            }
            set
            {
                this.kDMATField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string KUNN2
        {
            get
            {
                return this.kUNN2Field;
            }
            set
            {
                this.kUNN2Field = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string KUNNR
        {
            get
            {
                return this.kUNNRField;
            }
            set
            {
                this.kUNNRField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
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
    }

}
