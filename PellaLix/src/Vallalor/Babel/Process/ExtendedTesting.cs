/*
 * Holds the container list positions and testables gathered for an extended test at one plant,
 * plus lists of added and removed positions that callers fill through the returned lists. Until a
 * date is set, TestDate falls back to the current time formatted by StringUtil.ConvertDate. Reset
 * empties all four lists in place.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using System;
using System.Collections.Generic;

namespace Vallalor.Babel.Process
{
    public class ExtendedTesting
    {
        private Plant plant;
        private string testDate = string.Empty;

        private List<ContainerListPosition> container = new List<ContainerListPosition>();

        public List<ContainerListPosition> addedContainer = new List<ContainerListPosition>();
        public List<ContainerListPosition> removedContainer = new List<ContainerListPosition>();

        private List<ITestable> testables = new List<ITestable>();

        public ExtendedTesting(Plant plant)
        {
            this.plant = plant;
        }

        #region Properties

        public List<ContainerListPosition> Container
        {
            get { return container; }
        }

        public String TestDate
        {
            get
            {
                // While no date is set, the value is recomputed on every read, so two reads can
                // differ. Setting string.Empty brings back this fallback.
                if (this.testDate.Equals(string.Empty))
                {
                    return StringUtil.ConvertDate(DateTime.Now);
                }

                return this.testDate;
            }

            set
            {
                testDate = value;
            }
        }

        public List<ITestable> Testables
        {
            get { return testables; }
        }

        /// <summary>
        /// True once at least one container position is present. Testables are not considered.
        /// </summary>
        public Boolean Ready2Process
        {
            get { return this.container.Count > 0; }
        }

        public List<ContainerListPosition> AddedContainer
        {
            get { return addedContainer; }
        }

        public List<ContainerListPosition> RemovedContainer
        {
            get { return removedContainer; }
        }

        #endregion

        public void Reset()
        {
            // Clearing in place keeps earlier returned lists valid, and testDate is left
            // unchanged.
            container.Clear();
            testables.Clear();
            addedContainer.Clear();
            removedContainer.Clear();
        }
    }
}
