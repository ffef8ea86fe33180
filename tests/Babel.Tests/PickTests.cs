/*
 * Tests log in as PICKER and, through scripted commands, drive unloading, picking by document
 * number, picking from the worklist and the removal of a scanned ice bin, then check screen text
 * and the JSON state. Find returns the first row of a state table whose field text equals a given
 * value. The worklist test counts matching deliveries in every world*.json seed file to work out
 * which row to pick, so it depends on those seeds and on the list's newest-first order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Babel.Tests
{
    public class PickTests
    {
        private static JsonObject Find(JsonObject state, string table, string field, string value)
        {
            // First throws when no row matches and takes the first of several; a missing field
            // gives null, which never equals value.
            return state[table]!.AsArray().Select(n => n!.AsObject()).First(r => r[field]?.ToString() == value);
        }

        [Fact]
        public void UnloadingBooksTheScannedEmptiesBackAndRefusesAForeignContainer()
        {
            using var app = AppRun.Start();
            // Scans two empties, enters 3 for the untracked material 200100, is refused 13000004,
            // finishes with 13000002 and ends on the document number view.
            string output = app.Run("type 3 PICKER", "type 4 picker", "tap 8", "tap 4",
                "type 2 8000030001", "enter 2", "tap 5",
                "type 2 13000001", "enter 2", "type 2 200100", "enter 2", "type 2 3", "tap 4",
                "type 2 13000004", "enter 2", "tap 10",
                "type 2 13000002", "enter 2", "tap 9", "tap 11");
            Assert.Contains("Container 13000004 is not needed", output);
            Assert.Contains("Cylinder cap | Quantity | 3 | Ordered | 5", output);
            Assert.Contains("=== LoadEnterSapDocNumberView ===", AppRun.LastScreen(output));
            // The question's late fade-out must not close the message that follows it.
            Assert.Contains("Unloading 4900003001 has been created.", AppRun.LastScreen(output));

            JsonObject state = app.State();
            JsonObject unloading = state["unloadings"]!.AsArray()[0]!.AsObject();
            Assert.Equal("4900003001", Find(state, "deliveries", "DELIVERY_NUMBER", "8000030001")["UNLOAD_NUMBER"]?.ToString());
            var containers = unloading["CONTAINERS"]!.AsArray().Select(c => c!["BARCODE"] + "/" + c["EXCEPT_STATUS"]).ToList();
            // The three containers are stored in this order with their EXCEPT_STATUS: 13000003,
            // which was never scanned, carries 1, and the scanned empties carry 3.
            Assert.Equal(new[] { "13000001/3", "13000002/3", "13000003/1" }, containers);
            // This is the quantity typed for the untracked material.
            Assert.Equal("3", unloading["UNTRACKED"]![0]!["SCANNED_QUANTITY"]?.ToString());
            JsonObject empty = Find(state, "containers", "BARCODE", "13000001");
            // The booked empty moves to storage location 0002 and loses its customer number, while
            // the refused container stays at 0001.
            Assert.Equal("0002", empty["STORAGELOC"]?.ToString());
            Assert.Equal(string.Empty, empty["CUSTOMERNUMBER"]?.ToString());
            Assert.Equal("0001", Find(state, "containers", "BARCODE", "13000004")["STORAGELOC"]?.ToString());
        }

        [Fact]
        public void PickingByNumberPicksTheContainersAndTheUntrackedQuantity()
        {
            using var app = AppRun.Start();
            string output = app.Run("type 3 PICKER", "type 4 picker", "tap 8", "tap 2",
                "type 2 8000030002", "enter 2",
                "type 2 13000011", "enter 2",
                "type 2 13000021", "enter 2", "tap 10",
                "type 2 13000012", "enter 2", "type 2 200100", "enter 2", "type 2 3", "tap 4", "tap 9");
            // The second scan, 13000021, belongs to no item of 8000030002 and is refused with this
            // message.
            Assert.Contains("Container 13000021 is not needed for document 8000030002", output);
            Assert.Contains("Picked | 3 | Required | 3", output);
            Assert.Contains("Item type | TAN", output);
            Assert.Contains("=== PickEnterSapDocNumberView ===", AppRun.LastScreen(output));

            JsonObject delivery = Find(app.State(), "deliveries", "DELIVERY_NUMBER", "8000030002");
            // After picking, the delivery has status 01.
            Assert.Equal("01", delivery["STATUS"]?.ToString());
            var items = delivery["ITEMS"]!.AsArray();
            // PICKED holds the container ids of the scanned barcodes rather than the barcodes, and
            // comparing the JSON text also checks their order.
            Assert.Equal("[\"PICK-0011\",\"PICK-0012\"]", items[0]!["PICKED"]!.ToJsonString());
            // The second item's mass product line records the 3 typed for material 200100.
            Assert.Equal("3", items[1]!["MASSPROD"]![0]!["QUANTITY_PICKED"]?.ToString());
        }

        [Fact]
        public void PickingFromTheWorklistContinuesAsPicking()
        {
            // The worklist lists the plant's open and picked deliveries of every seed, newest number
            // first; the seed delivery's place follows from the seeds.
            int index = Directory.GetFiles(AppContext.BaseDirectory, "world*.json")
                .SelectMany(f => JsonNode.Parse(File.ReadAllText(f))!["deliveries"]?.AsArray() ?? new JsonArray())
                .Count(d => d!["VSTEL"]?.ToString() == "1000" && new[] { "", "01", "02" }.Contains(d["STATUS"]?.ToString() ?? "")
                    && string.CompareOrdinal(d["DELIVERY_NUMBER"]?.ToString(), "8000030003") > 0);
            using var app = AppRun.Start();
            string output = app.Run("type 3 PICKER", "type 4 picker", "tap 8", "tap 3",
                $"pick 4 {index}", "type 2 13000021", "enter 2", "type 2 13000013", "enter 2", "tap 9");
            Assert.Contains("8000030003 | Delivery date | 04.03.2026", output);
            Assert.Contains("=== PickSelectFromWorklistView ===", AppRun.LastScreen(output));

            JsonObject delivery = Find(app.State(), "deliveries", "DELIVERY_NUMBER", "8000030003");
            Assert.Equal("01", delivery["STATUS"]?.ToString());
            // Only PICK-0021 ends up in PICKED for this delivery.
            Assert.Equal("[\"PICK-0021\"]", delivery["ITEMS"]!.AsArray()[0]!["PICKED"]!.ToJsonString());
        }

        [Fact]
        public void RemovingAnEmptyIceBinFromATourTakesItOffTheList()
        {
            using var app = AppRun.Start();
            // The same ice bin is scanned twice: the second scan brings the already-picked
            // message, and tap 11 then takes the bin off.
            string output = app.Run("type 3 PICKER", "type 4 picker", "tap 8", "tap 2",
                "type 2 8000020001", "enter 2",
                "type 2 14000011", "enter 2", "wait", "tap 10", "wait",
                "type 2 14000011", "enter 2", "wait", "tap 11", "wait");

            Assert.Contains("Ice bin 200 l, empty | Product | 400011", output);
            Assert.Contains("Container 14000011 has already been picked.", output);
            // The last screen no longer lists the ice bin.
            Assert.DoesNotContain("Ice bin 200 l, empty", AppRun.LastScreen(output));
        }
    }
}
