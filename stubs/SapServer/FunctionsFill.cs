using System.Globalization;
using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// This part: filling, check filling and mass product filling. A process order is a record of
	/// "processOrders" (ZMCT_S_PROCESS_ORDER fields, STATUS empty while open and COMPLETED once its
	/// whole quantity GAMNG is filled; IGMNG counts what is filled). A filled container becomes
	/// full (STATUS 02) with the order's product, the batch and storage location of the filling,
	/// gets a fill movement (10) and one fill more on its counter; a filling into quality stock
	/// (the order's STOCKTYPE 2) leaves its batch in "analysisBatches" for the analysis. Batches
	/// SAP made up for a station are records of "autoBatches"; the units of a product are its
	/// record's UNITS (ZMCT_S_UNIT fields), the base unit always among them.
	/// </summary>
	public partial class Functions
	{
		private const string OrderCompleted = "COMPLETED";

		private void RegisterFill()
		{
			On<Z_MCT_SOAP_GET_PROCESS_ORDERRequest>("Z_MCT_SOAP_GET_PROCESS_ORDER", GetProcessOrder);
			On<Z_MCT_SOAP_GET_AUTO_BATCHRequest>("Z_MCT_SOAP_GET_AUTO_BATCH", GetAutoBatch);
			On<Z_MCT_SOAP_GET_AVAILABLE_BATCHRequest>("Z_MCT_SOAP_GET_AVAILABLE_BATCH", GetAvailableBatch);
			On<Z_MCT_SOAP_GET_PRODUCT_UNITSRequest>("Z_MCT_SOAP_GET_PRODUCT_UNITS", GetProductUnits);
			On<Z_MCT_SOAP_COMPLETE_FILLINGRequest>("Z_MCT_SOAP_COMPLETE_FILLING", CompleteFilling);
			On<Z_MCT_SOAP_SET_FILL_COUNTERRequest>("Z_MCT_SOAP_SET_FILL_COUNTER", SetFillCounter);
		}

		private static string WithoutLeadingZeros(string number)
		{
			string trimmed = (number ?? string.Empty).Trim().TrimStart('0');
			return trimmed == string.Empty ? "0" : trimmed;
		}

		private JsonObject FindProcessOrder(string number)
		{
			return world.Table("processOrders").FirstOrDefault(o => WithoutLeadingZeros(World.Text(o, "PROCESS_ORDER")) == WithoutLeadingZeros(number));
		}

		/// <summary>
		/// The SAP answer for a process order that does not exist, is completed or, when a fill
		/// station is given, is planned for another one; null for an order open to fill.
		/// </summary>
		private static BAPIRET2[] ProcessOrderNotOpen(JsonObject order, string number, string fillStation)
		{
			return order == null ? Error($"Process order {number} does not exist", "040")
				: World.Text(order, "STATUS") == OrderCompleted ? Error($"Process order {number} is already completed", "041")
				: !string.IsNullOrEmpty(fillStation) && World.Text(order, "FILLSTATION") != fillStation ? Error($"Process order {number} is not planned for fill station {fillStation}", "042")
				: null;
		}

		private static decimal OrderQuantity(JsonObject order, string field)
		{
			return decimal.TryParse(World.Text(order, field), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal quantity) ? quantity : 0m;
		}

		/// <summary>
		/// A booking date as the app sends it (dd.MM.yyyy, or its digits only); today when empty.
		/// </summary>
		private static DateTime BookingDay(string text)
		{
			string[] formats = { "dd.MM.yyyy", "ddMMyyyy", "yyyyMMdd", "d.M.yyyy" };
			return DateTime.TryParseExact((text ?? string.Empty).Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day) ? day : DateTime.Today;
		}

		/// <summary>
		/// The best-before date of a batch-managed product filled on a day: its shelf life BESTBEFORE
		/// in the unit IPRKZ (empty days, 1 weeks, 2 months, 3 years) after that day; empty for other
		/// products or without a shelf life.
		/// </summary>
		private static string BestBeforeDate(JsonObject product, DateTime day)
		{
			decimal.TryParse(World.Text(product, "BESTBEFORE"), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal shelfLife);
			if (World.Text(product, "BATCH") != "X" || shelfLife <= 0)
			{
				return string.Empty;
			}
			DateTime date = World.Text(product, "IPRKZ") switch
			{
				"1" => day.AddDays((double)shelfLife * 7),
				"2" => day.AddMonths((int)shelfLife),
				"3" => day.AddYears((int)shelfLife),
				_ => day.AddDays((double)shelfLife)
			};
			return date.ToString("dd.MM.yyyy");
		}

		/// <summary>
		/// The open process orders of a product at a fill station (in the storage location, when one
		/// is given), or the one order asked by number; with the best-before date a filling on the
		/// booking date gets.
		/// </summary>
		private object GetProcessOrder(Z_MCT_SOAP_GET_PROCESS_ORDERRequest r)
		{
			var response = new Z_MCT_SOAP_GET_PROCESS_ORDERResponse
			{
				PE_BEST_BEFORE_DATE = string.Empty,
				PT_PROCESS_ORDER = Array.Empty<ZMCT_S_PROCESS_ORDER>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			response.PT_RETURN = string.IsNullOrEmpty(r.PI_FILL_STATION) ? null : FillStationNotFound(r.PI_FILL_STATION);
			if (response.PT_RETURN != null)
			{
				return response;
			}
			List<JsonObject> orders;
			if (!string.IsNullOrEmpty(r.PI_PROCESS_ORDER_NUMBER))
			{
				JsonObject order = FindProcessOrder(r.PI_PROCESS_ORDER_NUMBER);
				response.PT_RETURN = ProcessOrderNotOpen(order, r.PI_PROCESS_ORDER_NUMBER, r.PI_FILL_STATION);
				if (response.PT_RETURN != null)
				{
					return response;
				}
				if (!string.IsNullOrEmpty(r.PI_MATNR) && World.Text(order, "MATNR") != r.PI_MATNR)
				{
					response.PT_RETURN = Error($"Process order {r.PI_PROCESS_ORDER_NUMBER} is not for product {r.PI_MATNR}", "043");
					return response;
				}
				orders = new List<JsonObject> { order };
			}
			else
			{
				orders = world.Table("processOrders").Where(o => World.Text(o, "STATUS") != OrderCompleted
					&& World.Text(o, "FILLSTATION") == r.PI_FILL_STATION && World.Text(o, "MATNR") == r.PI_MATNR
					&& (string.IsNullOrEmpty(r.PI_STORAGE_LOCATION) || World.Text(o, "LGORT") == r.PI_STORAGE_LOCATION)).ToList();
				if (orders.Count == 0)
				{
					response.PT_RETURN = Error($"No open process order for product {r.PI_MATNR} at fill station {r.PI_FILL_STATION}", "044");
					return response;
				}
			}
			response.PT_PROCESS_ORDER = World.Rows<ZMCT_S_PROCESS_ORDER>(orders);
			JsonObject product = world.Find("products", "PRODUCTNUMBER", World.Text(orders[0], "MATNR"));
			response.PE_BEST_BEFORE_DATE = BestBeforeDate(product, BookingDay(r.PI_BOOKING_DATE));
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Makes up the next batch of a fill station on the booking date: the date (yyMMdd), the
		/// station's last two characters and a running number, e.g. 2612131401.
		/// </summary>
		private object GetAutoBatch(Z_MCT_SOAP_GET_AUTO_BATCHRequest r)
		{
			var response = new Z_MCT_SOAP_GET_AUTO_BATCHResponse { PE_REF_CUST_BATCH = string.Empty, PT_RETURN = Check(r.PI_SESSIONID, out _) ?? FillStationNotFound(r.PI_FILL_STATION) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			string stationCode = r.PI_FILL_STATION.Length > 2 ? r.PI_FILL_STATION.Substring(r.PI_FILL_STATION.Length - 2) : r.PI_FILL_STATION.PadLeft(2, '0');
			string prefix = BookingDay(r.PI_BOOKING_DATE).ToString("yyMMdd") + stationCode;
			int next = world.Table("autoBatches").Count(b => World.Text(b, "CHARG").StartsWith(prefix)) + 1;
			response.PE_REF_CUST_BATCH = prefix + next.ToString("00");
			world.Add("autoBatches", new JsonObject
			{
				["CHARG"] = response.PE_REF_CUST_BATCH,
				["FILLSTATION"] = r.PI_FILL_STATION,
				["MATNR"] = r.PI_FILL_BATCH,
				["WERKS"] = r.PI_PLANT
			});
			world.Save();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The batches of a material in stock: those of its full containers and those SAP made up
		/// for it.
		/// </summary>
		private object GetAvailableBatch(Z_MCT_SOAP_GET_AVAILABLE_BATCHRequest r)
		{
			var response = new Z_MCT_SOAP_GET_AVAILABLE_BATCHResponse { PT_MAT_BATCH = Array.Empty<ZMCT_S_MAT_BATCH>(), PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			if (world.Find("products", "PRODUCTNUMBER", r.PI_MATERIAL) == null)
			{
				response.PT_RETURN = Error($"Material {r.PI_MATERIAL} does not exist", "305", "M3");
				return response;
			}
			response.PT_MAT_BATCH = world.Table("containers")
				.Where(c => World.Text(c, "STATUS") == "02" && BatchMaterial(c) == r.PI_MATERIAL)
				.Select(c => World.Text(c, "BATCHNUMBER"))
				.Concat(world.Table("autoBatches").Where(b => World.Text(b, "MATNR") == r.PI_MATERIAL).Select(b => World.Text(b, "CHARG")))
				.Where(b => b != string.Empty).Distinct()
				.Select(b => new ZMCT_S_MAT_BATCH { CHARG = b }).ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		private object GetProductUnits(Z_MCT_SOAP_GET_PRODUCT_UNITSRequest r)
		{
			var response = new Z_MCT_SOAP_GET_PRODUCT_UNITSResponse { PT_UNIT = Array.Empty<ZMCT_S_UNIT>(), PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject product = world.Find("products", "PRODUCTNUMBER", r.PI_PRODUCT_NUMBER);
			if (product == null)
			{
				response.PT_RETURN = Error($"Material {r.PI_PRODUCT_NUMBER} does not exist", "305", "M3");
				return response;
			}
			string baseUnit = World.Text(product, "UNIT");
			var units = World.Rows<ZMCT_S_UNIT>((product["UNITS"]?.AsArray() ?? new JsonArray()).Select(u => u!.AsObject())).ToList();
			if (!units.Any(u => u.MEINH == baseUnit))
			{
				units.Insert(0, new ZMCT_S_UNIT { MEINH = baseUnit, MSEH3 = baseUnit, UMREZ = 1, UMREN = 1 });
			}
			response.PT_UNIT = units.ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Books a filled batch: each item's process order gets the filled quantity, each tracked
		/// container named for it is filled, and the pallets named with their content rows get those
		/// cylinders. Everything is checked before anything is booked.
		/// </summary>
		private object CompleteFilling(Z_MCT_SOAP_COMPLETE_FILLINGRequest r)
		{
			var response = new Z_MCT_SOAP_COMPLETE_FILLINGResponse
			{
				PT_CONCONTENT_BC = r.PT_CONCONTENT_BC, PT_FILLBATCH_ITEM = r.PT_FILLBATCH_ITEM, PT_FILLBATCHITEM_CONTAINER = r.PT_FILLBATCHITEM_CONTAINER,
				PT_CONTAINER_RETURN = Array.Empty<BAPIRET2>(), PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user) ?? FillStationNotFound(r.PI_FILL_STATION)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var items = (r.PT_FILLBATCH_ITEM ?? Array.Empty<ZMCT_S_FILLBATCH_ITEM>()).Where(i => i != null).ToList();
			if (items.Count == 0)
			{
				response.PT_RETURN = Error("Nothing to fill: the fill batch has no item", "045");
				return response;
			}
			var orders = new Dictionary<ZMCT_S_FILLBATCH_ITEM, JsonObject>();
			foreach (var item in items)
			{
				JsonObject order = FindProcessOrder(item.PROCESS_ORDER);
				response.PT_RETURN = ProcessOrderNotOpen(order, item.PROCESS_ORDER, r.PI_FILL_STATION);
				if (response.PT_RETURN != null)
				{
					return response;
				}
				orders[item] = order;
			}
			var rows = (r.PT_FILLBATCHITEM_CONTAINER ?? Array.Empty<ZMCT_S_FILLBATCHITEM_CONTAINER>())
				.Where(c => c != null && (!string.IsNullOrEmpty(c.BARCODE) || !string.IsNullOrEmpty(c.CONTAINERID))).ToList();
			var containerErrors = new List<BAPIRET2>();
			var filled = new List<(JsonObject Container, ZMCT_S_FILLBATCH_ITEM Item)>();
			foreach (var row in rows)
			{
				if (CheckContainer(row.BARCODE, row.CONTAINERID, r.PI_SESSIONID, out JsonObject container) is BAPIRET2[] error)
				{
					containerErrors.AddRange(error);
					continue;
				}
				if (string.IsNullOrEmpty(row.PROCESS_ORDER))
				{
					continue;
				}
				ZMCT_S_FILLBATCH_ITEM item = items.FirstOrDefault(i => WithoutLeadingZeros(i.PROCESS_ORDER) == WithoutLeadingZeros(row.PROCESS_ORDER));
				if (item == null)
				{
					containerErrors.AddRange(Error($"Container {World.Text(container, "BARCODE")}: process order {row.PROCESS_ORDER} is not in the fill batch", "046"));
					continue;
				}
				filled.Add((container, item));
			}
			containerErrors.AddRange(ContentNotFound(r.PT_CONCONTENT_BC ?? Array.Empty<ZMCT_S_CONCONTENT_BC>()));
			if (containerErrors.Count > 0)
			{
				response.PT_CONTAINER_RETURN = containerErrors.ToArray();
				response.PT_RETURN = Array.Empty<BAPIRET2>();
				return response;
			}

			foreach (var item in items)
			{
				JsonObject order = orders[item];
				decimal done = OrderQuantity(order, "IGMNG") + item.FILLED_QUANTITY;
				order["IGMNG"] = done.ToString(CultureInfo.InvariantCulture);
				if (done >= OrderQuantity(order, "GAMNG"))
				{
					order["STATUS"] = OrderCompleted;
				}
			}
			foreach (var (container, item) in filled)
			{
				DateTime day = BookingDay(item.BUDAT);
				JsonObject product = world.Find("products", "PRODUCTNUMBER", item.MATNR);
				string emptyMaterial = World.Text(orders[item], "MATNR_EMPTY");
				container["STATUS"] = "02";
				if (World.Text(container, "CONTAINERTYPE") == TypeIceBin)
				{
					// An ice bin keeps its own products; the filled product is its content.
					container["CONTENTMATNR"] = item.MATNR;
					container["ACTUALAMOUNT"] = item.FILLED_QUANTITY + item.RESIDUAL_QUANTITY;
					container["AMOUNTUNIT"] = string.IsNullOrEmpty(item.AMEIN) ? item.MEINS ?? string.Empty : item.AMEIN;
					container["FILLDATE"] = day.ToString("dd.MM.yyyy");
				}
				else
				{
					container["MATNR_FULL"] = item.MATNR;
				}
				if (emptyMaterial != string.Empty)
				{
					container["MATNR_EMPTY"] = emptyMaterial;
				}
				container["BATCHNUMBER"] = item.BATCH ?? string.Empty;
				container["BESTBEFOREDATE"] = BestBeforeDate(product, day);
				container["STORAGELOC"] = item.LGORT ?? string.Empty;
				container["STOCKTYPE"] = string.IsNullOrEmpty(item.STOCKTYPE) ? "1" : item.STOCKTYPE;
				container["PLANT"] = string.IsNullOrEmpty(item.WERKS) ? World.Text(container, "PLANT") : item.WERKS;
				if (int.TryParse(World.Text(container, "FILLCOUNTER"), out int counter) && counter >= 0)
				{
					container["FILLCOUNTER"] = counter + 1;
				}
				BookMovement(container, "10", user, new JsonObject
				{
					["FILLSTATION"] = r.PI_FILL_STATION,
					["ORDERNUMBER"] = item.PROCESS_ORDER,
					["MOVEMENTDATE"] = day.ToString("dd.MM.yyyy")
				});
				if (World.Text(container, "STOCKTYPE") == StockTypeQuality && !string.IsNullOrEmpty(item.BATCH) && AnalysisBatch(item.BATCH, item.MATNR) == null)
				{
					world.Add("analysisBatches", new JsonObject
					{
						["BATCHNUMBER"] = item.BATCH,
						["MATNR"] = item.MATNR,
						["FILLSTATION"] = r.PI_FILL_STATION,
						["FILLDATE"] = day.ToString("dd.MM.yyyy"),
						["FILLUSER"] = World.Text(user, "USERID")
					});
				}
			}
			BookContent(r.PT_CONCONTENT_BC ?? Array.Empty<ZMCT_S_CONCONTENT_BC>(), user);
			world.Save();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Sets the fill counter of the containers; -1 takes a container out of the counting.
		/// </summary>
		private object SetFillCounter(Z_MCT_SOAP_SET_FILL_COUNTERRequest r)
		{
			var idents = r.PT_CONT_IDENTIFICATION ?? Array.Empty<ZMCT_S_CONT_IDENTIFICATION>();
			var response = new Z_MCT_SOAP_SET_FILL_COUNTERResponse { PT_CONT_IDENTIFICATION = idents, PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			if (r.PI_COUNTER < -1)
			{
				response.PT_RETURN = Error($"Fill counter {r.PI_COUNTER} is not valid", "047");
				return response;
			}
			response.PT_RETURN = CheckContainers(idents, r.PI_SESSIONID, out List<JsonObject> containers);
			if (response.PT_RETURN != null)
			{
				return response;
			}
			foreach (JsonObject container in containers)
			{
				container["FILLCOUNTER"] = r.PI_COUNTER;
			}
			world.Save();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}
	}
}
