using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_UNIT
    {

        private string mEINHField;

        private string mSEH3Field;

        private decimal uMRENField;

        private decimal uMREZField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string MEINH
        {
            get
            {
                return this.mEINHField;
            }
            set
            {
                this.mEINHField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string MSEH3
        {
            get
            {
                return this.mSEH3Field;
            }
            set
            {
                this.mSEH3Field = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public decimal UMREN
        {
            get
            {
                return this.uMRENField;
            }
            set
            {
                this.uMRENField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public decimal UMREZ
        {
            get
            {
                return this.uMREZField;
            }
            set
            {
                this.uMREZField = value;
            }
        }
    }

}
