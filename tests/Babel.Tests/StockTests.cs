/*
 * Both tests log in and open a menu by tap, then submit a number that does not exist and check the
 * refusal text. They then submit a valid number, scan containers, and check both the transcript
 * and the JSON state read afterwards. Scripts go to app.Run directly, with no shared login helper.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Babel.Tests
{
    /// <summary>
    /// Stock-taking (menu Stocktaking, Z_MCT_SOAP_GET_INVENTORY / SET_INVENTORY) driven as the user
    /// does against the SAP stand-in (world.stock.json: document 8000090001 of the current year,
    /// storage location 0001, full oxygen item 001 and cap item 002) and LIMS (menu LIMS,
    /// Z_MCT_SOAP_GET_LIMS_DOCUMENT / COMPLETE_LIMS; process order 8000090011 of sales order
    /// 8000090012 item 10, empty cylinders 19000011-19000013).
    /// </summary>
    public class StockTests
    {
        [Fact]
        public void StockTakingCountsTheScannedContainersAfterAnUnknownDocumentIsRefusedAndKeepsOneScannedTwiceOnCancel()
        {
            using var app = AppRun.Start();
            // 19000002 is scanned twice; the count for item 001 must still be 2, and the duplicate
            // message must appear.
            string output = app.Run("type 3 MEYER", "type 4 secret", "tap 8", "tap 32",
                "type 2 8000099999", "tap 7", "tap 8",
                "type 2 8000090001", "tap 7",
                "type 2 19000001", "enter", "type 2 19000002", "enter", "type 2 19000002", "enter", "tap 7", "type 2 200100", "enter", "type 2 3", "tap 4", "tap 7");
            Assert.Contains("Physical inventory document 8000099999 does not exist", output);
            Assert.Contains("Container 19000002 has already been picked.", output);
            Assert.Contains("Oxygen 50 l cylinder, full | Picked | 2", output);
            Assert.Contains("Cylinder cap | Picked | 3", output);
            Assert.Contains("The data was sent successfully.", output);
            JsonObject world = app.State();
            // First throws if the document is missing, failing the test.
            Assert.Equal("X", (string)world["inventories"]!.AsArray().Select(i => i!.AsObject()).First(i => (string)i["PHYSINVENTORY"] == "8000090001")["COUNTED"]);
            JsonObject item = world["inventoryItems"]!.AsArray().Select(i => i!.AsObject()).First(i => (string)i["ITEM"] == "001");
            Assert.Equal(2, (int)item["COUNTED_QTY"]);
            Assert.Equal(3, (int)world["inventoryItems"]!.AsArray().First(i => (string)i!["ITEM"] == "002")!["COUNTED_QTY"]);
            // Filters on movement type "11" and the "19" barcode prefix, and expects exactly two
            // movements after three scans of two barcodes.
            Assert.Equal(2, world["movements"]!.AsArray().Count(m => (string)m!["MOVEMENTTYPE"] == "11" && ((string)m["BARCODE"]).StartsWith("19")));
        }

        [Fact]
        public void LimsCompletesTheScannedContainersAfterAnUnknownOrderIsRefused()
        {
            using var app = AppRun.Start();
            // The unknown order 8000090099 goes through taps 4, 5 and 5 before the valid order is
            // typed.
            string output = app.Run("type 3 MEYER", "type 4 secret", "tap 8", "tap 33",
                "type 3 8000090099", "tap 4", "tap 5", "tap 5",
                "type 3 8000090011", "tap 4",
                "type 2 19000011", "enter", "type 2 19000012", "enter", "tap 7");
            Assert.Contains("No LIMS document exists for process order 8000090099", output);
            Assert.Contains("The process order could not be read.", output);
            // The order typed as 8000090011 appears padded with leading zeros to 12 digits,
            // 008000090011, and the container check below expects the same padded form.
            Assert.Contains("PO: 008000090011 SO: 8000090012", output);
            Assert.Contains("Quantity: 2", output);
            Assert.Contains("=== LimsEnterDataView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            // Only the first LIMS document is read, by index 0.
            JsonObject document = world["limsDocuments"]!.AsArray()[0]!.AsObject();
            Assert.Equal("COMPLETED", (string)document["STATUS"]);
            // Order matters: Assert.Equal compares the container IDs as sequences.
            Assert.Equal(new[] { "STK-0011", "STK-0012" }, document["CONTAINERS"]!.AsArray().Select(c => (string)c));
            Assert.Equal("008000090011", (string)world["containers"]!.AsArray().First(c => (string)c!["BARCODE"] == "19000012")!["AUFNR"]);
        }
    }
}
