/*
 * Plain Prism event with a string payload and no replay cache.
 */
using Prism.Events;

namespace BabelGlobalUtil.Events
{
    public class OnOkClickedBarcodeEvent : PubSubEvent<string>
    {

    }
}
