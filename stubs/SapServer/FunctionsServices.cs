using System.Text.Json.Nodes;
using SapWas;

namespace SapServer
{
	/// <summary>
	/// This part: container lists, hardware and services assigned to containers, and container
	/// tags printed for a delivery.
	/// A completed container list is a record of "containerLists" (LIST_ID, 10 digits; PLANT,
	/// CREATED_BY, CREATED_ON; CONTAINERS: CONTAINERID and BARCODE of each container on it).
	/// Hardware is a product of material type ERSA (spare part) or HAWA (trading goods) in
	/// "products". A service assigned to a container is a record of "containerServices"
	/// (CONTAINERID, BARCODE, SERVICE_MATNR; ASSIGNED_BY, ASSIGNED_ON), the table the delivery part
	/// reads the services due for a container from and marks DONE once delivered; only the open
	/// ones (no DONE) count as the container's services here. Each tag printed is a record of
	/// "containerTags" (DELIVERY_NUMBER, BARCODE, PRINTED_BY, PRINTED_ON).
	/// </summary>
	public partial class Functions
	{
		private static readonly string[] HardwareProductTypes = { "ERSA", "HAWA" };

		private void RegisterServices()
		{
			On<Z_MCT_SOAP_COMPLETE_CONT_LISTRequest>("Z_MCT_SOAP_COMPLETE_CONT_LIST", CompleteContainerList);
			On<Z_MCT_SOAP_GET_HARDWARERequest>("Z_MCT_SOAP_GET_HARDWARE", GetHardware);
			On<Z_MCT_SOAP_ASSIGN_SERVICESRequest>("Z_MCT_SOAP_ASSIGN_SERVICES", AssignServices);
			On<Z_MCT_SOAP_COMPLETE_PRINT_TAGRequest>("Z_MCT_SOAP_COMPLETE_PRINT_TAG", CompletePrintTag);
		}

		/// <summary>
		/// The session's user and the containers named by id (else barcode), each once, or the error
		/// for a session that does not exist, for the first container that does not exist or that
		/// another session holds, or when none is named.
		/// </summary>
		private BAPIRET2[] CheckSessionAndContainers(string sessionId, ZMCT_S_CONT_IDENTIFICATION[] idents, out JsonObject user, out List<JsonObject> containers)
		{
			containers = new List<JsonObject>();
			BAPIRET2[] error = Check(sessionId, out user) ?? CheckContainers(idents ?? Array.Empty<ZMCT_S_CONT_IDENTIFICATION>(), sessionId, out containers);
			containers = containers.Distinct().ToList();
			return error ?? (containers.Count == 0 ? Error("Enter a container ID or a barcode", "014") : null);
		}

		/// <summary>
		/// Saves the scanned containers as a new container list and answers its number.
		/// </summary>
		private object CompleteContainerList(Z_MCT_SOAP_COMPLETE_CONT_LISTRequest r)
		{
			var response = new Z_MCT_SOAP_COMPLETE_CONT_LISTResponse
			{
				PE_CONTAINER_LIST_ID = string.Empty,
				PT_CONT_IDENTIFICATION = r.PT_CONT_IDENTIFICATION ?? Array.Empty<ZMCT_S_CONT_IDENTIFICATION>(),
				PT_RETURN = CheckSessionAndContainers(r.PI_SESSIONID, r.PT_CONT_IDENTIFICATION, out JsonObject user, out List<JsonObject> containers)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			long last = world.Table("containerLists").Select(l => long.TryParse(World.Text(l, "LIST_ID"), out long n) ? n : 0)
				.DefaultIfEmpty(8000081000).Max();
			string listId = (last + 1).ToString("0000000000");
			world.Add("containerLists", new JsonObject
			{
				["LIST_ID"] = listId,
				["PLANT"] = World.Text(user, "PLANT"),
				["CREATED_BY"] = World.Text(user, "USERID"),
				["CREATED_ON"] = DateTime.Now.ToString("dd.MM.yyyy"),
				["CONTAINERS"] = new JsonArray(containers.Select(c => (JsonNode)new JsonObject
				{
					["CONTAINERID"] = World.Text(c, "CONTAINERID"),
					["BARCODE"] = World.Text(c, "BARCODE")
				}).ToArray())
			});
			world.Save();
			response.PE_CONTAINER_LIST_ID = listId;
			response.PT_CONT_IDENTIFICATION = ContainerIdentifications(containers);
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// The hardware materials asked for, of the company when one is given; a number that is no
		/// hardware is an error.
		/// </summary>
		private object GetHardware(Z_MCT_SOAP_GET_HARDWARERequest r)
		{
			var response = new Z_MCT_SOAP_GET_HARDWAREResponse
			{
				PT_LANGUAGES = r.PT_LANGUAGES ?? Array.Empty<ZMCT_S_LANGUAGES>(),
				PT_MATNR = r.PT_MATNR ?? Array.Empty<ZMCT_S_MATNR>(),
				PT_PRODUCT = Array.Empty<ZMCT_S_PRODUCT>(),
				PT_PRODUCTDESCRIPTION = Array.Empty<ZMCT_S_PRODUCTDESCRIPTION>(),
				PT_RETURN = Check(r.PI_SESSIONID, out _)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			var found = new List<JsonObject>();
			foreach (string number in response.PT_MATNR.Select(m => (m.MATNR ?? string.Empty).Trim()))
			{
				JsonObject product = world.Table("products").FirstOrDefault(p => World.Text(p, "PRODUCTNUMBER") == number
					&& HardwareProductTypes.Contains(World.Text(p, "PRODUCTTYPE"))
					&& (string.IsNullOrEmpty(r.PI_COMPANY_CODE) || World.Text(p, "BUKRS") == r.PI_COMPANY_CODE));
				if (product == null)
				{
					response.PT_RETURN = Error($"Material {number} is no hardware material", "040");
					return response;
				}
				found.Add(product);
			}
			response.PT_PRODUCT = World.Rows<ZMCT_S_PRODUCT>(found);
			response.PT_PRODUCTDESCRIPTION = World.Rows<ZMCT_S_PRODUCTDESCRIPTION>(found);
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Assigns the services to each container. With the update flag the services sent become
		/// the container's whole set (none sent clears it); without, they are added to what the
		/// container already has.
		/// </summary>
		private object AssignServices(Z_MCT_SOAP_ASSIGN_SERVICESRequest r)
		{
			var response = new Z_MCT_SOAP_ASSIGN_SERVICESResponse
			{
				PT_CONT_IDENTIFICATION = r.PT_CONT_IDENTIFICATION ?? Array.Empty<ZMCT_S_CONT_IDENTIFICATION>(),
				PT_MATNR = r.PT_MATNR ?? Array.Empty<ZMCT_S_MATNR>(),
				PT_RETURN = CheckSessionAndContainers(r.PI_SESSIONID, r.PT_CONT_IDENTIFICATION, out JsonObject user, out List<JsonObject> containers)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			bool update = r.PI_UPDATE_ENTRIES_FLAG == "X";
			var services = response.PT_MATNR.Select(m => (m.MATNR ?? string.Empty).Trim()).Distinct().ToList();
			if (services.Count == 0 && !update)
			{
				response.PT_RETURN = Error("Enter a service material");
				return response;
			}
			foreach (string number in services)
			{
				if (world.Find("products", "PRODUCTNUMBER", number) == null)
				{
					response.PT_RETURN = Error($"Material {number} does not exist", "040");
					return response;
				}
			}

			foreach (JsonObject container in containers)
			{
				string id = World.Text(container, "CONTAINERID");
				List<JsonObject> current = world.Table("containerServices").Where(s => World.Text(s, "CONTAINERID") == id && World.Text(s, "DONE") == string.Empty).ToList();
				if (update)
				{
					foreach (JsonObject old in current.Where(s => !services.Contains(World.Text(s, "SERVICE_MATNR"))))
					{
						old.Parent!.AsArray().Remove(old);
					}
				}
				foreach (string number in services.Where(n => !current.Any(s => World.Text(s, "SERVICE_MATNR") == n)))
				{
					world.Add("containerServices", new JsonObject
					{
						["CONTAINERID"] = id,
						["BARCODE"] = World.Text(container, "BARCODE"),
						["SERVICE_MATNR"] = number,
						["ASSIGNED_BY"] = World.Text(user, "USERID"),
						["ASSIGNED_ON"] = DateTime.Now.ToString("dd.MM.yyyy")
					});
				}
			}
			world.Save();
			response.PT_CONT_IDENTIFICATION = ContainerIdentifications(containers);
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}

		/// <summary>
		/// Prints a tag for each container of a delivery (those picked for its items, or delivered
		/// once completed) and answers their barcodes.
		/// </summary>
		private object CompletePrintTag(Z_MCT_SOAP_COMPLETE_PRINT_TAGRequest r)
		{
			var response = new Z_MCT_SOAP_COMPLETE_PRINT_TAGResponse
			{
				PT_BARCODE = Array.Empty<ZMCT_S_BARCODE>(),
				PT_RETURN = Check(r.PI_SESSIONID, out JsonObject user)
			};
			if (response.PT_RETURN != null)
			{
				return response;
			}
			JsonObject delivery = FindDelivery(r.PI_DELIVERY_NUMBER);
			if (delivery == null)
			{
				response.PT_RETURN = Error($"Delivery {r.PI_DELIVERY_NUMBER} does not exist");
				return response;
			}
			string number = World.Text(delivery, "DELIVERY_NUMBER");
			var barcodes = DeliveryItems(delivery)
				.SelectMany(i => i["PICKED"] as JsonArray ?? new JsonArray())
				.Select(id => World.Text(FindContainer(null, id?.ToString()), "BARCODE"))
				.Concat((delivery["DELIVERED"] as JsonArray ?? new JsonArray()).Select(d => World.Text(d as JsonObject, "BARCODE")))
				.Where(b => b != string.Empty)
				.Distinct()
				.ToList();
			if (barcodes.Count == 0)
			{
				response.PT_RETURN = Error($"Delivery {number} has no containers to print tags for");
				return response;
			}
			foreach (string barcode in barcodes)
			{
				world.Add("containerTags", new JsonObject
				{
					["DELIVERY_NUMBER"] = number,
					["BARCODE"] = barcode,
					["PRINTED_BY"] = World.Text(user, "USERID"),
					["PRINTED_ON"] = DateTime.Now.ToString("dd.MM.yyyy")
				});
			}
			world.Save();
			response.PT_BARCODE = barcodes.Select(b => new ZMCT_S_BARCODE { BARCODE = b }).ToArray();
			response.PT_RETURN = Array.Empty<BAPIRET2>();
			return response;
		}
	}
}
