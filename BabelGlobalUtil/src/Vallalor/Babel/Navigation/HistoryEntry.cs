/*
 * Records one visited view for the history stack, together with the back nodes gathered from its
 * mappings and a settable flag for marking a return point.
 */
using System.Collections.Generic;

namespace Vallalor.Babel.Navigation
{
    public class HistoryEntry
    {
        private List<Backnode> backnodes;
        private string target;
        private bool returnMark = false;

        public HistoryEntry(string target, List<Backnode> backnodes)
        {
            this.target = target;
            this.backnodes = backnodes;
        }

        public string Target
        {
            get { return target; }
        }

        public List<Backnode> Backnodes
        {
            get { return backnodes; }
        }

        public bool IsReturnMark
        {
            get { return returnMark; }
            set { returnMark = value; }
        }
    }

}
