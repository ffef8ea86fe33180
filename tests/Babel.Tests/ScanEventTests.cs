/*
 * A scan published before anyone subscribes is held and handed to the first subscriber only, so
 * the second subscriber gets nothing. After ResetCache a late subscriber receives no scan, while
 * the first subscriber has received both scans.
 */
using BabelGlobalUtil.Events;
using Prism.Events;
using Xunit;

namespace Babel.Tests
{
    public class ScanEventTests
    {
        [Fact]
        public void ScanPublishedBeforeAPageSubscribesReachesItOnceUnlessReset()
        {
            var aggregator = new EventAggregator();
            var scanned = aggregator.GetEvent<BarcodeScannedEvent>();
            scanned.Publish(new BarcodeEventData("4711"));

            var first = new List<string>();
            scanned.Subscribe(e => first.Add(e.Barcode));
            var second = new List<string>();
            scanned.Subscribe(e => second.Add(e.Barcode));

            Assert.Equal(new[] { "4711" }, first);
            // The held scan already went to the first subscriber, so the second one starts empty.
            Assert.Empty(second);

            scanned.Publish(new BarcodeEventData("4712"));
            scanned.ResetCache();
            var late = new List<string>();
            scanned.Subscribe(e => late.Add(e.Barcode));
            Assert.Empty(late);
            Assert.Equal(new[] { "4711", "4712" }, first);
        }
    }
}
