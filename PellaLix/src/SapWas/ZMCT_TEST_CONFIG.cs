using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_TEST_CONFIG
    {

        private int cOLUMN_INDEXField;

        private int cOLUMN_WIDTHField;

        private string pROPERTY_NAMEField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public int COLUMN_INDEX
        {
            get
            {
                return this.cOLUMN_INDEXField;
            }
            set
            {
                this.cOLUMN_INDEXField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public int COLUMN_WIDTH
        {
            get
            {
                return this.cOLUMN_WIDTHField;
            }
            set
            {
                this.cOLUMN_WIDTHField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string PROPERTY_NAME
        {
            get
            {
                return this.pROPERTY_NAMEField;
            }
            set
            {
                this.pROPERTY_NAMEField = value;
            }
        }
    }

}
