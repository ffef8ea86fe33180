using System;
using BabelGlobalInterface;
using Vallalor.Babel.Util;


namespace Vallalor.Babel.BO.Util
{
    /// <summary>
    /// Used to return sorting parameters in the interface to the control.
    /// </summary>
    public class SortingParameter
    {
        /// <summary>
        /// Holds the sorting settings exactly as given, without checks or conversions.
        /// </summary>
        private SortDirection direction;
        private string returnFromPlant = string.Empty;
        /// <summary>
        /// The ComboBoxItem fields stay null after the parameterless constructor, while the string
        /// fields start empty.
        /// </summary>
        private ComboBoxItem containerState;
        private ComboBoxItem storageLocation;
        private ComboBoxItem stockType;
        /// <summary>
        /// StLocFrom and StLocTo are independent of StorageLocation, and nothing here keeps them
        /// consistent.
        /// </summary>
        private ComboBoxItem stLocFrom;
        private ComboBoxItem stLocTo;
        private string emptyMaterial = string.Empty;

        /// <summary>
        /// Intantiate an empty Sorting Param Object.
        /// </summary>
        public SortingParameter()
        {
        }

        /// <summary>
        /// Intantiate a Sorting Param Object.
        /// </summary>
        /// <param name="direction">The Sorting Direction.</param>
        /// <param name="returnFromPlant">The Plant returned from.</param>
        /// <param name="containerState">The ContainerState.</param>
        /// <param name="storageLocation">The Storage Location</param>
        /// <param name="stockType">The Stock Type for the Container.</param>
        /// <param name="stLocFrom">The Storage Location from.</param>
        /// <param name="stLocTo">The Storage Location to.</param>
        /// <param name="emptyMaterial">The Empty Material</param>
        public SortingParameter(SortDirection direction, string returnFromPlant, ComboBoxItem containerState, ComboBoxItem storageLocation, ComboBoxItem stockType, ComboBoxItem stLocFrom, ComboBoxItem stLocTo, string emptyMaterial)
        {
            this.direction = direction;
            // Null string arguments are stored as null, replacing the empty-string defaults.
            this.returnFromPlant = returnFromPlant;
            this.containerState = containerState;
            this.storageLocation = storageLocation;
            this.stockType = stockType;
            this.stLocFrom = stLocFrom;
            this.stLocTo = stLocTo;
            this.emptyMaterial = emptyMaterial;
        }

        /// <summary>
        /// Gets and sets the SortDirection.
        /// </summary>
        public SortDirection Direction 
        {
            get 
            {
                return direction;
            }
            set 
            {
                direction = value;
            }
        }

        /// <summary>
        /// Gets and sets the return from Plant.
        /// </summary>
        public string ReturnFromPlant 
        {
            get 
            {
                return returnFromPlant;
            }
            set 
            {
                returnFromPlant = value;
            }
        }

        /// <summary>
        /// Gets and sets the Container State.
        /// </summary>
        public ComboBoxItem ContainerState 
        {
            get 
            {
                return containerState;
            }
            set 
            {
                containerState = value;
            }
        }

        /// <summary>
        /// Gets and sets the Storage Location
        /// </summary>
        public ComboBoxItem StorageLocation 
        {
            get 
            {
                return storageLocation;
            }
            set 
            {
                storageLocation = value;
            }
        }
        
        /// <summary>
        /// Gets and sets the Stocktype
        /// </summary>
        public ComboBoxItem StockType 
        {
            get 
            {
                return stockType;
            }
            set 
            {
                stockType = value;
            }
        }
        
        /// <summary>
        /// Gets and sets the Storage Location from
        /// </summary>
        public ComboBoxItem StLocFrom 
        {
            get 
            {
                return stLocFrom;
            }
            set 
            {
                stLocFrom = value;
            }
        }
        
        /// <summary>
        /// Gets and sets the Storage Location to
        /// </summary>
        public ComboBoxItem StLocTo 
        {
            get 
            {
                return stLocTo;
            }

            set 
            {
                stLocTo = value;
            }
        }
        
        /// <summary>
        /// The Empty Material for the Sorting.
        /// </summary>
        public string EmptyMaterial 
        {
            get 
            {
                return emptyMaterial;
            }
            set 
            {
                emptyMaterial = value;
            }
        }
    }
}
