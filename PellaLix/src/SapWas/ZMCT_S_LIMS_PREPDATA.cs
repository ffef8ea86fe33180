using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_LIMS_PREPDATA
    {

        private string cONTAINERIDField;

        private string oRDER_ITEMField;

        private string oRDER_NUMBERField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string ORDER_ITEM
        {
            get
            {
                return this.oRDER_ITEMField;
            }
            set
            {
                this.oRDER_ITEMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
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
    }

}
