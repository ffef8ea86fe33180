/*
 * Holds one queued unit of work: an ordered list of statement strings added through AddItem, plus
 * a flag that marks the unit as a backup request instead of a set of statements.
 */
using System.Collections.Generic;

namespace Vallalor.Babel.Droid {
	/// <summary>
	/// Represents a worker (asynchronous) transaction with queried items.
	/// </summary>
	internal class AsyncTransaction {
		private List<string> items = new List<string>();

		public void AddItem(string item) {
			this.items.Add(item);
		}

        private bool isBackupRequest;

        public bool IsBackupRequest
        {
	        get { return isBackupRequest; }
	        set { isBackupRequest = value; }
        }


        public List <string> Items {get { return items; }}
    }
}
