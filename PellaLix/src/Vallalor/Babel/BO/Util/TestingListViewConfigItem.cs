/*
 * Wraps one column configuration row, exposing its index, width and property name. It maps known
 * property names to a localized header text and to a search criterion.
 */
using SapWas;

namespace Vallalor.Babel.BO.Util
{
    public class TestingListViewConfigItem : ABoUtil
    {
        /// <summary>
        /// Source of all values; nothing is copied or validated here.
        /// </summary>
        private ZMCT_TEST_CONFIG config;

        private const string propertyBarcode = "BARCODE";
        private const string propertyContainerNumb = "CONTAINERNUMB";
        private const string propertyCustomerNumber = "CUSTOMERNUMBER";
        private const string propertyManufacturerId = "MANUFACTURERID";
        private const string propertyManufcylnumber = "MANUFCYLNUMBER";
        private const string propertyStampedFor = "STAMPEDFOR";

        public TestingListViewConfigItem(ZMCT_TEST_CONFIG config)
        {
            this.config = config;
        }

        public int ColumnIndex
        {
            get { return config.COLUMN_INDEX; }
        }

        public int ColumnWidth
        {
            get { return config.COLUMN_WIDTH; }
        }

        public string PropertyName
        {
            get { return config.PROPERTY_NAME; }
        }

        /// <summary>
        /// Header text comes from the resource manager. Some names are used directly as resource
        /// keys, others map to TESTING_ keys; any other name gives an empty header.
        /// </summary>
        public string PropertyText
        {
            get {
                switch (PropertyName)
                {
                    case propertyBarcode:
                        return manager.GetString(propertyBarcode);

                    case propertyContainerNumb:
                        return manager.GetString("TESTING_OWNER_CYLNUM");

                    case propertyCustomerNumber:
                        return manager.GetString(propertyCustomerNumber);

                    case propertyManufacturerId:
                        return manager.GetString("TESTING_MANUFACTURER");

                    case propertyManufcylnumber:
                        return manager.GetString("TESTING_MANUF_CYLNUM");

                    case propertyStampedFor:
                        return manager.GetString(propertyStampedFor);

                    default:
                        return string.Empty;
                }
            }
        }

        public bool IsBarcodeColumn
        {
            // Throws when PropertyName is null, unlike the switches, which send null to their
            // default branch.
            get { return PropertyName.Equals(propertyBarcode); }
        }

        public TestSearchCriteria SearchCriteria
        {
            get
            {
                switch (PropertyName)
                {
                    case propertyBarcode:
                        return TestSearchCriteria.Barcode;

                    case propertyContainerNumb:
                        return TestSearchCriteria.Containernumb;

                    case propertyCustomerNumber:
                        return TestSearchCriteria.CustomerNumber;

                    case propertyManufacturerId:
                        return TestSearchCriteria.ManufacturerId;

                    case propertyManufcylnumber:
                        return TestSearchCriteria.ManufCylNumber;

                    case propertyStampedFor:
                        return TestSearchCriteria.StampedFor;

                    default:
                        // Unknown property names fall back to searching by barcode.
                        return TestSearchCriteria.Barcode;
                }
            }
        }
    }
}
