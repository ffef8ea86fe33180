using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// This part: sorting (goods movements booked on containers: stock type, storage location,
	/// plant, product, scrap), the sorting area's external returns and the return to plant.
	/// A posted goods movement is a record of "sortings" (SESSIONID, GM_NUMBER, MOVE_TYPES,
	/// CONTAINERIDS, MATERIALS, POSTING_DATE, HEADER_TEXT), which the sort process check reads.
	/// External returns are records of "returnExt" (ZMCT_RETURN_EXT fields).
	/// </summary>
	public partial class Functions
	{
		private void RegisterSort()
		{
			On<Z_MCT_SOAP_COMPLETE_SORTINGRequest>("Z_MCT_SOAP_COMPLETE_SORTING", CompleteSorting);
			On<Z_MCT_SOAP_CHECK_SORT_PROCESSRequest>("Z_MCT_SOAP_CHECK_SORT_PROCESS", CheckSortProcess);
			On<Z_MCT_SOAP_GET_LAST_CUST_MVTRequest>("Z_MCT_SOAP_GET_LAST_CUST_MVT", GetLastCustomerMovement);
		}

		/// <summary>
		/// The container's latest movement of the kinds asked for (deliver 02, return 03, claim 04);
		/// an empty movement when it has none.
		/// </summary>
		private object GetLastCustomerMovement(Z_MCT_SOAP_GET_LAST_CUST_MVTRequest r)
		{
			var response = new Z_MCT_SOAP_GET_LAST_CUST_MVTResponse { PE_MOVEMENT = new ZMCT_MOVEMENT(), PT_RETURN = Check(r.PI_SESSIONID, out _) ?? CheckContainerExists(r.PI_BARCODE, null) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject container = FindContainer(r.PI_BARCODE, null);
			var types = new List<string>();
			if (r.PI_DELIVER_MVT == "X") types.Add("02");
			if (r.PI_RETURN_MVT == "X") types.Add("03");
			if (r.PI_CLAIM_MVT == "X") types.Add("04");
			JsonObject last = world.Table("movements")
				.Where(m => World.Text(m, "CONTAINERID") == World.Text(container, "CONTAINERID") && types.Contains(World.Text(m, "MOVEMENTTYPE")))
				.OrderBy(m => World.Text(m, "MOVEMENTNUMBER")).LastOrDefault();
			if (last != null)
			{
				response.PE_MOVEMENT = World.Row<ZMCT_MOVEMENT>(last);
			}
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The SAP stock type names the sorting messages use.
		/// </summary>
		private static string StockTypeName(string stockType)
		{
			return stockType switch
			{
				"1" => "unrestricted stock",
				"2" => "quality inspection stock",
				"3" => "blocked stock",
				"4" => "claimed stock",
				_ => $"stock type {stockType}"
			};
		}

		/// <summary>
		/// The stock type a container must be in for an item of this movement type, or null when
		/// the movement takes it from any stock: the from-blocked/claimed movements (343, 453, 455,
		/// 321) and the gas write-off (101) take it from the item's stock type; transfers, product
		/// changes and moves to blocked/claimed stock (301, 309, 311, 344, 454) from unrestricted stock.
		/// </summary>
		private static string SourceStockType(string moveType, ZMCT_S_GM_ITEM_SOAP item)
		{
			return moveType switch
			{
				"101" or "321" or "343" or "453" or "455" => string.IsNullOrEmpty(item.STCK_TYPE) ? null : item.STCK_TYPE,
				"301" or "309" or "311" or "344" or "454" => "1",
				_ => null
			};
		}

		/// <summary>
		/// Receipts bring a container into the item's plant, so it need not be there yet.
		/// </summary>
		private static bool IsReceipt(string moveType)
		{
			return moveType is "202" or "262" or "501";
		}

		/// <summary>
		/// Books a goods movement on every container sent: each container row names its item,
		/// and the item's movement type (else the document's) decides the booking:
		/// 343/453/321 into unrestricted stock, 344 into blocked, 454 into claimed stock,
		/// 311 to the move storage location, 301/455 to the move plant (455 stays claimed stock),
		/// 309 to the move material (full or empty by the item's status; the corresponding
		/// material, when sent, becomes the other one), 101 writes the gas off (the container is
		/// empty in unrestricted stock afterwards), 551/553/555 scrap the container (deletion
		/// flag), 201/261 issue it to the cost center/order and 541 to the vendor (lock type 04/02),
		/// 202/262/501 receive it into the item's plant and storage location; an item's sales order
		/// and item (entered for configurable items) become the container's. Every container is
		/// checked first (known, not locked by another session, in the item's plant and the stock
		/// the movement takes it from, not scrapped); nothing is booked when one fails. Missing
		/// movements sent along are booked as the container's return on their date.
		/// </summary>
		private object CompleteSorting(Z_MCT_SOAP_COMPLETE_SORTINGRequest r)
		{
			var items = r.PT_GM_ITEM_SOAP ?? Array.Empty<ZMCT_S_GM_ITEM_SOAP>();
			var rows = r.PT_GM_ITEM_CONTAINER ?? Array.Empty<ZMCT_S_GM_ITEM_CONTAINER>();
			var missing = r.PT_MISSING_MVT ?? Array.Empty<ZMCT_MISSING_MVT>();
			var response = new Z_MCT_SOAP_COMPLETE_SORTINGResponse
			{
				PE_GM_NUMBER = string.Empty, PT_GM_ITEM_SOAP = items, PT_GM_ITEM_CONTAINER = rows, PT_MISSING_MVT = missing,
				PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			// An empty movement (toll manufacturing always posts its stock correction first) books nothing.
			if (items.Length == 0)
			{
				response.PT_RETURN = Array.Empty<BAPIRET2>();
				return response;
			}

			// Everything is checked before anything is booked.
			var bookings = new List<(JsonObject Container, ZMCT_S_GM_ITEM_SOAP Item, string MoveType)>();
			foreach (var row in rows)
			{
				ZMCT_S_GM_ITEM_SOAP item = items.FirstOrDefault(i => i.ITEM_NUMBER == row.ITEM_NUMBER);
				if (item == null)
				{
					response.PT_RETURN = Error($"Item {row.ITEM_NUMBER} of container {row.BARCODE} is not in the goods movement", "041");
					return response;
				}
				response.PT_RETURN = CheckContainer(row.BARCODE, null, r.PI_SESSIONID, out JsonObject container);
				if (response.PT_RETURN != null)
				{
					return response;
				}
				string moveType = string.IsNullOrEmpty(item.MOVE_TYPE) ? r.PI_GOODS_MOVEMENT_NUMBER ?? string.Empty : item.MOVE_TYPE;
				if (World.Text(container, "DELETIONFLAG") == "X")
				{
					response.PT_RETURN = Error($"Container {row.BARCODE} is scrapped", "042");
					return response;
				}
				if (!IsReceipt(moveType) && !string.IsNullOrEmpty(item.PLANT) && World.Text(container, "PLANT") != item.PLANT)
				{
					response.PT_RETURN = Error($"Container {row.BARCODE} is not in plant {item.PLANT}", "043");
					return response;
				}
				string source = SourceStockType(moveType, item);
				if (source != null && World.Text(container, "STOCKTYPE") != source)
				{
					response.PT_RETURN = Error($"Container {row.BARCODE} is not in {StockTypeName(source)} (movement {moveType})", "044");
					return response;
				}
				bookings.Add((container, item, moveType));
			}

			long last = world.Table("sortings").Select(s => long.TryParse(World.Text(s, "GM_NUMBER"), out long n) ? n : 0).DefaultIfEmpty(4900000000).Max();
			string gmNumber = (last + 1).ToString();
			foreach (var (container, item, moveType) in bookings)
			{
				string startPlant = World.Text(container, "PLANT");
				Book(container, item, moveType);
				BookMovement(container, moveType is "551" or "553" or "555" ? "05" : moveType == "501" ? "09" : "08", user, new JsonObject
				{
					["MATDOCNUMBER"] = gmNumber,
					["STARTPLANT"] = startPlant,
					["ORDERREASON"] = moveType
				});
			}
			foreach (var entry in missing)
			{
				JsonObject container = FindContainer(null, entry.CONTAINERID);
				if (container != null)
				{
					BookMovement(container, "03", user, new JsonObject
					{
						["MOVEMENTDATE"] = string.IsNullOrEmpty(entry.RETURNDATE) ? DateTime.Now.ToString("dd.MM.yyyy") : entry.RETURNDATE,
						["MATNR"] = entry.MATNR ?? string.Empty,
						["STORAGELOCATION"] = entry.STORAGELOCATION ?? string.Empty,
						["ENDPLANT"] = entry.WERKS ?? string.Empty,
						["MATDOCNUMBER"] = gmNumber
					});
				}
			}
			world.Add("sortings", new JsonObject
			{
				["SESSIONID"] = r.PI_SESSIONID,
				["GM_NUMBER"] = gmNumber,
				["MOVE_TYPES"] = string.Join(",", items.Select(i => string.IsNullOrEmpty(i.MOVE_TYPE) ? r.PI_GOODS_MOVEMENT_NUMBER : i.MOVE_TYPE).Distinct()),
				["CONTAINERIDS"] = string.Join(",", bookings.Select(b => World.Text(b.Container, "CONTAINERID"))),
				["MATERIALS"] = string.Join(",", items.Select(i => i.MATERIAL).Distinct()),
				["POSTING_DATE"] = r.PI_POSTING_DATE ?? string.Empty,
				["HEADER_TEXT"] = r.PI_HEADER_TEXT ?? string.Empty,
				["USERID"] = World.Text(user, "USERID")
			});
			world.Save();

			foreach (var row in rows)
			{
				row.MOVEMENTSTATUS = "01";
			}
			response.PE_GM_NUMBER = gmNumber;
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Changes one container as the movement type books it (see CompleteSorting).
		/// </summary>
		private static void Book(JsonObject container, ZMCT_S_GM_ITEM_SOAP item, string moveType)
		{
			if (!string.IsNullOrEmpty(item.MOVE_PLANT))
			{
				container["PLANT"] = item.MOVE_PLANT;
			}
			if (!string.IsNullOrEmpty(item.MOVE_STLOC))
			{
				container["STORAGELOC"] = item.MOVE_STLOC;
			}
			if (!string.IsNullOrEmpty(item.SALES_ORD))
			{
				container["AUFNR"] = item.SALES_ORD;
				container["POSNR"] = item.S_ORD_ITEM ?? string.Empty;
			}
			if (!string.IsNullOrEmpty(item.MOVE_MAT))
			{
				bool full = item.CONTAINERSTATUS == "02";
				container[full ? "MATNR_FULL" : "MATNR_EMPTY"] = item.MOVE_MAT;
				if (!string.IsNullOrEmpty(item.CORRESPONDING_MATNR))
				{
					container[full ? "MATNR_EMPTY" : "MATNR_FULL"] = item.CORRESPONDING_MATNR;
				}
			}
			switch (moveType)
			{
				case "321":
				case "343":
				case "453":
				case "301":
					container["STOCKTYPE"] = "1";
					break;
				case "344":
					container["STOCKTYPE"] = "3";
					break;
				case "454":
					container["STOCKTYPE"] = "4";
					break;
				case "101":
					container["STATUS"] = "01";
					container["BATCHNUMBER"] = string.Empty;
					container["BESTBEFOREDATE"] = string.Empty;
					container["STOCKTYPE"] = "1";
					break;
				case "551":
				case "553":
				case "555":
					container["DELETIONFLAG"] = "X";
					break;
				case "201":
				case "261":
				case "541":
					container["LOCKTYPE"] = moveType == "541" ? "02" : "04";
					container["LOCKNUMBER"] = moveType == "201" ? item.COSTCENTER ?? string.Empty : moveType == "261" ? item.ORDERID ?? string.Empty : item.VENDOR ?? string.Empty;
					break;
				case "202":
				case "262":
				case "501":
					container["LOCKTYPE"] = string.Empty;
					container["LOCKNUMBER"] = string.Empty;
					container["STOCKTYPE"] = "1";
					if (!string.IsNullOrEmpty(item.PLANT) && string.IsNullOrEmpty(item.MOVE_PLANT))
					{
						container["PLANT"] = item.PLANT;
					}
					if (!string.IsNullOrEmpty(item.STGE_LOC) && string.IsNullOrEmpty(item.MOVE_STLOC))
					{
						container["STORAGELOC"] = item.STGE_LOC;
					}
					break;
			}
		}

		/// <summary>
		/// After a sorting call timed out: "X" when a goods movement of this session booked the
		/// container (or, without one, the material), "" when none did, "S" for an unknown session.
		/// </summary>
		private object CheckSortProcess(Z_MCT_SOAP_CHECK_SORT_PROCESSRequest r)
		{
			if (Check(r.PI_SESSIONID, out _) != null)
			{
				return new Z_MCT_SOAP_CHECK_SORT_PROCESSResponse { PE_RESULT = "S" };
			}
			bool booked = world.Table("sortings").Any(s => World.Text(s, "SESSIONID") == r.PI_SESSIONID
				&& (!string.IsNullOrEmpty(r.PI_CONTAINERID)
					? World.Text(s, "CONTAINERIDS").Split(',').Contains(r.PI_CONTAINERID)
					: World.Text(s, "MATERIALS").Split(',').Contains(r.PI_MATNR ?? string.Empty)));
			return new Z_MCT_SOAP_CHECK_SORT_PROCESSResponse { PE_RESULT = booked ? "X" : string.Empty };
		}
	}
}
