/*
 * Nests three payload-less Prism event types, which are told apart only by type.
 */
using Prism.Events;

namespace BabelGlobalUtil.Events
{
    public class MessageKeys
    {
        public class StartEvent : PubSubEvent
        {
        }

        public class SleepEvent : PubSubEvent
        {
        }

        public class ResumeEvent : PubSubEvent
        {
        }
    }
}
