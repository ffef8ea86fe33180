/*
 * Tests drive the testing, master data and bundling jobs as user MEYER with scripted taps, scans
 * and picks, then read container fields from the JSON world state. Container and Field turn the
 * state's containers table into lookups by barcode, and absent fields read as empty text. Test
 * dates and next-test dates are computed from today in dd.MM.yyyy, the form they are typed in and
 * stored as, so the checks hold on any run day. The detour test leaves testing for the cylinder
 * data input on an unknown barcode and checks that the flow returns to the testing scan view.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace Babel.Tests
{
    /// <summary>
    /// Testing (test dates, passed tests) and master data maintenance, and the MDM detour another
    /// job takes for an unknown barcode.
    /// </summary>
    public class MdmTests
    {
        /// <summary>
        /// Field 3 takes the user, field 4 the password, and tap 8 logs in; each test appends its
        /// own commands to this array with Concat.
        /// </summary>
        private static readonly string[] Login = { "type 3 MEYER", "type 4 secret", "tap 8" };

        private static JsonObject Container(JsonObject world, string barcode)
        {
            // Single throws when no container or more than one has the barcode, and the string
            // cast throws when BARCODE is not a JSON string.
            return world["containers"]!.AsArray().Select(c => c!.AsObject()).Single(c => (string)c["BARCODE"]! == barcode);
        }

        /// <summary>
        /// A missing field and a JSON null both give string.Empty, so a test can assert that a date
        /// or certificate was never set.
        /// </summary>
        private static string Field(JsonObject container, string field) => container[field]?.ToString() ?? string.Empty;

        [Fact]
        public void TestingGivesTwoCylindersATestDateAndPassesTheTestOfOne()
        {
            using var app = AppRun.Start();
            // The test date is seven days ahead and the next test ten years ahead, formatted like
            // the typed text so the stored values compare as plain strings.
            string testDate = DateTime.Today.AddDays(7).ToString("dd.MM.yyyy");
            string nextTest = DateTime.Today.AddYears(10).ToString("dd.MM.yyyy");
            string output = app.Run(Login.Concat(new[]
            {
                "tap 29", "pick 2 2", "type 3 " + testDate, "tap 4",
                "type 2 17000001", "enter", "type 2 17000002", "enter", "wait", "show",
                "tap 5", "wait",
                "pick 2 0", "type 3 " + nextTest, "type 4 TC-123", "tap 5", "wait",
                "tap 4", "wait", "show",
                "tap 5", "wait", "type 2 17000003", "enter", "wait", "show"
            }).ToArray());

            // Row #1 of the scanned list holds the second barcode, which shows that both scans
            // were accepted.
            Assert.Contains("#1: Barcode | 17000002", output);
            Assert.Contains("=== MdmShowCylinderDataView ===", output);
            Assert.Contains("=== TestContainerListView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            foreach (string barcode in new[] { "17000001", "17000002" })
            {
                Assert.Equal(testDate, Field(Container(world, barcode), "TESTINGDATE"));
            }
            JsonObject passed = Container(world, "17000003");
            Assert.Equal(nextTest, Field(passed, "NEXTIMPDATE"));
            Assert.Equal("TC-123", Field(passed, "CERTIFNUMBER"));
            // 17000003 only went through the passed-test step, so it gains a next test date and a
            // certificate but no test date.
            Assert.Equal(string.Empty, Field(passed, "TESTINGDATE"));
        }

        [Fact]
        public void PassedTestKeepsTheTenYearNextTestDateOffered()
        {
            using var app = AppRun.Start();
            app.Run(Login.Concat(new[]
            {
                "tap 29", "type 4 TC-124", "tap 5", "wait",
                "tap 4", "wait", "tap 5", "wait", "type 2 17000003", "enter", "wait"
            }).ToArray());

            // No date was typed, so the stored value is the one the screen offered; the
            // expectation rebuilds it as today plus ten years.
            Assert.Equal(DateTime.Today.AddYears(10).ToString("dd.MM.yyyy"), Field(Container(app.State(), "17000003"), "NEXTIMPDATE"));
        }

        [Fact]
        public void MasterDataCreatesACylinderChangesABarcodeAndAddsAMessage()
        {
            using var app = AppRun.Start();
            string output = app.Run(Login.Concat(new[]
            {
                "tap 7", "tap 2", "type 2 17000099", "enter", "wait", "tap 2", "wait",
                "type 3 100010", "pick 8 1", "type 9 MES-77001", "type 10 200", "type 12 50", "type 16 01.02.2020",
                "tap 23", "wait", "show", "tap 24",
                "type 5 MDM-0099", "type 17 01.02.2035", "tap 23", "wait",
                "back", "back", "tap 2", "type 2 17000010", "enter", "wait",
                "tap 2", "wait", "check 3", "type 4 RFID-0012", "type 2 17000012", "tap 6", "wait",
                "tap 5", "wait", "type 7 Paint damaged", "tap 9", "wait", "show"
            }).ToArray());

            // The owner number and the test date are mandatory: the app refuses the save first.
            Assert.Contains("Enter the container number.", output);
            Assert.Contains("I - Paint damaged", AppRun.LastScreen(output));
            JsonObject world = app.State();
            JsonObject created = Container(world, "17000099");
            Assert.Equal("MDM-0099", Field(created, "CONTAINERNUMB"));
            // The manufacturer was chosen only by picking entry 1 in field 8, so this value
            // depends on the order of that list.
            Assert.Equal("MES", Field(created, "MANUFACTURERID"));
            Assert.Equal("MES-77001", Field(created, "MANUFCYLNUMBER"));
            Assert.Equal("01.02.2035", Field(created, "NEXTIMPDATE"));
            JsonObject changed = Container(world, "17000012");
            // The record scanned as 17000010 was given the new barcode 17000012, so it is found
            // under the new barcode and keeps its container id MDM-0010.
            Assert.Equal("MDM-0010", Field(changed, "CONTAINERID"));
            Assert.Equal("RFID-0012", Field(changed, "RFID_TAG"));
            // The message is stored against the container id rather than the barcode.
            Assert.Contains(world["containerMessages"]!.AsArray(), m => Field(m!.AsObject(), "CONTAINERID") == "MDM-0010" && Field(m!.AsObject(), "MESSAGETEXT") == "Paint damaged");
        }

        [Fact]
        public void UnknownBarcodeInTestingTakesTheMdmDetourAndComesBackToTesting()
        {
            using var app = AppRun.Start();
            string output = app.Run(Login.Concat(new[]
            {
                "tap 29", "pick 2 2", "type 3 " + DateTime.Today.AddDays(7).ToString("dd.MM.yyyy"), "tap 4",
                "type 2 17000098", "enter", "wait", "tap 2", "wait", "tap 2", "wait",
                "type 3 100010", "type 5 MDM-0098", "pick 8 1", "type 9 MES-77098", "type 10 200", "type 12 50",
                "type 16 01.02.2020", "type 17 01.02.2035", "tap 23", "wait", "show"
            }).ToArray());

            Assert.Contains("=== MdmInputCylinderDataView ===", output);
            string screen = AppRun.LastScreen(output);
            Assert.Contains("=== TestScanContainerView ===", screen);
            Assert.Contains("entry: 17000098", screen);
            // The cylinder created on the detour is stored under the barcode that was scanned in
            // testing.
            Assert.Equal("MDM-0098", Field(Container(app.State(), "17000098"), "CONTAINERNUMB"));
        }

        [Fact]
        public void BundlingPutsTheScannedCylinderIntoTheBundle()
        {
            using var app = AppRun.Start();
            string output = app.Run(Login.Concat(new[]
            {
                "tap 7", "tap 4", "type 2 80000001", "enter", "wait",
                "tap 9", "wait", "type 2 10000005", "enter", "wait", "back", "wait", "tap 11", "wait"
            }).ToArray());

            Assert.Contains("=== MdmScanContainerView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            // The scanned cylinder points to the bundle through BARCODE_SUPER, while the bundle's
            // own STAMPEDFOR stays empty.
            Assert.Equal("80000001", Field(Container(world, "10000005"), "BARCODE_SUPER"));
            Assert.Equal(string.Empty, Field(Container(world, "80000001"), "STAMPEDFOR"));
        }

        [Fact]
        public void MasterDataStoresTheCompanyCodeAsStampedFor()
        {
            using var app = AppRun.Start();
            app.Run(Login.Concat(new[]
            {
                "tap 7", "tap 2", "type 2 17000010", "enter", "wait", "tap 3", "wait", "pick 2 0", "tap 24", "wait"
            }).ToArray());

            // Picking entry 0 in field 2 chooses the company code, which is stored as STAMPEDFOR.
            Assert.Equal("1000", Field(Container(app.State(), "17000010"), "STAMPEDFOR"));
        }
    }
}
