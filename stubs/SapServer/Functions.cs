/*
 * Answers SAP function calls from a world of JSON tables. The constructor maps each function name
 * to its request type and a handler. It also invokes every parameterless non-public instance
 * method whose name starts with Register, so the other parts of the class can add their handlers.
 * Handle parses the request text and then, under the world's Gate lock, converts the parameters to
 * the request type, runs the handler and serializes the response. A dictionary maps each session
 * id to its user id, and the handlers registered here other than StartSession check the session
 * first.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// The SAP functions the stand-in answers. Each handler gets the request as the project's own
	/// proxy type, answers from the world and returns the proxy response; bookings change the world.
	/// This part: session, master data read at login, password change and log-off.
	/// </summary>
	public partial class Functions
	{
		private readonly World world;
		private readonly Dictionary<string, (Type Request, Func<object, object> Handle)> handlers = new();
		private readonly Dictionary<string, string> sessions = new();

		public Functions(World world)
		{
			this.world = world;
			On<Z_MCT_SOAP_START_SESSION_ALTERRequest>("Z_MCT_SOAP_START_SESSION_ALTER", StartSession);
			On<Z_MCT_SOAP_END_SESSIONRequest>("Z_MCT_SOAP_END_SESSION", r => new Z_MCT_SOAP_END_SESSIONResponse { PT_RETURN = Check(r.PI_SESSIONID, out _) ?? EndSession(r.PI_SESSIONID) });
			On<Z_MCT_SOAP_UNLOCK_ALLRequest>("Z_MCT_SOAP_UNLOCK_ALL", r => new Z_MCT_SOAP_UNLOCK_ALLResponse { PT_RETURN = Check(r.PI_SESSIONID, out _) ?? Array.Empty<BAPIRET2>() });
			On<Z_MCT_SOAP_SET_USERRequest>("Z_MCT_SOAP_SET_USER", SetUser);
			On<Z_MCT_SOAP_GET_TIMESTAMPRequest>("Z_MCT_SOAP_GET_TIMESTAMP", r => new Z_MCT_SOAP_GET_TIMESTAMPResponse
			{
				PE_TIMESTAMP = DateTime.Now.ToString("dd.MM.yyyy"),
				PE_SYSTEM_TIME = DateTime.Now.ToString("HH:mm:ss"),
				PT_RETURN = Check(r.PI_SESSIONID, out _) ?? Array.Empty<BAPIRET2>()
			});
			On<Z_MCT_SOAP_GET_PLANTRequest>("Z_MCT_SOAP_GET_PLANT", GetPlant);
			On<Z_MCT_SOAP_GET_FILLSTATIONRequest>("Z_MCT_SOAP_GET_FILLSTATION", GetFillStation);
			On<Z_MCT_SOAP_GET_CONFIGRequest>("Z_MCT_SOAP_GET_CONFIG", r => new Z_MCT_SOAP_GET_CONFIGResponse
			{
				PT_COMP_IDENTIFICATION = World.Rows<ZMCT_S_COMP_IDENTIFICATION>(world.Table("companies")),
				PT_AUTOSERVICE = World.Rows<ZMCT_AUTOSERVICE>(world.Table("autoServices")),
				PT_SOAP_BUKRS_SPEC_TEXT = World.Rows<ZMCT_S_SOAP_BUKRS_SPEC_TEXT>(world.Table("companyTexts")),
				PT_LIST_CONFIG = World.Rows<ZMCT_LIST_CONFIG>(world.Table("listConfigs")),
				PT_MANUFACODE = World.Rows<ZMCT_MANUFACODE>(world.Table("manufacturerCodes")),
				PT_MDM_SCREENCONFIG = World.Rows<ZMCT_S_MDM_SCREENCONFIG>(world.Table("mdmScreenConfigs")),
				PT_TEXTONCYL = World.Rows<ZMCT_S_TEXTONCYL>(world.Table("textOnCyls")),
				PT_POROUS_MASS = World.Rows<ZMCT_POROUS_MASS>(world.Table("porousMasses")),
				PT_TEST_CONFIG = World.Rows<ZMCT_TEST_CONFIG>(world.Table("testConfigs")),
				PT_SHIPPING_INSTRUCTION = World.Rows<ZMCT_S_SHIPPING_INSTRUCTION>(world.Table("shippingInstructions")),
				PT_RETURN = Check(r.PI_SESSIONID, out _) ?? Array.Empty<BAPIRET2>()
			});
			On<Z_MCT_SOAP_GET_PARAMETERSRequest>("Z_MCT_SOAP_GET_PARAMETERS", r => new Z_MCT_SOAP_GET_PARAMETERSResponse
			{
				PT_PARAMETER_CLIENT = World.Rows<ZMCT_S_PARAMETER_CLIENT>(world.Table("parameters")),
				PT_RETURN = Check(r.PI_SESSIONID, out _) ?? Array.Empty<BAPIRET2>()
			});
			On<Z_MCT_SOAP_GET_ORDER_REASONSRequest>("Z_MCT_SOAP_GET_ORDER_REASONS", r => new Z_MCT_SOAP_GET_ORDER_REASONSResponse
			{
				PT_ORDER_REASON = World.Rows<ZMCT_S_ORDER_REASON>(world.Table("orderReasons")),
				PT_REJECTION = World.Rows<ZMCT_S_REJECTION>(world.Table("rejections")),
				PT_RETURN = Check(r.PI_SESSIONID, out _) ?? Array.Empty<BAPIRET2>()
			});
			On<Z_MCT_SOAP_GET_PRODUCT_GROUPSRequest>("Z_MCT_SOAP_GET_PRODUCT_GROUPS", r => new Z_MCT_SOAP_GET_PRODUCT_GROUPSResponse
			{
				PT_PRODUCT_GROUP = World.Rows<ZMCT_S_PRODUCT_GROUP>(world.Table("productGroups")),
				PT_RETURN = Check(r.PI_SESSIONID, out _) ?? Array.Empty<BAPIRET2>()
			});
			On<Z_MCT_SOAP_GET_PRODUCTSRequest>("Z_MCT_SOAP_GET_PRODUCTS", GetProducts);
			// The other parts of this class (one file a group of jobs) add theirs in a method
			// named Register<Group>.
			foreach (var register in GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.Where(m => m.Name.StartsWith("Register") && m.GetParameters().Length == 0))
			{
				register.Invoke(this, null);
			}
		}

		private void On<TRequest>(string function, Func<TRequest, object> handle)
		{
			handlers[function] = (typeof(TRequest), request => handle((TRequest)request));
		}

		/// <summary>
		/// Answers one request text with the reply text. A function the stand-in does not know is
		/// answered with an SAP error in the function's own return table.
		/// </summary>
		public string Handle(string text)
		{
			var (function, parameters) = Wire.Parse(text);
			lock (world.Gate)
			{
				if (handlers.TryGetValue(function, out var handler))
				{
					object response = handler.Handle(Wire.ToRequest(handler.Request, parameters));
					return Wire.FromResponse(function, response);
				}
				Type responseType = typeof(BAPIRET2).Assembly.GetType("SapWas." + function + "Response");
				object unknown = responseType != null ? Activator.CreateInstance(responseType) : new Z_MCT_SOAP_END_SESSIONResponse();
				unknown.GetType().GetField("PT_RETURN")?.SetValue(unknown, Error($"Function {function} is not available in the SAP stand-in"));
				return Wire.FromResponse(function, unknown);
			}
		}

		/// <summary>
		/// One SAP error message (type E) in the app's message class.
		/// </summary>
		public static BAPIRET2[] Error(string message, string number = "999", string id = "ZMCT_MESSAGE")
		{
			return new[] { new BAPIRET2 { TYPE = "E", ID = id, NUMBER = number, MESSAGE = message } };
		}

		/// <summary>
		/// Null for a live session (with its user), else the error the app gets for a session that
		/// does not exist.
		/// </summary>
		private BAPIRET2[] Check(string sessionId, out JsonObject user)
		{
			user = null;
			if (sessionId != null && sessions.TryGetValue(sessionId, out string userId))
			{
				user = world.Find("users", "USERID", userId);
				return null;
			}
			return Error("Session does not exist", "069");
		}

		private BAPIRET2[] EndSession(string sessionId)
		{
			sessions.Remove(sessionId);
			return Array.Empty<BAPIRET2>();
		}

		private static string Md5(string password)
		{
			return Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(password)));
		}

		private object StartSession(Z_MCT_SOAP_START_SESSION_ALTERRequest r)
		{
			var response = new Z_MCT_SOAP_START_SESSION_ALTERResponse { PE_SESSIONID = string.Empty };
			JsonObject user = world.Find("users", "USERID", r.PI_USERID.ToUpperInvariant());
			string password = user?["PASSWORD_MD5"] != null ? World.Text(user, "PASSWORD_MD5") : Md5(World.Text(user, "PASSWORD"));
			if (user == null || password != r.PI_PASSWORD)
			{
				response.PT_RETURN = Error("User or password wrong", "007");
				return response;
			}
			// An app older than the oldest version SAP still serves is told its session can't
			// start, which the app reads as "update first".
			string minimum = World.Text(world.Table("settings").FirstOrDefault(), "MIN_VERSION");
			if (r.PI_VERSION != string.Empty && string.CompareOrdinal(r.PI_VERSION, minimum) < 0)
			{
				response.PT_RETURN = Error($"Version {r.PI_VERSION} is outdated, please install {minimum} or newer", "069");
				return response;
			}
			string userId = World.Text(user, "USERID");
			if (r.PI_RESTART_FLAG != "X" && sessions.ContainsValue(userId))
			{
				response.PT_RETURN = Error($"User {userId} already runs a session. ", "002");
				return response;
			}
			foreach (string old in sessions.Where(s => s.Value == userId).Select(s => s.Key).ToList())
			{
				sessions.Remove(old);
			}
			string plant = string.IsNullOrEmpty(r.PI_PLANT) ? World.Text(user, "PLANT") : r.PI_PLANT;
			if (world.Find("plants", "WERKS", plant) == null)
			{
				response.PT_RETURN = Error($"Plant {plant} does not exist", "025", "AG");
				return response;
			}
			response.PE_SESSIONID = Guid.NewGuid().ToString("N").ToUpperInvariant();
			sessions[response.PE_SESSIONID] = userId;
			response.PT_USER_ALTERNATIVE = new[] { World.Row<ZMCT_S_USER_ALTERNATIVE>(user) };
			response.PT_USER_ALTERNATIVE[0].PASSWORD = string.Empty;
			response.PT_SOAP_USER_AUTH = (user["AUTHS"]?.AsArray() ?? new JsonArray())
				.Select(a => new ZMCT_S_SOAP_USER_AUTH { USER_TRANSACTION = a!.ToString() }).ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		private object SetUser(Z_MCT_SOAP_SET_USERRequest r)
		{
			BAPIRET2[] error = Check(r.PI_SESSIONID, out JsonObject user);
			if (error == null)
			{
				// The app sends the new password as the MD5 of its text; the stand-in keeps plain
				// text, so it stores the hash marked as such.
				user["PASSWORD_MD5"] = r.PI_PASSWORD;
				world.Save();
			}
			return new Z_MCT_SOAP_SET_USERResponse { PT_RETURN = error ?? Array.Empty<BAPIRET2>() };
		}

		private object GetPlant(Z_MCT_SOAP_GET_PLANTRequest r)
		{
			var response = new Z_MCT_SOAP_GET_PLANTResponse { PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var plants = world.Table("plants").Where(p => r.PI_PLANT == string.Empty || World.Text(p, "WERKS") == r.PI_PLANT).ToList();
			response.PT_PLANTDATA = World.Rows<ZMCT_S_PLANTDATA>(plants);
			response.PT_STORAGE_LOCATION = r.PI_READ_STORAGE_LOCATIONS == string.Empty ? Array.Empty<ZMCT_S_STORAGE_LOCATION>()
				: World.Rows<ZMCT_S_STORAGE_LOCATION>(world.Table("storageLocations").Where(l => plants.Any(p => World.Text(p, "WERKS") == World.Text(l, "WERKS"))));
			response.PT_RETURN = plants.Count == 0 ? Error($"Plant {r.PI_PLANT} does not exist", "025") : Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The SAP answer for a fill station that does not exist; null when it does.
		/// </summary>
		private BAPIRET2[] FillStationNotFound(string fillStation)
		{
			return world.Find("fillStations", "FILLSTATION", fillStation) == null ? Error($"Fill station {fillStation} does not exist", "024") : null;
		}

		private object GetFillStation(Z_MCT_SOAP_GET_FILLSTATIONRequest r)
		{
			var response = new Z_MCT_SOAP_GET_FILLSTATIONResponse { PE_FILL_STATION_LOCKED = string.Empty, PT_RETURN = Check(r.PI_SESSIONID, out _) ?? FillStationNotFound(r.PI_FILL_STATION) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject station = world.Find("fillStations", "FILLSTATION", r.PI_FILL_STATION);
			// The app reads this answer as the station's calibration: any text marks it calibrated.
			response.PE_FILL_STATION_LOCKED = World.Text(station, "CALIBRATION");
			response.PT_FILLSTATIONDATA = new[] { World.Row<ZMCT_S_FILLSTATIONDATA>(station) };
			response.PT_DESCRIPTION = new[] { World.Row<ZMCT_S_DESCRIPTION>(station) };
			response.PT_MATNR = (station["PRODUCTS"]?.AsArray() ?? new JsonArray()).Select(m => new ZMCT_S_MATNR { MATNR = m!.ToString() }).ToArray();
			response.PT_UNAME = sessions.Values.Distinct().Select(u => new ZMCT_S_UNAME { USERID = u }).ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		private object GetProducts(Z_MCT_SOAP_GET_PRODUCTSRequest r)
		{
			var response = new Z_MCT_SOAP_GET_PRODUCTSResponse { PT_RETURN = Check(r.PI_SESSIONID, out _) };
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var products = world.Table("products").Where(p => r.PI_COMPANY_CODE == string.Empty || World.Text(p, "BUKRS") == r.PI_COMPANY_CODE).ToList();
			response.PT_PRODUCT = World.Rows<ZMCT_S_PRODUCT>(products);
			response.PT_PRODUCTDESCRIPTION = World.Rows<ZMCT_S_PRODUCTDESCRIPTION>(products);
			response.PT_MATNR = World.Rows<ZMCT_S_MATNR>(products.Select(p => new JsonObject { ["MATNR"] = World.Text(p, "PRODUCTNUMBER") }));
			response.PT_MATNR_FULL_EMPTY = World.Rows<ZMCT_S_MATNR_FULL_EMPTY>(world.Table("fullEmptyMappings"));
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}
	}
}
