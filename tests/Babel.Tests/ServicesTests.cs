/*
 * Tests log in as MEYER and, with scripted commands, drive the container list, container services
 * and container tag jobs, then check screen text and the JSON state. Rows reads a state table as a
 * list of objects. OpenServices narrows containerServices to one container's services without
 * DONE, sorted by material number.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace Babel.Tests
{
    public class ServicesTests
    {
        private static readonly string[] Login = { "type 3 MEYER", "type 4 secret", "tap 8" };

        /// <summary>
        /// Puts the login commands before the test's own commands.
        /// </summary>
        private static string[] AsUser(params string[] commands) => Login.Concat(commands).ToArray();

        private static List<JsonObject> Rows(JsonObject world, string table)
        {
            // The as cast gives null when the table is missing or is not an array, so such a table
            // reads as an empty list.
            return (world[table] as JsonArray ?? new JsonArray()).Select(r => r!.AsObject()).ToList();
        }

        private static List<string> OpenServices(JsonObject world, string containerId)
        {
            // s["DONE"] is null both when the field is absent and when it holds JSON null; sorting
            // makes the comparison independent of storage order.
            return Rows(world, "containerServices")
                .Where(s => s["CONTAINERID"]?.ToString() == containerId && s["DONE"] == null)
                .Select(s => s["SERVICE_MATNR"]!.ToString()).OrderBy(m => m).ToList();
        }

        [Fact]
        public void ContainerListDropsABarcodeScannedTwiceAndShowsTheIdOfTheListCreated()
        {
            using var app = AppRun.Start();
            string output = app.Run(AsUser("tap 30",
                "type 2 18000001", "enter 2", "type 2 18000002", "enter 2", "type 2 18000003", "enter 2",
                "type 2 18000003", "enter 2", "tap 7", "tap 5", "wait"));
            // 18000003 was scanned twice, and the second scan is refused with this message.
            Assert.Contains("This barcode has already been scanned.", output);
            JsonObject list = Rows(app.State(), "containerLists").Single();
            string id = list["LIST_ID"]!.ToString();
            // The message must quote the id stored with the list.
            Assert.Contains($"Container list {id} has been created.", output);
            Assert.Equal(new[] { "18000001", "18000002" },
                list["CONTAINERS"]!.AsArray().Select(c => c!["BARCODE"]!.ToString()).OrderBy(b => b));
        }

        [Fact]
        public void ServicesChosenFirstAreAssignedToEveryContainerScanned()
        {
            using var app = AppRun.Start();
            string output = app.Run(AsUser("tap 31", "type 2 800100", "enter 2", "tap 5",
                "type 2 18000003", "enter 2", "type 2 18000004", "enter 2", "tap 7", "wait"));
            Assert.Contains("Valve exchange kit", output);
            Assert.Contains("=== GlSelectApplicationView ===", AppRun.LastScreen(output));
            JsonObject world = app.State();
            Assert.Equal(new[] { "800100" }, OpenServices(world, "SVC-0003"));
            // SVC-0004 holds 800101 besides the newly assigned 800100, while SVC-0003 holds only
            // 800100.
            Assert.Equal(new[] { "800100", "800101" }, OpenServices(world, "SVC-0004"));
        }

        [Fact]
        public void IndividualProcessingReplacesTheServicesTheContainerHad()
        {
            using var app = AppRun.Start();
            string output = app.Run(AsUser("tap 31", "tap 6", "type 2 18000004", "enter 2", "wait",
                "check 5", "tap 7", "tap 10", "type 2 800100", "enter 2", "tap 8", "wait"));
            // Cuts the output from the first echoed "> wait" to the echoed "> check 5", so the
            // individual view and its service are checked on the screen shown before the check. If
            // either marker is missing, IndexOf returns -1 and Substring throws.
            string individual = output.Substring(output.IndexOf("> wait", StringComparison.Ordinal));
            individual = individual.Substring(0, individual.IndexOf("> check 5", StringComparison.Ordinal));
            Assert.Contains("=== ContainerServicesIndividualView ===", individual);
            Assert.Contains("Cylinder neck ring", individual);
            Assert.Contains("=== MdmScanContainerView ===", AppRun.LastScreen(output));
            // Only 800100 is still open afterwards.
            Assert.Equal(new[] { "800100" }, OpenServices(app.State(), "SVC-0004"));
        }

        [Fact]
        public void ContainerTagsArePrintedForTheContainersOfTheDelivery()
        {
            using var app = AppRun.Start();
            string output = app.Run(AsUser("tap 16", "type 2 8000080001", "tap 3", "wait"));
            string screen = AppRun.LastScreen(output);
            Assert.Contains("The container tags have been printed.", screen);
            Assert.Contains("18000005", screen);
            Assert.Contains("18000006", screen);
            // Only tags for this delivery are read, and they are sorted so their order does not
            // matter.
            Assert.Equal(new[] { "18000005", "18000006" }, Rows(app.State(), "containerTags")
                .Where(t => t["DELIVERY_NUMBER"]!.ToString() == "8000080001").Select(t => t["BARCODE"]!.ToString()).OrderBy(b => b));
        }
    }
}
