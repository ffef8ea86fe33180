using System.Collections.Generic;
using Vallalor.Babel.Persistence;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// This class represents a abstract deliverable.
    /// </summary>
    public abstract class ADeliverable : APersistentObject, IDeliverable
	{
		// Goods issue status constants
		public const string StatusPicked = "01";
		public const string StatusPicked4Shipment = "02";
		public const string StatusLoaded = "03";
		public const string StatusUploadFailed = "04";
		public const string StatusUploaded = "05";
		public const string StatusUpdated = "06";

        /// <summary>
        /// Hold's the goods issue item list with each item representing products
        /// and their containers.
        /// </summary>
        private List<IItem> items = new List<IItem>();
        
        /// <summary>
        /// Default usefull constructor.
        /// </summary>
        protected ADeliverable()
        {
        }

        /// <summary>
        /// Setter/Getter for the picked property.
        /// </summary>
        public abstract bool IsPicked
        {
            get;
            set;
        }

        /// <summary>
        /// Setter/Getter for the number property.
        /// </summary>
        public abstract string Number
        {
            get;
            set;
        }

		/// <summary>
		/// Returns the max. item number currently used.
		/// </summary>
		public abstract string MaxItemNumber
		{
            get;
        }

        /// <summary>
        /// Returns the items of the delivery note.
        /// </summary>
        public virtual List<IItem> Items
        {
            // Returns the live list, so callers add and remove items on it directly.
            get { return this.items; }
        }

        /// <summary>
        /// Checks whether subclasses are loaded.
        /// </summary>
        public virtual bool IsLoaded
        {
            // Defaults to false; subclasses override it.
            get { return false; }
        }

        
        /// <summary>
        /// Checks whether an goods movement has been uploaded.
        /// </summary>
        public virtual bool IsUpdated
        {
            get { return false; }
        }

        /// <summary>
        /// Method returns the primary key of this object
        /// instance.
        /// 
        /// Term: primary key = delivery number
        /// 
        /// @return primary key of delivery note
        /// </summary>
        public override object GetIdentifier()
        {
            // Combines the namespace-qualified runtime type name, "#" and the number. For Number
            // "4711" this gives the full type name followed by "#4711", so different subclasses
            // with the same number get different keys.
            return this.GetType().ToString() + "#" + Number;
        }
	}
}
