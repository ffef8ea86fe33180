using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SapServer
{
	/// <summary>
	/// The stand-in's data: named tables of records whose fields carry the SAP structure field
	/// names (WERKS, MATNR, ...). Starts from the seed file; every booking is written to the state
	/// file, so a restart keeps what was booked.
	/// </summary>
	public class World
	{
		private readonly string statePath;
		private readonly JsonObject root;
		private readonly object gate = new object();

		/// <summary>
		/// The seed is every world*.json in the seed folder (one file a group of jobs), their
		/// tables joined; a state file, once written, replaces it.
		/// </summary>
		public World(string seedFolder, string statePath)
		{
			this.statePath = statePath;
			if (File.Exists(statePath))
			{
				root = JsonNode.Parse(File.ReadAllText(statePath))!.AsObject();
				return;
			}
			root = new JsonObject();
			foreach (string seed in Directory.GetFiles(seedFolder, "world*.json").OrderBy(f => f))
			{
				foreach (var table in JsonNode.Parse(File.ReadAllText(seed))!.AsObject().ToList())
				{
					foreach (JsonNode record in table.Value!.AsArray().ToList())
					{
						Add(table.Key, record!.DeepClone().AsObject());
					}
				}
			}
		}

		public object Gate => gate;

		public List<JsonObject> Table(string name)
		{
			if (root[name] is not JsonArray array)
			{
				array = new JsonArray();
				root[name] = array;
			}
			return array.Select(n => n!.AsObject()).ToList();
		}

		public void Add(string table, JsonObject record)
		{
			Table(table);
			root[table]!.AsArray().Add(record);
		}

		public void Remove(string table, JsonObject record)
		{
			Table(table);
			root[table]!.AsArray().Remove(record);
		}

		public JsonObject Find(string table, string field, string value)
		{
			return Table(table).FirstOrDefault(r => Text(r, field) == value);
		}

		public void Save()
		{
			File.WriteAllText(statePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		public static string Text(JsonObject record, string field)
		{
			return record?[field] is JsonValue value ? value.ToString() : string.Empty;
		}

		/// <summary>
		/// Builds proxy structures of type T from records, field by field by name; fields the
		/// record lacks stay empty.
		/// </summary>
		public static T[] Rows<T>(IEnumerable<JsonObject> records) where T : new()
		{
			return records.Select(Row<T>).ToArray();
		}

		public static T Row<T>(JsonObject record) where T : new()
		{
			var row = new T();
			foreach (PropertyInfo property in Wire.Cells(typeof(T)))
			{
				if (record[property.Name] is JsonValue value)
				{
					Wire.SetText(row, property, value.ToString());
				}
			}
			return row;
		}

		/// <summary>
		/// Copies the filled fields of a proxy structure into a record.
		/// </summary>
		public static JsonObject Record(object structure)
		{
			var record = new JsonObject();
			foreach (PropertyInfo property in Wire.Cells(structure.GetType()))
			{
				object value = property.GetValue(structure);
				if (value != null && value.ToString() != string.Empty)
				{
					record[property.Name] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			return record;
		}
	}
}
