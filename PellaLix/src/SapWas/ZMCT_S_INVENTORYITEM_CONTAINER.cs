using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_INVENTORYITEM_CONTAINER
    {

        private string cONTAINERIDField;

        private sbyte eRRORCODEField;

        private string iTEMField;

        private string mOVEMENTSTATUSField;

        private string pHYSINVENTORYField;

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
        public sbyte ERRORCODE
        {
            get
            {
                return this.eRRORCODEField;
            }
            set
            {
                this.eRRORCODEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 2)]
        public string ITEM
        {
            get
            {
                return this.iTEMField;
            }
            set
            {
                this.iTEMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string MOVEMENTSTATUS
        {
            get
            {
                return this.mOVEMENTSTATUSField;
            }
            set
            {
                this.mOVEMENTSTATUSField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string PHYSINVENTORY
        {
            get
            {
                return this.pHYSINVENTORYField;
            }
            set
            {
                this.pHYSINVENTORYField = value;
            }
        }
    }

}
