/*
 * A single test replays one script. It is refused an unknown purchase order, opens a valid one
 * with a delivery note reference, enters batch data for the first cylinder, is refused a cylinder
 * not in the order, and scans the second cylinder. It then checks the transcript and the order,
 * receipt, container and movement records in the JSON state.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Babel.Tests
{
    /// <summary>
    /// Toll manufacturing (menu Toll manufacturing, Z_MCT_SOAP_GET_PURCHASE_ORDER / COMPLETE_TOLLMA)
    /// driven as the user does against the SAP stand-in (world.toll.json: purchase order 8000095001
    /// of vendor 0000295001, item 00010 two batch-managed argon cylinders with a shipping
    /// instruction to evaluate; empty argon cylinders 19500001-2, nitrogen cylinder 19500003).
    /// </summary>
    public class TollTests
    {
        [Fact]
        public void TollManufacturingReceivesThePurchaseOrderAfterAnUnknownOrderAndAContainerNotInTheOrderAreRefused()
        {
            using var app = AppRun.Start();
            string output = app.Run("type 3 MEYER", "type 4 secret", "tap 8", "tap 17",
                "type 2 8000099999", "tap 5", "tap 6",
                "type 2 8000095001", "type 3 LS-4711", "tap 5", "tap 2",
                "type 3 19500001", "tap 4", "type 2 TB2612", "type 3 31.12.2028", "tap 4",
                "pick 2 0", "tap 3",
                "type 3 19500003", "tap 4", "tap 9",
                "type 3 19500002", "tap 4", "tap 8");
            Assert.Contains("Purchase order 8000099999 does not exist", output);
            Assert.Contains("Argon Tolling GmbH", output);
            Assert.Contains("Shipping instruction kept", output);
            Assert.Contains("Container 19500003 is not needed for document 8000095001.", output);
            Assert.Contains("=== TollEnterPoNumberView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            Assert.Equal("RECEIVED", (string)world["purchaseOrders"]!.AsArray().First(p => (string)p!["PO_NUMBER"] == "8000095001")!["STATUS"]);
            // Single requires exactly one receipt record.
            JsonObject receipt = world["purchaseOrderReceipts"]!.AsArray().Single()!.AsObject();
            Assert.Equal("LS-4711", (string)receipt["REF_DOC_NO"]);
            // IDs are joined by a comma with no space, in this order.
            Assert.Equal("TOLL-0001,TOLL-0002", (string)receipt["CONTAINERIDS"]);
            var containers = world["containers"]!.AsArray().Select(c => c!.AsObject()).ToList();
            // Batch and best-before values are typed only after 19500001, yet both cylinders must
            // carry them.
            foreach (string barcode in new[] { "19500001", "19500002" })
            {
                JsonObject cylinder = containers.First(c => (string)c["BARCODE"] == barcode);
                Assert.Equal("02", (string)cylinder["STATUS"]);
                Assert.Equal("TB2612", (string)cylinder["BATCHNUMBER"]);
                Assert.Equal("31.12.2028", (string)cylinder["BESTBEFOREDATE"]);
            }
            // The refused cylinder must keep status 01, while the two received ones read 02.
            Assert.Equal("01", (string)containers.First(c => (string)c["BARCODE"] == "19500003")["STATUS"]);
            // Exactly two type 09 movements must reference the order, matching the two received
            // cylinders.
            Assert.Equal(2, world["movements"]!.AsArray().Count(m => (string)m!["MOVEMENTTYPE"] == "09" && (string)m["ORDERNUMBER"] == "8000095001"));
        }
    }
}
