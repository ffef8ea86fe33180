using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_GASCODE
    {

        private string eMPTY_REDEDICATIONField;

        private string fILLINGField;

        private string fULL_REDEDICATIONField;

        private string gASCODE1Field;

        private string gASCODE2Field;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string EMPTY_REDEDICATION
        {
            get
            {
                return this.eMPTY_REDEDICATIONField;
            }
            set
            {
                this.eMPTY_REDEDICATIONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 1)]
        public string FILLING
        {
            get
            {
                return this.fILLINGField;
            }
            set
            {
                this.fILLINGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string FULL_REDEDICATION
        {
            get
            {
                return this.fULL_REDEDICATIONField;
            }
            set
            {
                this.fULL_REDEDICATIONField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string GASCODE1
        {
            get
            {
                return this.gASCODE1Field;
            }
            set
            {
                this.gASCODE1Field = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string GASCODE2
        {
            get
            {
                return this.gASCODE2Field;
            }
            set
            {
                this.gASCODE2Field = value;
            }
        }
    }

}
