/*
 * A numbered document with a read-only item list; IsPicked can be set, while IsLoaded and
 * IsUpdated can only be read.
 */
using System.Collections.Generic;

namespace Vallalor.Babel.BO
{
    public interface IDeliverable
    {
        public bool IsPicked { get; set; }
        public bool IsLoaded { get; }
        public bool IsUpdated { get; }
        public string Number { get; set; }
        public List<IItem> Items { get;  }
    }
}
