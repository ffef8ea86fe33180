using System;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// A deliverable that only lists containers, for containers that stay unchanged. It is never
    /// booked; its items are ContainerListItems.
    /// </summary>
    public class ContainerList : ADeliverable
    {
        private bool picked = false;
        private string number = String.Empty;

        public ContainerList()
        {
        }

        public override bool IsPicked
        {
            get { return picked; }
            set { picked = value; }
        }

        public override string Number
        {
            get { return number; }
            set { number = value; }
        }

        /// <summary>
        /// The items are numbered by their position, starting with 1.
        /// </summary>
        public override string MaxItemNumber
        {
            get { return Items.Count.ToString(); }
        }
    }
}
