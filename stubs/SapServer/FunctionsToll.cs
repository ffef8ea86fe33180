using System.Globalization;
using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// This part: toll manufacturing. A purchase order is a record of "purchaseOrders"
	/// (ZMCT_S_PO_HEADER fields, STATUS empty while open and RECEIVED once every item is received)
	/// with its items in "purchaseOrderItems" (ZMCT_S_PO_ITEM fields; QUANTITY_ORDERED stays as
	/// ordered, QUANTITY_RECEIVED counts what was received, the app is sent the open quantity).
	/// A received cylinder takes the item's product, state, plant, storage location and stock type
	/// with the batch the app sends and gets a receive movement (09) naming the order and vendor.
	/// Each receipt is kept in "purchaseOrderReceipts" (order, date, reference document, session,
	/// container ids, materials), which the process check reads.
	/// </summary>
	public partial class Functions
	{
		private const string PoReceived = "RECEIVED";

		private void RegisterToll()
		{
			On<Z_MCT_SOAP_GET_PURCHASE_ORDERRequest>("Z_MCT_SOAP_GET_PURCHASE_ORDER", GetPurchaseOrder);
			On<Z_MCT_SOAP_COMPLETE_TOLLMARequest>("Z_MCT_SOAP_COMPLETE_TOLLMA", CompleteTollma);
			On<Z_MCT_SOAP_CHECK_TOLLM_PROCESSRequest>("Z_MCT_SOAP_CHECK_TOLLM_PROCESS", CheckTollmProcess);
		}

		private static string PoKey(string number)
		{
			return (number ?? string.Empty).Trim().TrimStart('0');
		}

		private JsonObject FindPurchaseOrder(string number)
		{
			return world.Table("purchaseOrders").FirstOrDefault(p => PoKey(World.Text(p, "PO_NUMBER")) == PoKey(number) && PoKey(number) != string.Empty);
		}

		/// <summary>
		/// The SAP answer for a purchase order that does not exist or is already received
		/// completely; null for an open one.
		/// </summary>
		private BAPIRET2[] PurchaseOrderNotOpen(string number)
		{
			JsonObject order = FindPurchaseOrder(number);
			return order == null ? Error($"Purchase order {number} does not exist", "060")
				: World.Text(order, "STATUS") == PoReceived ? Error($"Purchase order {number} is already received completely", "061")
				: null;
		}

		private List<JsonObject> PurchaseOrderItems(JsonObject order)
		{
			return world.Table("purchaseOrderItems").Where(i => PoKey(World.Text(i, "PO_NUMBER")) == PoKey(World.Text(order, "PO_NUMBER"))).ToList();
		}

		/// <summary>
		/// A date as the app sends it (dd.MM.yyyy, or its digits only) in the world's form
		/// dd.MM.yyyy; null when it is none of these.
		/// </summary>
		private static DateTime? PoDate(string text)
		{
			return DateTime.TryParseExact((text ?? string.Empty).Trim(), new[] { "dd.MM.yyyy", "ddMMyyyy", "yyyyMMdd" },
				CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date : null;
		}

		private static string PoDateText(string text)
		{
			return PoDate(text)?.ToString("dd.MM.yyyy") ?? text ?? string.Empty;
		}

		private static decimal PoQuantity(JsonObject item, string field)
		{
			return decimal.TryParse(World.Text(item, field), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal quantity) ? quantity : 0m;
		}

		/// <summary>
		/// The items as the app gets them: what is still open to receive, nothing picked yet.
		/// </summary>
		private static ZMCT_S_PO_ITEM[] OpenPoItems(List<JsonObject> items)
		{
			return items.Select(i =>
			{
				ZMCT_S_PO_ITEM row = World.Row<ZMCT_S_PO_ITEM>(i);
				row.QUANTITY_ORDERED = Math.Max(0m, PoQuantity(i, "QUANTITY_ORDERED") - PoQuantity(i, "QUANTITY_RECEIVED"));
				row.QUANTITY_ACTUAL = 0m;
				return row;
			}).ToArray();
		}

		/// <summary>
		/// A purchase order with its items, asked by number.
		/// </summary>
		private object GetPurchaseOrder(Z_MCT_SOAP_GET_PURCHASE_ORDERRequest r)
		{
			var response = new Z_MCT_SOAP_GET_PURCHASE_ORDERResponse
			{
				PE_PO_HEADER = new ZMCT_S_PO_HEADER(),
				PT_PO_ITEM = Array.Empty<ZMCT_S_PO_ITEM>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _) ?? PurchaseOrderNotOpen(r.PI_PO_NUMBER)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject order = FindPurchaseOrder(r.PI_PO_NUMBER);
			response.PE_PO_HEADER = World.Row<ZMCT_S_PO_HEADER>(order);
			response.PT_PO_ITEM = OpenPoItems(PurchaseOrderItems(order));
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Receives the containers and quantities of a purchase order from the vendor. Everything is
		/// checked before anything is booked: an unknown order or one already received is an order
		/// error, an unknown container or an item not in the order a container error.
		/// </summary>
		private object CompleteTollma(Z_MCT_SOAP_COMPLETE_TOLLMARequest r)
		{
			var response = new Z_MCT_SOAP_COMPLETE_TOLLMAResponse
			{
				PT_CONCONTENT_BC = r.PT_CONCONTENT_BC ?? Array.Empty<ZMCT_S_CONCONTENT_BC>(),
				PT_CONTAINER_RETURN = Array.Empty<BAPIRET2>(),
				PT_ICEBINDATA = r.PT_ICEBINDATA ?? Array.Empty<ZMCT_ICEBINDATA>(),
				PT_PO_ITEM = Array.Empty<ZMCT_S_PO_ITEM>(),
				PT_PO_ITEM_CONTAINER = r.PT_PO_ITEM_CONTAINER ?? Array.Empty<ZMCT_S_PO_ITEM_CONTAINER>(),
				PT_PO_ITEM_MASSPROD_QUAN = r.PT_PO_ITEM_MASSPROD_QUAN ?? Array.Empty<ZMCT_S_PO_ITEM_MASSPROD_QUAN>(),
				PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user) ?? PurchaseOrderNotOpen(r.PI_PURCHASE_ORDER_NUMBER)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject order = FindPurchaseOrder(r.PI_PURCHASE_ORDER_NUMBER);
			List<JsonObject> items = PurchaseOrderItems(order);
			JsonObject Item(string number) => items.FirstOrDefault(i => PoKey(World.Text(i, "PO_ITEM")) == PoKey(number));

			var rows = response.PT_PO_ITEM_CONTAINER.Where(c => c != null && !string.IsNullOrEmpty(c.BARCODE)).ToList();
			var quantities = response.PT_PO_ITEM_MASSPROD_QUAN.Where(q => q != null && q.QUANTITY != 0).ToList();
			if (rows.Count == 0 && quantities.Count == 0)
			{
				response.PT_RETURN = Error($"Nothing to receive for purchase order {r.PI_PURCHASE_ORDER_NUMBER}", "062");
				return response;
			}
			var containerErrors = new List<BAPIRET2>();
			var received = new List<(JsonObject Container, JsonObject Item, ZMCT_S_PO_ITEM_CONTAINER Row)>();
			foreach (var row in rows)
			{
				if (CheckContainer(row.BARCODE, null, r.PI_SESSIONID, out JsonObject container) is BAPIRET2[] error)
				{
					containerErrors.AddRange(error);
					continue;
				}
				JsonObject item = Item(row.PO_ITEM);
				if (item == null)
				{
					containerErrors.AddRange(Error($"Container {row.BARCODE}: item {row.PO_ITEM} is not in purchase order {r.PI_PURCHASE_ORDER_NUMBER}", "063"));
					continue;
				}
				received.Add((container, item, row));
			}
			foreach (var quantity in quantities)
			{
				if (Item(quantity.PO_ITEM) == null)
				{
					containerErrors.AddRange(Error($"Item {quantity.PO_ITEM} is not in purchase order {r.PI_PURCHASE_ORDER_NUMBER}", "063"));
				}
			}
			containerErrors.AddRange(ContentNotFound(response.PT_CONCONTENT_BC));
			if (containerErrors.Count > 0)
			{
				response.PT_CONTAINER_RETURN = containerErrors.ToArray();
				response.PT_RETURN = Array.Empty<BAPIRET2>();
				return response;
			}

			DateTime day = PoDate(r.PI_DATE) ?? DateTime.Today;
			foreach (var (container, item, row) in received)
			{
				string state = World.Text(item, "CONTAINERSTATUS");
				container["STATUS"] = state == string.Empty ? "02" : state;
				container["MATNR_FULL"] = string.IsNullOrEmpty(row.MATNR_FULL) ? World.Text(item, "MATNR") : row.MATNR_FULL;
				if (!string.IsNullOrEmpty(row.MATNR_EMPTY))
				{
					container["MATNR_EMPTY"] = row.MATNR_EMPTY;
				}
				container["BATCHNUMBER"] = row.BATCH ?? string.Empty;
				container["BESTBEFOREDATE"] = PoDateText(row.BESTBEFOREDATE);
				container["PLANT"] = World.Text(item, "WERKS");
				container["STORAGELOC"] = World.Text(item, "LGORT");
				container["STOCKTYPE"] = World.Text(item, "STOCKTYPE") == string.Empty ? "1" : World.Text(item, "STOCKTYPE");
				container["LOCKTYPE"] = string.Empty;
				container["LOCKNUMBER"] = string.Empty;
				BookMovement(container, "09", user, new JsonObject
				{
					["MOVEMENTSTATUS"] = string.IsNullOrEmpty(row.MOVEMENTSTATUS) ? "01" : row.MOVEMENTSTATUS,
					["MOVEMENTDATE"] = day.ToString("dd.MM.yyyy"),
					["ORDERNUMBER"] = World.Text(order, "PO_NUMBER"),
					["ORDERITEM"] = World.Text(item, "PO_ITEM"),
					["VENDORNUMBER"] = World.Text(order, "VENDOR")
				});
				item["QUANTITY_RECEIVED"] = (PoQuantity(item, "QUANTITY_RECEIVED") + 1).ToString(CultureInfo.InvariantCulture);
				if (!string.IsNullOrEmpty(row.BATCH))
				{
					item["CHARG"] = row.BATCH;
					item["EXPIREDATE"] = PoDateText(row.BESTBEFOREDATE);
				}
			}
			foreach (var quantity in quantities)
			{
				JsonObject item = Item(quantity.PO_ITEM);
				item["QUANTITY_RECEIVED"] = (PoQuantity(item, "QUANTITY_RECEIVED") + quantity.QUANTITY).ToString(CultureInfo.InvariantCulture);
				if (!string.IsNullOrEmpty(quantity.BATCH))
				{
					item["CHARG"] = quantity.BATCH;
					item["EXPIREDATE"] = PoDateText(quantity.BESTBEFOREDATE);
				}
			}
			BookContent(response.PT_CONCONTENT_BC, user);
			if (items.All(i => PoQuantity(i, "QUANTITY_RECEIVED") >= PoQuantity(i, "QUANTITY_ORDERED")))
			{
				order["STATUS"] = PoReceived;
			}
			world.Add("purchaseOrderReceipts", new JsonObject
			{
				["PO_NUMBER"] = World.Text(order, "PO_NUMBER"),
				["DATE"] = day.ToString("dd.MM.yyyy"),
				["REF_DOC_NO"] = r.PI_REF_DOC_NO ?? string.Empty,
				["USERID"] = World.Text(user, "USERID"),
				["SESSIONID"] = r.PI_SESSIONID,
				["CONTAINERIDS"] = string.Join(",", received.Select(c => World.Text(c.Container, "CONTAINERID"))),
				["MATERIALS"] = string.Join(",", received.Select(c => World.Text(c.Item, "MATNR")).Concat(quantities.Select(q => World.Text(Item(q.PO_ITEM), "MATNR"))).Distinct())
			});
			world.Save();
			response.PT_PO_ITEM = OpenPoItems(items);
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// After a timeout: "X" when this session's receipt booked the container (or, without one,
		/// the material), "" when not, "S" for a session that does not exist.
		/// </summary>
		private object CheckTollmProcess(Z_MCT_SOAP_CHECK_TOLLM_PROCESSRequest r)
		{
			if (Check(r.PI_SESSIONID, out _) != null)
			{
				return new Z_MCT_SOAP_CHECK_TOLLM_PROCESSResponse { PE_RESULT = "S" };
			}
			bool booked = world.Table("purchaseOrderReceipts").Any(p => World.Text(p, "SESSIONID") == r.PI_SESSIONID
				&& (!string.IsNullOrEmpty(r.PI_CONTAINERID)
					? World.Text(p, "CONTAINERIDS").Split(',').Contains(r.PI_CONTAINERID)
					: World.Text(p, "MATERIALS").Split(',').Contains(r.PI_MATNR ?? string.Empty)));
			return new Z_MCT_SOAP_CHECK_TOLLM_PROCESSResponse { PE_RESULT = booked ? "X" : string.Empty };
		}
	}
}
