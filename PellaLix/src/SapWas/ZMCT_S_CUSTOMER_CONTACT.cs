using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_CUSTOMER_CONTACT
    {

        private string dEFPAField;

        private string kUNN2Field;

        private string kUNNRField;

        private string nAME1Field;

        private string nAME2Field;

        private string oRT01Field;

        private string pARVWField;

        private string pARZAField;

        private string pSTLZField;

        private string rEGIOField;

        private string sPARTField;

        private string sTRASField;

        private string tELF1Field;

        private string vKORGField;

        private string vTWEGField;

        private string zZ_EXTRALOADField;

        private string zZ_MAX_CYL_PROD_YEARField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string DEFPA
        {
            get
            {
                return this.dEFPAField;
            }
            set
            {
                this.dEFPAField = value;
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
        public string NAME1
        {
            get
            {
                return this.nAME1Field;
            }
            set
            {
                this.nAME1Field = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string NAME2
        {
            get
            {
                return this.nAME2Field;
            }
            set
            {
                this.nAME2Field = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string ORT01
        {
            get
            {
                return this.oRT01Field;
            }
            set
            {
                this.oRT01Field = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string PARVW
        {
            get
            {
                return this.pARVWField;
            }
            set
            {
                this.pARVWField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string PARZA
        {
            get
            {
                return this.pARZAField;
            }
            set
            {
                this.pARZAField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string PSTLZ
        {
            get
            {
                return this.pSTLZField;
            }
            set
            {
                this.pSTLZField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public string REGIO
        {
            get
            {
                return this.rEGIOField;
            }
            set
            {
                this.rEGIOField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public string STRAS
        {
            get
            {
                return this.sTRASField;
            }
            set
            {
                this.sTRASField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public string TELF1
        {
            get
            {
                return this.tELF1Field;
            }
            set
            {
                this.tELF1Field = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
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

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 15)]
        public string ZZ_EXTRALOAD
        {
            get
            {
                return this.zZ_EXTRALOADField;
            }
            set
            {
                this.zZ_EXTRALOADField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 16)]
        public string ZZ_MAX_CYL_PROD_YEAR
        {
            get
            {
                return this.zZ_MAX_CYL_PROD_YEARField;
            }
            set
            {
                this.zZ_MAX_CYL_PROD_YEARField = value;
            }
        }
    }

}
