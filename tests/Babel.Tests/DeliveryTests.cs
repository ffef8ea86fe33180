/*
 * Runs one delivery across two starts of the program on the same AppRun, so the second run finds
 * the home folder, database and server state the first run left. Each run types all its commands
 * in one go. The test then checks the table rows printed in the output, the deliveries and
 * containers in the state file, and the note files written under the home folder's Documents.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Babel.Tests
{
    public class DeliveryTests
    {
        /// <summary>
        /// Online delivery from the delivery number to the printed note: two full containers
        /// delivered, an unknown barcode and a nitrogen cylinder the delivery does not need refused, one
        /// empty taken back.
        /// Then, started again, a new delivery for a customer found by search, with one full
        /// container delivered and one empty taken back.
        /// </summary>
        [Fact]
        public void OnlineDeliveryIsCompletedInSapAndItsNoteIsPrinted()
        {
            using var app = AppRun.Start();
            string output = app.Run(
                "type 3 MEYER", "type 4 secret", "tap 8",
                "tap 2", "type 2 8000010001", "enter 2",
                "tap 2",
                "type 2 99999999", "enter 2", "tap 7",
                "type 2 11000001", "enter 2",
                "type 2 11000002", "enter 2",
                "type 2 11000005", "enter 2", "tap 7",
                "tap 6",
                "tap 3", "type 2 11000004", "enter 2", "tap 6",
                "tap 9", "tap 12", "wait", "wait",
                "pick 2 4", "tap 6", "wait");

            // Delivered equals ordered on both rows: two full containers out and one empty back.
            Assert.Contains("Oxygen 50 l cylinder, full | Delivered | 2 | Ordered | 2", output);
            Assert.Contains("Oxygen 50 l cylinder, empty | Delivered | 1 | Ordered | 1", output);
            Assert.Contains("Container 11000005 is not needed for document 8000010001", output);
            Assert.Contains("No container found for barcode 99999999.", output);
            Assert.Contains("=== DeliverySelectPrintLanguageView ===", AppRun.LastScreen(output));

            JsonObject world = app.State();
            // Single fails on zero or duplicate deliveries with this number.
            JsonObject delivery = world["deliveries"]!.AsArray().Select(d => d!.AsObject()).Single(d => d["DELIVERY_NUMBER"]!.ToString() == "8000010001");
            Assert.Equal("06", delivery["STATUS"]!.ToString());
            // Sorted so the order the server stores barcodes in does not matter. The refused
            // 11000005 and the unknown 99999999 must be absent.
            var delivered = delivery["DELIVERED"]!.AsArray().Select(c => c!["BARCODE"]!.ToString()).OrderBy(b => b).ToArray();
            Assert.Equal(new[] { "11000001", "11000002", "11000004" }, delivered);
            // The local function captures the variable world, not its value. After world is read
            // again further down, it looks in the second run's state.
            JsonObject Container(string barcode) => world["containers"]!.AsArray().Select(c => c!.AsObject()).Single(c => c["BARCODE"]!.ToString() == barcode);
            Assert.Equal("0000210001", Container("11000001")["CUSTOMERNUMBER"]!.ToString());
            Assert.Equal("0002", Container("11000004")["STORAGELOC"]!.ToString());
            // The refused container keeps an empty customer number.
            Assert.Equal(string.Empty, Container("11000005")["CUSTOMERNUMBER"]!.ToString());

            string note = File.ReadAllText(Path.Combine(app.Home, "Documents", "Babel", "eSign", "Actual", "8000010001.TXT"));
            Assert.Contains("Brewery Hanseatic", note);
            Assert.Contains("Oxygen 50 l cylinder, full", note);
            // The note prints barcodes padded to ten digits, so 11000002 becomes 0011000002.
            Assert.Contains("BC 0011000002", note);
            Assert.Contains("BC 0011000004", note);

            // The same AppRun makes this the program started again, so it logs in anew.
            string created = app.Run(
                "type 3 MEYER", "type 4 secret", "tap 8", "tap 11",
                "tap 2", "tap 4", "type 2 Brewery", "tap 3", "tap 13", "tap 12",
                "tap 2", "type 2 11000003", "enter 2", "tap 6",
                "tap 3", "type 2 11000006", "enter 2", "tap 6",
                "tap 9", "tap 12", "tap 9", "wait",
                "pick 2 4", "tap 6", "wait");
            Assert.Contains("Brewery Hanseatic", created);
            // Ordered reads 0 because the empty container taken back was not part of the new
            // delivery.
            Assert.Contains("Oxygen 50 l cylinder, empty | Delivered | 1 | Ordered | 0", created);
            Assert.Contains("=== DeliverySelectPrintLanguageView ===", AppRun.LastScreen(created));

            world = app.State();
            // The new delivery is found under 8000010002, one above the first.
            JsonObject made = world["deliveries"]!.AsArray().Select(d => d!.AsObject()).Single(d => d["DELIVERY_NUMBER"]!.ToString() == "8000010002");
            Assert.Equal("06", made["STATUS"]!.ToString());
            Assert.Equal("0000210001", made["SHIPTO_PARTY"]!.ToString());
            Assert.Equal(new[] { "11000003", "11000006" }, made["DELIVERED"]!.AsArray().Select(c => c!["BARCODE"]!.ToString()).OrderBy(b => b).ToArray());
            Assert.Equal("0000210001", Container("11000003")["CUSTOMERNUMBER"]!.ToString());
            Assert.Equal("0002", Container("11000006")["STORAGELOC"]!.ToString());
            Assert.Contains("BC 0011000006", File.ReadAllText(Path.Combine(app.Home, "Documents", "Babel", "eSign", "Actual", "8000010002.TXT")));
        }
    }
}
