using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// This part: testing and master data maintenance. A container due for testing carries the
	/// date it was given for its test in TESTINGDATE (set by SET_TESTING_DATE, cleared once the
	/// test is done); its RFID tag is kept in RFID_TAG. The standard messages a user can hang on a
	/// container are the records of "standardContainerMessages" (ZMCT_S_CONT_MSG_SOAP fields,
	/// no container); the messages a container carries are records of "containerMessages".
	/// </summary>
	public partial class Functions
	{
		private void RegisterMdm()
		{
			On<Z_MCT_SOAP_SET_TESTING_DATERequest>("Z_MCT_SOAP_SET_TESTING_DATE", SetTestingDate);
			On<Z_MCT_SOAP_GET_TESTING_CONTRequest>("Z_MCT_SOAP_GET_TESTING_CONT", GetTestingContainers);
			On<Z_MCT_SOAP_COMPLETE_TESTINGRequest>("Z_MCT_SOAP_COMPLETE_TESTING", CompleteTesting);
			On<Z_MCT_SOAP_MAP_HISTORYRequest>("Z_MCT_SOAP_MAP_HISTORY", MapHistory);
			On<Z_MCT_SOAP_SET_RFID_TAGRequest>("Z_MCT_SOAP_SET_RFID_TAG", SetRfidTag);
			On<Z_MCT_SOAP_GET_CONTAINER_MSGRequest>("Z_MCT_SOAP_GET_CONTAINER_MSG", GetContainerMessages);
			On<Z_MCT_SOAP_SET_CONTAINER_MSGRequest>("Z_MCT_SOAP_SET_CONTAINER_MSG", SetContainerMessage);
			On<Z_MCT_SOAP_MAP_CONTAINERRequest>("Z_MCT_SOAP_MAP_CONTAINER", MapContainer);
			On<Z_MCT_SOAP_GET_CYL_BY_MAN_DATARequest>("Z_MCT_SOAP_GET_CYL_BY_MAN_DATA", GetCylinderByManufacturerData);
		}

		/// <summary>
		/// Gives all the containers one date for their test (an empty date takes it off). The app
		/// reads any message as a failure, so success answers none.
		/// </summary>
		private object SetTestingDate(Z_MCT_SOAP_SET_TESTING_DATERequest r)
		{
			var idents = r.PT_CONT_IDENTIFICATION ?? Array.Empty<ZMCT_S_CONT_IDENTIFICATION>();
			var response = new Z_MCT_SOAP_SET_TESTING_DATEResponse { PT_CONT_IDENTIFICATION = idents, PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			if (!string.IsNullOrEmpty(r.PI_TESTING_DATE) && SapDate(r.PI_TESTING_DATE) == null)
			{
				response.PT_RETURN = Error($"Testing date {r.PI_TESTING_DATE} is not a valid date");
				return response;
			}
			if (idents.Length == 0)
			{
				response.PT_RETURN = Error("Enter a container ID or a barcode", "014");
				return response;
			}
			response.PT_RETURN = CheckContainers(idents, r.PI_SESSIONID, out List<JsonObject> containers);
			if (response.PT_RETURN != null)
			{
				return response;
			}
			foreach (var container in containers)
			{
				SetTestingDate(container, r.PI_TESTING_DATE ?? string.Empty);
			}
			world.Save();
			response.PT_CONT_IDENTIFICATION = ContainerIdentifications(containers);
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Gives a container the date of its test, or with an empty date takes it off. SAP shows
		/// the date in the container's checks as a picking of type 019 numbered by the date
		/// (YYYYMMDD).
		/// </summary>
		private static void SetTestingDate(JsonObject container, string date)
		{
			container["TESTINGDATE"] = date;
			container["PICKINGTYPE"] = date == string.Empty ? string.Empty : "019";
			container["PICKINGNUMBER"] = date == string.Empty ? string.Empty : SapDate(date)!.Value.ToString("yyyyMMdd");
		}

		/// <summary>
		/// The containers of the user's plant that have a date for their test and are not scrapped,
		/// soonest first.
		/// </summary>
		private object GetTestingContainers(Z_MCT_SOAP_GET_TESTING_CONTRequest r)
		{
			var response = new Z_MCT_SOAP_GET_TESTING_CONTResponse { PT_TESTING_CONT_DATA = Array.Empty<ZMCT_S_TESTING_CONT_DATA>(), PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			response.PT_TESTING_CONT_DATA = world.Table("containers")
				.Where(c => World.Text(c, "TESTINGDATE") != string.Empty && World.Text(c, "DELETIONFLAG") == string.Empty)
				.Where(c => World.Text(c, "PLANT") == World.Text(user, "PLANT"))
				.OrderBy(c => SapDate(World.Text(c, "TESTINGDATE")) ?? DateTime.MaxValue)
				.Select(c => new ZMCT_S_TESTING_CONT_DATA { CONTAINERID = World.Text(c, "CONTAINERID") })
				.ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Books a test: passed (P) moves the test dates on and keeps the certificate, scrap (S)
		/// scraps the container. Either way the container is no longer due for testing.
		/// </summary>
		private object CompleteTesting(Z_MCT_SOAP_COMPLETE_TESTINGRequest r)
		{
			var response = new Z_MCT_SOAP_COMPLETE_TESTINGResponse
			{
				PT_CONTAINER_RETURN = CheckSessionAndContainer(r.PI_SESSIONID, null, r.PI_CONTAINERID, out JsonObject user, out JsonObject container), PT_TESTING_RETURN = Array.Empty<BAPIRET2>()
			};
			if (response.PT_CONTAINER_RETURN != null)
			{
				return response;
			}
			response.PT_CONTAINER_RETURN = Array.Empty<BAPIRET2>();
			if (r.PI_ACTION == "P")
			{
				if (SapDate(r.PI_NEXT_IMP_DATE) == null)
				{
					response.PT_TESTING_RETURN = Error($"Next test date {r.PI_NEXT_IMP_DATE} is not a valid date");
					return response;
				}
				container["PREVIMPDATE"] = World.Text(container, "LASTIMPDATE");
				container["LASTIMPDATE"] = DateTime.Today.ToString("dd.MM.yyyy");
				container["NEXTIMPDATE"] = r.PI_NEXT_IMP_DATE;
				container["CERTIFNUMBER"] = r.PI_CERT_NUMBER ?? string.Empty;
			}
			else if (r.PI_ACTION == "S")
			{
				container["DELETIONFLAG"] = "X";
			}
			else
			{
				response.PT_TESTING_RETURN = Error($"Testing action {r.PI_ACTION} is unknown");
				return response;
			}
			SetTestingDate(container, string.Empty);
			BookMovement(container, "17", user);
			world.Save();
			return response;
		}

		/// <summary>
		/// Hands the movements booked under a temporary barcode to the container.
		/// </summary>
		private object MapHistory(Z_MCT_SOAP_MAP_HISTORYRequest r)
		{
			var response = new Z_MCT_SOAP_MAP_HISTORYResponse { PT_RETURN = Check(r.PI_SESSIONID, out _) ?? CheckContainerExists(null, r.PI_CONTAINERID) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var movements = world.Table("movements").Where(m => World.Text(m, "BARCODE") == r.PI_TEMP_BARCODE && World.Text(m, "CONTAINERID") != r.PI_CONTAINERID).ToList();
			if (string.IsNullOrEmpty(r.PI_TEMP_BARCODE) || movements.Count == 0)
			{
				response.PT_RETURN = Error($"No history found for temporary barcode {r.PI_TEMP_BARCODE}");
				return response;
			}
			foreach (var movement in movements)
			{
				movement["CONTAINERID"] = r.PI_CONTAINERID;
			}
			world.Save();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		private object SetRfidTag(Z_MCT_SOAP_SET_RFID_TAGRequest r)
		{
			var response = new Z_MCT_SOAP_SET_RFID_TAGResponse { PT_RETURN = Check(r.PI_SESSIONID, out _) ?? CheckContainerExists(null, r.PI_CONTAINERID) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject container = FindContainer(null, r.PI_CONTAINERID);
			JsonObject other = world.Find("containers", "RFID_TAG", r.PI_RFID_TAG ?? string.Empty);
			if (!string.IsNullOrEmpty(r.PI_RFID_TAG) && other != null && other != container)
			{
				response.PT_RETURN = Error($"RFID tag {r.PI_RFID_TAG} already belongs to container {World.Text(other, "CONTAINERID")}");
				return response;
			}
			container["RFID_TAG"] = r.PI_RFID_TAG ?? string.Empty;
			world.Save();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The standard messages a user can choose from.
		/// </summary>
		private object GetContainerMessages(Z_MCT_SOAP_GET_CONTAINER_MSGRequest r)
		{
			var response = new Z_MCT_SOAP_GET_CONTAINER_MSGResponse { PT_CONT_MSG_SOAP = Array.Empty<ZMCT_S_CONT_MSG_SOAP>(), PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			response.PT_CONT_MSG_SOAP = World.Rows<ZMCT_S_CONT_MSG_SOAP>(world.Table("standardContainerMessages"));
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Hangs a message on a container and answers its new number, or, with the delete flag,
		/// takes the container's message of that number off.
		/// </summary>
		private object SetContainerMessage(Z_MCT_SOAP_SET_CONTAINER_MSGRequest r)
		{
			var response = new Z_MCT_SOAP_SET_CONTAINER_MSGResponse { PE_MESSAGE_ID = string.Empty, PT_RETURN = Check(r.PI_SESSIONID, out _) ?? CheckContainerExists(null, r.PI_CONTAINERID) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var own = world.Table("containerMessages").Where(m => World.Text(m, "CONTAINERID") == r.PI_CONTAINERID).ToList();
			if (r.PI_DELETE_FLAG == "X")
			{
				JsonObject message = own.FirstOrDefault(m => World.Text(m, "MESSAGENUMBER") == r.PI_MESSAGE_NUMBER);
				if (message == null)
				{
					response.PT_RETURN = Error($"Container {r.PI_CONTAINERID} has no message {r.PI_MESSAGE_NUMBER}");
					return response;
				}
				world.Remove("containerMessages", message);
				world.Save();
				response.PT_RETURN = Array.Empty<BAPIRET2>();
				return response;
			}
			if (string.IsNullOrWhiteSpace(r.PI_MESSAGE_TEXT) || (r.PI_MESSAGE_TYPE != "I" && r.PI_MESSAGE_TYPE != "E"))
			{
				response.PT_RETURN = Error("Enter a message text and a message type (I or E)");
				return response;
			}
			if (!string.IsNullOrEmpty(r.PI_EXPIRY_DATE) && SapDate(r.PI_EXPIRY_DATE) == null)
			{
				response.PT_RETURN = Error($"Expiry date {r.PI_EXPIRY_DATE} is not a valid date");
				return response;
			}
			int last = world.Table("containerMessages").Select(m => int.TryParse(World.Text(m, "MESSAGENUMBER"), out int n) ? n : 0).DefaultIfEmpty(0).Max();
			string number = (last + 1).ToString("0000000000");
			world.Add("containerMessages", new JsonObject
			{
				["CONTAINERID"] = r.PI_CONTAINERID,
				["MESSAGENUMBER"] = number,
				["MESSAGETYPE"] = r.PI_MESSAGE_TYPE,
				["MESSAGETEXT"] = r.PI_MESSAGE_TEXT,
				["EXPIRYDATE"] = r.PI_EXPIRY_DATE ?? string.Empty
			});
			world.Save();
			response.PE_MESSAGE_ID = number;
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Maps a temporary container (barcode 1) onto the existing one (barcode 2): the existing
		/// container takes the temporary one's history and state and is no longer offline; the
		/// temporary one is deleted. Answers the state (01 empty, 02 full).
		/// </summary>
		private object MapContainer(Z_MCT_SOAP_MAP_CONTAINERRequest r)
		{
			var response = new Z_MCT_SOAP_MAP_CONTAINERResponse { PE_STATUS = string.Empty, PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject existing = FindContainer(r.PI_BARCODE2, r.PI_CONTAINERID);
			if (existing == null)
			{
				response.PT_RETURN = ContainerNotFound(r.PI_BARCODE2, r.PI_CONTAINERID);
				return response;
			}
			JsonObject temporary = FindContainer(r.PI_BARCODE1, null);
			if (temporary == null || temporary == existing)
			{
				response.PT_RETURN = ContainerNotFound(r.PI_BARCODE1, null);
				return response;
			}
			if ((ContainerLockedByOther(existing, r.PI_SESSIONID) ?? ContainerLockedByOther(temporary, r.PI_SESSIONID)) is BAPIRET2[] locked)
			{
				response.PT_RETURN = locked;
				return response;
			}
			string temporaryId = World.Text(temporary, "CONTAINERID");
			foreach (var movement in world.Table("movements").Where(m => World.Text(m, "CONTAINERID") == temporaryId))
			{
				movement["CONTAINERID"] = World.Text(existing, "CONTAINERID");
			}
			foreach (string field in new[] { "STATUS", "PLANT", "STORAGELOC", "STOCKTYPE", "CUSTOMERNUMBER", "BATCHNUMBER" })
			{
				existing[field] = World.Text(temporary, field);
			}
			foreach (string field in new[] { "LOCKTYPE", "LOCKNUMBER", "LOCKUSER", "LOCKUSERTYPE" })
			{
				existing[field] = string.Empty;
			}
			temporary["DELETIONFLAG"] = "X";
			BookMovement(existing, "17", user);
			world.Save();
			response.PE_STATUS = World.Text(existing, "STATUS");
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The cylinder with this manufacturer, manufacturer's number and (when given) date of
		/// manufacture.
		/// </summary>
		private object GetCylinderByManufacturerData(Z_MCT_SOAP_GET_CYL_BY_MAN_DATARequest r)
		{
			var response = new Z_MCT_SOAP_GET_CYL_BY_MAN_DATAResponse
			{
				PT_CHECKRESULT = Array.Empty<ZMCT_S_CHECKRESULT>(),
				PT_CONTAINDATA = Array.Empty<ZMCT_CONTAINDATA>(),
				PT_CYLINDDATA = Array.Empty<ZMCT_CYLINDDATA>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var found = world.Table("containers")
				.Where(c => World.Text(c, "CONTAINERTYPE") == TypeCylinder && World.Text(c, "DELETIONFLAG") == string.Empty)
				.Where(c => World.Text(c, "MANUFACTURERID") == r.PI_MANUFACTURERID && World.Text(c, "MANUFCYLNUMBER") == r.PI_MANUFCYLNUMBER)
				.Where(c => string.IsNullOrEmpty(r.PI_MANUFDATE) || World.Text(c, "MANUFDATE") == r.PI_MANUFDATE)
				.ToList();
			if (found.Count == 0)
			{
				response.PT_RETURN = Error($"No cylinder found for manufacturer {r.PI_MANUFACTURERID} number {r.PI_MANUFCYLNUMBER}");
				return response;
			}
			response.PT_CONTAINDATA = World.Rows<ZMCT_CONTAINDATA>(found);
			response.PT_CYLINDDATA = World.Rows<ZMCT_CYLINDDATA>(found);
			response.PT_CHECKRESULT = found.Select(CheckResult).ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}
	}
}
