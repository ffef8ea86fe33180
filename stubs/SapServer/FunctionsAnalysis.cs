/*
 * Registers the handlers for batch analysis, ice bin content reduction and label reprint, which
 * all answer from and write to the world's JSON tables. A batch is keyed by its batch number and
 * material: an ice bin's material is its content, and any other container's is its full product. A
 * container counts toward its batch only while it is filled (STATUS 02), in quality inspection
 * stock and not flagged for deletion. The booking handlers check every input before they change a
 * record. They then update the containers, book the movements, add a numbered record and save the
 * world.
 */
using System.Globalization;
using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// This part: the analysis of filled batches (with QM values and the packaging release), the
	/// reduction of an ice bin's content and the reprint of a batch label. A batch that awaits its
	/// analysis is a record of "analysisBatches" (BATCHNUMBER, MATNR, FILLSTATION, FILLDATE,
	/// FILLUSER, the flags QM, PACKAGING_RELEASE, CONTROL_ANALYSIS, CUSTOMER_BATCH_NR, and its
	/// CHARACTERISTICS in ZMCT_S_INSPCHAR_VALUE fields); its filled containers wait in quality
	/// inspection stock (STOCKTYPE 2). Once analysed the batch carries the ANALYSISNUMBER, RESULT
	/// and VALUATION of its record in "analyses" (A accepted, R rejected: a QM value outside its
	/// tolerance rejects). Untracked fillings awaiting analysis are records of "untrackedFillings"
	/// (ZMCT_FILLUNTRACK fields, ANALYSISDATE empty until analysed). Content reductions are
	/// records of "iceBinReductions", reprinted labels records of "batchLabels" (SAP prints them).
	/// </summary>
	public partial class Functions
	{
		private const string StockTypeQuality = "2";

		private void RegisterAnalysis()
		{
			On<Z_MCT_SOAP_GET_BATCH_CONTAINERRequest>("Z_MCT_SOAP_GET_BATCH_CONTAINER", GetBatchContainer);
			On<Z_MCT_SOAP_GET_ANALYSIS_VALUESRequest>("Z_MCT_SOAP_GET_ANALYSIS_VALUES", GetAnalysisValues);
			On<Z_MCT_SOAP_GET_BATCH_UNTRACKEDRequest>("Z_MCT_SOAP_GET_BATCH_UNTRACKED", GetBatchUntracked);
			On<Z_MCT_SOAP_COMPLETE_ANALYSISRequest>("Z_MCT_SOAP_COMPLETE_ANALYSIS", CompleteAnalysis);
			On<Z_MCT_SOAP_COMPLETE_REDUCE_QTYRequest>("Z_MCT_SOAP_COMPLETE_REDUCE_QTY", CompleteReduceQty);
			On<Z_MCT_SOAP_COMPLETE_BATCHLABELRequest>("Z_MCT_SOAP_COMPLETE_BATCHLABEL", CompleteBatchLabel);
		}

		private JsonObject AnalysisBatch(string batchNumber, string matnr)
		{
			return world.Table("analysisBatches").FirstOrDefault(b => World.Text(b, "BATCHNUMBER") == batchNumber && World.Text(b, "MATNR") == matnr);
		}

		/// <summary>
		/// The material a container's batch is of: an ice bin's content, else the full product.
		/// </summary>
		private static string BatchMaterial(JsonObject container)
		{
			return World.Text(container, World.Text(container, "CONTAINERTYPE") == TypeIceBin ? "CONTENTMATNR" : "MATNR_FULL");
		}

		/// <summary>
		/// The filled containers of a batch still waiting in quality inspection stock.
		/// </summary>
		private List<JsonObject> BatchContainers(string batchNumber, string matnr)
		{
			return world.Table("containers").Where(c => World.Text(c, "BATCHNUMBER") == batchNumber && BatchMaterial(c) == matnr
				&& World.Text(c, "STATUS") == "02" && World.Text(c, "STOCKTYPE") == StockTypeQuality && World.Text(c, "DELETIONFLAG") == string.Empty).ToList();
		}

		private static decimal? SapNumber(string text)
		{
			text = (text ?? string.Empty).Trim().TrimStart('~', '*', '<').Replace(',', '.');
			return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value) ? value : null;
		}

		private static decimal Amount(JsonObject record, string field)
		{
			return SapNumber(World.Text(record, field)) ?? 0m;
		}

		/// <summary>
		/// The batch of a scanned container with its filling data and the flags that decide how it
		/// is analysed, and the containers of the batch in quality inspection stock.
		/// </summary>
		private object GetBatchContainer(Z_MCT_SOAP_GET_BATCH_CONTAINERRequest r)
		{
			var response = new Z_MCT_SOAP_GET_BATCH_CONTAINERResponse
			{
				PE_CUSTOMER_BATCH_NR = string.Empty, PE_DATE = string.Empty, PE_FILLING_STATION = string.Empty, PE_MATNR = string.Empty,
				PE_PACKAGING_RELEASE = string.Empty, PE_QM = string.Empty, PE_USER = string.Empty,
				PT_CONT_IDENTIFICATION = Array.Empty<ZMCT_S_CONT_IDENTIFICATION>(),
				PT_RETURN = CheckSessionAndContainer(r.PI_SESSIONID, null, r.PI_CONTAINERID, out _, out JsonObject container)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			string barcode = World.Text(container, "BARCODE");
			string batchNumber = World.Text(container, "BATCHNUMBER");
			string matnr = BatchMaterial(container);
			if (batchNumber == string.Empty)
			{
				response.PT_RETURN = Error($"Container {barcode} carries no batch");
				return response;
			}
			JsonObject batch = AnalysisBatch(batchNumber, matnr);
			if (batch == null)
			{
				response.PT_RETURN = Error($"Batch {batchNumber} of material {matnr} has no analysis");
				return response;
			}
			if (World.Text(batch, "ANALYSISNUMBER") != string.Empty)
			{
				response.PT_RETURN = Error($"Batch {batchNumber} is already analysed (analysis {World.Text(batch, "ANALYSISNUMBER")})");
				return response;
			}
			List<JsonObject> members = BatchContainers(batchNumber, matnr);
			if (!members.Contains(container))
			{
				response.PT_RETURN = Error($"Container {barcode} is not in quality inspection stock");
				return response;
			}
			response.PE_CUSTOMER_BATCH_NR = World.Text(batch, "CUSTOMER_BATCH_NR");
			response.PE_DATE = World.Text(batch, "FILLDATE");
			response.PE_FILLING_STATION = World.Text(batch, "FILLSTATION");
			response.PE_MATNR = matnr;
			response.PE_PACKAGING_RELEASE = World.Text(batch, "PACKAGING_RELEASE");
			response.PE_QM = World.Text(batch, "QM");
			response.PE_USER = World.Text(batch, "FILLUSER");
			response.PT_CONT_IDENTIFICATION = ContainerIdentifications(members);
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The inspection characteristics of a batch with their limits. An analysed batch answers
		/// with its analysis number, which the app reads as "nothing left to enter".
		/// </summary>
		private object GetAnalysisValues(Z_MCT_SOAP_GET_ANALYSIS_VALUESRequest r)
		{
			var response = new Z_MCT_SOAP_GET_ANALYSIS_VALUESResponse
			{
				PE_ANALYSIS_CERTIFICATE_NUMBER = string.Empty, PE_IS_CONTROL_ANALYSIS = string.Empty, PE_PARENT_BARCODE = string.Empty, PE_QM_ACTIVE = string.Empty,
				PT_INSPCHAR_VALUE = Array.Empty<ZMCT_S_INSPCHAR_VALUE>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject batch = AnalysisBatch(r.PI_BATCHNUMBER, r.PI_MATNR);
			if (batch == null)
			{
				response.PT_RETURN = Error($"No inspection lot for batch {r.PI_BATCHNUMBER} of material {r.PI_MATNR}");
				return response;
			}
			response.PE_ANALYSIS_CERTIFICATE_NUMBER = World.Text(batch, "ANALYSISNUMBER");
			response.PE_IS_CONTROL_ANALYSIS = World.Text(batch, "CONTROL_ANALYSIS");
			response.PE_PARENT_BARCODE = batch["ANALYSIS_BARCODE"] != null ? World.Text(batch, "ANALYSIS_BARCODE") : r.PI_BARCODE ?? string.Empty;
			response.PE_QM_ACTIVE = World.Text(batch, "QM");
			response.PT_INSPCHAR_VALUE = World.Rows<ZMCT_S_INSPCHAR_VALUE>((batch["CHARACTERISTICS"] as JsonArray ?? new JsonArray()).Select(c => c!.AsObject()));
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The untracked fillings of a material not yet analysed.
		/// </summary>
		private object GetBatchUntracked(Z_MCT_SOAP_GET_BATCH_UNTRACKEDRequest r)
		{
			var response = new Z_MCT_SOAP_GET_BATCH_UNTRACKEDResponse { PT_FILLUNTRACK = Array.Empty<ZMCT_FILLUNTRACK>(), PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			if (world.Find("products", "PRODUCTNUMBER", r.PI_MATNR ?? string.Empty) == null)
			{
				response.PT_RETURN = Error($"Product {r.PI_MATNR} does not exist");
				return response;
			}
			response.PT_FILLUNTRACK = World.Rows<ZMCT_FILLUNTRACK>(world.Table("untrackedFillings")
				.Where(f => World.Text(f, "MATNR") == r.PI_MATNR && World.Text(f, "ANALYSISDATE") == string.Empty));
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// A QM value's valuation: A when a quantitative mean lies within its tolerance limits (or
		/// the characteristic is not quantitative), else R.
		/// </summary>
		private static string Valuation(ZMCT_S_INSPCHAR_VALUE value)
		{
			if (value.CHAR_TYPE != "01")
			{
				return "A";
			}
			decimal? mean = SapNumber(value.MEAN_VALUE);
			decimal? lower = SapNumber(value.LW_TOL_LMT);
			decimal? upper = SapNumber(value.UP_TOL_LMT);
			return mean != null && (lower == null || mean >= lower) && (upper == null || mean <= upper) ? "A" : "R";
		}

		/// <summary>
		/// Records the analysis of a batch (its result code, QM values and their valuation) and
		/// books its goods movements: 321 releases the containers from quality inspection stock,
		/// 309 releases them as the downgrade product, 101 scraps their gas (they come back
		/// empty) and 553 scraps them altogether. Untracked fillings are marked as analysed. A
		/// per-container analysis (PI_ANALYSIS_PRODUCT_FLAG X) marks the batch analysed only once
		/// none of its containers is left in quality inspection stock.
		/// </summary>
		private object CompleteAnalysis(Z_MCT_SOAP_COMPLETE_ANALYSISRequest r)
		{
			var response = new Z_MCT_SOAP_COMPLETE_ANALYSISResponse
			{
				PT_INSPCHAR_VALUE = r.PT_INSPCHAR_VALUE ?? Array.Empty<ZMCT_S_INSPCHAR_VALUE>(),
				PT_CONTAINER_RETURN = Array.Empty<BAPIRET2>(),
				PT_FILLUNTRACK = r.PT_FILLUNTRACK ?? Array.Empty<ZMCT_FILLUNTRACK>(),
				PT_GM_ITEM_SOAP = r.PT_GM_ITEM_SOAP ?? Array.Empty<ZMCT_S_GM_ITEM_SOAP>(),
				PT_GM_ITEM_CONTAINER = r.PT_GM_ITEM_CONTAINER ?? Array.Empty<ZMCT_S_GM_ITEM_CONTAINER>(),
				PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			string result = r.PI_ANALYSIS_RESULT ?? string.Empty;
			var moveTypes = new Dictionary<string, string> { ["321"] = "18", ["309"] = "19", ["101"] = "20", ["553"] = "21" };
			if (!new[] { "01", "02", "03", "04", "05", "06" }.Contains(result))
			{
				response.PT_RETURN = Error($"Analysis result {result} is not known");
				return response;
			}
			ZMCT_S_GM_ITEM_SOAP unknownMove = response.PT_GM_ITEM_SOAP.FirstOrDefault(i => !moveTypes.ContainsKey(i.MOVE_TYPE ?? string.Empty));
			if (unknownMove != null || response.PT_GM_ITEM_SOAP.Length == 0)
			{
				response.PT_RETURN = Error(unknownMove != null ? $"Movement type {unknownMove.MOVE_TYPE} is not allowed for an analysis" : "The analysis carries no goods movement");
				return response;
			}

			// Everything is checked before anything is booked.
			var containers = new List<(JsonObject Container, ZMCT_S_GM_ITEM_SOAP Item)>();
			foreach (ZMCT_S_GM_ITEM_CONTAINER link in response.PT_GM_ITEM_CONTAINER)
			{
				response.PT_RETURN = CheckContainer(link.BARCODE, null, r.PI_SESSIONID, out JsonObject container);
				if (response.PT_RETURN != null)
				{
					return response;
				}
				ZMCT_S_GM_ITEM_SOAP item = response.PT_GM_ITEM_SOAP.FirstOrDefault(i => i.ITEM_NUMBER == link.ITEM_NUMBER);
				if (item == null)
				{
					response.PT_RETURN = Error($"Container {link.BARCODE} names item {link.ITEM_NUMBER}, which the movement lacks");
					return response;
				}
				containers.Add((container, item));
			}
			var fillings = new List<JsonObject>();
			foreach (ZMCT_FILLUNTRACK untracked in response.PT_FILLUNTRACK)
			{
				JsonObject filling = world.Table("untrackedFillings").FirstOrDefault(f => World.Text(f, "MATNR") == untracked.MATNR
					&& World.Text(f, "BATCHNUMBER") == untracked.BATCHNUMBER && World.Text(f, "INTERNALBATCH") == (untracked.INTERNALBATCH ?? string.Empty)
					&& World.Text(f, "ANALYSISDATE") == string.Empty);
				if (filling == null)
				{
					response.PT_RETURN = Error($"No untracked filling of batch {untracked.BATCHNUMBER} of material {untracked.MATNR} awaits an analysis");
					return response;
				}
				fillings.Add(filling);
			}
			if (containers.Count == 0 && fillings.Count == 0)
			{
				response.PT_RETURN = Error("The analysis names no container and no filling");
				return response;
			}
			string batchNumber = containers.Count > 0 ? World.Text(containers[0].Container, "BATCHNUMBER") : World.Text(fillings[0], "BATCHNUMBER");
			string matnr = containers.Count > 0 ? BatchMaterial(containers[0].Container) : World.Text(fillings[0], "MATNR");
			JsonObject batch = AnalysisBatch(batchNumber, matnr);
			if (containers.Count > 0)
			{
				if (batch == null || World.Text(batch, "ANALYSISNUMBER") != string.Empty)
				{
					response.PT_RETURN = Error(batch == null ? $"Batch {batchNumber} of material {matnr} has no analysis" : $"Batch {batchNumber} is already analysed (analysis {World.Text(batch, "ANALYSISNUMBER")})");
					return response;
				}
				var waiting = BatchContainers(batchNumber, matnr);
				JsonObject stranger = containers.Select(c => c.Container).FirstOrDefault(c => !waiting.Contains(c));
				if (stranger != null)
				{
					response.PT_RETURN = Error($"Container {World.Text(stranger, "BARCODE")} is not in quality inspection stock of batch {batchNumber}");
					return response;
				}
			}
			ZMCT_S_GM_ITEM_SOAP downgrade = response.PT_GM_ITEM_SOAP.FirstOrDefault(i => i.MOVE_TYPE == "309");
			if (downgrade != null && world.Find("products", "PRODUCTNUMBER", downgrade.MOVE_MAT ?? string.Empty) == null)
			{
				response.PT_RETURN = Error($"Downgrade product {downgrade.MOVE_MAT} does not exist");
				return response;
			}

			// The valuation: per characteristic its first value (all containers share one mean
			// when a characteristic is a single result).
			var values = new JsonArray();
			foreach (var group in response.PT_INSPCHAR_VALUE.GroupBy(v => v.INSPOPER + " " + v.MSTR_CHAR))
			{
				ZMCT_S_INSPCHAR_VALUE first = group.First();
				values.Add(new JsonObject
				{
					["INSPOPER"] = first.INSPOPER, ["MSTR_CHAR"] = first.MSTR_CHAR, ["CHAR_DESCR"] = first.CHAR_DESCR,
					["MEAN_VALUE"] = first.MEAN_VALUE, ["MEAS_UNIT"] = first.MEAS_UNIT, ["LW_TOL_LMT"] = first.LW_TOL_LMT, ["UP_TOL_LMT"] = first.UP_TOL_LMT,
					["VALUATION"] = Valuation(first),
					["BARCODES"] = new JsonArray(group.Select(v => (JsonNode)JsonValue.Create(v.CONTAINERNUMB ?? string.Empty)).ToArray())
				});
			}
			bool passed = result == "01" || result == "05" || result == "06";
			string valuation = values.Count > 0 ? (values.Any(v => World.Text(v!.AsObject(), "VALUATION") == "R") ? "R" : "A") : (passed ? "A" : "R");

			long last = world.Table("analyses").Select(a => long.TryParse(World.Text(a, "ANALYSISNUMBER"), out long n) ? n : 0).DefaultIfEmpty(8000050000).Max();
			string number = Math.Max(last + 1, 8000050001).ToString();
			foreach (var (container, item) in containers)
			{
				switch (item.MOVE_TYPE)
				{
					case "321":
						container["STOCKTYPE"] = string.IsNullOrEmpty(item.STCK_TYPE) ? "1" : item.STCK_TYPE;
						break;
					case "309":
						container["MATNR_FULL"] = item.MOVE_MAT;
						string empty = World.Text(world.Find("fullEmptyMappings", "MATNR_FULL", item.MOVE_MAT), "MATNR_EMPTY");
						if (empty != string.Empty)
						{
							container["MATNR_EMPTY"] = empty;
						}
						container["STOCKTYPE"] = "1";
						break;
					case "101":
						container["STATUS"] = "01";
						container["STOCKTYPE"] = "1";
						break;
					case "553":
						container["STATUS"] = "01";
						container["STOCKTYPE"] = "1";
						container["DELETIONFLAG"] = "X";
						break;
				}
				BookMovement(container, moveTypes[item.MOVE_TYPE], user, new JsonObject { ["ANALYSENUMBER"] = number, ["BATCHNUMBER"] = batchNumber });
			}
			foreach (JsonObject filling in fillings)
			{
				filling["ANALYSISDATE"] = DateTime.Now.ToString("dd.MM.yyyy");
				filling["ANALYSISTIME"] = DateTime.Now.ToString("HH:mm:ss");
				filling["ANALYSISUSER"] = World.Text(user, "USERID");
			}
			world.Add("analyses", new JsonObject
			{
				["ANALYSISNUMBER"] = number,
				["BATCHNUMBER"] = batchNumber,
				["MATNR"] = matnr,
				["RESULT"] = result,
				["VALUATION"] = valuation,
				["PACKAGING_RELEASE"] = result == "06" || World.Text(batch, "PACKAGING_RELEASE") == "X" ? "X" : string.Empty,
				["DOWNGRADE_MATNR"] = downgrade?.MOVE_MAT ?? string.Empty,
				["ANALYSIS_VALUE"] = r.PI_ANALYSIS_VALUE ?? string.Empty,
				["DEW_POINT"] = r.PI_DEW_POINT ?? string.Empty,
				["ANALYSED_BARCODE"] = r.PI_UNTRACKED_FLAG ?? string.Empty, // the app sends the analysed container's barcode here
				["USERID"] = World.Text(user, "USERID"),
				["DATE"] = DateTime.Now.ToString("dd.MM.yyyy"),
				["TIME"] = DateTime.Now.ToString("HH:mm:ss"),
				["BARCODES"] = new JsonArray(containers.Select(c => (JsonNode)JsonValue.Create(World.Text(c.Container, "BARCODE"))).ToArray()),
				["VALUES"] = values
			});
			if (batch != null && (r.PI_ANALYSIS_PRODUCT_FLAG != "X" || BatchContainers(batchNumber, matnr).Count == 0))
			{
				batch["ANALYSISNUMBER"] = number;
				batch["RESULT"] = result;
				batch["VALUATION"] = valuation;
			}
			world.Save();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Takes the posted quantity (movement type 201 to a cost center) out of an ice bin; a bin
		/// taken down to nothing is empty.
		/// </summary>
		private object CompleteReduceQty(Z_MCT_SOAP_COMPLETE_REDUCE_QTYRequest r)
		{
			var response = new Z_MCT_SOAP_COMPLETE_REDUCE_QTYResponse
			{
				PE_GM_NUMBER = string.Empty,
				PT_GM_ITEM_SOAP = r.PT_GM_ITEM_SOAP ?? Array.Empty<ZMCT_S_GM_ITEM_SOAP>(),
				PT_RETURN = CheckSessionAndContainer(r.PI_SESSIONID, null, r.PI_ICEBINDATA?.CONTAINERID ?? string.Empty, out JsonObject user, out JsonObject iceBin)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			string barcode = World.Text(iceBin, "BARCODE");
			if (World.Text(iceBin, "CONTAINERTYPE") != TypeIceBin || World.Text(iceBin, "STATUS") != "02")
			{
				response.PT_RETURN = Error(World.Text(iceBin, "CONTAINERTYPE") != TypeIceBin ? $"Container {barcode} is not an ice bin" : $"Ice bin {barcode} is empty");
				return response;
			}
			string content = World.Text(iceBin, "CONTENTMATNR");
			string unit = World.Text(iceBin, "AMOUNTUNIT");
			if (response.PT_GM_ITEM_SOAP.Length == 0)
			{
				response.PT_RETURN = Error("Nothing to post");
				return response;
			}
			foreach (ZMCT_S_GM_ITEM_SOAP item in response.PT_GM_ITEM_SOAP)
			{
				string error = item.MOVE_TYPE != "201" ? $"Movement type {item.MOVE_TYPE} is not allowed for a content reduction"
					: item.MATERIAL != content ? $"Material {item.MATERIAL} is not the content of ice bin {barcode} ({content})"
					: string.IsNullOrEmpty(item.COSTCENTER) ? "Enter a cost center for movement type 201"
					: item.ENTRY_QNT <= 0 ? $"Enter a quantity above 0"
					: null;
				if (error != null)
				{
					response.PT_RETURN = Error(error);
					return response;
				}
			}
			decimal current = Amount(iceBin, "ACTUALAMOUNT");
			decimal removed = response.PT_GM_ITEM_SOAP.Sum(i => i.ENTRY_QNT);
			if (removed > current)
			{
				response.PT_RETURN = Error($"Ice bin {barcode} holds only {current.ToString(CultureInfo.InvariantCulture)} {unit}");
				return response;
			}

			long last = world.Table("iceBinReductions").Select(d => long.TryParse(World.Text(d, "GM_NUMBER"), out long n) ? n : 0).DefaultIfEmpty(4950000000).Max();
			string gmNumber = (last + 1).ToString();
			decimal remaining = current - removed;
			iceBin["ACTUALAMOUNT"] = remaining;
			if (remaining == 0)
			{
				iceBin["STATUS"] = "01";
			}
			BookMovement(iceBin, "27", user, new JsonObject
			{
				["AMOUNT"] = removed.ToString(CultureInfo.InvariantCulture), ["UNIT"] = unit, ["CONTENTMATNR"] = content, ["MATDOCNUMBER"] = gmNumber
			});
			world.Add("iceBinReductions", new JsonObject
			{
				["GM_NUMBER"] = gmNumber,
				["CONTAINERID"] = World.Text(iceBin, "CONTAINERID"),
				["BARCODE"] = barcode,
				["MATNR"] = content,
				["BATCHNUMBER"] = World.Text(iceBin, "BATCHNUMBER"),
				["QUANTITY"] = removed,
				["REMAINING"] = remaining,
				["UNIT"] = unit,
				["COSTCENTER"] = response.PT_GM_ITEM_SOAP[0].COSTCENTER,
				["POSTING_DATE"] = r.PI_POSTING_DATE ?? string.Empty,
				["USERID"] = World.Text(user, "USERID"),
				["DATE"] = DateTime.Now.ToString("dd.MM.yyyy"),
				["TIME"] = DateTime.Now.ToString("HH:mm:ss")
			});
			world.Save();
			response.PE_GM_NUMBER = gmNumber;
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Prints a batch label again for a filled container with a batch, with the reason given.
		/// </summary>
		private object CompleteBatchLabel(Z_MCT_SOAP_COMPLETE_BATCHLABELRequest r)
		{
			var response = new Z_MCT_SOAP_COMPLETE_BATCHLABELResponse { PT_RETURN = CheckSessionAndContainer(r.PI_SESSIONID, null, r.PI_CONTAINERID, out JsonObject user, out JsonObject container) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			string barcode = World.Text(container, "BARCODE");
			string batchNumber = World.Text(container, "BATCHNUMBER");
			string error = string.IsNullOrWhiteSpace(r.PI_REPRINT_REASON) ? "Enter a reason for the reprint"
				: World.Text(container, "STATUS") != "02" ? $"Container {barcode} is empty: no batch label to print"
				: batchNumber == string.Empty ? $"Container {barcode} carries no batch"
				: null;
			if (error != null)
			{
				response.PT_RETURN = Error(error);
				return response;
			}
			int labels = world.Table("batchLabels").Count;
			string labelNumber = (labels + 1).ToString("0000000000");
			container["LABELDATE"] = DateTime.Now.ToString("dd.MM.yyyy");
			container["LABELNUMBER"] = labelNumber;
			BookMovement(container, "28", user);
			world.Add("batchLabels", new JsonObject
			{
				["LABELNUMBER"] = labelNumber,
				["CONTAINERID"] = World.Text(container, "CONTAINERID"),
				["BARCODE"] = barcode,
				["BATCHNUMBER"] = batchNumber,
				["MATNR"] = BatchMaterial(container),
				["REASON"] = r.PI_REPRINT_REASON.Trim(),
				["USERID"] = World.Text(user, "USERID"),
				["DATE"] = DateTime.Now.ToString("dd.MM.yyyy"),
				["TIME"] = DateTime.Now.ToString("HH:mm:ss")
			});
			world.Save();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}
	}
}
