/*
 * Each test starts a fresh app run, replays a script that begins with the shared login, and then
 * checks text in the returned transcript and fields in the JSON state read afterwards with
 * app.State(). State is read only after Run, so it reflects every step of the script. Container
 * finds a container record in that state by barcode. When a script chains several menu runs in one
 * session, later steps see what earlier steps booked.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Babel.Tests
{
    /// <summary>
    /// Sorting jobs (menu entries ending in the sort scan page and Z_MCT_SOAP_COMPLETE_SORTING) and
    /// the return to plant, driven as the user does against the SAP stand-in. SORTER is MEYER with
    /// the right to take containers from another plant (world.sort.json).
    /// </summary>
    public class SortTests
    {
        /// <summary>
        /// Login commands that As puts before every script: text into fields 3 and 4, then tap 8.
        /// </summary>
        private static readonly string[] Login = { "type 3 SORTER", "type 4 sorter", "tap 8" };

        /// <summary>
        /// Login commands come first, then the test's own, in the given order.
        /// </summary>
        private static string[] As(params string[] commands) => Login.Concat(commands).ToArray();

        private static JsonObject Container(JsonObject world, string barcode)
        {
            // First throws when no record has the barcode, so an unknown barcode fails the test;
            // with duplicate barcodes the earliest record wins.
            return world["containers"]!.AsArray().Select(c => c!.AsObject()).First(c => (string)c["BARCODE"] == barcode);
        }

        [Fact]
        public void MenuSetMovementsScrapTheContainerAndBookToBlockedToClaimedAndScrapGas()
        {
            using var app = AppRun.Start();
            // Four groups, opened by taps 28, 26, 27 and 25, run in one session; the tap 26 group
            // scans two containers and each other group scans one.
            string output = app.Run(As(
                "tap 28", "pick 2 1", "tap 3", "type 2 16000007", "enter", "tap 7", "back",
                "tap 26", "type 2 16000003", "enter", "tap 7", "type 2 16000001", "enter", "tap 5", "tap 7",
                "tap 27", "type 2 16000002", "enter", "tap 7",
                "tap 25", "type 2 16000009", "enter", "tap 7"));
            Assert.Contains("Scrap: Faulty", output);
            // Cuts the transcript at the echoed "> tap 26" so the next check covers only the later
            // groups; if the echo is missing, IndexOf gives -1 and Substring throws, failing the
            // test.
            string toBlocked = output.Substring(output.IndexOf("\n> tap 26", System.StringComparison.Ordinal));
            Assert.DoesNotContain("Scrap: Faulty", toBlocked);
            Assert.Contains("Stock type is Blocked stock, required is Unrestricted stock.", output);
            Assert.Contains("Stock type | 3 | Storage location", output);
            Assert.Contains("=== GlSelectApplicationView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            Assert.Equal("X", (string)Container(world, "16000007")["DELETIONFLAG"]);
            Assert.Contains(world["sortings"]!.AsArray(), s => (string)s!["MOVE_TYPES"] == "553" && (string)s["HEADER_TEXT"] == "Faulty");
            // Both containers scanned in the tap 26 group must end with stock type "3", the value
            // also shown in the table line checked above.
            Assert.Equal("3", (string)Container(world, "16000001")["STOCKTYPE"]);
            Assert.Equal("3", (string)Container(world, "16000003")["STOCKTYPE"]);
            Assert.Equal("4", (string)Container(world, "16000002")["STOCKTYPE"]);
            Assert.Equal("01", (string)Container(world, "16000009")["STATUS"]);
        }

        [Fact]
        public void ReturnClaimsFromOtherPlantMovesTheClaimedContainerHere()
        {
            using var app = AppRun.Start();
            // Two containers are scanned in turn; the checks read only the message text and the
            // second container, 16000005, whose plant and stock type must end as 1000 and 4.
            string output = app.Run(As("tap 20", "type 2 2000", "tap 3", "type 2 16000003", "enter", "tap 7",
                "type 2 16000005", "enter", "tap 7"));
            Assert.Contains("Stock type is Blocked stock, required is Claimed stock.", output);
            JsonObject container = Container(app.State(), "16000005");
            Assert.Equal("1000", (string)container["PLANT"]);
            Assert.Equal("4", (string)container["STOCKTYPE"]);
        }

        [Fact]
        public void OutOfBlockedStockRefusesAClaimedContainerFreesTheBlockedOneAndAsksTheNewSalesOrderItem()
        {
            using var app = AppRun.Start();
            // The selection in control 2 changes from index 0 to 1 midway, so 16000004 and
            // 16000003 are scanned under the first choice and 16000014 under the second, followed
            // by a new order number and item.
            string output = app.Run(As("tap 21", "pick 2 0", "tap 5", "type 2 16000004", "enter", "tap 7",
                "type 2 16000003", "enter", "tap 7",
                "pick 2 1", "tap 5", "type 2 16000014", "enter", "tap 7", "type 2 8000060002", "type 3 000020", "tap 4", "tap 6"));
            Assert.Contains("Stock type is Claimed stock, required is Blocked stock.", output);
            // The refused pair 8000060001/000010 differs from the 8000060002/000020 the script
            // then types, and the state checks below expect the typed pair on 16000014.
            Assert.Contains("Sales order item 8000060001/000010 is not valid for container 16000014", output);
            Assert.Contains("=== SortOutOfBlockedView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            Assert.Equal("1", (string)Container(world, "16000003")["STOCKTYPE"]);
            Assert.Equal("4", (string)Container(world, "16000004")["STOCKTYPE"]);
            JsonObject ordered = Container(world, "16000014");
            Assert.Equal("1", (string)ordered["STOCKTYPE"]);
            Assert.Equal("8000060002", (string)ordered["AUFNR"]);
            Assert.Equal("000020", (string)ordered["POSNR"]);
        }

        [Fact]
        public void MoveToStorageLocationBooksTheContainerToTheTargetLocation()
        {
            using var app = AppRun.Start();
            app.Run(As("tap 22", "pick 2 1", "pick 3 0", "tap 4", "type 2 16000006", "enter", "tap 7"));
            Assert.Equal("0001", (string)Container(app.State(), "16000006")["STORAGELOC"]);
        }

        [Fact]
        public void MoveToStorageLocationAgainWithTheSameLocationsOffersTheLoadedMovement()
        {
            using var app = AppRun.Start();
            // Repeats the previous booking but leaves with back before tap 7, then reopens it
            // through taps 9, 4, 6 and 7; the location must still read 0001.
            string output = app.Run(As("tap 22", "pick 2 1", "pick 3 0", "tap 4", "type 2 16000006", "enter",
                "back", "tap 9", "tap 4", "tap 6", "tap 7"));
            Assert.Contains("This goods movement has already been loaded.", output);
            Assert.Equal("0001", (string)Container(app.State(), "16000006")["STORAGELOC"]);
        }

        [Fact]
        public void ChangeEmptyProductAndProductRededicationChangeTheContainersProducts()
        {
            using var app = AppRun.Start();
            app.Run(As("tap 23", "type 2 100021", "tap 3", "type 2 16000007", "enter", "tap 7", "back",
                "tap 24", "type 2 100020", "tap 3", "type 2 10000002", "enter", "tap 7"));
            JsonObject world = app.State();
            JsonObject empty = Container(world, "16000007");
            Assert.Equal("100021", (string)empty["MATNR_EMPTY"]);
            // MATNR_FULL of 16000007 is checked even though the script never types 100020 for this
            // container.
            Assert.Equal("100020", (string)empty["MATNR_FULL"]);
            JsonObject full = Container(world, "10000002");
            Assert.Equal("100020", (string)full["MATNR_FULL"]);
            Assert.Equal("100021", (string)full["MATNR_EMPTY"]);
        }

        [Fact]
        public void SortingAreaReturnsEmptiesOnANewDeliveryAndBooksTheCostCenterReturn()
        {
            using var app = AppRun.Start();
            // Three containers are scanned into one run, show prints the list, then tap 6 ends the
            // script.
            string output = app.Run(As("tap 18", "tap 3", "type 2 16000011", "enter", "type 2 16000012", "enter",
                "type 2 16000013", "enter", "show", "tap 6"));
            Assert.Contains("Sorting: empties", output);
            Assert.Contains("list (3 items", output);
            // 16000013, the third scan, appears as #2, so list entries are numbered from 0.
            Assert.Contains("#2: 16000013 | Scanned type | Empty", output);
            Assert.Contains("=== GlSelectApplicationView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            // Single throws unless exactly one delivery has this ship-to party, so a second or
            // missing delivery fails the test.
            JsonObject delivery = world["deliveries"]!.AsArray().Select(d => d!.AsObject())
                .Single(d => (string)d["SHIPTO_PARTY"] == "0000260001");
            Assert.Equal("01", (string)delivery["DELIVERY_TYPE"]);
            Assert.Equal("06", (string)delivery["STATUS"]);
            // Only 16000011 and 16000012 are delivered, not 16000013; OrderBy makes the check
            // independent of the delivered order.
            Assert.Equal(new[] { "16000011", "16000012" }, delivery["DELIVERED"]!.AsArray().Select(r => (string)r!["BARCODE"]).OrderBy(b => b));
            Assert.Equal("0002", (string)Container(world, "16000011")["STORAGELOC"]);
            Assert.Contains(world["sortings"]!.AsArray(), s => (string)s!["MOVE_TYPES"] == "202" && (string)s["CONTAINERIDS"] == "SORT-0013");
            Assert.Equal("", (string)Container(world, "16000013")["LOCKTYPE"]);
        }

        [Fact]
        public void ReturnToPlantListsTheEndPlantAndPostsNothing()
        {
            using var app = AppRun.Start();
            string output = app.Run(As("tap 19", "type 2 16000008", "enter", "show", "tap 5"));
            Assert.Contains("16000008 | Return to plant | 2000", output);
            Assert.Contains("=== GlSelectApplicationView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            // Passes when the sortings key is absent, where the indexer returns null, or when its
            // array is empty; the null check must come first.
            Assert.True(world["sortings"] == null || world["sortings"]!.AsArray().Count == 0);
        }
    }
}
