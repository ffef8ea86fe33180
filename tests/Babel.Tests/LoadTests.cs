/*
 * An end-to-end test drives the app with scripted commands through AppRun and reads each run's
 * screen text and the JSON world state it leaves behind. The first run logs in online, loads tour
 * 8000020001 and checks that the tour and both deliveries reach status 03. Each later run starts
 * the program again on the same stored data: an offline login with a wrong password is refused,
 * each delivery is delivered in its own run, and a last run enters the end performance data and
 * uploads. The final state must show status 06 throughout, the delivered barcodes and their
 * customer numbers.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Babel.Tests
{
    public class LoadTests
    {
        /// <summary>
        /// The driver loads tour 8000020001, restarts into offline delivery (offline login), delivers
        /// both deliveries of the tour on the device and uploads them with the end performance data.
        /// </summary>
        [Fact]
        public void LoadedTourIsDeliveredOfflineAndUploadedToSap()
        {
            // The using declaration disposes the runner when the test method ends, and every Run
            // below works on this one instance and its data.
            using var app = AppRun.Start();
            string load = app.Run(
                "type 3 DRIVER", "type 4 driver", "tap 8",
                "tap 3", "type 2 8000020001", "enter 2", "tap 5", "tap 7",
                "type 4 1000", "tap 5");
            // The load screen lists the tour with both deliveries as row #0, so a missing delivery
            // fails here before the state checks.
            Assert.Contains("#0: Tour | 8000020001 | Delivery | 8000020011 | Delivery | 8000020012", load);
            Assert.Contains("Are you fit to drive today?", load);
            Assert.Contains("=== DeliveryEnterDeliveryNumberView ===", AppRun.LastScreen(load));
            JsonObject world = app.State();
            // Single throws when no delivery or more than one carries the number, so each lookup
            // also checks that the number is unique.
            JsonObject Delivery(string number) => world["deliveries"]!.AsArray().Select(d => d!.AsObject()).Single(d => d["DELIVERY_NUMBER"]!.ToString() == number);
            Assert.Equal("03", world["shipments"]!.AsArray().Single(s => s!["SHIPMENT_NUMBER"]!.ToString() == "8000020001")!["STATUS"]!.ToString());
            Assert.Equal("03", Delivery("8000020011")["STATUS"]!.ToString());
            Assert.Equal("03", Delivery("8000020012")["STATUS"]!.ToString());

            // The program started again logs in offline (no plant field) against the stored user.
            string login = AppRun.LastScreen(app.Run("type 3 DRIVER", "type 4 wrong", "tap 6", "wait"));
            Assert.Contains("Wrong password", login);
            Assert.DoesNotContain("Plant", login);

            // One delivery per start: the print layouts can be built once per process.
            string first = app.Run(
                "type 3 DRIVER", "type 4 driver", "tap 6", "wait",
                "type 2 8000020011", "tap 3", "wait", "tap 2",
                "type 2 12000001", "enter 2", "type 2 12000002", "enter 2", "tap 6", "wait",
                "tap 9", "tap 12", "wait", "type 3 Smith", "tap 6", "tap 8", "wait");
            Assert.Contains("Oxygen 50 l cylinder, full | Delivered | 2 | Ordered | 2", first);
            Assert.Contains("=== DeliverySelectPrintLanguageView ===", first);
            Assert.Contains("=== DeliveryEnterDeliveryNumberView ===", AppRun.LastScreen(first));
            string second = app.Run(
                "type 3 DRIVER", "type 4 driver", "tap 6", "wait",
                "type 2 8000020012", "tap 3", "wait", "tap 9", "tap 12", "wait", "tap 8", "wait");
            Assert.Contains("=== DeliveryEnterDeliveryNumberView ===", AppRun.LastScreen(second));

            string upload = app.Run(
                "type 3 DRIVER", "type 4 driver", "tap 6", "wait",
                "tap 4", "wait", "type 3 1100", "type 4 0", "type 5 30", "type 6 1000", "tap 7", "wait", "wait");
            Assert.Contains("=== DeliveryEndPerformanceDataView ===", upload);
            string end = AppRun.LastScreen(upload);
            Assert.Contains("=== GlLoginView ===", end);
            Assert.Contains("Plant", end);

            // Delivery and Customer capture the world variable rather than the object, so after
            // this reassignment they read the state left by the upload.
            world = app.State();
            Assert.Equal("06", world["shipments"]!.AsArray().Single(s => s!["SHIPMENT_NUMBER"]!.ToString() == "8000020001")!["STATUS"]!.ToString());
            Assert.Equal("06", Delivery("8000020011")["STATUS"]!.ToString());
            // Sorting makes the comparison independent of the order in which the scans were
            // stored.
            Assert.Equal(new[] { "12000001", "12000002" }, Delivery("8000020011")["DELIVERED"]!.AsArray().Select(c => c!["BARCODE"]!.ToString()).OrderBy(b => b).ToArray());
            Assert.Equal("06", Delivery("8000020012")["STATUS"]!.ToString());
            string Customer(string barcode) => world["containers"]!.AsArray().Single(c => c!["BARCODE"]!.ToString() == barcode)!["CUSTOMERNUMBER"]!.ToString();
            Assert.Equal("0000100001", Customer("12000001"));
            Assert.Equal("0000100001", Customer("12000002"));
            // Barcode 12000003 was never scanned in a delivery run, so its customer number stays
            // empty while the two delivered cylinders take 0000100001.
            Assert.Equal(string.Empty, Customer("12000003"));
        }
    }
}
