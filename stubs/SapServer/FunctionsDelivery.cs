using System.Globalization;
using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// This part: deliveries (read, lock, pick, load, complete, create), the goods-issue date, the
	/// process check after a timeout, container services, pricing, customer texts, storage
	/// location data and cost centres.
	///
	/// Table "deliveries", one record a delivery (other parts seed theirs in the same shape):
	///   the fields of ZMCT_S_DELIVERY: DELIVERY_NUMBER (10 digits), DELIVERY_TYPE (01 SDO, 02 claim,
	///     03 stock, 05 cost centre, 06 cash sales, 07 stock CC, 08 production order, 11 return
	///     empties, ...), STATUS ("" open, 01 picked, 02 picked for shipment, 03 loaded, 06
	///     delivered = completed), SHIPTO_PARTY, SOLDTO_PARTY (customer numbers, 10 digits),
	///     DELIVERY_DATE (dd.MM.yyyy), VSTEL (shipping point = the plant it leaves from), VKORG,
	///     VTWEG, SPART, BUKRS, MAX_ITEM_NUMBER, DRIVER_NAME, ...;
	///   SHIPMENT_NUMBER: the shipment it travels on (optional; a shipment may list it instead);
	///   WADAT: the planned goods-issue date (optional; else DELIVERY_DATE);
	///   ITEMS: the items, each with the fields of ZMCT_S_DELIVERYITEM (ITEM_NUMBER 6 digits,
	///     ITEM_TYPE: TAN deliver, LAN take back empties, REN claim, NLN stock, TAD service, ...;
	///     MATNR, QUANTITY_ORDERED, QUANTITY_ACTUAL, UNIT, TRACKED 01/02, CONTAINERTYPE,
	///     CONTAINERSTATUS, LGORT, WERKS, VGBEL, VGPOS, CHARG) and
	///       PICKED: the container ids picked for the item (sent as ZMCT_S_DELIVERYITEM_CON_ID),
	///       MASSPROD: untracked quantities (ZMCT_S_DELIVERYITEM_MASSPROD fields);
	///   TEXTLINES: header text lines (ZMCT_S_TEXTLINE fields);
	///   SAVED_BARCODES: barcodes saved for the order (sent as ZMCT_S_CONT_IDENTIFICATION);
	///   once completed: DELIVERED and UNDELIVERED (ZMCT_S_DELIVERYITEM_CONTAINER rows: BARCODE,
	///     ITEM_NUMBER, BATCH, CLAIMLABEL), CSERVICES (ZMCT_S_CSERVICE_ITEM_CONTAINER rows),
	///     COMPLETED_BY (user).
	/// Completing books every delivered container: one of an outbound item goes to the ship-to
	/// customer (movement 02, CUSTOMERNUMBER set, no storage location), one of a return or claim
	/// item comes back empty to the plant's empties location 0002 (movement 03). Movements carry
	/// DELIVERYNUMBER. Other tables: "customerTexts" (KUNNR, TEXT_ID, TDTEXT, LANGUAGE, LINE_NUMBER,
	/// LINE_TEXT), "stlocData" (ZMCT_S_STLOC_DATA fields; ZZ_KUNNR empty = any customer),
	/// "costCenters" (KOSTL, KTEXT), "prices" (MATNR, PRICE, UNIT), "containerServices" (CONTAINERID,
	/// SERVICE_MATNR, QUANTITY: services due for a container; DONE X once booked), "serviceHistory"
	/// (what SET_CSERVICE_HIST booked).
	/// </summary>
	public partial class Functions
	{
		private const string DeliveryStatusDelivered = "06";
		private static readonly string[] TakeBackItemTypes = { "LAN", "ZNLR", "ZDEP", "ZZLA", "REN", "RENN", "ZITR", "ZZRE", "YREC", "ZRKC", "REX", "KAN" };

		/// <summary>
		/// Delivery number -> the session that locked it for picking.
		/// </summary>
		private readonly Dictionary<string, string> deliveryLocks = new();

		private void RegisterDelivery()
		{
			On<Z_MCT_SOAP_GET_DELIVERYRequest>("Z_MCT_SOAP_GET_DELIVERY", GetDelivery);
			On<Z_MCT_SOAP_SET_DELIVERYRequest>("Z_MCT_SOAP_SET_DELIVERY", SetDelivery);
			On<Z_MCT_SOAP_LOCK4PICKINGRequest>("Z_MCT_SOAP_LOCK4PICKING", Lock4Picking);
			On<Z_MCT_SOAP_CHECK_DELIVERYRequest>("Z_MCT_SOAP_CHECK_DELIVERY", CheckDelivery);
			On<Z_MCT_SOAP_GET_DELIVERY_WADATRequest>("Z_MCT_SOAP_GET_DELIVERY_WADAT", GetDeliveryWadat);
			On<Z_MCT_SOAP_GET_STLOC_DATARequest>("Z_MCT_SOAP_GET_STLOC_DATA", GetStlocData);
			On<Z_MCT_SOAP_GET_CUSTOMER_TEXTSRequest>("Z_MCT_SOAP_GET_CUSTOMER_TEXTS", GetCustomerTexts);
			On<Z_MCT_SOAP_GET_COSTCENTERRequest>("Z_MCT_SOAP_GET_COSTCENTER", GetCostCenter);
			On<Z_MCT_SOAP_GET_PRICINGRequest>("Z_MCT_SOAP_GET_PRICING", GetPricing);
			On<Z_MCT_SOAP_GET_CSERVICE_QTYRequest>("Z_MCT_SOAP_GET_CSERVICE_QTY", GetCServiceQty);
			On<Z_MCT_SOAP_SET_CSERVICE_HISTRequest>("Z_MCT_SOAP_SET_CSERVICE_HIST", SetCServiceHist);

			// Unlocking everything also releases the deliveries the session has locked.
			var unlockAll = handlers["Z_MCT_SOAP_UNLOCK_ALL"];
			handlers["Z_MCT_SOAP_UNLOCK_ALL"] = (unlockAll.Request, request =>
			{
				string sessionId = ((Z_MCT_SOAP_UNLOCK_ALLRequest)request).PI_SESSIONID;
				foreach (string number in deliveryLocks.Where(l => l.Value == sessionId).Select(l => l.Key).ToList())
				{
					deliveryLocks.Remove(number);
				}
				return unlockAll.Handle(request);
			});
		}

		#region Helpers other parts use

		/// <summary>
		/// The delivery with this number (leading zeros may be left out); null when there is none.
		/// </summary>
		public JsonObject FindDelivery(string number)
		{
			string key = (number ?? string.Empty).Trim();
			if (key == string.Empty)
			{
				return null;
			}
			return world.Find("deliveries", "DELIVERY_NUMBER", key)
				?? (long.TryParse(key, out long n) ? world.Find("deliveries", "DELIVERY_NUMBER", n.ToString("0000000000")) : null);
		}

		/// <summary>
		/// The items of a delivery record (its ITEMS).
		/// </summary>
		public static List<JsonObject> DeliveryItems(JsonObject delivery)
		{
			if (delivery["ITEMS"] is not JsonArray items)
			{
				items = new JsonArray();
				delivery["ITEMS"] = items;
			}
			return items.Select(i => i!.AsObject()).ToList();
		}

		/// <summary>
		/// The item rows of a delivery as SAP sends them (DELIVERY_NUMBER filled in).
		/// </summary>
		public static ZMCT_S_DELIVERYITEM[] DeliveryItemRows(JsonObject delivery)
		{
			return DeliveryItems(delivery).Select(i =>
			{
				ZMCT_S_DELIVERYITEM row = World.Row<ZMCT_S_DELIVERYITEM>(i);
				row.DELIVERY_NUMBER = World.Text(delivery, "DELIVERY_NUMBER");
				return row;
			}).ToArray();
		}

		/// <summary>
		/// The untracked quantity rows of a delivery item as SAP sends them (DELIVERY_NUMBER and
		/// ITEM_NUMBER filled in).
		/// </summary>
		public static IEnumerable<ZMCT_S_DELIVERYITEM_MASSPROD> MassProductRows(JsonObject delivery, JsonObject item)
		{
			return (item["MASSPROD"] as JsonArray ?? new JsonArray()).Select(mass =>
			{
				ZMCT_S_DELIVERYITEM_MASSPROD row = World.Row<ZMCT_S_DELIVERYITEM_MASSPROD>(mass!.AsObject());
				row.DELIVERY_NUMBER = World.Text(delivery, "DELIVERY_NUMBER");
				row.ITEM_NUMBER = World.Text(item, "ITEM_NUMBER");
				return row;
			});
		}

		#endregion

		/// <summary>
		/// The shipment a delivery travels on: its own SHIPMENT_NUMBER, else the shipment that lists
		/// it in DELIVERIES.
		/// </summary>
		private string DeliveryShipmentNumber(JsonObject delivery)
		{
			string number = World.Text(delivery, "SHIPMENT_NUMBER");
			if (number != string.Empty)
			{
				return number;
			}
			string deliveryNumber = World.Text(delivery, "DELIVERY_NUMBER");
			JsonObject shipment = world.Table("shipments").FirstOrDefault(s => (s["DELIVERIES"] as JsonArray ?? new JsonArray())
				.Any(d => (d is JsonObject o ? World.Text(o, "DELIVERY_NUMBER") : d?.ToString()) == deliveryNumber));
			return World.Text(shipment, "SHIPMENT_NUMBER");
		}

		private BAPIRET2[] DeliveryLockedByOther(JsonObject delivery, string sessionId)
		{
			string number = World.Text(delivery, "DELIVERY_NUMBER");
			if (deliveryLocks.TryGetValue(number, out string holder) && holder != sessionId && sessions.TryGetValue(holder, out string userId))
			{
				BAPIRET2[] error = Error($"Delivery {number} is locked by {userId}", "016");
				error[0].MESSAGE_V1 = number;
				error[0].MESSAGE_V2 = "002";
				error[0].MESSAGE_V3 = userId;
				return error;
			}
			if (deliveryLocks.TryGetValue(number, out holder) && !sessions.ContainsKey(holder))
			{
				deliveryLocks.Remove(number);
			}
			return null;
		}

		/// <summary>
		/// A delivery with its items, the containers picked for them (with their data), the
		/// untracked quantities, the header text, the barcodes saved for the order and the
		/// containers the ship-to customer holds.
		/// </summary>
		private object GetDelivery(Z_MCT_SOAP_GET_DELIVERYRequest r)
		{
			var response = new Z_MCT_SOAP_GET_DELIVERYResponse
			{
				PE_SHIPMENT_NUMBER = string.Empty,
				PT_CONT_IDENTIFICATION = Array.Empty<ZMCT_S_CONT_IDENTIFICATION>(),
				PT_BUNDLEDATA = Array.Empty<ZMCT_BUNDLEDATA>(),
				PT_CHECKRESULT = Array.Empty<ZMCT_S_CHECKRESULT>(),
				PT_CONCONTENT_BC = Array.Empty<ZMCT_S_CONCONTENT_BC>(),
				PT_CONTAINDATA = Array.Empty<ZMCT_CONTAINDATA>(),
				PT_CONTAINER_RETURN = Array.Empty<BAPIRET2>(),
				PT_CYLINDDATA = Array.Empty<ZMCT_CYLINDDATA>(),
				PT_DELIVERY = Array.Empty<ZMCT_S_DELIVERY>(),
				PT_DELIVERYITEM = Array.Empty<ZMCT_S_DELIVERYITEM>(),
				PT_DELIVERYITEM_CON_ID = Array.Empty<ZMCT_S_DELIVERYITEM_CON_ID>(),
				PT_DELIVERYITEM_MASSPROD = Array.Empty<ZMCT_S_DELIVERYITEM_MASSPROD>(),
				PT_DELIVERY_RETURN = Check(r.PI_SESSIONID, out _) ?? Array.Empty<BAPIRET2>(),
				PT_TEXTLINE = Array.Empty<ZMCT_S_TEXTLINE>(),
				PT_ICEBINDATA = Array.Empty<ZMCT_ICEBINDATA>(),
				PT_OFFLINE_CONTAINER = Array.Empty<ZMCT_S_OFFLINE_CONTAINER>(),
				PT_PALLETDATA = Array.Empty<ZMCT_PALLETDATA>()
			};
			if (response.PT_DELIVERY_RETURN.Length > 0)
			{
				return response;
			}
			JsonObject delivery = FindDelivery(r.PI_DELIVERY_NUMBER);
			if (delivery == null)
			{
				response.PT_DELIVERY_RETURN = Error($"Delivery {r.PI_DELIVERY_NUMBER} does not exist", "020");
				return response;
			}
			string number = World.Text(delivery, "DELIVERY_NUMBER");
			response.PE_SHIPMENT_NUMBER = DeliveryShipmentNumber(delivery);
			response.PT_DELIVERY = new[] { World.Row<ZMCT_S_DELIVERY>(delivery) };
			response.PT_DELIVERYITEM = DeliveryItemRows(delivery);

			// The containers picked for the items, and those saved for the order.
			var picked = new List<ZMCT_S_DELIVERYITEM_CON_ID>();
			var massProducts = new List<ZMCT_S_DELIVERYITEM_MASSPROD>();
			var containers = new List<JsonObject>();
			foreach (JsonObject item in DeliveryItems(delivery))
			{
				string itemNumber = World.Text(item, "ITEM_NUMBER");
				foreach (JsonNode id in item["PICKED"] as JsonArray ?? new JsonArray())
				{
					JsonObject container = FindContainer(null, id?.ToString());
					if (container == null)
					{
						response.PT_CONTAINER_RETURN = ContainerNotFound(null, id?.ToString());
						continue;
					}
					picked.Add(new ZMCT_S_DELIVERYITEM_CON_ID { CONTAINERID = World.Text(container, "CONTAINERID"), DELIVERY_NUMBER = number, ITEM_NUMBER = itemNumber });
					containers.Add(container);
					ContainerContent(container).Where(c => !containers.Contains(c)).ToList().ForEach(containers.Add);
				}
				massProducts.AddRange(MassProductRows(delivery, item));
			}
			var saved = new List<ZMCT_S_CONT_IDENTIFICATION>();
			foreach (JsonNode barcode in delivery["SAVED_BARCODES"] as JsonArray ?? new JsonArray())
			{
				JsonObject container = FindContainer(barcode?.ToString(), null);
				if (container == null)
				{
					continue;
				}
				saved.Add(new ZMCT_S_CONT_IDENTIFICATION { BARCODE = World.Text(container, "BARCODE"), CONTAINERID = World.Text(container, "CONTAINERID") });
				if (!containers.Contains(container))
				{
					containers.Add(container);
				}
			}
			response.PT_DELIVERYITEM_CON_ID = picked.ToArray();
			response.PT_DELIVERYITEM_MASSPROD = massProducts.ToArray();
			response.PT_CONT_IDENTIFICATION = saved.ToArray();
			FillContainerTables(containers, out response.PT_CONTAINDATA, out response.PT_CYLINDDATA, out response.PT_BUNDLEDATA,
				out response.PT_PALLETDATA, out response.PT_ICEBINDATA, out response.PT_CONCONTENT_BC, out _);
			response.PT_CHECKRESULT = containers.Select(CheckResult).ToArray();
			response.PT_TEXTLINE = World.Rows<ZMCT_S_TEXTLINE>((delivery["TEXTLINES"] as JsonArray ?? new JsonArray()).Select(t => t!.AsObject()))
				.Select(t => { t.DELIVERY_NUMBER = number; t.LINE_NUMBERSpecified = true; return t; }).ToArray();
			string shipTo = World.Text(delivery, "SHIPTO_PARTY");
			response.PT_OFFLINE_CONTAINER = World.Rows<ZMCT_S_OFFLINE_CONTAINER>(world.Table("containers")
				.Where(c => shipTo != string.Empty && World.Text(c, "CUSTOMERNUMBER") == shipTo));
			return response;
		}

		/// <summary>
		/// Locks the deliveries sent (or those of the shipment) for this session; a delivery another
		/// session holds, or one that does not exist, is refused.
		/// </summary>
		private object Lock4Picking(Z_MCT_SOAP_LOCK4PICKINGRequest r)
		{
			var sent = r.PT_DELIVERY ?? Array.Empty<ZMCT_S_DELIVERY>();
			var response = new Z_MCT_SOAP_LOCK4PICKINGResponse { PT_DELIVERY = sent, PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var deliveries = new List<JsonObject>();
			foreach (ZMCT_S_DELIVERY row in sent)
			{
				JsonObject delivery = FindDelivery(row.DELIVERY_NUMBER);
				if (delivery == null)
				{
					response.PT_RETURN = Error($"Delivery {row.DELIVERY_NUMBER} does not exist", "020");
					return response;
				}
				deliveries.Add(delivery);
			}
			if (!string.IsNullOrEmpty(r.PI_SHIPMENT_NUMBER))
			{
				world.Table("deliveries").Where(d => DeliveryShipmentNumber(d) == r.PI_SHIPMENT_NUMBER && !deliveries.Contains(d)).ToList().ForEach(deliveries.Add);
			}
			foreach (JsonObject delivery in deliveries)
			{
				if (DeliveryLockedByOther(delivery, r.PI_SESSIONID) is BAPIRET2[] locked)
				{
					response.PT_RETURN = locked;
					return response;
				}
			}
			foreach (JsonObject delivery in deliveries)
			{
				deliveryLocks[World.Text(delivery, "DELIVERY_NUMBER")] = r.PI_SESSIONID;
			}
			response.PT_DELIVERY = World.Rows<ZMCT_S_DELIVERY>(deliveries);
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The planned goods-issue date of a delivery (its WADAT, else its delivery date).
		/// </summary>
		private object GetDeliveryWadat(Z_MCT_SOAP_GET_DELIVERY_WADATRequest r)
		{
			var response = new Z_MCT_SOAP_GET_DELIVERY_WADATResponse { PE_WADAT = string.Empty, PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject delivery = FindDelivery(r.PI_DELIVERY_NUMBER);
			if (delivery == null)
			{
				response.PT_RETURN = Error($"Delivery {r.PI_DELIVERY_NUMBER} does not exist", "020");
				return response;
			}
			string wadat = World.Text(delivery, "WADAT");
			response.PE_WADAT = wadat != string.Empty ? wadat : World.Text(delivery, "DELIVERY_DATE");
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Whether a delivery booking the app lost the answer to went through: X when the delivery
		/// has reached what the action books, "" when not, S for a session that does not exist, M
		/// when no delivery number is given.
		/// </summary>
		private object CheckDelivery(Z_MCT_SOAP_CHECK_DELIVERYRequest r)
		{
			var response = new Z_MCT_SOAP_CHECK_DELIVERYResponse { PE_RESULT = string.Empty };
			if (Check(r.PI_SESSIONID, out _) != null)
			{
				response.PE_RESULT = "S";
				return response;
			}
			if (string.IsNullOrEmpty(r.PI_DELIVERY_NUMBER))
			{
				response.PE_RESULT = "M";
				return response;
			}
			JsonObject delivery = FindDelivery(r.PI_DELIVERY_NUMBER);
			string status = World.Text(delivery, "STATUS");
			bool done = delivery != null && r.PI_ACTIONID switch
			{
				"01" => status != string.Empty,
				"03" => status == "03" || status == DeliveryStatusDelivered,
				"07" => true,
				_ => status == DeliveryStatusDelivered
			};
			response.PE_RESULT = done ? "X" : string.Empty;
			return response;
		}

		private string NextDeliveryNumber()
		{
			long last = world.Table("deliveries").Select(d => World.Text(d, "DELIVERY_NUMBER"))
				.Where(n => n.StartsWith("800001") && n.Length == 10)
				.Select(n => long.TryParse(n, out long v) ? v : 0).DefaultIfEmpty(8000010000).Max();
			return (last + 1).ToString("0000000000");
		}

		private static bool IsTakeBack(string itemType)
		{
			return TakeBackItemTypes.Contains(itemType ?? string.Empty);
		}

		/// <summary>
		/// Books deliveries: 01 pick data (the containers picked for the items, untracked quantities;
		/// a delivery without number is created), 03 loaded (delivery date), 07 item data, 05
		/// complete and 04 create-and-complete (every delivered container booked to or from the
		/// customer, the items' actual quantities, header text and container services kept, status
		/// 06). Everything is checked before anything is changed. Created deliveries come back
		/// with their number and UPDATEFLAG I.
		/// </summary>
		private object SetDelivery(Z_MCT_SOAP_SET_DELIVERYRequest r)
		{
			var response = new Z_MCT_SOAP_SET_DELIVERYResponse
			{
				PT_CONCONTENT_BC = r.PT_CONCONTENT_BC ?? Array.Empty<ZMCT_S_CONCONTENT_BC>(),
				PT_BARCODE_OFFLINE_LOCK = r.PT_BARCODE_OFFLINE_LOCK ?? Array.Empty<ZMCT_S_BARCODE_OFFLINE_LOCK>(),
				PT_CONTAINER_RETURN = Array.Empty<BAPIRET2>(),
				PT_CSERVICE_ITEM_CONTAINER = r.PT_CSERVICE_ITEM_CONTAINER ?? Array.Empty<ZMCT_S_CSERVICE_ITEM_CONTAINER>(),
				PT_DELIVERY = r.PT_DELIVERY ?? Array.Empty<ZMCT_S_DELIVERY>(),
				PT_DELIVERYITEM = r.PT_DELIVERYITEM ?? Array.Empty<ZMCT_S_DELIVERYITEM>(),
				PT_DELIVERYITEM_CONTAINER = r.PT_DELIVERYITEM_CONTAINER ?? Array.Empty<ZMCT_S_DELIVERYITEM_CONTAINER>(),
				PT_DELIVERYITEM_MASSPROD = r.PT_DELIVERYITEM_MASSPROD ?? Array.Empty<ZMCT_S_DELIVERYITEM_MASSPROD>(),
				PT_DELIVERY_RETURN = Check(r.PI_SESSIONID, out JsonObject user) ?? Array.Empty<BAPIRET2>(),
				PT_TEXTLINE = r.PT_TEXTLINE ?? Array.Empty<ZMCT_S_TEXTLINE>(),
				PT_UNDELIVERED_ITEM_CONTAINER = r.PT_UNDELIVERED_ITEM_CONTAINER ?? Array.Empty<ZMCT_S_DELIVERYITEM_CONTAINER>()
			};
			if (response.PT_DELIVERY_RETURN.Length > 0)
			{
				return response;
			}
			string action = r.PI_ACTION ?? string.Empty;
			if (!new[] { "01", "03", "04", "05", "07" }.Contains(action))
			{
				response.PT_DELIVERY_RETURN = Error($"Action {action} is not known for deliveries", "021");
				return response;
			}
			if (response.PT_DELIVERY.Length == 0)
			{
				response.PT_DELIVERY_RETURN = Error("No delivery was sent", "022");
				return response;
			}

			// Everything is checked before anything is changed: the deliveries (known, not locked
			// by another session, not yet completed) and the containers named.
			var targets = new List<(ZMCT_S_DELIVERY Row, JsonObject Record)>();
			foreach (ZMCT_S_DELIVERY row in response.PT_DELIVERY)
			{
				JsonObject record = null;
				if (!string.IsNullOrEmpty(row.DELIVERY_NUMBER) && !row.DELIVERY_NUMBER.StartsWith("."))
				{
					record = FindDelivery(row.DELIVERY_NUMBER);
					if (record == null)
					{
						response.PT_DELIVERY_RETURN = Error($"Delivery {row.DELIVERY_NUMBER} does not exist", "020");
						return response;
					}
					if (DeliveryLockedByOther(record, r.PI_SESSIONID) is BAPIRET2[] locked)
					{
						response.PT_DELIVERY_RETURN = locked;
						return response;
					}
					if (World.Text(record, "STATUS") == DeliveryStatusDelivered)
					{
						response.PT_DELIVERY_RETURN = Error($"Delivery {row.DELIVERY_NUMBER} has already been processed", "023");
						return response;
					}
				}
				else if (action == "03" || action == "07")
				{
					response.PT_DELIVERY_RETURN = Error("Enter a delivery number", "022");
					return response;
				}
				targets.Add((row, record));
			}
			var containerRows = response.PT_DELIVERYITEM_CONTAINER.Select(c => (Row: c, Delivered: true))
				.Concat(action == "04" || action == "05" ? response.PT_UNDELIVERED_ITEM_CONTAINER.Select(c => (Row: c, Delivered: false)) : Enumerable.Empty<(ZMCT_S_DELIVERYITEM_CONTAINER Row, bool Delivered)>())
				.ToList();
			foreach (var (row, _) in containerRows)
			{
				if (CheckContainer(row.BARCODE, null, r.PI_SESSIONID, out JsonObject container) is BAPIRET2[] error)
				{
					response.PT_CONTAINER_RETURN = error;
					response.PT_DELIVERY_RETURN = Error(container == null ? $"Delivery not booked: no container found for barcode {row.BARCODE}" : $"Delivery not booked: container {row.BARCODE} is locked", "024");
					return response;
				}
			}

			// With one delivery sent, rows without a delivery number belong to it.
			bool Belongs(string rowNumber, ZMCT_S_DELIVERY delivery) =>
				(rowNumber ?? string.Empty) == (delivery.DELIVERY_NUMBER ?? string.Empty) || string.IsNullOrEmpty(rowNumber) && targets.Count == 1
				|| (rowNumber ?? string.Empty).StartsWith(".") && string.IsNullOrEmpty(delivery.DELIVERY_NUMBER);

			foreach (var (row, found) in targets)
			{
				string oldNumber = row.DELIVERY_NUMBER ?? string.Empty;
				JsonObject record = found;
				if (record == null)
				{
					record = World.Record(row);
					record["DELIVERY_NUMBER"] = NextDeliveryNumber();
					record["STATUS"] = string.Empty;
					record["ITEMS"] = new JsonArray();
					record["CREATED_BY"] = World.Text(user, "USERID");
					if (World.Text(record, "VSTEL") == string.Empty)
					{
						record["VSTEL"] = World.Text(user, "PLANT");
					}
					if (World.Text(record, "DELIVERY_DATE") == string.Empty)
					{
						record["DELIVERY_DATE"] = DateTime.Now.ToString("dd.MM.yyyy");
					}
					world.Add("deliveries", record);
					row.UPDATEFLAG = "I";
				}
				string number = World.Text(record, "DELIVERY_NUMBER");
				row.DELIVERY_NUMBER = number;
				deliveryLocks[number] = r.PI_SESSIONID;

				// The item rows sent replace the stored ones of the same number; new ones join.
				var itemRows = response.PT_DELIVERYITEM.Where(i => Belongs(i.DELIVERY_NUMBER, new ZMCT_S_DELIVERY { DELIVERY_NUMBER = oldNumber })).ToList();
				foreach (ZMCT_S_DELIVERYITEM itemRow in itemRows)
				{
					itemRow.DELIVERY_NUMBER = number;
					JsonObject item = DeliveryItems(record).FirstOrDefault(i => World.Text(i, "ITEM_NUMBER") == itemRow.ITEM_NUMBER);
					if (item == null)
					{
						item = new JsonObject();
						record["ITEMS"]!.AsArray().Add(item);
					}
					foreach (var cell in World.Record(itemRow))
					{
						item[cell.Key] = cell.Value?.DeepClone();
					}
					item["QUANTITY_ACTUAL"] = itemRow.QUANTITY_ACTUAL.ToString(CultureInfo.InvariantCulture);
					item.Remove("DELIVERY_NUMBER");
				}
				int maxItem = DeliveryItems(record).Select(i => int.TryParse(World.Text(i, "ITEM_NUMBER"), out int n) ? n : 0).DefaultIfEmpty(0).Max();
				record["MAX_ITEM_NUMBER"] = maxItem.ToString("000000");
				if (!string.IsNullOrEmpty(row.DELIVERY_DATE))
				{
					record["DELIVERY_DATE"] = row.DELIVERY_DATE;
				}

				var mine = containerRows.Where(c => Belongs(c.Row.DELIVERY_NUMBER, new ZMCT_S_DELIVERY { DELIVERY_NUMBER = oldNumber })).ToList();
				var massRows = response.PT_DELIVERYITEM_MASSPROD.Where(m => Belongs(m.DELIVERY_NUMBER, new ZMCT_S_DELIVERY { DELIVERY_NUMBER = oldNumber })).ToList();
				mine.ForEach(c => c.Row.DELIVERY_NUMBER = number);
				massRows.ForEach(m => m.DELIVERY_NUMBER = number);
				switch (action)
				{
					case "01":
						foreach (JsonObject item in DeliveryItems(record))
						{
							string itemNumber = World.Text(item, "ITEM_NUMBER");
							item["PICKED"] = new JsonArray(mine.Where(c => c.Row.ITEM_NUMBER == itemNumber)
								.Select(c => (JsonNode)World.Text(FindContainer(c.Row.BARCODE, null), "CONTAINERID")).ToArray());
							item["MASSPROD"] = new JsonArray(massRows.Where(m => m.ITEM_NUMBER == itemNumber).Select(m => (JsonNode)World.Record(m)).ToArray());
						}
						record["STATUS"] = "01";
						break;
					case "03":
						record["STATUS"] = "03";
						break;
					case "04":
					case "05":
						CompleteDelivery(record, mine, massRows, user, r);
						break;
				}
				if (r.PT_TEXTLINE != null && r.PT_TEXTLINE.Length > 0)
				{
					record["TEXTLINES"] = new JsonArray(r.PT_TEXTLINE.Select(t => { JsonObject line = World.Record(t); line["LINE_NUMBER"] = t.LINE_NUMBER.ToString(); line.Remove("DELIVERY_NUMBER"); return (JsonNode)line; }).ToArray());
				}
			}
			foreach (ZMCT_S_CSERVICE_ITEM_CONTAINER service in response.PT_CSERVICE_ITEM_CONTAINER)
			{
				if (string.IsNullOrEmpty(service.VBELN) && targets.Count == 1)
				{
					service.VBELN = targets[0].Row.DELIVERY_NUMBER;
				}
			}
			world.Save();
			return response;
		}

		/// <summary>
		/// Books the delivered containers of one delivery and closes it.
		/// </summary>
		private void CompleteDelivery(JsonObject record, List<(ZMCT_S_DELIVERYITEM_CONTAINER Row, bool Delivered)> containers,
			List<ZMCT_S_DELIVERYITEM_MASSPROD> massRows, JsonObject user, Z_MCT_SOAP_SET_DELIVERYRequest r)
		{
			string number = World.Text(record, "DELIVERY_NUMBER");
			string shipTo = World.Text(record, "SHIPTO_PARTY");
			string plant = World.Text(record, "VSTEL") != string.Empty ? World.Text(record, "VSTEL") : World.Text(user, "PLANT");
			var delivered = new JsonArray();
			var undelivered = new JsonArray();
			foreach (var (row, isDelivered) in containers)
			{
				JsonObject stored = World.Record(row);
				stored.Remove("DELIVERY_NUMBER");
				if (!isDelivered)
				{
					undelivered.Add(stored);
					continue;
				}
				delivered.Add(stored);
				JsonObject container = FindContainer(row.BARCODE, null);
				JsonObject item = DeliveryItems(record).FirstOrDefault(i => World.Text(i, "ITEM_NUMBER") == row.ITEM_NUMBER);
				var fields = new JsonObject { ["DELIVERYNUMBER"] = number, ["CUSTOMERNUMBER"] = shipTo };
				if (IsTakeBack(World.Text(item, "ITEM_TYPE")))
				{
					container["STATUS"] = "01";
					container["CUSTOMERNUMBER"] = string.Empty;
					container["PLANT"] = plant;
					container["STORAGELOC"] = "0002";
					BookMovement(container, "03", user, fields);
				}
				else
				{
					container["CUSTOMERNUMBER"] = shipTo;
					container["STORAGELOC"] = string.Empty;
					if (!string.IsNullOrEmpty(row.BATCH))
					{
						container["BATCHNUMBER"] = row.BATCH;
					}
					BookMovement(container, "02", user, fields);
				}
				containerLocks.Remove(World.Text(container, "CONTAINERID"));
			}
			foreach (JsonObject item in DeliveryItems(record))
			{
				string itemNumber = World.Text(item, "ITEM_NUMBER");
				item["MASSPROD"] = new JsonArray(massRows.Where(m => m.ITEM_NUMBER == itemNumber).Select(m => { JsonObject mass = World.Record(m); mass.Remove("DELIVERY_NUMBER"); return (JsonNode)mass; }).ToArray());
			}
			record["DELIVERED"] = delivered;
			record["UNDELIVERED"] = undelivered;
			record["CSERVICES"] = new JsonArray((r.PT_CSERVICE_ITEM_CONTAINER ?? Array.Empty<ZMCT_S_CSERVICE_ITEM_CONTAINER>())
				.Where(s => string.IsNullOrEmpty(s.VBELN) || s.VBELN == number).Select(s => (JsonNode)World.Record(s)).ToArray());
			record["STATUS"] = DeliveryStatusDelivered;
			record["COMPLETED_BY"] = World.Text(user, "USERID");
			deliveryLocks.Remove(number);
		}
			/// <summary>
		/// The storage-location rules of the shipping point's plant for the ship-to customer (rules
		/// without a customer apply to all).
		/// </summary>
		private object GetStlocData(Z_MCT_SOAP_GET_STLOC_DATARequest r)
		{
			var response = new Z_MCT_SOAP_GET_STLOC_DATAResponse { PT_STLOC_DATA = Array.Empty<ZMCT_S_STLOC_DATA>(), PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			string plant = string.IsNullOrEmpty(r.PI_VSTEL) ? World.Text(user, "PLANT") : r.PI_VSTEL;
			if (world.Find("plants", "WERKS", plant) == null)
			{
				response.PT_RETURN = Error($"Shipping point {plant} does not exist", "025");
				return response;
			}
			string shipTo = InternalCustomerNumber(r.PI_SHIP_TO_PARTY);
			response.PT_STLOC_DATA = World.Rows<ZMCT_S_STLOC_DATA>(world.Table("stlocData")
				.Where(d => World.Text(d, "ZZ_WERKS") == string.Empty || World.Text(d, "ZZ_WERKS") == plant)
				.Where(d => World.Text(d, "ZZ_KUNNR") == string.Empty || World.Text(d, "ZZ_KUNNR") == shipTo));
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The texts kept for a customer (ship-to, else sold-to) in the division asked (texts
		/// without a division apply to all): the text ids with their descriptions and the lines.
		/// </summary>
		private object GetCustomerTexts(Z_MCT_SOAP_GET_CUSTOMER_TEXTSRequest r)
		{
			var response = new Z_MCT_SOAP_GET_CUSTOMER_TEXTSResponse
			{
				PT_TEXTID_DESCRIPTION = Array.Empty<ZMCT_S_TEXTID_DESCRIPTION>(),
				PT_TEXTLINE = Array.Empty<ZMCT_S_TEXTLINE>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var numbers = new[] { r.PI_KUNNR, r.PI_KUNAG }.Where(n => !string.IsNullOrEmpty(n)).Select(InternalCustomerNumber).ToList();
			string unknown = numbers.FirstOrDefault(n => world.Find("customers", "KUNNR", n) == null);
			if (numbers.Count == 0 || unknown != null)
			{
				response.PT_RETURN = Error($"Customer {unknown ?? string.Empty} does not exist");
				return response;
			}
			var texts = world.Table("customerTexts")
				.Where(t => numbers.Contains(World.Text(t, "KUNNR")))
				.Where(t => World.Text(t, "SPART") == string.Empty || string.IsNullOrEmpty(r.PI_SPART) || World.Text(t, "SPART") == r.PI_SPART)
				.ToList();
			string kunnr = texts.Select(t => World.Text(t, "KUNNR")).FirstOrDefault(n => n == numbers[0]) ?? texts.Select(t => World.Text(t, "KUNNR")).FirstOrDefault();
			texts = texts.Where(t => World.Text(t, "KUNNR") == kunnr).ToList();
			response.PT_TEXTID_DESCRIPTION = texts.GroupBy(t => World.Text(t, "TEXT_ID"))
				.Select(g => new ZMCT_S_TEXTID_DESCRIPTION { TEXT_ID = g.Key, TDTEXT = World.Text(g.First(), "TDTEXT") }).ToArray();
			response.PT_TEXTLINE = World.Rows<ZMCT_S_TEXTLINE>(texts).Select(t => { t.LINE_NUMBERSpecified = true; return t; }).ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// One cost centre by number (leading zeros may be left out), or all when none is asked.
		/// </summary>
		private object GetCostCenter(Z_MCT_SOAP_GET_COSTCENTERRequest r)
		{
			var response = new Z_MCT_SOAP_GET_COSTCENTERResponse { PT_COSTCENTER = Array.Empty<ZMCT_S_COSTCENTER>(), PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			string wanted = InternalCustomerNumber(r.PI_COSTCENTER);
			var centers = world.Table("costCenters").Where(c => wanted == string.Empty || World.Text(c, "KOSTL") == wanted).ToList();
			if (centers.Count == 0)
			{
				response.PT_RETURN = Error($"Cost center {r.PI_COSTCENTER} does not exist", "026");
				return response;
			}
			response.PT_COSTCENTER = World.Rows<ZMCT_S_COSTCENTER>(centers);
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Prices a delivery from the "prices" table: each item's actual quantity (for container
		/// items the containers delivered to it) times its material's price, 19 % tax. The first
		/// value is the currency.
		/// </summary>
		private object GetPricing(Z_MCT_SOAP_GET_PRICINGRequest r)
		{
			var response = new Z_MCT_SOAP_GET_PRICINGResponse
			{
				PE_KUNNR = string.Empty,
				PT_DELIVERYITEM = r.PT_DELIVERYITEM ?? Array.Empty<ZMCT_S_DELIVERYITEM>(),
				PT_DELIVERYITEM_CONTAINER = r.PT_DELIVERYITEM_CONTAINER ?? Array.Empty<ZMCT_S_DELIVERYITEM_CONTAINER>(),
				PT_DELIVERYITEM_MASSPROD = r.PT_DELIVERYITEM_MASSPROD ?? Array.Empty<ZMCT_S_DELIVERYITEM_MASSPROD>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			decimal net = 0;
			foreach (ZMCT_S_DELIVERYITEM item in response.PT_DELIVERYITEM)
			{
				decimal quantity = item.QUANTITY_ACTUAL;
				int containers = response.PT_DELIVERYITEM_CONTAINER.Count(c => c.ITEM_NUMBER == item.ITEM_NUMBER);
				if (quantity == 0 && containers > 0)
				{
					quantity = containers;
				}
				if (quantity == 0)
				{
					continue;
				}
				JsonObject price = world.Find("prices", "MATNR", item.MATNR);
				if (price == null)
				{
					response.PT_RETURN = Error($"No price found for material {item.MATNR}", "027");
					return response;
				}
				net += quantity * decimal.Parse(World.Text(price, "PRICE"), CultureInfo.InvariantCulture);
			}
			response.PE_KUNNR = "EUR";
			response.PE_NET_VALUE = net;
			response.PE_TAX_VALUE = Math.Round(net * 0.19m, 2);
			response.PE_GROSS_VALUE = net + response.PE_TAX_VALUE;
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The container services due for the containers (records of "containerServices": CONTAINERID,
		/// SERVICE_MATNR, QUANTITY), one row a container and service, and the quantity of each
		/// service material in all.
		/// </summary>
		private object GetCServiceQty(Z_MCT_SOAP_GET_CSERVICE_QTYRequest r)
		{
			var idents = r.PT_CONT_IDENTIFICATION ?? Array.Empty<ZMCT_S_CONT_IDENTIFICATION>();
			var response = new Z_MCT_SOAP_GET_CSERVICE_QTYResponse
			{
				PT_CONT_IDENTIFICATION = idents,
				PT_CSERVICE_ITEM_CONTAINER = Array.Empty<ZMCT_S_CSERVICE_ITEM_CONTAINER>(),
				PT_MATNR_MASSPROD_QUAN = Array.Empty<ZMCT_S_MATNR_MASSPROD_QUAN>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var rows = new List<ZMCT_S_CSERVICE_ITEM_CONTAINER>();
			var quantities = new Dictionary<string, decimal>();
			foreach (ZMCT_S_CONT_IDENTIFICATION ident in idents)
			{
				JsonObject container = FindContainer(ident.BARCODE, ident.CONTAINERID);
				if (container == null)
				{
					response.PT_RETURN = ContainerNotFound(ident.BARCODE, ident.CONTAINERID);
					return response;
				}
				string id = World.Text(container, "CONTAINERID");
				foreach (JsonObject service in world.Table("containerServices").Where(s => World.Text(s, "CONTAINERID") == id && World.Text(s, "DONE") == string.Empty))
				{
					string matnr = World.Text(service, "SERVICE_MATNR");
					rows.Add(new ZMCT_S_CSERVICE_ITEM_CONTAINER
					{
						BARCODE = World.Text(container, "BARCODE"),
						CONTAINERID = id,
						CYLNUM = World.Text(container, "CONTAINERNUMB"),
						CONT_MATNR = World.Text(container, World.Text(container, "STATUS") == "02" ? "MATNR_FULL" : "MATNR_EMPTY"),
						SERVICE_MATNR = matnr
					});
					decimal quantity = decimal.TryParse(World.Text(service, "QUANTITY"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal q) ? q : 1;
					quantities[matnr] = quantities.GetValueOrDefault(matnr) + quantity;
				}
			}
			response.PT_CSERVICE_ITEM_CONTAINER = rows.ToArray();
			response.PT_MATNR_MASSPROD_QUAN = quantities.Select(q => new ZMCT_S_MATNR_MASSPROD_QUAN
			{
				MATNR = q.Key, QUANTITY = q.Value, UNIT = World.Text(world.Table("products").FirstOrDefault(p => World.Text(p, "PRODUCTNUMBER") == q.Key), "SALESUNIT"), BATCHNUMBER = string.Empty
			}).ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Records the services due for the containers as done (table "serviceHistory", with the
		/// clearing document) and marks them DONE in "containerServices".
		/// </summary>
		private object SetCServiceHist(Z_MCT_SOAP_SET_CSERVICE_HISTRequest r)
		{
			var response = new Z_MCT_SOAP_SET_CSERVICE_HISTResponse { PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var idents = r.PT_CONT_IDENTIFICATION ?? Array.Empty<ZMCT_S_CONT_IDENTIFICATION>();
			var containers = new List<JsonObject>();
			foreach (ZMCT_S_CONT_IDENTIFICATION ident in idents)
			{
				JsonObject container = FindContainer(ident.BARCODE, ident.CONTAINERID);
				if (container == null)
				{
					response.PT_RETURN = ContainerNotFound(ident.BARCODE, ident.CONTAINERID);
					return response;
				}
				containers.Add(container);
			}
			var ids = containers.Select(c => World.Text(c, "CONTAINERID")).ToHashSet();
			var due = world.Table("containerServices").Where(s => ids.Contains(World.Text(s, "CONTAINERID")) && World.Text(s, "DONE") == string.Empty).ToList();
			foreach (JsonObject container in containers)
			{
				string id = World.Text(container, "CONTAINERID");
				foreach (JsonObject service in due.Where(s => World.Text(s, "CONTAINERID") == id).DefaultIfEmpty(null))
				{
					world.Add("serviceHistory", new JsonObject
					{
						["CONTAINERID"] = id,
						["BARCODE"] = World.Text(container, "BARCODE"),
						["SERVICE_MATNR"] = World.Text(service, "SERVICE_MATNR"),
						["CLEARING_DOC"] = r.PI_CLEARING_DOC ?? string.Empty,
						["CLEARING_DOCTYPE"] = r.PI_CLEARING_DOCTYPE ?? string.Empty,
						["BY_PLANT"] = r.PI_BY_PLANT_FLAG ?? string.Empty,
						["DATE"] = DateTime.Now.ToString("dd.MM.yyyy"),
						["USER"] = World.Text(user, "USERID")
					});
				}
			}
			due.ForEach(service => service["DONE"] = "X");
			world.Save();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}
	}
}
