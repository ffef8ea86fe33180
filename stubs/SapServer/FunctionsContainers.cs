using System.Globalization;
using System.Reflection;
using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// This part: the containers every job scans and books, their movements, and the customers.
	/// A container is one record of the table "containers" carrying the fields of ZMCT_CONTAINDATA
	/// and of its type's structure (CONTAINERTYPE 01 ZMCT_CYLINDDATA, 02 ZMCT_BUNDLEDATA, 03
	/// ZMCT_PALLETDATA, 04 ZMCT_ICEBINDATA, 05 none). A container on a pallet or in a bundle names
	/// its carrier's barcode in BARCODE_SUPER. Movements are records of "movements" (ZMCT_MOVEMENT
	/// fields), the container's last one named by its LASTMOVEMENTNR; messages kept for a container
	/// are records of "containerMessages" (ZMCT_S_CONT_MSG_SOAP fields). A container a session has
	/// read stays locked for that session until it unlocks it or ends.
	/// </summary>
	public partial class Functions
	{
		private const string Client = "100";
		private const string TypeCylinder = "01";
		private const string TypeBundle = "02";
		private const string TypePallet = "03";
		private const string TypeIceBin = "04";

		/// <summary>
		/// Container id -> the session that read it last.
		/// </summary>
		private readonly Dictionary<string, string> containerLocks = new();

		private void RegisterContainers()
		{
			On<Z_MCT_SOAP_GET_CONTAINERSRequest>("Z_MCT_SOAP_GET_CONTAINERS", GetContainers);
			On<Z_MCT_SOAP_UNLOCK_CONTAINERSRequest>("Z_MCT_SOAP_UNLOCK_CONTAINERS", UnlockContainers);
			On<Z_MCT_SOAP_SET_CONTAINERSRequest>("Z_MCT_SOAP_SET_CONTAINERS", SetContainers);
			On<Z_MCT_SOAP_CORRECT_CONTAINERSRequest>("Z_MCT_SOAP_CORRECT_CONTAINERS", CorrectContainers);
			On<Z_MCT_SOAP_GET_MOVEMENTSRequest>("Z_MCT_SOAP_GET_MOVEMENTS", GetMovements);
			On<Z_MCT_SOAP_GET_OFFLINE_CONTRequest>("Z_MCT_SOAP_GET_OFFLINE_CONT", GetOfflineContainers);
			On<Z_MCT_SOAP_SEARCH_CONTAINERSRequest>("Z_MCT_SOAP_SEARCH_CONTAINERS", SearchContainers);
			On<Z_MCT_SOAP_SEARCH_CUSTOMERRequest>("Z_MCT_SOAP_SEARCH_CUSTOMER", SearchCustomer);
			On<Z_MCT_SOAP_GET_CUSTOMERRequest>("Z_MCT_SOAP_GET_CUSTOMER", GetCustomer);

			// Unlocking everything also releases the containers the session has read.
			var unlockAll = handlers["Z_MCT_SOAP_UNLOCK_ALL"];
			handlers["Z_MCT_SOAP_UNLOCK_ALL"] = (unlockAll.Request, request =>
			{
				ReleaseLocks(((Z_MCT_SOAP_UNLOCK_ALLRequest)request).PI_SESSIONID, null);
				return unlockAll.Handle(request);
			});
		}

		#region Helpers other parts use

		/// <summary>
		/// The container with this id, or else with this barcode; null when there is none.
		/// </summary>
		public JsonObject FindContainer(string barcode, string containerId)
		{
			if (!string.IsNullOrEmpty(containerId))
			{
				return world.Find("containers", "CONTAINERID", containerId);
			}
			return string.IsNullOrEmpty(barcode) ? null : world.Find("containers", "BARCODE", barcode);
		}

		/// <summary>
		/// The containers on a pallet or in a bundle.
		/// </summary>
		public List<JsonObject> ContainerContent(JsonObject carrier)
		{
			string barcode = World.Text(carrier, "BARCODE");
			return world.Table("containers").Where(c => barcode != string.Empty && World.Text(c, "BARCODE_SUPER") == barcode).ToList();
		}

		/// <summary>
		/// The SAP answer for a container that does not exist.
		/// </summary>
		public static BAPIRET2[] ContainerNotFound(string barcode, string containerId)
		{
			return string.IsNullOrEmpty(containerId)
				? Error($"No container found for barcode {barcode}", "013")
				: Error($"No container found for ID {containerId}", "012");
		}

		/// <summary>
		/// The SAP answer when another session holds the container (the app words it from V1 to
		/// V3: object, its key, the user).
		/// </summary>
		public BAPIRET2[] ContainerLockedByOther(JsonObject container, string sessionId)
		{
			string id = World.Text(container, "CONTAINERID");
			if (containerLocks.TryGetValue(id, out string holder) && holder != sessionId && sessions.TryGetValue(holder, out string userId))
			{
				BAPIRET2[] error = Error($"Container {World.Text(container, "BARCODE")} is locked by {userId}", "016");
				error[0].MESSAGE_V1 = World.Text(container, "BARCODE");
				error[0].MESSAGE_V2 = "001";
				error[0].MESSAGE_V3 = userId;
				return error;
			}
			return null;
		}

		/// <summary>
		/// Null for a container that exists and no other session holds (with the container), else
		/// the SAP answer why.
		/// </summary>
		public BAPIRET2[] CheckContainer(string barcode, string containerId, string sessionId, out JsonObject container)
		{
			container = FindContainer(barcode, containerId);
			return container == null ? ContainerNotFound(barcode, containerId) : ContainerLockedByOther(container, sessionId);
		}

		/// <summary>
		/// Null for a live session and a container that exists and no other session holds (with
		/// the user and the container), else the SAP answer why.
		/// </summary>
		private BAPIRET2[] CheckSessionAndContainer(string sessionId, string barcode, string containerId, out JsonObject user, out JsonObject container)
		{
			container = null;
			return Check(sessionId, out user) ?? CheckContainer(barcode, containerId, sessionId, out container);
		}

		/// <summary>
		/// Null when the container with this id, or else with this barcode, exists; else the SAP
		/// answer that it does not.
		/// </summary>
		public BAPIRET2[] CheckContainerExists(string barcode, string containerId)
		{
			return FindContainer(barcode, containerId) == null ? ContainerNotFound(barcode, containerId) : null;
		}

		/// <summary>
		/// Null when every container named by id (else barcode) exists and no other session holds
		/// it (with the containers in the order named), else the SAP answer for the first that fails.
		/// </summary>
		public BAPIRET2[] CheckContainers(IEnumerable<ZMCT_S_CONT_IDENTIFICATION> idents, string sessionId, out List<JsonObject> containers)
		{
			containers = new List<JsonObject>();
			foreach (var ident in idents)
			{
				if (CheckContainer(ident.BARCODE, ident.CONTAINERID, sessionId, out JsonObject container) is BAPIRET2[] error)
				{
					return error;
				}
				containers.Add(container);
			}
			return null;
		}

		/// <summary>
		/// The identification rows (id and barcode) of containers.
		/// </summary>
		public static ZMCT_S_CONT_IDENTIFICATION[] ContainerIdentifications(IEnumerable<JsonObject> containers)
		{
			return containers.Select(c => new ZMCT_S_CONT_IDENTIFICATION { CONTAINERID = World.Text(c, "CONTAINERID"), BARCODE = World.Text(c, "BARCODE") }).ToArray();
		}

		/// <summary>
		/// The SAP answers for the content rows whose pallet or cylinder does not exist.
		/// </summary>
		public List<BAPIRET2> ContentNotFound(IEnumerable<ZMCT_S_CONCONTENT_BC> content)
		{
			return content.Where(c => c != null && (FindContainer(c.BARCODE_SUPER, null) == null || FindContainer(c.BARCODE_SUB, null) == null))
				.SelectMany(c => ContainerNotFound(FindContainer(c.BARCODE_SUPER, null) == null ? c.BARCODE_SUPER : c.BARCODE_SUB, null)).ToList();
		}

		/// <summary>
		/// Puts each cylinder of the content rows on its pallet, with a palletise movement (15) when
		/// it joins. The caller saves the world.
		/// </summary>
		public void BookContent(IEnumerable<ZMCT_S_CONCONTENT_BC> content, JsonObject user)
		{
			foreach (var row in content)
			{
				JsonObject cylinder = row == null ? null : FindContainer(row.BARCODE_SUB, null);
				if (cylinder != null && World.Text(cylinder, "BARCODE_SUPER") != row.BARCODE_SUPER)
				{
					cylinder["BARCODE_SUPER"] = row.BARCODE_SUPER;
					BookMovement(cylinder, "15", user);
				}
			}
		}

		/// <summary>
		/// Appends a movement of the given type (ZMCT movement types: 02 deliver, 03 return, 08 sort,
		/// 09 receive, 10 fill, 15 palletise, ...) for the container as it is now, and makes it the
		/// container's last movement. Extra fields (DELIVERYNUMBER, CUSTOMERNUMBER, ...) may be
		/// given. The caller saves the world.
		/// </summary>
		public JsonObject BookMovement(JsonObject container, string movementType, JsonObject user, JsonObject fields = null)
		{
			int last = world.Table("movements").Select(m => int.TryParse(World.Text(m, "MOVEMENTNUMBER"), out int n) ? n : 0).DefaultIfEmpty(0).Max();
			string number = (last + 1).ToString("0000000000");
			bool full = World.Text(container, "STATUS") == "02";
			var movement = new JsonObject
			{
				["MANDT"] = Client,
				["MOVEMENTNUMBER"] = number,
				["CONTAINERID"] = World.Text(container, "CONTAINERID"),
				["BARCODE"] = World.Text(container, "BARCODE"),
				["MOVEMENTTYPE"] = movementType,
				["MOVEMENTSTATUS"] = "01",
				["MOVEMENTDATE"] = DateTime.Now.ToString("dd.MM.yyyy"),
				["MOVEMENTTIME"] = DateTime.Now.ToString("HH:mm:ss"),
				["MOVEMENTUSER"] = World.Text(user, "USERID"),
				["MOVEMENTUSERTYPE"] = "01",
				["COMPANYCODE"] = World.Text(container, "COMPANYCODE"),
				["STARTPLANT"] = World.Text(container, "PLANT"),
				["ENDPLANT"] = World.Text(container, "PLANT"),
				["STORAGELOCATION"] = World.Text(container, "STORAGELOC"),
				["STOCKTYPE"] = World.Text(container, "STOCKTYPE"),
				["STATUS"] = World.Text(container, "STATUS"),
				["MATNR_FULL"] = World.Text(container, "MATNR_FULL"),
				["MATNR_EMPTY"] = World.Text(container, "MATNR_EMPTY"),
				["MATNR"] = World.Text(container, full ? "MATNR_FULL" : "MATNR_EMPTY"),
				["BATCHNUMBER"] = World.Text(container, "BATCHNUMBER"),
				["CUSTOMERNUMBER"] = World.Text(container, "CUSTOMERNUMBER"),
				["AMOUNT"] = "1",
				["UNIT"] = "ST"
			};
			foreach (var field in fields ?? new JsonObject())
			{
				movement[field.Key] = field.Value?.DeepClone();
			}
			world.Add("movements", movement);
			container["LASTMOVEMENTNR"] = number;
			return movement;
		}

		#endregion

		private object GetContainers(Z_MCT_SOAP_GET_CONTAINERSRequest r)
		{
			var response = new Z_MCT_SOAP_GET_CONTAINERSResponse
			{
				PE_CONTAINERID = string.Empty,
				PT_BUNDLEDATA = Array.Empty<ZMCT_BUNDLEDATA>(),
				PT_CHECKRESULT = Array.Empty<ZMCT_S_CHECKRESULT>(),
				PT_CONCONTENT_BC = Array.Empty<ZMCT_S_CONCONTENT_BC>(),
				PT_CONTAINDATA = Array.Empty<ZMCT_CONTAINDATA>(),
				PT_CONT_IDENTIFICATION = Array.Empty<ZMCT_S_CONT_IDENTIFICATION>(),
				PT_CYLINDDATA = Array.Empty<ZMCT_CYLINDDATA>(),
				PT_ICEBINDATA = Array.Empty<ZMCT_ICEBINDATA>(),
				PT_CONT_MSG_SOAP = Array.Empty<ZMCT_S_CONT_MSG_SOAP>(),
				PT_MOVEMENT = Array.Empty<ZMCT_MOVEMENT>(),
				PT_PALLETDATA = Array.Empty<ZMCT_PALLETDATA>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var idents = (r.PT_CONT_IDENTIFICATION ?? Array.Empty<ZMCT_S_CONT_IDENTIFICATION>())
				.Where(i => !string.IsNullOrEmpty(i.BARCODE) || !string.IsNullOrEmpty(i.CONTAINERID)).ToList();
			if (idents.Count == 0)
			{
				response.PT_RETURN = Error("Enter a container ID or a barcode", "014");
				return response;
			}

			// The scanned containers, with what they carry and, with the aggregation flag, the
			// carrier they are on and its other content.
			var found = new List<JsonObject>();
			void Take(JsonObject container)
			{
				if (!found.Contains(container))
				{
					found.Add(container);
				}
			}
			foreach (var ident in idents)
			{
				JsonObject container = FindContainer(ident.BARCODE, ident.CONTAINERID);
				if (container == null)
				{
					response.PT_RETURN = ContainerNotFound(ident.BARCODE, ident.CONTAINERID);
					return response;
				}
				Take(container);
				ContainerContent(container).ForEach(Take);
				JsonObject carrier = FindContainer(World.Text(container, "BARCODE_SUPER"), null);
				if (r.PI_AGGREGATION_FLAG == "X" && carrier != null)
				{
					Take(carrier);
					ContainerContent(carrier).ForEach(Take);
				}
			}
			foreach (var container in found)
			{
				BAPIRET2[] locked = ContainerLockedByOther(container, r.PI_SESSIONID);
				if (locked != null)
				{
					response.PT_RETURN = locked;
					return response;
				}
			}
			foreach (var container in found)
			{
				containerLocks[World.Text(container, "CONTAINERID")] = r.PI_SESSIONID;
			}

			response.PE_CONTAINERID = World.Text(found[0], "CONTAINERID");
			FillContainerTables(found, out response.PT_CONTAINDATA, out response.PT_CYLINDDATA, out response.PT_BUNDLEDATA,
				out response.PT_PALLETDATA, out response.PT_ICEBINDATA, out response.PT_CONCONTENT_BC, out response.PT_CONT_IDENTIFICATION);
			response.PT_CHECKRESULT = found.Select(CheckResult).ToArray();
			var ids = found.Select(c => World.Text(c, "CONTAINERID")).ToHashSet();
			response.PT_CONT_MSG_SOAP = World.Rows<ZMCT_S_CONT_MSG_SOAP>(world.Table("containerMessages")
				.Where(m => ids.Contains(World.Text(m, "CONTAINERID")) && !Expired(World.Text(m, "EXPIRYDATE"))));
			if (r.PI_LAST_MVT == "X")
			{
				response.PT_MOVEMENT = World.Rows<ZMCT_MOVEMENT>(found.Select(LastMovement).Where(m => m != null));
			}
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The container tables of a reply, each record in the structure of its type.
		/// </summary>
		private void FillContainerTables(List<JsonObject> containers, out ZMCT_CONTAINDATA[] containData, out ZMCT_CYLINDDATA[] cylinders,
			out ZMCT_BUNDLEDATA[] bundles, out ZMCT_PALLETDATA[] pallets, out ZMCT_ICEBINDATA[] iceBins,
			out ZMCT_S_CONCONTENT_BC[] content, out ZMCT_S_CONT_IDENTIFICATION[] idents)
		{
			IEnumerable<JsonObject> OfType(string type) => containers.Where(c => World.Text(c, "CONTAINERTYPE") == type);
			containData = World.Rows<ZMCT_CONTAINDATA>(containers);
			cylinders = World.Rows<ZMCT_CYLINDDATA>(OfType(TypeCylinder));
			bundles = World.Rows<ZMCT_BUNDLEDATA>(OfType(TypeBundle));
			pallets = World.Rows<ZMCT_PALLETDATA>(OfType(TypePallet));
			iceBins = World.Rows<ZMCT_ICEBINDATA>(OfType(TypeIceBin));
			content = containers.Where(c => World.Text(c, "BARCODE_SUPER") != string.Empty)
				.Select(c => new ZMCT_S_CONCONTENT_BC { BARCODE_SUB = World.Text(c, "BARCODE"), BARCODE_SUPER = World.Text(c, "BARCODE_SUPER") }).ToArray();
			idents = containers.Select(c =>
			{
				JsonObject last = LastMovement(c);
				return new ZMCT_S_CONT_IDENTIFICATION
				{
					CONTAINERID = World.Text(c, "CONTAINERID"),
					BARCODE = World.Text(c, "BARCODE"),
					MOVEMENTTYPE = World.Text(last, "MOVEMENTTYPE"),
					MOVEMENTSTATUS = World.Text(last, "MOVEMENTSTATUS")
				};
			}).ToArray();
		}

		/// <summary>
		/// SAP's checks on a container: the retest values count the days left to the next test
		/// date (zero or less once it has passed), the offline flag marks a container away from the
		/// plant (a lock type set), the best-before flag a passed best-before date. Check fields the
		/// record carries itself (DELIVERYNUMBER, PICKINGNUMBER, TEMPCONTFLAG, RETEST...) are taken
		/// as they are.
		/// </summary>
		private static ZMCT_S_CHECKRESULT CheckResult(JsonObject container)
		{
			ZMCT_S_CHECKRESULT check = World.Row<ZMCT_S_CHECKRESULT>(container);
			int days = DaysLeft(World.Text(container, "NEXTIMPDATE"));
			if (container["RETEST"] == null) check.RETEST = days;
			if (container["RETESTFILLING"] == null) check.RETESTFILLING = days;
			if (container["RETESTMDM"] == null) check.RETESTMDM = days;
			if (container["RETESTSTO"] == null) check.RETESTSTO = days;
			if (container["OFFLINEFLAG"] == null) check.OFFLINEFLAG = World.Text(container, "LOCKTYPE") != string.Empty ? "X" : string.Empty;
			if (container["BESTBEFOREEXPIREDFLAG"] == null) check.BESTBEFOREEXPIREDFLAG = Expired(World.Text(container, "BESTBEFOREDATE")) ? "X" : string.Empty;
			return check;
		}

		private static DateTime? SapDate(string text)
		{
			return DateTime.TryParseExact(text, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date : null;
		}

		private static int DaysLeft(string date)
		{
			DateTime? due = SapDate(date);
			return due == null ? 9999 : (int)(due.Value - DateTime.Today).TotalDays;
		}

		private static bool Expired(string date)
		{
			DateTime? due = SapDate(date);
			return due != null && due.Value < DateTime.Today;
		}

		private JsonObject LastMovement(JsonObject container)
		{
			string id = World.Text(container, "CONTAINERID");
			var movements = world.Table("movements").Where(m => World.Text(m, "CONTAINERID") == id).ToList();
			return movements.FirstOrDefault(m => World.Text(m, "MOVEMENTNUMBER") == World.Text(container, "LASTMOVEMENTNR"))
				?? movements.OrderBy(m => World.Text(m, "MOVEMENTNUMBER")).LastOrDefault();
		}

		private void ReleaseLocks(string sessionId, IEnumerable<string> containerIds)
		{
			foreach (string id in (containerIds ?? containerLocks.Keys).ToList())
			{
				if (containerLocks.TryGetValue(id, out string holder) && holder == sessionId)
				{
					containerLocks.Remove(id);
				}
			}
		}

		private object UnlockContainers(Z_MCT_SOAP_UNLOCK_CONTAINERSRequest r)
		{
			var idents = r.PT_CONT_IDENTIFICATION ?? Array.Empty<ZMCT_S_CONT_IDENTIFICATION>();
			var response = new Z_MCT_SOAP_UNLOCK_CONTAINERSResponse { PT_CONT_IDENTIFICATION = idents, PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			// A container SAP does not know (one just made on the device) has nothing to unlock.
			ReleaseLocks(r.PI_SESSIONID, idents.Select(i => FindContainer(i.BARCODE, i.CONTAINERID)).Where(c => c != null).Select(c => World.Text(c, "CONTAINERID")));
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Writes every cell of a structure into a record, empty ones too, so cleared fields stay
		/// cleared.
		/// </summary>
		private static void Store(JsonObject record, object structure)
		{
			foreach (PropertyInfo property in Wire.Cells(structure.GetType()))
			{
				record[property.Name] = Convert.ToString(property.GetValue(structure), CultureInfo.InvariantCulture) ?? string.Empty;
			}
		}

		private string NextContainerId()
		{
			int last = world.Table("containers").Select(c => World.Text(c, "CONTAINERID"))
				.Select(id => id.StartsWith("C") && int.TryParse(id.Substring(1), out int n) ? n : 0).DefaultIfEmpty(0).Max();
			return "C" + (last + 1).ToString("0000000");
		}

		/// <summary>
		/// Saves new or changed containers. A new container (no ID) gets the next ID; a bundle or
		/// pallet gets the content rows sent as its whole content, with a bundle/palletise
		/// movement for each container that joins and a debundle/depalletise one for each that
		/// leaves.
		/// </summary>
		private object SetContainers(Z_MCT_SOAP_SET_CONTAINERSRequest r)
		{
			var response = new Z_MCT_SOAP_SET_CONTAINERSResponse
			{
				PT_BUNDLEDATA = r.PT_BUNDLEDATA, PT_CONCONTENT_BC = r.PT_CONCONTENT_BC, PT_CONTAINDATA = r.PT_CONTAINDATA,
				PT_CONT_IDENTIFICATION = r.PT_CONT_IDENTIFICATION, PT_CYLINDDATA = r.PT_CYLINDDATA, PT_ICEBINDATA = r.PT_ICEBINDATA,
				PT_PALLETDATA = r.PT_PALLETDATA, PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			if (r.PT_CONTAINDATA.Length == 0)
			{
				response.PT_RETURN = Error("Enter a container ID or a barcode", "014");
				return response;
			}

			// Everything is checked before anything is changed.
			var saved = new List<(ZMCT_CONTAINDATA Data, JsonObject Record)>();
			foreach (var data in r.PT_CONTAINDATA)
			{
				JsonObject record = FindContainer(data.BARCODE, data.CONTAINERID);
				if (!string.IsNullOrEmpty(data.CONTAINERID) && record == null)
				{
					response.PT_RETURN = ContainerNotFound(data.BARCODE, data.CONTAINERID);
					return response;
				}
				if (string.IsNullOrEmpty(data.CONTAINERID) && string.IsNullOrEmpty(data.BARCODE))
				{
					response.PT_RETURN = Error("Enter a container ID or a barcode", "014");
					return response;
				}
				if (string.IsNullOrEmpty(data.CONTAINERID) && record != null)
				{
					response.PT_RETURN = Error($"Barcode {data.BARCODE} already belongs to container {World.Text(record, "CONTAINERID")}", "030");
					return response;
				}
				if (record != null && ContainerLockedByOther(record, r.PI_SESSIONID) is BAPIRET2[] locked)
				{
					response.PT_RETURN = locked;
					return response;
				}
				saved.Add((data, record));
			}
			foreach (var content in r.PT_CONCONTENT_BC)
			{
				if (FindContainer(content.BARCODE_SUB, null) == null && !r.PT_CONTAINDATA.Any(c => c.BARCODE == content.BARCODE_SUB))
				{
					response.PT_RETURN = ContainerNotFound(content.BARCODE_SUB, null);
					return response;
				}
			}

			foreach (var (data, found) in saved)
			{
				string oldId = data.CONTAINERID ?? string.Empty;
				JsonObject record = found;
				if (record == null)
				{
					record = new JsonObject();
					world.Add("containers", record);
				}
				string id = oldId == string.Empty ? NextContainerId() : oldId;
				Store(record, data);
				record["CONTAINERID"] = id;
				data.CONTAINERID = id;
				if (World.Text(record, "MANDT") == string.Empty)
				{
					record["MANDT"] = Client;
				}
				object typeData = World.Text(record, "CONTAINERTYPE") switch
				{
					TypeCylinder => r.PT_CYLINDDATA.FirstOrDefault(c => (c.CONTAINERID ?? string.Empty) == oldId),
					TypeBundle => r.PT_BUNDLEDATA.FirstOrDefault(c => (c.CONTAINERID ?? string.Empty) == oldId),
					TypePallet => r.PT_PALLETDATA.FirstOrDefault(c => (c.CONTAINERID ?? string.Empty) == oldId),
					TypeIceBin => r.PT_ICEBINDATA.FirstOrDefault(c => (c.CONTAINERID ?? string.Empty) == oldId),
					_ => null
				};
				if (typeData != null)
				{
					Store(record, typeData);
					record["CONTAINERID"] = id;
					record["MANDT"] = World.Text(record, "MANDT") == string.Empty ? Client : World.Text(record, "MANDT");
					typeData.GetType().GetProperty("CONTAINERID")!.SetValue(typeData, id);
				}
				if (found == null)
				{
					BookMovement(record, "17", user);
				}
				containerLocks[id] = r.PI_SESSIONID;

				string type = World.Text(record, "CONTAINERTYPE");
				if (type == TypeBundle || type == TypePallet)
				{
					SetContent(record, r, user);
				}
			}
			world.Save();

			response.PT_CONT_IDENTIFICATION = saved.Select(s => new ZMCT_S_CONT_IDENTIFICATION { CONTAINERID = s.Data.CONTAINERID, BARCODE = s.Data.BARCODE }).ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Makes the content rows naming this carrier its whole content and stores the data sent for
		/// the containers on it.
		/// </summary>
		private void SetContent(JsonObject carrier, Z_MCT_SOAP_SET_CONTAINERSRequest r, JsonObject user)
		{
			string barcode = World.Text(carrier, "BARCODE");
			bool pallet = World.Text(carrier, "CONTAINERTYPE") == TypePallet;
			var members = r.PT_CONCONTENT_BC.Where(c => c.BARCODE_SUPER == barcode).Select(c => c.BARCODE_SUB).ToHashSet();
			foreach (JsonObject leaving in ContainerContent(carrier).Where(c => !members.Contains(World.Text(c, "BARCODE"))))
			{
				leaving["BARCODE_SUPER"] = string.Empty;
				BookMovement(leaving, pallet ? "16" : "14", user);
			}
			foreach (string sub in members)
			{
				JsonObject member = FindContainer(sub, null);
				if (member == null)
				{
					continue;
				}
				ZMCT_CYLINDDATA data = r.PT_CYLINDDATA.FirstOrDefault(c => c.CONTAINERID == World.Text(member, "CONTAINERID"));
				if (data != null)
				{
					Store(member, data);
				}
				if (World.Text(member, "BARCODE_SUPER") != barcode)
				{
					member["BARCODE_SUPER"] = barcode;
					BookMovement(member, pallet ? "15" : "13", user);
				}
			}
		}

		/// <summary>
		/// Corrects the container data of existing containers. Unless the no-deaggregation flag is
		/// set, a corrected pallet loses its cylinders and a corrected cylinder leaves its pallet.
		/// </summary>
		private object CorrectContainers(Z_MCT_SOAP_CORRECT_CONTAINERSRequest r)
		{
			var response = new Z_MCT_SOAP_CORRECT_CONTAINERSResponse
			{
				PT_CONTAINDATA = r.PT_CONTAINDATA, PT_CONT_IDENTIFICATION = r.PT_CONT_IDENTIFICATION, PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var records = new List<JsonObject>();
			for (int i = 0; i < r.PT_CONTAINDATA.Length; i++)
			{
				ZMCT_CONTAINDATA data = r.PT_CONTAINDATA[i];
				ZMCT_S_CONT_IDENTIFICATION ident = i < r.PT_CONT_IDENTIFICATION.Length ? r.PT_CONT_IDENTIFICATION[i] : new ZMCT_S_CONT_IDENTIFICATION();
				string id = string.IsNullOrEmpty(data.CONTAINERID) ? ident.CONTAINERID : data.CONTAINERID;
				string barcode = string.IsNullOrEmpty(ident.BARCODE) ? data.BARCODE : ident.BARCODE;
				response.PT_RETURN = CheckContainer(barcode, id, r.PI_SESSIONID, out JsonObject record);
				if (response.PT_RETURN != null)
				{
					return response;
				}
				records.Add(record);
			}
			for (int i = 0; i < records.Count; i++)
			{
				JsonObject record = records[i];
				string id = World.Text(record, "CONTAINERID");
				Store(record, r.PT_CONTAINDATA[i]);
				record["CONTAINERID"] = id;
				if (World.Text(record, "MANDT") == string.Empty)
				{
					record["MANDT"] = Client;
				}
				if (r.PI_NO_DEAGGREGATION_FLAG != "X")
				{
					if (World.Text(record, "CONTAINERTYPE") == TypePallet)
					{
						foreach (JsonObject cylinder in ContainerContent(record))
						{
							cylinder["BARCODE_SUPER"] = string.Empty;
							BookMovement(cylinder, "16", user);
						}
					}
					JsonObject carrier = FindContainer(World.Text(record, "BARCODE_SUPER"), null);
					if (carrier != null && World.Text(carrier, "CONTAINERTYPE") == TypePallet)
					{
						record["BARCODE_SUPER"] = string.Empty;
					}
				}
				BookMovement(record, "17", user);
			}
			world.Save();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// A container's movements, oldest first, or only the one with the given number. This call
		/// carries no session and no message table.
		/// </summary>
		private object GetMovements(Z_MCT_SOAP_GET_MOVEMENTSRequest r)
		{
			var movements = world.Table("movements")
				.Where(m => World.Text(m, "CONTAINERID") == r.PI_CONTAINERID)
				.Where(m => string.IsNullOrEmpty(r.PI_MOVEMENT_NUMBER) || World.Text(m, "MOVEMENTNUMBER") == r.PI_MOVEMENT_NUMBER)
				.OrderBy(m => World.Text(m, "MOVEMENTNUMBER"));
			return new Z_MCT_SOAP_GET_MOVEMENTSResponse { PT_MOVEMENT = World.Rows<ZMCT_MOVEMENT>(movements) };
		}

		/// <summary>
		/// The offline copy of a container by barcode, or of all containers of a plant when no
		/// barcode is given. This call carries no session and no message table.
		/// </summary>
		private object GetOfflineContainers(Z_MCT_SOAP_GET_OFFLINE_CONTRequest r)
		{
			var containers = world.Table("containers")
				.Where(c => string.IsNullOrEmpty(r.PI_BARCODE) ? World.Text(c, "PLANT") == r.PI_PLANT : World.Text(c, "BARCODE") == r.PI_BARCODE);
			return new Z_MCT_SOAP_GET_OFFLINE_CONTResponse { PT_OFFLINE_CONTAINER = World.Rows<ZMCT_S_OFFLINE_CONTAINER>(containers) };
		}

		/// <summary>
		/// True when text matches a search term; '*' in the term stands for any text, and a term
		/// without '*' matches anywhere in the text.
		/// </summary>
		private static bool Matches(string text, string term)
		{
			string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(term.Trim()).Replace("\\*", ".*") + "$";
			if (!term.Contains('*'))
			{
				pattern = ".*" + pattern.Trim('^', '$') + ".*";
			}
			return System.Text.RegularExpressions.Regex.IsMatch(text ?? string.Empty, pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Containers of one type by owner number and/or manufacturer cylinder number.
		/// </summary>
		private object SearchContainers(Z_MCT_SOAP_SEARCH_CONTAINERSRequest r)
		{
			var response = new Z_MCT_SOAP_SEARCH_CONTAINERSResponse { PT_SEARCH_RESULT = Array.Empty<ZMCT_S_SEARCH_RESULT>(), PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			if (string.IsNullOrEmpty(r.PI_CONTAINERNUMB) && string.IsNullOrEmpty(r.PI_MANUFCYLNUMBER))
			{
				response.PT_RETURN = Error("Enter an owner number or a manufacturer number");
				return response;
			}
			var hits = world.Table("containers")
				.Where(c => string.IsNullOrEmpty(r.PI_TYPE) || World.Text(c, "CONTAINERTYPE") == r.PI_TYPE)
				.Where(c => string.IsNullOrEmpty(r.PI_CONTAINERNUMB) || Matches(World.Text(c, "CONTAINERNUMB"), r.PI_CONTAINERNUMB))
				.Where(c => string.IsNullOrEmpty(r.PI_MANUFCYLNUMBER) || Matches(World.Text(c, "MANUFCYLNUMBER"), r.PI_MANUFCYLNUMBER))
				.ToList();
			response.PT_SEARCH_RESULT = hits.Select(c =>
			{
				ZMCT_S_SEARCH_RESULT result = World.Row<ZMCT_S_SEARCH_RESULT>(c);
				result.MATNR = World.Text(c, World.Text(c, "STATUS") == "02" ? "MATNR_FULL" : "MATNR_EMPTY");
				return result;
			}).ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// A customer's partners: the record's CONTACTS, else the customer itself as sold-to,
		/// ship-to, bill-to and payer, each with the customer's address.
		/// </summary>
		private static List<ZMCT_S_CUSTOMER_CONTACT> Contacts(JsonObject customer)
		{
			string number = World.Text(customer, "KUNNR");
			IEnumerable<JsonObject> partners = customer["CONTACTS"] is JsonArray contacts
				? contacts.Select(c => c!.AsObject())
				: new[] { "AG", "WE", "RE", "RG" }.Select(f => new JsonObject { ["PARVW"] = f, ["KUNN2"] = number, ["DEFPA"] = "X" });
			return partners.Select(p =>
			{
				ZMCT_S_CUSTOMER_CONTACT contact = World.Row<ZMCT_S_CUSTOMER_CONTACT>(customer);
				foreach (PropertyInfo property in Wire.Cells(typeof(ZMCT_S_CUSTOMER_CONTACT)))
				{
					if (p[property.Name] is JsonValue value)
					{
						Wire.SetText(contact, property, value.ToString());
					}
				}
				contact.KUNNR = number;
				return contact;
			}).ToList();
		}

		private static string InternalCustomerNumber(string number)
		{
			return long.TryParse(number?.Trim(), out long n) ? n.ToString("0000000000") : number ?? string.Empty;
		}

		/// <summary>
		/// Customers whose number, name, street, postcode or city match the term, as partners of
		/// the asked function (all functions when none is asked).
		/// </summary>
		private object SearchCustomer(Z_MCT_SOAP_SEARCH_CUSTOMERRequest r)
		{
			var response = new Z_MCT_SOAP_SEARCH_CUSTOMERResponse { PT_CUSTOMER_CONTACT = Array.Empty<ZMCT_S_CUSTOMER_CONTACT>(), PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			string term = r.PI_SEARCH_TERM ?? string.Empty;
			if (term.Trim('*', ' ').Length == 0)
			{
				response.PT_RETURN = Error("Enter a search term");
				return response;
			}
			response.PT_CUSTOMER_CONTACT = world.Table("customers")
				.Where(c => World.Text(c, "KUNNR") == InternalCustomerNumber(term)
					|| new[] { "KUNNR", "NAME1", "NAME2", "STRAS", "PSTLZ", "ORT01" }.Any(f => Matches(World.Text(c, f), term)))
				.SelectMany(Contacts)
				.Where(c => string.IsNullOrEmpty(r.PI_PARTNER_FUNCTION) || c.PARVW == r.PI_PARTNER_FUNCTION)
				.ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// One customer with its block data, partners and customer material numbers (the record's
		/// KDMATS).
		/// </summary>
		private object GetCustomer(Z_MCT_SOAP_GET_CUSTOMERRequest r)
		{
			var response = new Z_MCT_SOAP_GET_CUSTOMERResponse
			{
				PT_CUSTOMERDATA = Array.Empty<ZMCT_S_CUSTOMERDATA>(),
				PT_CUSTOMER_CONTACT = Array.Empty<ZMCT_S_CUSTOMER_CONTACT>(),
				PT_CUSTOMER_KDMAT = Array.Empty<ZMCT_S_CUSTOMER_KDMAT>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject customer = world.Find("customers", "KUNNR", InternalCustomerNumber(r.PI_CUSTOMER_NUMBER));
			if (customer == null)
			{
				response.PT_RETURN = Error($"Customer {r.PI_CUSTOMER_NUMBER} does not exist");
				return response;
			}
			response.PT_CUSTOMERDATA = new[] { World.Row<ZMCT_S_CUSTOMERDATA>(customer) };
			response.PT_CUSTOMER_CONTACT = Contacts(customer).ToArray();
			response.PT_CUSTOMER_KDMAT = World.Rows<ZMCT_S_CUSTOMER_KDMAT>((customer["KDMATS"]?.AsArray() ?? new JsonArray()).Select(k => k!.AsObject()))
				.Select(k => { k.KUNNR = World.Text(customer, "KUNNR"); return k; }).ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}
	}
}
