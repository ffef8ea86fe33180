/*
 * Each test runs the login prefix and one job's commands in a fresh AppRun, then reads the
 * server's state file. Container and Order fetch a container or process order by its key, and the
 * asserts compare their fields with values the run typed.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace Babel.Tests
{
    /// <summary>
    /// The filling jobs from the menu (filling, check fillings, bulk product filling, palletising),
    /// driven as MEYER against the SAP stand-in's seed (world.fill.json and the core seed).
    /// </summary>
    public class FillTests
    {
        /// <summary>
        /// As puts these in front of every job.
        /// </summary>
        private static readonly string[] Login = { "type 3 MEYER", "type 4 secret", "tap 8" };

        private static string[] As(params string[] commands) => Login.Concat(commands).ToArray();

        /// <summary>
        /// First takes the earliest match and throws when there is none, failing the test. A
        /// missing table throws on the null-forgiving access.
        /// </summary>
        private static JsonObject Container(JsonObject world, string barcode)
        {
            return world["containers"]!.AsArray().Select(c => c!.AsObject()).First(c => c["BARCODE"]!.ToString() == barcode);
        }

        private static JsonObject Order(JsonObject world, string number)
        {
            return world["processOrders"]!.AsArray().Select(o => o!.AsObject()).First(o => o["PROCESS_ORDER"]!.ToString() == number);
        }

        [Fact]
        public void FillingBooksTheScannedCylindersFullInTheProcessOrder()
        {
            using var app = AppRun.Start();
            // The order of the scans matters here: the checks below expect 10000031 to stay at 01
            // and the two later cylinders to be booked.
            string output = app.Run(As("tap 9", "type 3 100010", "wait", "wait", "pick 5 1", "tap 6", "wait",
                "type 3 10000031", "tap 4", "wait", "tap 7",
                "type 3 10000011", "tap 4", "wait", "type 3 10000012", "tap 4", "wait", "tap 6", "wait",
                "type 2 14000021", "enter", "wait"));

            // The cylinder past its test date is refused with the app's message (ALERT_EXPIRED_TEST_DATE).
            Assert.Contains("The test date has expired (01.02.2024).", output);
            Assert.Contains("=== FillPalletisingView ===", output);
            Assert.Contains("=== FillInputStationProductView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            foreach (string barcode in new[] { "10000011", "10000012" })
            {
                // Each booked cylinder carries the material typed at the start, 100010, and the
                // barcode typed last, 14000021, as its BARCODE_SUPER.
                JsonObject cylinder = Container(world, barcode);
                Assert.Equal("02", cylinder["STATUS"]!.ToString());
                Assert.Equal("100010", cylinder["MATNR_FULL"]!.ToString());
                Assert.Equal("13", cylinder["FILLCOUNTER"]!.ToString());
                Assert.Equal("14000021", cylinder["BARCODE_SUPER"]!.ToString());
            }
            Assert.Equal("01", Container(world, "10000031")["STATUS"]!.ToString());
            // 10000013 is never typed and must also stay at 01.
            Assert.Equal("01", Container(world, "10000013")["STATUS"]!.ToString());
            // IGMNG reads 2, one for each booked cylinder.
            Assert.Equal("2", Order(world, "8000040001")["IGMNG"]!.ToString());
        }

        [Fact]
        public void CheckFillingsResetsTheCounterOfAFilledCylinder()
        {
            using var app = AppRun.Start();
            string output = app.Run(As("tap 10", "type 2 10000001", "enter", "wait", "tap 5", "wait", "tap 7", "wait"));

            Assert.Contains("=== FillCheckFillingsNumberView ===", AppRun.LastScreen(output));
            // The counter must read 0 after the job, where the filling test expects 13 on its
            // cylinders.
            Assert.Equal("0", Container(app.State(), "10000001")["FILLCOUNTER"]!.ToString());
        }

        [Fact]
        public void BulkProductFillingCompletesTheProcessOrder()
        {
            using var app = AppRun.Start();
            // The bulk description must appear in the output, although only FS14 and the order
            // number are typed.
            string output = app.Run(As("tap 11", "type 2 FS14", "type 3 8000040003", "tap 4", "wait", "tap 2", "wait"));

            Assert.Contains("Liquid nitrogen, bulk", output);
            JsonObject order = Order(app.State(), "8000040003");
            Assert.Equal("COMPLETED", order["STATUS"]!.ToString());
            Assert.Equal("500", order["IGMNG"]!.ToString());
        }

        [Fact]
        public void PalletisingPutsTheScannedCylinderOnThePallet()
        {
            using var app = AppRun.Start();
            string output = app.Run(As("tap 8", "type 2 90000001", "enter", "wait", "type 2 10000011", "enter", "wait", "tap 8", "wait"));

            Assert.Contains("=== PalletScanPalletView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            Assert.Equal("90000001", Container(world, "10000011")["BARCODE_SUPER"]!.ToString());
            // 10000061 is never typed in this run, yet it must also carry the pallet's barcode.
            Assert.Equal("90000001", Container(world, "10000061")["BARCODE_SUPER"]!.ToString());
        }
    }
}
