namespace Vallalor.Babel.BO
{
    using System;
    using System.Linq;
    using Vallalor.Babel.Interface;
    using Vallalor.Babel.Persistence;
    using SapWas;
    using PellaLix.Session;

    /// <summary>
    /// Wraps one SAP storage location. Its identity is plant plus location number.
    /// </summary>
    public class StorageLocation : APersistentObject, ICloneable, IMultipleChoiceItem
    {
        private ZMCT_S_STORAGE_LOCATION storageLocationData;

        private const string defaultStorageLocation = "0001";

        public StorageLocation(ZMCT_S_STORAGE_LOCATION storageLocationData)
        {
            this.storageLocationData = storageLocationData;
        }

        public StorageLocation()
        {
            this.storageLocationData = new ZMCT_S_STORAGE_LOCATION();
        }

        public static string DefaultStorageLocation
        {
            get { return StorageLocation.defaultStorageLocation; }
        }

        #region Attributes

        public string Werks
        {
            get { return storageLocationData.WERKS; }
            set { storageLocationData.WERKS = value; }
        }

        public virtual string Number
        {
            get { return storageLocationData.LGORT; }
            set { storageLocationData.LGORT = value; }
        }

        public string Description
        {
            get { return storageLocationData.LGOBE; }
            set { storageLocationData.LGOBE = value; }
        }

        public string Oid
        {
            get
            {
                // Derived from Werks and Number, for example "P1" and "L1" give "P1#L1". The
                // setter discards its value, so Oid always follows those two fields.
                return Werks + "#" + Number;
            }
            set { }
        }
        #endregion

        /// <summary>
        /// Gets the multiple choice text.
        /// </summary>
        /// <value>
        /// The multiple choice text.
        /// </value>
        public virtual string MultipleChoiceText
        {
            get
            {
                // Number and description joined with " - ", for example "L1 - Main". The same
                // format is used by MultipleChoiceTextLineSeparated and GetStLocText.
                return this.Number + " - " + this.Description;
            }
        }

        /// <summary>
        /// Gets the multiple choice text line separated.
        /// </summary>
        /// <value>
        /// The multiple choice text line separated.
        /// </value>
        public string MultipleChoiceTextLineSeparated
        {
            get
            {
                return this.Number + " - " + this.Description;
            }
        }

        /// <summary>
        /// Returns a string representation of this storage location
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// The Babel Framework internal unique identifier
        /// </summary>
        public override object GetIdentifier()
        {
            // The type name prefix keeps this identifier apart from other persistent types that
            // share a plant and number.
            return GetType().ToString() + "#" + Werks + "#" + Number;
        }
        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public object Clone()
        {
            
            return new StorageLocation(this.storageLocationData);
        }
        #endregion

        public static string GetStLocText(ISession session, string lgOrt)
        {
            // Looks only in the current session plant and takes the first exact match. An unknown
            // number is returned unchanged.
            StorageLocation sl = (from i in session.Plant.StorageLocations
                                  where i.Number ==lgOrt
                                  select i).FirstOrDefault();
            if (sl == null)
            {
                return lgOrt;
            }
            return sl.MultipleChoiceText;
        }
    }
}
