/*
 * Plain Prism event with a bool payload and no replay.
 */
using Prism.Events;

namespace BabelGlobalUtil.Events
{
    public class ContinuousScanModeEvent : PubSubEvent<bool>
    {
        public ContinuousScanModeEvent()
        {
        }
    }
}
