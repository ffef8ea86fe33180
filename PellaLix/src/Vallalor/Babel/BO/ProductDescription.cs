/*
 * Wraps one backend product description record, exposing its product number, language, text and
 * unit as read/write properties and identifying it by language plus product number.
 */
using Vallalor.Babel.Persistence;

namespace Vallalor.Babel.BO
{
    public class ProductDescription : APersistentObject
    {
        private SapWas.ZMCT_S_PRODUCTDESCRIPTION description;

        public ProductDescription()
        {
            description = new SapWas.ZMCT_S_PRODUCTDESCRIPTION();
        }

        public ProductDescription(SapWas.ZMCT_S_PRODUCTDESCRIPTION description)
        {
            this.description = description;
        }

        /// <summary>
        /// Key of language and product number, such as 'DE#123456789'; it has no setter and follows
        /// the two properties.
        /// </summary>
        public string Oid
        {
            get { return Language + "#" + ProductNumber; }
        }

        public virtual string ProductNumber
        {
            set { description.PRODUCTNUMBER = value; }
            get { return description.PRODUCTNUMBER; }
        }

        public virtual string Language
        {
            set { description.LANGUAGE = value; }
            get { return description.LANGUAGE; }
        }

        public virtual string Description
        {
            set { description.DESCRIPTION = value; }
            get { return description.DESCRIPTION; }
        }

        public virtual string Unit
        {
            set { description.UNIT = value; }
            get { return description.UNIT; }
        }

        /// <summary>
        /// Runtime type name plus Oid, in the same form as Product.GetIdentifier.
        /// </summary>
        public override object GetIdentifier()
        {
            return this.GetType().ToString() + "#" + this.Oid;
        }
    }
}
