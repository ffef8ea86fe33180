using System.Globalization;
using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// This part: stock-taking, LIMS and toll manufacturing.
	/// A physical inventory document is a record of "inventories" (PHYSINVENTORY, FISCAL_YEAR,
	/// PLANT, STORAGE_LOCATION, STOCK_TYPE, CONTAINERSTATUS, CHECKS = the mask of container checks
	/// the app applies, COUNTED = "X" once counted) with its items in "inventoryItems"
	/// (ZMCT_S_INVENTORYITEM fields, COUNTED_QTY once counted, COUNTED_CONTAINERS the ids counted).
	/// A LIMS document is a record of "limsDocuments" (ZMCT_S_PROCESS_ORDER fields, the sales order
	/// ORDER_NUMBER and ORDER_POSITION by which its completion names it, STATUS COMPLETED once done,
	/// CONTAINERS the ids prepared for it); a prepared container is assigned to its order (AUFNR, POSNR).
	/// </summary>
	public partial class Functions
	{
		private const string MovementInventory = "11";

		private void RegisterStock()
		{
			On<Z_MCT_SOAP_GET_INVENTORYRequest>("Z_MCT_SOAP_GET_INVENTORY", GetInventory);
			On<Z_MCT_SOAP_SET_INVENTORYRequest>("Z_MCT_SOAP_SET_INVENTORY", SetInventory);
			On<Z_MCT_SOAP_GET_LIMS_DOCUMENTRequest>("Z_MCT_SOAP_GET_LIMS_DOCUMENT", GetLimsDocument);
			On<Z_MCT_SOAP_COMPLETE_LIMSRequest>("Z_MCT_SOAP_COMPLETE_LIMS", CompleteLims);
		}

		private JsonObject FindInventory(string number, string fiscalYear)
		{
			return world.Table("inventories").FirstOrDefault(i => World.Text(i, "PHYSINVENTORY") == number && World.Text(i, "FISCAL_YEAR") == fiscalYear);
		}

		/// <summary>
		/// The SAP answer for a physical inventory document that does not exist; null when it does.
		/// </summary>
		private BAPIRET2[] InventoryNotFound(string number, string fiscalYear)
		{
			return FindInventory(number, fiscalYear) == null ? Error($"Physical inventory document {number} does not exist in fiscal year {fiscalYear}", "301", "M7") : null;
		}

		private List<JsonObject> InventoryItems(JsonObject inventory)
		{
			return world.Table("inventoryItems").Where(i => World.Text(i, "PHYSINVENTORY") == World.Text(inventory, "PHYSINVENTORY")).ToList();
		}

		/// <summary>
		/// The document's items. The app reads the count position as the mask of container checks.
		/// </summary>
		private object GetInventory(Z_MCT_SOAP_GET_INVENTORYRequest r)
		{
			var response = new Z_MCT_SOAP_GET_INVENTORYResponse
			{
				PE_FISCAL_YEAR = string.Empty, PE_INVENTORY_NUMBER = string.Empty, PE_STORAGE_LOCATION = string.Empty,
				PT_INVENTORYITEM = Array.Empty<ZMCT_S_INVENTORYITEM>(), PT_RETURN = Check(r.PI_SESSIONID, out _) ?? InventoryNotFound(r.PI_INVENTORY_NUMBER, r.PI_FISCAL_YEAR)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject inventory = FindInventory(r.PI_INVENTORY_NUMBER, r.PI_FISCAL_YEAR);
			if (World.Text(inventory, "STORAGE_LOCATION") != r.PI_STORAGE_LOCATION)
			{
				response.PT_RETURN = Error($"Physical inventory document {r.PI_INVENTORY_NUMBER} is for storage location {World.Text(inventory, "STORAGE_LOCATION")}", "302", "M7");
				return response;
			}
			if (World.Text(inventory, "COUNTED") == "X")
			{
				response.PT_RETURN = Error($"Physical inventory document {r.PI_INVENTORY_NUMBER} has already been counted", "303", "M7");
				return response;
			}
			response.PE_ITEM_COUNT = int.Parse(World.Text(inventory, "CHECKS") is string checks && checks != string.Empty ? checks : "0", CultureInfo.InvariantCulture);
			response.PE_FISCAL_YEAR = World.Text(inventory, "FISCAL_YEAR");
			response.PE_INVENTORY_NUMBER = World.Text(inventory, "PHYSINVENTORY");
			response.PE_STORAGE_LOCATION = World.Text(inventory, "STORAGE_LOCATION");
			response.PT_INVENTORYITEM = World.Rows<ZMCT_S_INVENTORYITEM>(InventoryItems(inventory));
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Posts the count: each correctly counted container gets an inventory movement and its
		/// item the number of containers counted; an item sent without containers is counted with
		/// the quantity sent. The document is then counted.
		/// </summary>
		private object SetInventory(Z_MCT_SOAP_SET_INVENTORYRequest r)
		{
			var items = r.PT_INVENTORYITEM ?? Array.Empty<ZMCT_S_INVENTORYITEM>();
			var counted = r.PT_INVENTORYITEM_CONTAINER ?? Array.Empty<ZMCT_S_INVENTORYITEM_CONTAINER>();
			var response = new Z_MCT_SOAP_SET_INVENTORYResponse { PT_INVENTORYITEM = items, PT_INVENTORYITEM_CONTAINER = counted, PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user) ?? InventoryNotFound(r.PI_INVENTORY_NUMBER, r.PI_FISCAL_YEAR) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject inventory = FindInventory(r.PI_INVENTORY_NUMBER, r.PI_FISCAL_YEAR);
			if (World.Text(inventory, "COUNTED") == "X")
			{
				response.PT_RETURN = Error($"Physical inventory document {r.PI_INVENTORY_NUMBER} has already been counted", "303", "M7");
				return response;
			}
			var records = InventoryItems(inventory);
			JsonObject Item(string item) => records.FirstOrDefault(i => World.Text(i, "ITEM") == item);
			foreach (var row in counted)
			{
				if (Item(row.ITEM) == null)
				{
					response.PT_RETURN = Error($"Item {row.ITEM} does not exist in physical inventory document {r.PI_INVENTORY_NUMBER}", "304", "M7");
					return response;
				}
				if (FindContainer(null, row.CONTAINERID) == null)
				{
					response.PT_RETURN = ContainerNotFound(null, row.CONTAINERID);
					return response;
				}
			}
			foreach (var row in counted.Where(c => c.MOVEMENTSTATUS == "01"))
			{
				JsonObject item = Item(row.ITEM);
				JsonObject container = FindContainer(null, row.CONTAINERID);
				BookMovement(container, MovementInventory, user);
				container["INVENTORYMISSED"] = string.Empty;
				var ids = item["COUNTED_CONTAINERS"]?.AsArray() ?? new JsonArray();
				ids.Add(row.CONTAINERID);
				item["COUNTED_CONTAINERS"] = ids;
				item["COUNTED_QTY"] = ids.Count;
			}
			foreach (var row in items)
			{
				JsonObject item = Item(row.ITEM);
				if (item != null)
				{
					item["COUNTED_QTY"] = row.QUANTITY;
				}
			}
			inventory["COUNTED"] = "X";
			world.Save();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The LIMS document of a sales order item; null when there is none.
		/// </summary>
		private JsonObject FindLimsDocument(string salesOrder, string item)
		{
			return world.Table("limsDocuments").FirstOrDefault(d => WithoutLeadingZeros(World.Text(d, "ORDER_NUMBER")) == WithoutLeadingZeros(salesOrder)
				&& WithoutLeadingZeros(World.Text(d, "ORDER_POSITION")) == WithoutLeadingZeros(item));
		}

		/// <summary>
		/// The open LIMS document of a process order, or else of a sales order item, with the numbers
		/// in SAP's internal format (process order 12 digits, sales order 10, item 6).
		/// </summary>
		private object GetLimsDocument(Z_MCT_SOAP_GET_LIMS_DOCUMENTRequest r)
		{
			var response = new Z_MCT_SOAP_GET_LIMS_DOCUMENTResponse { PT_PROCESS_ORDER = Array.Empty<ZMCT_S_PROCESS_ORDER>(), PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject document = !string.IsNullOrEmpty(r.PI_ORDER_NUMBER)
				? world.Table("limsDocuments").FirstOrDefault(d => WithoutLeadingZeros(World.Text(d, "PROCESS_ORDER")) == WithoutLeadingZeros(r.PI_ORDER_NUMBER))
				: FindLimsDocument(r.PI_SALES_ORDER_NUMBER, r.PI_SALES_ITEM);
			string name = !string.IsNullOrEmpty(r.PI_ORDER_NUMBER) ? $"process order {WithoutLeadingZeros(r.PI_ORDER_NUMBER)}" : $"sales order {WithoutLeadingZeros(r.PI_SALES_ORDER_NUMBER)} item {WithoutLeadingZeros(r.PI_SALES_ITEM)}";
			if (document == null)
			{
				response.PT_RETURN = Error($"No LIMS document exists for {name}", "050");
				return response;
			}
			if (World.Text(document, "STATUS") == OrderCompleted)
			{
				response.PT_RETURN = Error($"The LIMS document for {name} is already completed", "051");
				return response;
			}
			ZMCT_S_PROCESS_ORDER order = World.Row<ZMCT_S_PROCESS_ORDER>(document);
			order.PROCESS_ORDER = WithoutLeadingZeros(order.PROCESS_ORDER).PadLeft(12, '0');
			order.ORDER_NUMBER = string.IsNullOrEmpty(order.ORDER_NUMBER) ? string.Empty : WithoutLeadingZeros(order.ORDER_NUMBER).PadLeft(10, '0');
			order.ORDER_POSITION = string.IsNullOrEmpty(order.ORDER_POSITION) ? string.Empty : WithoutLeadingZeros(order.ORDER_POSITION).PadLeft(6, '0');
			response.PT_PROCESS_ORDER = new[] { order };
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Completes the LIMS documents named by the sales order items sent: each container sent is
		/// assigned to its document's order, and the document is completed with its containers.
		/// Nothing is booked when one row is wrong.
		/// </summary>
		private object CompleteLims(Z_MCT_SOAP_COMPLETE_LIMSRequest r)
		{
			var rows = r.PT_LIMS_PREPDATA ?? Array.Empty<ZMCT_S_LIMS_PREPDATA>();
			var response = new Z_MCT_SOAP_COMPLETE_LIMSResponse { PT_LIMS_PREPDATA = rows, PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			if (rows.Length == 0)
			{
				response.PT_RETURN = Error("No containers were sent for the LIMS document", "052");
				return response;
			}
			foreach (var row in rows)
			{
				JsonObject document = FindLimsDocument(row.ORDER_NUMBER, row.ORDER_ITEM);
				if (document == null)
				{
					response.PT_RETURN = Error($"No LIMS document exists for sales order {WithoutLeadingZeros(row.ORDER_NUMBER)} item {WithoutLeadingZeros(row.ORDER_ITEM)}", "050");
					return response;
				}
				if (World.Text(document, "STATUS") == OrderCompleted)
				{
					response.PT_RETURN = Error($"The LIMS document for sales order {WithoutLeadingZeros(row.ORDER_NUMBER)} item {WithoutLeadingZeros(row.ORDER_ITEM)} is already completed", "051");
					return response;
				}
				if (FindContainer(null, row.CONTAINERID) == null)
				{
					response.PT_RETURN = ContainerNotFound(null, row.CONTAINERID);
					return response;
				}
			}
			foreach (var row in rows)
			{
				JsonObject document = FindLimsDocument(row.ORDER_NUMBER, row.ORDER_ITEM);
				JsonObject container = FindContainer(null, row.CONTAINERID);
				container["AUFNR"] = World.Text(document, "PROCESS_ORDER");
				container["POSNR"] = World.Text(document, "ORDER_POSITION");
				var ids = document["CONTAINERS"]?.AsArray() ?? new JsonArray();
				ids.Add(row.CONTAINERID);
				document["CONTAINERS"] = ids;
			}
			foreach (var row in rows)
			{
				FindLimsDocument(row.ORDER_NUMBER, row.ORDER_ITEM)["STATUS"] = OrderCompleted;
			}
			world.Save();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}
	}
}
