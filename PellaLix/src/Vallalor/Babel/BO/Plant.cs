/*
 * Wraps a plant-data record as a persistent business object with read/write properties and a list
 * of the plant's storage locations. Plants are ordered by their Werks value, and the identifier is
 * built from the runtime type and Werks. Clone passes the same record to the new plant and clones
 * each storage location into its own list.
 */
using System;
using System.Collections.Generic;

using Vallalor.Babel.Persistence;

namespace Vallalor.Babel.BO
{
    public class Plant : APersistentObject, ICloneable, IComparable
    {
        private SapWas.ZMCT_S_PLANTDATA plantData;
        /// <summary>
        /// Initialised at declaration so both constructors start with an empty list. There is no
        /// setter, so callers fill it through the reference returned by StorageLocations.
        /// </summary>
        private List<StorageLocation> storageLocations = new List<StorageLocation>();

        public Plant(SapWas.ZMCT_S_PLANTDATA plantData)
        {
            // The record is stored as given, with no defaults. GM_TESTERS must be non-null here,
            // or CreateGmTesters and CreateGmTesters4All throw.
            this.plantData = plantData;
        }
        public Plant()
        {
            // Every field is set to empty, so the getters return "" instead of null and the
            // GM_TESTERS checks work on a fresh plant.
            this.plantData = new SapWas.ZMCT_S_PLANTDATA();
            this.plantData.COMPANYCODE = String.Empty;
            this.plantData.NAME1 = String.Empty;
            this.plantData.ORT01 = String.Empty;
            this.plantData.PSTLZ = String.Empty;
            this.plantData.STRAS = String.Empty;
            this.plantData.TEL_NUMBER = String.Empty;
            this.plantData.VKORG = String.Empty;
            this.plantData.WERKS = String.Empty;
            this.plantData.DEPALLET_STO = String.Empty;
            this.plantData.GM_TESTERS = String.Empty;
        }

        public virtual List<StorageLocation> StorageLocations
        {
            get
            {
                return this.storageLocations;
            }
        }

        public String CompanyCode
        {
            get
            {
                return plantData.COMPANYCODE;
            }
            set
            {
                this.plantData.COMPANYCODE = value;
            }
        }
        public String Name1
        {
            get
            {
                return plantData.NAME1;
            }
            set
            {
                this.plantData.NAME1 = value;
            }
        }

        public String Ort01
        {
            get
            {
                return plantData.ORT01;
            }
            set
            {
                this.plantData.ORT01 = value;
            }
        }

        public String Pstlz
        {
            get
            {
                return plantData.PSTLZ;
            }
            set
            {
                this.plantData.PSTLZ = value;
            }
        }

        public String Stras
        {
            get
            {
                return plantData.STRAS;
            }
            set
            {
                this.plantData.STRAS = value;
            }
        }

        public String VkOrg
        {
            get
            {
                return plantData.VKORG;
            }
            set
            {
                this.plantData.VKORG = value;
            }
        }
        public virtual String Werks
        {
            get
            {
                return plantData.WERKS;
            }
            set
            {
                this.plantData.WERKS = value;
            }
        }
        /// <summary>
        /// Example: WERKS "1000" and NAME1 "North" give "1000 - North". ToString returns this text
        /// too.
        /// </summary>
        public String Description
        {
            get
            {
                return plantData.WERKS + " - " + plantData.NAME1;
            }
        }

        public String TelephoneNumber
        {
            get
            {
                return plantData.TEL_NUMBER;
            }
            set
            {
                this.plantData.TEL_NUMBER = value;
            }
        }

        public String DePalletSto
        {
            get
            {
                return plantData.DEPALLET_STO;
            }
            set
            {
                this.plantData.DEPALLET_STO = value;
            }
        }

        public String GmTesters
        {
            get
            {
                return plantData.GM_TESTERS;
            }
        }
        /// <summary>
        /// True for any non-empty code, including "A", which also makes CreateGmTesters4All true.
        /// </summary>
        public Boolean CreateGmTesters
        {
            get
            {
                return !plantData.GM_TESTERS.Equals(String.Empty);
            }
        }
        public Boolean CreateGmTesters4All
        {
            get
            {
                return plantData.GM_TESTERS.Equals("A");
            }
        }

        /// <summary>
        /// Linear scan that stops at the first location whose Number equals the argument exactly.
        /// It returns false for an empty list.
        /// </summary>
        public virtual Boolean HasStorageLocation(String storageLocation)
        {
            foreach (StorageLocation sl in storageLocations)
                if (sl.Number.Equals(storageLocation))
                    return true;
            return false;
        }

        /// <summary>
        /// A null or non-Plant argument returns 1, so this plant sorts after it. Otherwise Werks is
        /// compared with culture-sensitive string ordering, and a null Werks on this plant throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            Plant other = obj as Plant;
            if (other == null) return 1;
            return this.Werks.CompareTo(other.Werks);
        }

        public Object Clone()
        {
            // The clone gets this.plantData itself, not a rebuilt record. Only the storage
            // locations are cloned one by one.
            Plant cloneObj = new Plant(this.plantData);
            foreach (StorageLocation sl in this.StorageLocations)
                cloneObj.StorageLocations.Add(sl.Clone() as StorageLocation);
            return cloneObj;
        }
        /// <summary>
        /// Example: a Plant with Werks "1000" gives "Vallalor.Babel.BO.Plant#1000". GetType reports
        /// the runtime type, so a subclass yields its own type name.
        /// </summary>
        public override object GetIdentifier()
        {
            return this.GetType().ToString() + "#" + Werks;
        }
        public override String ToString()
        {
            return this.Description;
        }
    }
}
