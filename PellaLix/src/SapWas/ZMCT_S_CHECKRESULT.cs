using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace SapWas
{

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlTypeAttribute(Namespace = "urn:sap-com:document:sap:rfc:functions")]
    [DebuggerStepThroughAttribute()]
    public class ZMCT_S_CHECKRESULT
    {

        private string bESTBEFOREEXPIREDFLAGField;

        private string cONTAINERIDField;

        private string dELIVERYNUMBERField;

        private string iNCOMPLETEFLAGField;

        private string iNVALIDCUSTOMERFLAGField;

        private string iTEMNUMBERField;

        private string oFFLINEFLAGField;

        private string pICKINGNUMBERField;

        private string pICKINGTYPEField;

        private int rETESTField;

        private int rETESTFILLINGField;

        private int rETESTMDMField;

        private int rETESTSTOField;

        private string tEMPBARCODEFLAGField;

        private string tEMPCONTFLAGField;

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 0)]
        public string BESTBEFOREEXPIREDFLAG
        {
            get
            {
                return this.bESTBEFOREEXPIREDFLAGField;
            }
            set
            {
                this.bESTBEFOREEXPIREDFLAGField = value;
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
        public string DELIVERYNUMBER
        {
            get
            {
                return this.dELIVERYNUMBERField;
            }
            set
            {
                this.dELIVERYNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 3)]
        public string INCOMPLETEFLAG
        {
            get
            {
                return this.iNCOMPLETEFLAGField;
            }
            set
            {
                this.iNCOMPLETEFLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 4)]
        public string INVALIDCUSTOMERFLAG
        {
            get
            {
                return this.iNVALIDCUSTOMERFLAGField;
            }
            set
            {
                this.iNVALIDCUSTOMERFLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 5)]
        public string ITEMNUMBER
        {
            get
            {
                return this.iTEMNUMBERField;
            }
            set
            {
                this.iTEMNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 6)]
        public string OFFLINEFLAG
        {
            get
            {
                return this.oFFLINEFLAGField;
            }
            set
            {
                this.oFFLINEFLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 7)]
        public string PICKINGNUMBER
        {
            get
            {
                return this.pICKINGNUMBERField;
            }
            set
            {
                this.pICKINGNUMBERField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 8)]
        public string PICKINGTYPE
        {
            get
            {
                return this.pICKINGTYPEField;
            }
            set
            {
                this.pICKINGTYPEField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 9)]
        public int RETEST
        {
            get
            {
                return this.rETESTField;
            }
            set
            {
                this.rETESTField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 10)]
        public int RETESTFILLING
        {
            get
            {
                return this.rETESTFILLINGField;
            }
            set
            {
                this.rETESTFILLINGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 11)]
        public int RETESTMDM
        {
            get
            {
                return this.rETESTMDMField;
            }
            set
            {
                this.rETESTMDMField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 12)]
        public int RETESTSTO
        {
            get
            {
                return this.rETESTSTOField;
            }
            set
            {
                this.rETESTSTOField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 13)]
        public string TEMPBARCODEFLAG
        {
            get
            {
                return this.tEMPBARCODEFLAGField;
            }
            set
            {
                this.tEMPBARCODEFLAGField = value;
            }
        }

        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, Order = 14)]
        public string TEMPCONTFLAG
        {
            get
            {
                return this.tEMPCONTFLAGField;
            }
            set
            {
                this.tEMPCONTFLAGField = value;
            }
        }
    }

}
