namespace Vallalor.Babel.BO
{
    using SapWas;
    using System;

    /// <summary>
    /// Object holding the different possible search criteria
    /// </summary>
    public class SearchCriterium
    {
        /// <summary>
        /// Both values are set once by the constructor and never change. Neither is checked, so
        /// either may be null or empty.
        /// </summary>
        private string containerNumb;
        private string manufCylNumber;

        /// <summary>
        /// Initializes a new instance of the SearchCriterium class.
        /// </summary>
        /// <param name="containerNumb">The container numb.</param>
        /// <param name="manufCylNumber">The manuf cyl number.</param>
        public SearchCriterium(string containerNumb, string manufCylNumber)
        {
            this.containerNumb = containerNumb;
            this.manufCylNumber = manufCylNumber;
        }

        /// <summary>
        /// Gets the container numb.
        /// </summary>
        public string ContainerNumb
        {
            get { return this.containerNumb; }
        }

        /// <summary>
        /// Gets the manuf cyl number.
        /// </summary>
        public string ManufCylNumber
        {
            get { return this.manufCylNumber; }
        }
        
    }
}
