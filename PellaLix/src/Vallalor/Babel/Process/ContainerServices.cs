/*
 * Holds the container list positions and services gathered for one plant, plus lists of added and
 * removed positions. Callers fill all of these through the returned lists. Ready2Process is true
 * once at least one container position is present, and Reset empties all four lists at once.
 */
using Vallalor.Babel.BO;
using System;
using System.Collections.Generic;

namespace Vallalor.Babel.Process
{
    public class ContainerServices
    {
        private Plant plant;
        private string testDate = string.Empty;

        private List<ContainerListPosition> container = new List<ContainerListPosition>();

        /// <summary>
        /// These public fields are the same list instances that the AddedContainer and
        /// RemovedContainer properties return, so changes made through either are shared.
        /// </summary>
        public List<ContainerListPosition> addedContainer = new List<ContainerListPosition>();
        public List<ContainerListPosition> removedContainer = new List<ContainerListPosition>();

        private List<IService> services = new List<IService>();

        public ContainerServices(Plant plant)
        {
            this.plant = plant;
        }

        #region Properties

        public virtual List<ContainerListPosition> Container
        {
            get { return container; }
        }

        public List<IService> Services
        {
            get { return services; }
        }

        public Boolean Ready2Process
        {
            get { return this.container.Count > 0; }
        }

        public virtual List<ContainerListPosition> AddedContainer
        {
            get { return addedContainer; }
        }

        public virtual List<ContainerListPosition> RemovedContainer
        {
            get { return removedContainer; }
        }

        #endregion

        /// <summary>
        /// Clears the lists in place rather than replacing them, so references handed out earlier
        /// by the properties see the empty state.
        /// </summary>
        public void Reset()
        {
            container.Clear();
            services.Clear();
            addedContainer.Clear();
            removedContainer.Clear();
        }
    }
}
