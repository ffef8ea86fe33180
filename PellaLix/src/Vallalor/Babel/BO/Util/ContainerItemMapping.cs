using System.Collections.Generic;
using System.Collections;

namespace Vallalor.Babel.BO.Util
{
    /// <summary>
    /// mapping of container items and containers
    /// </summary>
    public class ContainerItemMapping
    {
        private List<IContainer> extraLoadContainer = new List<IContainer>();

        /// <summary>
        /// bool that shows that containers has extraload
        /// </summary>
        public bool HasExtraLoad
        {
            get
            {
                return extraLoadContainer.Count > 0;
            }
        }

        /// <summary>
        /// list of container with extraload
        /// </summary>
        public List<IContainer> ExtraLoad
        {
            get
            {
                // Returns the live list, so changes made by callers affect HasExtraLoad.
                return extraLoadContainer;
            }
        }

        /// <summary>
        /// Keyed by container. Hashtable.Add throws ArgumentException when a container is added
        /// twice. The setter replaces the whole table.
        /// </summary>
        private Hashtable mapping = new Hashtable();

        /// <summary>
        /// mapping container <-> container items
        /// </summary>
        public Hashtable Mapping
        {
            get
            {
                return mapping;
            }
            set
            {
                mapping = value;
            }
        }
        /// <summary>
        /// adding a (container, container items) pair to the mapping
        /// </summary>
        public void Add(IContainer container, IItem item)
        {
            mapping.Add(container, item);
        }

        /// <summary>
        /// registering a container that has extra load
        /// </summary>
        public void AddExtraLoad(IContainer container)
        {
            // Duplicates are not checked, so the same container can be registered twice.
            extraLoadContainer.Add(container);
        }
    }

}
