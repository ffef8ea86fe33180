using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// This part: unloading a vehicle back at the plant and the worklist of deliveries to pick.
	/// A delivery or shipment record that went out on a vehicle (delivery STATUS 03 loaded or 06
	/// delivered) names what comes back in UNLOAD_ITEMS (ITEM_NUMBER, MATNR, CONTAINERSTATUS and
	/// the BARCODES of the containers expected) and UNLOAD_UNTRACK (ZMCT_S_UNLOAD_UNTRACK fields);
	/// once unloaded it carries UNLOADED "X" and the unloading's number. Each completed unloading
	/// is a record of "unloadings".
	/// </summary>
	public partial class Functions
	{
		private void RegisterPick()
		{
			On<Z_MCT_SOAP_GET_UNLOAD_DOCRequest>("Z_MCT_SOAP_GET_UNLOAD_DOC", GetUnloadDoc);
			On<Z_MCT_SOAP_GET_UNLOADINGRequest>("Z_MCT_SOAP_GET_UNLOADING", GetUnloading);
			On<Z_MCT_SOAP_COMPLETE_UNLOADINGRequest>("Z_MCT_SOAP_COMPLETE_UNLOADING", CompleteUnloading);
			On<Z_MCT_SOAP_GET_DELIVERIES2PICKRequest>("Z_MCT_SOAP_GET_DELIVERIES2PICK", GetDeliveries2Pick);
		}

		private List<JsonObject> DeliveriesOf(string shipmentNumber)
		{
			return world.Table("deliveries").Where(d => DeliveryShipmentNumber(d) == shipmentNumber).ToList();
		}

		private static bool WentOut(JsonObject delivery)
		{
			string status = World.Text(delivery, "STATUS");
			return status == "03" || status == "06";
		}

		/// <summary>
		/// A shipment with its deliveries, or a single delivery, that can be unloaded.
		/// </summary>
		private object GetUnloadDoc(Z_MCT_SOAP_GET_UNLOAD_DOCRequest r)
		{
			var response = new Z_MCT_SOAP_GET_UNLOAD_DOCResponse
			{
				PT_DELIVERY = Array.Empty<ZMCT_S_DELIVERY>(),
				PT_SHIPMENT = Array.Empty<ZMCT_S_SHIPMENT>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			string number = r.PI_DOCUMENT_NUMBER ?? string.Empty;
			JsonObject shipment = world.Find("shipments", "SHIPMENT_NUMBER", number);
			JsonObject delivery = FindDelivery(number);
			JsonObject document = shipment ?? delivery;
			if (document == null)
			{
				response.PT_RETURN = Error($"Document {number} does not exist");
				return response;
			}
			List<JsonObject> deliveries = shipment != null ? DeliveriesOf(number) : new List<JsonObject> { delivery };
			if (World.Text(document, "UNLOADED") == "X")
			{
				response.PT_RETURN = Error($"Document {number} is already unloaded ({World.Text(document, "UNLOAD_NUMBER")})");
				return response;
			}
			if (!deliveries.Any(WentOut))
			{
				response.PT_RETURN = Error($"Document {number} was not loaded on a vehicle");
				return response;
			}
			if (shipment != null)
			{
				response.PT_SHIPMENT = new[] { World.Row<ZMCT_S_SHIPMENT>(shipment) };
			}
			response.PT_DELIVERY = World.Rows<ZMCT_S_DELIVERY>(deliveries);
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// What comes back from the deliveries sent and the shipment named: the items, numbered
		/// anew across the documents, with the containers expected and the untracked goods.
		/// </summary>
		private object GetUnloading(Z_MCT_SOAP_GET_UNLOADINGRequest r)
		{
			var response = new Z_MCT_SOAP_GET_UNLOADINGResponse
			{
				PT_DELIVERY = r.PT_DELIVERY ?? Array.Empty<ZMCT_S_DELIVERY>(),
				PT_UNLOAD_ITEM = Array.Empty<ZMCT_S_UNLOAD_ITEM>(),
				PT_UNLOAD_ITEM_CONTAINER = Array.Empty<ZMCT_S_UNLOAD_ITEM_CONTAINER>(),
				PT_UNLOAD_UNTRACK = Array.Empty<ZMCT_S_UNLOAD_UNTRACK>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var documents = new List<(JsonObject Record, string Delivery, string Tour)>();
			string tour = r.PI_SCANNED_OFFLINE_TICKET_FLAG ?? string.Empty;
			if (tour != string.Empty)
			{
				JsonObject shipment = world.Find("shipments", "SHIPMENT_NUMBER", tour);
				if (shipment == null)
				{
					response.PT_RETURN = Error($"Document {tour} does not exist");
					return response;
				}
				documents.Add((shipment, string.Empty, tour));
			}
			foreach (ZMCT_S_DELIVERY sent in response.PT_DELIVERY)
			{
				JsonObject delivery = FindDelivery(sent.DELIVERY_NUMBER);
				if (delivery == null)
				{
					response.PT_RETURN = Error($"Document {sent.DELIVERY_NUMBER} does not exist");
					return response;
				}
				documents.Add((delivery, sent.DELIVERY_NUMBER, DeliveryShipmentNumber(delivery)));
			}
			if (documents.Count == 0)
			{
				response.PT_RETURN = Error("Enter a delivery or a shipment number");
				return response;
			}

			var items = new List<ZMCT_S_UNLOAD_ITEM>();
			var containers = new List<ZMCT_S_UNLOAD_ITEM_CONTAINER>();
			var untracked = new List<ZMCT_S_UNLOAD_UNTRACK>();
			foreach (var (record, deliveryNumber, tourNumber) in documents)
			{
				foreach (JsonObject item in (record["UNLOAD_ITEMS"] as JsonArray ?? new JsonArray()).Select(i => i!.AsObject()))
				{
					string itemNumber = ((items.Count + 1) * 10).ToString();
					items.Add(new ZMCT_S_UNLOAD_ITEM { ITEM_NUMBER = itemNumber, MATNR = World.Text(item, "MATNR"), CONTAINERSTATUS = World.Text(item, "CONTAINERSTATUS") });
					foreach (string barcode in (item["BARCODES"] as JsonArray ?? new JsonArray()).Select(b => b!.ToString()))
					{
						JsonObject container = FindContainer(barcode, null);
						if (container == null)
						{
							continue;
						}
						JsonObject last = LastMovement(container);
						containers.Add(new ZMCT_S_UNLOAD_ITEM_CONTAINER
						{
							ITEM_NUMBER = itemNumber,
							CONTAINERID = World.Text(container, "CONTAINERID"),
							BARCODE = barcode,
							BATCHNUMBER = World.Text(container, "BATCHNUMBER"),
							DELIVERYNUMBER = deliveryNumber,
							TOURNUMBER = tourNumber,
							MOVEMENTNUMBER = World.Text(last, "MOVEMENTNUMBER"),
							EXCEPT_STATUS = string.Empty
						});
					}
				}
				untracked.AddRange(World.Rows<ZMCT_S_UNLOAD_UNTRACK>((record["UNLOAD_UNTRACK"] as JsonArray ?? new JsonArray()).Select(u => u!.AsObject())));
			}
			response.PT_UNLOAD_ITEM = items.ToArray();
			response.PT_UNLOAD_ITEM_CONTAINER = containers.ToArray();
			response.PT_UNLOAD_UNTRACK = untracked.ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Books the unloading: every container unloaded (except status 2 not required, 3
		/// required) comes back into the plant's stock in its item's state (full to location 0001,
		/// empty to the empties location 0002) with a receive movement; the documents are marked unloaded. The answer is the unloading's number; on
		/// success the message table stays empty (the app reads any message as an error).
		/// </summary>
		private object CompleteUnloading(Z_MCT_SOAP_COMPLETE_UNLOADINGRequest r)
		{
			var response = new Z_MCT_SOAP_COMPLETE_UNLOADINGResponse
			{
				PE_RESULT = string.Empty,
				PT_UNLOAD_DOC = r.PT_UNLOAD_DOC, PT_UNLOAD_ITEM = r.PT_UNLOAD_ITEM, PT_UNLOAD_ITEM_CONTAINER = r.PT_UNLOAD_ITEM_CONTAINER,
				PT_UNLOAD_UNTRACK = r.PT_UNLOAD_UNTRACK, PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var documents = new List<JsonObject>();
			foreach (ZMCT_UNLOAD_DOC doc in r.PT_UNLOAD_DOC ?? Array.Empty<ZMCT_UNLOAD_DOC>())
			{
				string number = string.IsNullOrEmpty(doc.DELIVERYNUMBER) ? doc.TOURNUMBER : doc.DELIVERYNUMBER;
				JsonObject document = string.IsNullOrEmpty(doc.DELIVERYNUMBER)
					? world.Find("shipments", "SHIPMENT_NUMBER", doc.TOURNUMBER)
					: FindDelivery(doc.DELIVERYNUMBER);
				if (document == null)
				{
					response.PT_RETURN = Error($"Document {number} does not exist");
					return response;
				}
				if (World.Text(document, "UNLOADED") == "X")
				{
					response.PT_RETURN = Error($"Document {number} is already unloaded ({World.Text(document, "UNLOAD_NUMBER")})");
					return response;
				}
				documents.Add(document);
				JsonObject shipment = string.IsNullOrEmpty(doc.TOURNUMBER) ? null : world.Find("shipments", "SHIPMENT_NUMBER", doc.TOURNUMBER);
				if (shipment != null && !documents.Contains(shipment))
				{
					documents.Add(shipment);
				}
			}
			if (documents.Count == 0)
			{
				response.PT_RETURN = Error("Enter a delivery or a shipment number");
				return response;
			}
			var unloaded = new List<(ZMCT_S_UNLOAD_ITEM_CONTAINER Row, JsonObject Container)>();
			foreach (ZMCT_S_UNLOAD_ITEM_CONTAINER row in (r.PT_UNLOAD_ITEM_CONTAINER ?? Array.Empty<ZMCT_S_UNLOAD_ITEM_CONTAINER>()).Where(c => c.EXCEPT_STATUS == "2" || c.EXCEPT_STATUS == "3"))
			{
				response.PT_RETURN = CheckContainer(row.BARCODE, row.CONTAINERID, r.PI_SESSIONID, out JsonObject container);
				if (response.PT_RETURN != null)
				{
					return response;
				}
				unloaded.Add((row, container));
			}

			long last = world.Table("unloadings").Select(u => long.TryParse(World.Text(u, "UNLOAD_NUMBER"), out long n) ? n : 0).DefaultIfEmpty(4900003000).Max();
			string unloadNumber = (last + 1).ToString("0000000000");
			string plant = World.Text(user, "PLANT");
			var record = new JsonObject
			{
				["UNLOAD_NUMBER"] = unloadNumber,
				["USERID"] = World.Text(user, "USERID"),
				["DATE"] = DateTime.Now.ToString("dd.MM.yyyy"),
				["DOCUMENTS"] = new JsonArray((r.PT_UNLOAD_DOC ?? Array.Empty<ZMCT_UNLOAD_DOC>()).Select(d => (JsonNode)World.Record(d)).ToArray()),
				["CONTAINERS"] = new JsonArray((r.PT_UNLOAD_ITEM_CONTAINER ?? Array.Empty<ZMCT_S_UNLOAD_ITEM_CONTAINER>()).Select(c => (JsonNode)World.Record(c)).ToArray()),
				["UNTRACKED"] = new JsonArray((r.PT_UNLOAD_UNTRACK ?? Array.Empty<ZMCT_S_UNLOAD_UNTRACK>()).Select(u => (JsonNode)World.Record(u)).ToArray())
			};
			foreach (var (row, container) in unloaded)
			{
				ZMCT_S_UNLOAD_ITEM item = (r.PT_UNLOAD_ITEM ?? Array.Empty<ZMCT_S_UNLOAD_ITEM>()).FirstOrDefault(i => i.ITEM_NUMBER == row.ITEM_NUMBER);
				if (!string.IsNullOrEmpty(item?.CONTAINERSTATUS))
				{
					container["STATUS"] = item.CONTAINERSTATUS;
				}
				container["PLANT"] = plant;
				container["STORAGELOC"] = World.Text(container, "STATUS") == "02" ? "0001" : "0002";
				container["CUSTOMERNUMBER"] = string.Empty;
				BookMovement(container, "09", user, new JsonObject { ["DELIVERYNUMBER"] = row.DELIVERYNUMBER ?? string.Empty, ["SHIPMENTNUMBER"] = row.TOURNUMBER ?? string.Empty });
				containerLocks.Remove(World.Text(container, "CONTAINERID"));
			}
			foreach (JsonObject document in documents)
			{
				document["UNLOADED"] = "X";
				document["UNLOAD_NUMBER"] = unloadNumber;
			}
			world.Add("unloadings", record);
			world.Save();
			response.PE_RESULT = unloadNumber;
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The deliveries of the user's plant still to pick or being picked (STATUS empty, 01
		/// picked, 02 picked for shipment), oldest delivery date first.
		/// </summary>
		private object GetDeliveries2Pick(Z_MCT_SOAP_GET_DELIVERIES2PICKRequest r)
		{
			var response = new Z_MCT_SOAP_GET_DELIVERIES2PICKResponse
			{
				PT_DELIVERY2PICK = Array.Empty<ZMCT_S_DELIVERY2PICK>(),
				PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			string plant = World.Text(user, "PLANT");
			response.PT_DELIVERY2PICK = world.Table("deliveries")
				.Where(d => World.Text(d, "VSTEL") == plant && new[] { string.Empty, "01", "02" }.Contains(World.Text(d, "STATUS")))
				.OrderBy(d => DateTime.TryParseExact(World.Text(d, "DELIVERY_DATE"), "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out DateTime date) ? date : DateTime.MaxValue)
				.ThenBy(d => World.Text(d, "DELIVERY_NUMBER"))
				.Select(d =>
				{
					ZMCT_S_DELIVERY2PICK row = World.Row<ZMCT_S_DELIVERY2PICK>(d);
					row.SHIPMENT_NUMBER = DeliveryShipmentNumber(d);
					row.NAME1 = World.Text(world.Find("customers", "KUNNR", World.Text(d, "SHIPTO_PARTY")), "NAME1");
					row.DRIVERNAME = World.Text(d, "DRIVER_NAME");
					return row;
				}).ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}
	}
}
