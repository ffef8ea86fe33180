/*
 * Drives the analysis, packaging release, ice bin and label jobs end to end. Each test starts a
 * fresh AppRun and feeds the login prefix plus its own commands to the host in one run. It then
 * checks the screens printed in the output and the records the server wrote to its state file.
 * Record reads those records by one field, so the assertions check bookings rather than only
 * screens.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace Babel.Tests
{
    public class AnalysisTests
    {
        /// <summary>
        /// AsUser puts these in front of every command list, so each run logs in first; Concat
        /// builds a new array and leaves this shared one unchanged.
        /// </summary>
        private static readonly string[] Login = { "type 3 MEYER", "type 4 secret", "tap 8" };

        private static string[] AsUser(params string[] commands) => Login.Concat(commands).ToArray();

        /// <summary>
        /// Returns the last row whose field reads as the value, so when several rows share a batch
        /// or barcode the latest one wins. Rows without the field are skipped by the null check, a
        /// missing table throws on the null-forgiving access, and no match makes Last throw,
        /// failing the test.
        /// </summary>
        private static JsonObject Record(JsonObject world, string table, string field, string value)
        {
            return world[table]!.AsArray().Select(r => r!.AsObject()).Last(r => r[field]?.ToString() == value);
        }

        [Fact]
        public void QmAnalysisWithOneValueOutsideItsLimitsIsWarnedAndRecordedAsRejected()
        {
            using var app = AppRun.Start();
            string output = app.Run(AsUser("tap 12", "type 2 15000001", "enter 2", "tap 3", "type 3 99.998", "type 4 5.2", "tap 5", "tap 7", "tap 7"));
            // Keeps only the output between the echoed enter 2 and the echoed tap 3, which is the
            // screen the batch scan printed. If either echo is missing, IndexOf gives -1 and
            // Substring throws.
            string batch = output.Substring(output.IndexOf("> enter 2", StringComparison.Ordinal));
            batch = batch.Substring(0, batch.IndexOf("> tap 3", StringComparison.Ordinal));
            Assert.Contains("=== AnalysisBatchMainView ===", batch);
            Assert.Contains("AR2601", batch);
            // With QM values to enter there is no direct fail.
            Assert.DoesNotContain("Not passed", batch);
            // Searched in the whole output, because the warning comes after the sliced part, once
            // the values are typed.
            Assert.Contains("Mean value 5.2 for Moisture is outside the limits 0 to 3 ppm", output);
            JsonObject world = app.State();
            JsonObject analysis = Record(world, "analyses", "BATCHNUMBER", "AR2601");
            Assert.Equal("R", analysis["VALUATION"]!.ToString());
            // Keys the values by MSTR_CHAR, and two values with the same key would make
            // ToDictionary throw.
            var values = analysis["VALUES"]!.AsArray().Select(v => v!.AsObject()).ToDictionary(v => v["MSTR_CHAR"]!.ToString());
            // Purity within its limits reads A and moisture at 5.2 reads R, which fits the R
            // expected for the whole analysis.
            Assert.Equal(("99.998", "A"), (values["PURITY"]["MEAN_VALUE"]!.ToString(), values["PURITY"]["VALUATION"]!.ToString()));
            Assert.Equal(("5.2", "R"), (values["H2O"]["MEAN_VALUE"]!.ToString(), values["H2O"]["VALUATION"]!.ToString()));
            // The batch record must carry the same analysis number as the analysis record.
            Assert.Equal(analysis["ANALYSISNUMBER"]!.ToString(), Record(world, "analysisBatches", "BATCHNUMBER", "AR2601")["ANALYSISNUMBER"]!.ToString());
        }

        /// <summary>
        /// Cancel on the out-of-limits warning stops the completion: the caller waits for the answer.
        /// </summary>
        [Fact]
        public void CancelOnTheOutOfLimitsWarningRecordsNothing()
        {
            using var app = AppRun.Start();
            string output = app.Run(AsUser("tap 12", "type 2 15000001", "enter 2", "tap 3", "type 3 99.998", "type 4 5.2", "tap 5", "tap 6"));
            // The run ends on the values view with no dialog section, after tap 6 on the warning
            // instead of the two tap 7 steps.
            Assert.Contains("=== AnalysisEnterValuesQmView ===", AppRun.LastScreen(output));
            Assert.DoesNotContain("--- dialog ---", AppRun.LastScreen(output));
            // The empty fallback lets the check pass when the state has no analyses table,
            // including when State finds no file.
            Assert.DoesNotContain(app.State()["analyses"]?.AsArray() ?? new JsonArray(), a => a!["BATCHNUMBER"]?.ToString() == "AR2601");
        }

        /// <summary>
        /// Cancel on the final confirmation of values within their limits records nothing either.
        /// </summary>
        [Fact]
        public void CancelOnTheConfirmationRecordsNothing()
        {
            using var app = AppRun.Start();
            // Differs from the test above only in 1.0, which lies inside the 0 to 3 ppm limits, so
            // the confirmation shows instead of the warning.
            string output = app.Run(AsUser("tap 12", "type 2 15000001", "enter 2", "tap 3", "type 3 99.998", "type 4 1.0", "tap 5", "tap 6"));
            Assert.Contains("Please confirm that the analysis values were recorded as required.", output);
            Assert.Contains("=== AnalysisEnterValuesQmView ===", AppRun.LastScreen(output));
            Assert.DoesNotContain(app.State()["analyses"]?.AsArray() ?? new JsonArray(), a => a!["BATCHNUMBER"]?.ToString() == "AR2601");
        }

        [Fact]
        public void FailedBatchWhoseGasIsScrappedComesBackEmpty()
        {
            using var app = AppRun.Start();
            string output = app.Run(AsUser("tap 12", "type 2 15000005", "enter 2", "tap 4", "tap 2"));
            Assert.Contains("=== AnalysisNotPassedView ===", output);
            Assert.Contains("=== MdmScanContainerView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            Assert.Equal("03", Record(world, "analyses", "BATCHNUMBER", "AR2603")["RESULT"]!.ToString());
            // Both barcodes must read status 01 with a last movement of type 20, though only
            // 15000005 is typed. The movement is looked up by the container's LASTMOVEMENTNR.
            foreach (string barcode in new[] { "15000005", "15000006" })
            {
                JsonObject cylinder = Record(world, "containers", "BARCODE", barcode);
                Assert.Equal("01", cylinder["STATUS"]!.ToString());
                Assert.Equal("20", Record(world, "movements", "MOVEMENTNUMBER", cylinder["LASTMOVEMENTNR"]!.ToString())["MOVEMENTTYPE"]!.ToString());
            }
        }

        /// <summary>
        /// Per-container analysis: the container scanned first is taken off the list again (scanned
        /// twice, OK), so passed books only the other one, and the taken-off one stays analysable.
        /// </summary>
        [Fact]
        public void IndividualAnalysisBooksOnlyTheListedContainers()
        {
            using var app = AppRun.Start();
            string output = app.Run(AsUser("tap 12", "type 2 15000008", "enter 2", "type 2 15000008", "enter 2", "tap 8", "tap 5", "type 2 15000008", "enter 2"));
            Assert.Contains("This barcode has already been scanned.", output);
            Assert.Contains("=== AnalysisIndividualMainView ===", AppRun.LastScreen(output));
            // Matches the host's list printout exactly, including the newline and indentation.
            Assert.Contains("list (1 items, selection none)\n          #0: 15000008", AppRun.LastScreen(output));
            JsonObject analysis = Record(app.State(), "analyses", "BATCHNUMBER", "AR2604");
            // Assert.Single fails unless exactly one barcode was booked.
            Assert.Equal(("15000009", "15000009"), (Assert.Single(analysis["BARCODES"]!.AsArray())!.ToString(), analysis["ANALYSED_BARCODE"]!.ToString()));
        }

        [Fact]
        public void PackagingReleaseReleasesTheBatchFromQualityStock()
        {
            using var app = AppRun.Start();
            string output = app.Run(AsUser("tap 13", "type 2 15000003", "enter 2", "tap 3"));
            Assert.Contains("Packaging OK", output);
            Assert.Contains("=== MdmScanContainerView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            JsonObject analysis = Record(world, "analyses", "BATCHNUMBER", "AR2602");
            Assert.Equal("06", analysis["RESULT"]!.ToString());
            Assert.Equal("X", analysis["PACKAGING_RELEASE"]!.ToString());
            // Both containers must read stock type 1, though only 15000003 is typed.
            Assert.All(new[] { "15000003", "15000004" }, b => Assert.Equal("1", Record(world, "containers", "BARCODE", b)["STOCKTYPE"]!.ToString()));
        }

        [Fact]
        public void IceBinContentIsReducedButNotAboveWhatItHolds()
        {
            using var app = AppRun.Start();
            // 130 is refused against a content of 120, and 100 is accepted. The checks below
            // expect 100 left and 20 recorded, and 120 − 100 = 20.
            string output = app.Run(AsUser("tap 15", "type 2 70000001", "enter 2", "type 2 130", "tap 3", "tap 4", "type 2 100", "tap 3"));
            Assert.Contains("The quantity is too big. Current content: 120", output);
            Assert.Contains("=== MdmScanContainerView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            Assert.Equal("100", Record(world, "containers", "BARCODE", "70000001")["ACTUALAMOUNT"]!.ToString());
            // Exactly one reduction, so the refused 130 recorded none.
            JsonObject reduction = Assert.Single(world["iceBinReductions"]!.AsArray())!.AsObject();
            Assert.Equal(("20", "KG"), (reduction["QUANTITY"]!.ToString(), reduction["UNIT"]!.ToString()));
        }

        [Fact]
        public void BatchLabelIsReprintedWithTheReasonGiven()
        {
            using var app = AppRun.Start();
            string output = app.Run(AsUser("tap 14", "type 2 15000007", "type 4 Label torn off", "tap 3"));
            Assert.Contains("=== GlSelectApplicationView ===", AppRun.LastScreen(output));
            JsonObject label = Record(app.State(), "batchLabels", "BARCODE", "15000007");
            Assert.Equal(("AR2501", "Label torn off"), (label["BATCHNUMBER"]!.ToString(), label["REASON"]!.ToString()));
        }
    }
}
