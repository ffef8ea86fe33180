/*
 * Row model for the testing list: display cells and the container id they belong to, plus
 * IsProcessed and IsMarked flags that start false and are set by callers.
 */
namespace Vallalor.Babel.BO.Util
{
    public class TestingListViewItem
    {
        private string containerId;
        private string[] subItems;
        private bool isProcessed;
        private bool isMarked;

        public TestingListViewItem(string[] subItems, string containerId)
        {
            this.containerId = containerId;
            // The array is stored as given, so changes through SubItems alter the row.
            this.subItems = subItems;
        }

        public string ContainerId
        {
            get { return containerId; }
        }

        public string[] SubItems
        {
            get { return subItems; }
        }

        public bool IsProcessed
        {
            get { return isProcessed; }
            set { isProcessed = value; }
        }

        public bool IsMarked
        {
            get { return isMarked; }
            set { isMarked = value; }
        }
    }
}
