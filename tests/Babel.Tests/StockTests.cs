using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Babel.Tests
{
    /// <summary>
    /// Stock-taking (menu Stocktaking, Z_MCT_SOAP_GET_INVENTORY / SET_INVENTORY) driven as the user
    /// does against the SAP stand-in (world.stock.json: document 8000090001 of the current year,
    /// storage location 0001, full oxygen item 001 and cap item 002).
    /// </summary>
    public class StockTests
    {
        [Fact]
        public void StockTakingCountsTheScannedContainersAfterAnUnknownDocumentIsRefused()
        {
            using var app = AppRun.Start();
            string output = app.Run("type 3 MEYER", "type 4 secret", "tap 8", "tap 32",
                "type 2 8000099999", "tap 7", "tap 8",
                "type 2 8000090001", "tap 7",
                "type 2 19000001", "enter", "type 2 19000002", "enter", "tap 6");
            Assert.Contains("Physical inventory document 8000099999 does not exist", output);
            Assert.Contains("Oxygen 50 l cylinder, full | Picked | 2", output);
            Assert.Contains("The data was sent successfully.", output);
            JsonObject world = app.State();
            Assert.Equal("X", (string)world["inventories"]!.AsArray().Select(i => i!.AsObject()).First(i => (string)i["PHYSINVENTORY"] == "8000090001")["COUNTED"]);
            JsonObject item = world["inventoryItems"]!.AsArray().Select(i => i!.AsObject()).First(i => (string)i["ITEM"] == "001");
            Assert.Equal(2, (int)item["COUNTED_QTY"]);
            Assert.Equal(2, world["movements"]!.AsArray().Count(m => (string)m!["MOVEMENTTYPE"] == "11" && ((string)m["BARCODE"]).StartsWith("19")));
        }
    }
}
