/*
 * Answers the shipment calls from the records of "shipments" and "deliveries". GET_SHIPMENT
 * returns one shipment with its deliveries and their items. With them come the containers listed
 * in each item's PICKED, stopping with a container error at the first one that is not found, and
 * every container whose CUSTOMERNUMBER is a ship-to party of those deliveries. SET_SHIPMENT
 * checks, before it changes anything, the session, that the shipment exists and is not 06, that 05
 * comes only for a loaded 03 shipment, that the action is known, and that each sent delivery
 * belongs to the shipment. Then 08 sets status 01 and keeps the sent barcodes, and 03 sets status
 * 03 with each delivery's sent date. 05 completes the deliveries through
 * CompleteShipmentDeliveries, which first looks up every container barcode, and then sets 06. Only
 * a SET_SHIPMENT that gets through records its action in LAST_ACTION and saves. CHECK_SHIPMENT
 * therefore answers X only for the last action that went through.
 */
using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// This part: shipments (tours) loaded on a vehicle for offline delivery and synchronised back.
	/// A shipment is one record of the table "shipments" carrying the fields of ZMCT_S_SHIPMENT
	/// (STATUS "" open, 01 picked, 03 loaded, 06 delivered); its deliveries are the records of
	/// "deliveries" whose SHIPMENT_NUMBER names it. The shipment remembers the last action SAP
	/// finished for it in LAST_ACTION, which CHECK_SHIPMENT answers from.
	/// </summary>
	public partial class Functions
	{
		private void RegisterLoad()
		{
			On<Z_MCT_SOAP_GET_SHIPMENTRequest>("Z_MCT_SOAP_GET_SHIPMENT", GetShipment);
			On<Z_MCT_SOAP_SET_SHIPMENTRequest>("Z_MCT_SOAP_SET_SHIPMENT", SetShipment);
			On<Z_MCT_SOAP_CHECK_SHIPMENTRequest>("Z_MCT_SOAP_CHECK_SHIPMENT", CheckShipment);
		}

		/// <summary>
		/// The shipment with this number; SAP numbers are compared without their leading zeros.
		/// </summary>
		private JsonObject FindShipment(string number)
		{
			string key = (number ?? string.Empty).Trim().TrimStart('0');
			return key == string.Empty ? null : world.Table("shipments").FirstOrDefault(s => World.Text(s, "SHIPMENT_NUMBER").TrimStart('0') == key);
		}

		private List<JsonObject> ShipmentDeliveries(JsonObject shipment)
		{
			string number = World.Text(shipment, "SHIPMENT_NUMBER");
			return world.Table("deliveries").Where(d => DeliveryShipmentNumber(d) == number).ToList();
		}

		private object GetShipment(Z_MCT_SOAP_GET_SHIPMENTRequest r)
		{
			var response = new Z_MCT_SOAP_GET_SHIPMENTResponse
			{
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
				PT_DELIVERY_RETURN = Array.Empty<BAPIRET2>(),
				PT_TEXTLINE = Array.Empty<ZMCT_S_TEXTLINE>(),
				PT_ICEBINDATA = Array.Empty<ZMCT_ICEBINDATA>(),
				PT_OFFLINE_CONTAINER = Array.Empty<ZMCT_S_OFFLINE_CONTAINER>(),
				PT_PALLETDATA = Array.Empty<ZMCT_PALLETDATA>(),
				PT_SHIPMENT = Array.Empty<ZMCT_S_SHIPMENT>(),
				PT_CONTAINERID_RFC = Array.Empty<ZMCT_S_CONTAINERID_RFC>(),
				PT_MATNR_MASSPROD_QUAN = Array.Empty<ZMCT_S_MATNR_MASSPROD_QUAN>(),
				PT_SHIPMENT_RETURN = Check(r.PI_SESSIONID, out _) ?? Array.Empty<BAPIRET2>()
			};
			if (response.PT_SHIPMENT_RETURN.Length != 0)
			{
				return response;
			}
			JsonObject shipment = FindShipment(r.PI_SHIPMENT_NUMBER);
			if (shipment == null)
			{
				response.PT_SHIPMENT_RETURN = Error($"Shipment {r.PI_SHIPMENT_NUMBER} does not exist", "040");
				return response;
			}
			List<JsonObject> deliveries = ShipmentDeliveries(shipment);
			var picked = new List<JsonObject>();
			var pickedIds = new List<ZMCT_S_DELIVERYITEM_CON_ID>();
			var massProducts = new List<ZMCT_S_DELIVERYITEM_MASSPROD>();
			foreach (JsonObject delivery in deliveries)
			{
				foreach (JsonObject item in DeliveryItems(delivery))
				{
					foreach (JsonNode id in item["PICKED"] as JsonArray ?? new JsonArray())
					{
						JsonObject container = FindContainer(null, id?.ToString());
						if (container == null)
						{
							response.PT_CONTAINER_RETURN = ContainerNotFound(null, id?.ToString());
							return response;
						}
						picked.Add(container);
						pickedIds.Add(new ZMCT_S_DELIVERYITEM_CON_ID
						{
							CONTAINERID = World.Text(container, "CONTAINERID"),
							DELIVERY_NUMBER = World.Text(delivery, "DELIVERY_NUMBER"),
							ITEM_NUMBER = World.Text(item, "ITEM_NUMBER")
						});
					}
					massProducts.AddRange(MassProductRows(delivery, item));
				}
			}
			response.PT_SHIPMENT = new[] { World.Row<ZMCT_S_SHIPMENT>(shipment) };
			response.PT_DELIVERY = World.Rows<ZMCT_S_DELIVERY>(deliveries);
			response.PT_DELIVERYITEM = deliveries.SelectMany(DeliveryItemRows).ToArray();
			response.PT_DELIVERYITEM_CON_ID = pickedIds.ToArray();
			response.PT_DELIVERYITEM_MASSPROD = massProducts.ToArray();
			FillContainerTables(picked, out response.PT_CONTAINDATA, out response.PT_CYLINDDATA, out response.PT_BUNDLEDATA,
				out response.PT_PALLETDATA, out response.PT_ICEBINDATA, out response.PT_CONCONTENT_BC, out _);
			response.PT_CHECKRESULT = picked.Select(CheckResult).ToArray();
			// The containers standing at the deliveries' customers, so the driver can take them back
			// while offline.
			var customers = deliveries.Select(d => World.Text(d, "SHIPTO_PARTY")).Where(c => c != string.Empty).ToHashSet();
			response.PT_OFFLINE_CONTAINER = World.Rows<ZMCT_S_OFFLINE_CONTAINER>(world.Table("containers")
				.Where(c => customers.Contains(World.Text(c, "CUSTOMERNUMBER"))));
			return response;
		}

		/// <summary>
		/// 08 picks the shipment, 03 loads it (the deliveries go on the vehicle with the date the
		/// app sends), 05 completes it: every delivery sent is completed with the containers it
		/// lists, as SET_DELIVERY 05 completes a single one.
		/// </summary>
		private object SetShipment(Z_MCT_SOAP_SET_SHIPMENTRequest r)
		{
			var response = new Z_MCT_SOAP_SET_SHIPMENTResponse
			{
				PT_CONCONTENT_BC = r.PT_CONCONTENT_BC ?? Array.Empty<ZMCT_S_CONCONTENT_BC>(),
				PT_CONTAINER_RETURN = Array.Empty<BAPIRET2>(),
				PT_DELIVERY = r.PT_DELIVERY ?? Array.Empty<ZMCT_S_DELIVERY>(),
				PT_DELIVERYITEM = r.PT_DELIVERYITEM ?? Array.Empty<ZMCT_S_DELIVERYITEM>(),
				PT_DELIVERYITEM_CONTAINER = r.PT_DELIVERYITEM_CONTAINER ?? Array.Empty<ZMCT_S_DELIVERYITEM_CONTAINER>(),
				PT_DELIVERYITEM_MASSPROD = r.PT_DELIVERYITEM_MASSPROD ?? Array.Empty<ZMCT_S_DELIVERYITEM_MASSPROD>(),
				PT_DELIVERY_RETURN = Array.Empty<BAPIRET2>(),
				PT_SHIPMENT = r.PT_SHIPMENT ?? Array.Empty<ZMCT_S_SHIPMENT>(),
				PT_SHIPMENT_CONTAINER = r.PT_SHIPMENT_CONTAINER ?? Array.Empty<ZMCT_S_SHIPMENT_CONTAINER>(),
				PT_MATNR_MASSPROD_QUAN = r.PT_MATNR_MASSPROD_QUAN ?? Array.Empty<ZMCT_S_MATNR_MASSPROD_QUAN>(),
				PT_UNDELIVERED_ITEM_CONTAINER = r.PT_UNDELIVERED_ITEM_CONTAINER ?? Array.Empty<ZMCT_S_DELIVERYITEM_CONTAINER>(),
				PT_SHIPMENT_RETURN = Check(r.PI_SESSIONID, out JsonObject user) ?? Array.Empty<BAPIRET2>()
			};
			if (response.PT_SHIPMENT_RETURN.Length != 0)
			{
				return response;
			}
			string number = response.PT_SHIPMENT.FirstOrDefault()?.SHIPMENT_NUMBER;
			JsonObject shipment = FindShipment(number);
			if (shipment == null)
			{
				response.PT_SHIPMENT_RETURN = Error($"Shipment {number} does not exist", "040");
				return response;
			}
			string status = World.Text(shipment, "STATUS");
			if (status == "06")
			{
				response.PT_SHIPMENT_RETURN = Error($"Shipment {number} is already delivered", "041");
				return response;
			}
			if (r.PI_ACTION == "05" && status != "03")
			{
				response.PT_SHIPMENT_RETURN = Error($"Shipment {number} is not loaded", "042");
				return response;
			}
			if (r.PI_ACTION != "08" && r.PI_ACTION != "03" && r.PI_ACTION != "05")
			{
				response.PT_SHIPMENT_RETURN = Error($"Action {r.PI_ACTION} is not known for shipments", "043");
				return response;
			}
			var deliveries = new List<JsonObject>();
			foreach (ZMCT_S_DELIVERY row in response.PT_DELIVERY)
			{
				JsonObject delivery = FindDelivery(row.DELIVERY_NUMBER);
				if (delivery == null || DeliveryShipmentNumber(delivery) != World.Text(shipment, "SHIPMENT_NUMBER"))
				{
					response.PT_DELIVERY_RETURN = Error($"Delivery {row.DELIVERY_NUMBER} is not part of shipment {number}", "044");
					return response;
				}
				deliveries.Add(delivery);
			}

			switch (r.PI_ACTION)
			{
				case "08":
					shipment["STATUS"] = "01";
					deliveries.ForEach(d => d["STATUS"] = "01");
					shipment["PICKED"] = new JsonArray(response.PT_SHIPMENT_CONTAINER.Select(c => (JsonNode)c.BARCODE).ToArray());
					break;
				case "03":
					shipment["STATUS"] = "03";
					shipment["END_PLANT"] = r.PI_END_PLANT ?? string.Empty;
					foreach (JsonObject delivery in deliveries)
					{
						delivery["STATUS"] = "03";
						delivery["DELIVERY_DATE"] = response.PT_DELIVERY.First(d => d.DELIVERY_NUMBER == World.Text(delivery, "DELIVERY_NUMBER")).DELIVERY_DATE;
					}
					break;
				case "05":
					BAPIRET2[] error = CompleteShipmentDeliveries(response, deliveries, user);
					if (error != null)
					{
						response.PT_CONTAINER_RETURN = error;
						return response;
					}
					shipment["STATUS"] = "06";
					break;
			}
			shipment["LAST_ACTION"] = r.PI_ACTION;
			world.Save();
			return response;
		}

		/// <summary>
		/// Completes each delivery sent as SET_DELIVERY 05 does (its items' actual quantities, every
		/// delivered container booked); nothing is booked when one container is unknown.
		/// </summary>
		private BAPIRET2[] CompleteShipmentDeliveries(Z_MCT_SOAP_SET_SHIPMENTResponse sent, List<JsonObject> deliveries, JsonObject user)
		{
			var containerRows = sent.PT_DELIVERYITEM_CONTAINER.Select(c => (Row: c, Delivered: true))
				.Concat(sent.PT_UNDELIVERED_ITEM_CONTAINER.Select(c => (Row: c, Delivered: false))).ToList();
			foreach (var (row, _) in containerRows)
			{
				if (FindContainer(row.BARCODE, null) == null)
				{
					return ContainerNotFound(row.BARCODE, null);
				}
			}
			foreach (JsonObject delivery in deliveries)
			{
				string number = World.Text(delivery, "DELIVERY_NUMBER");
				foreach (ZMCT_S_DELIVERYITEM itemRow in sent.PT_DELIVERYITEM.Where(i => i.DELIVERY_NUMBER == number))
				{
					JsonObject item = DeliveryItems(delivery).FirstOrDefault(i => World.Text(i, "ITEM_NUMBER") == itemRow.ITEM_NUMBER);
					if (item != null)
					{
						item["QUANTITY_ACTUAL"] = itemRow.QUANTITY_ACTUAL.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
				}
				string date = sent.PT_DELIVERY.First(d => d.DELIVERY_NUMBER == number).DELIVERY_DATE;
				if (!string.IsNullOrEmpty(date))
				{
					delivery["DELIVERY_DATE"] = date;
				}
				CompleteDelivery(delivery, containerRows.Where(c => c.Row.DELIVERY_NUMBER == number).ToList(),
					sent.PT_DELIVERYITEM_MASSPROD.Where(m => m.DELIVERY_NUMBER == number).ToList(), user, new Z_MCT_SOAP_SET_DELIVERYRequest());
			}
			return null;
		}

		/// <summary>
		/// X when SAP finished the action asked for on the shipment, empty when it did not, S for
		/// a session that does not exist, M for an unknown shipment.
		/// </summary>
		private object CheckShipment(Z_MCT_SOAP_CHECK_SHIPMENTRequest r)
		{
			if (Check(r.PI_SESSIONID, out _) != null)
			{
				return new Z_MCT_SOAP_CHECK_SHIPMENTResponse { PE_RESULT = "S" };
			}
			JsonObject shipment = FindShipment(r.PI_SHIPMENT_NUMBER);
			if (shipment == null)
			{
				return new Z_MCT_SOAP_CHECK_SHIPMENTResponse { PE_RESULT = "M" };
			}
			return new Z_MCT_SOAP_CHECK_SHIPMENTResponse { PE_RESULT = World.Text(shipment, "LAST_ACTION") == r.PI_ACTIONID ? "X" : string.Empty };
		}
	}
}
