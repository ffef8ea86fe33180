using System.Globalization;
using System.Reflection;
using System.Text;
using PellaLix.Session.http;

namespace SapServer
{
	/// <summary>
	/// The delimited text the app's SapHttpClientProtocol posts and reads:
	/// "^!!^FUNCTION", then per parameter a "^^^^NAME" line followed by rows of '°'-terminated
	/// cells; a request ends with "!^^!". Rows of a structure list its non-bool properties in PropertyInfoList
	/// order; numbers travel in German format.
	/// </summary>
	public static class Wire
	{
		private const string FunctionPrefix = "^!!^";
		private const string ParameterPrefix = "^^^^";
		private const string EndMark = "!^^!";
		private const char Delimiter = '°';
		private static readonly CultureInfo German = CultureInfo.CreateSpecificCulture("de-DE");

		/// <summary>
		/// Splits a request into its function name and the data lines of each parameter.
		/// </summary>
		public static (string Function, Dictionary<string, List<string>> Parameters) Parse(string text)
		{
			string function = string.Empty;
			var parameters = new Dictionary<string, List<string>>();
			List<string> current = null;
			foreach (string raw in text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None))
			{
				string line = raw.Trim();
				if (line.StartsWith(FunctionPrefix))
				{
					function = line.Substring(FunctionPrefix.Length);
				}
				else if (line.StartsWith(ParameterPrefix))
				{
					current = new List<string>();
					parameters[line.Substring(ParameterPrefix.Length)] = current;
				}
				else if (line.Length > 0 && line != EndMark && current != null)
				{
					current.Add(line);
				}
			}
			return (function, parameters);
		}

		/// <summary>
		/// Fills a request object of the project's proxy type from the parsed parameters.
		/// </summary>
		public static object ToRequest(Type requestType, Dictionary<string, List<string>> parameters)
		{
			object request = Activator.CreateInstance(requestType);
			foreach (FieldInfo field in requestType.GetFields())
			{
				parameters.TryGetValue(field.Name, out List<string> lines);
				lines ??= new List<string>();
				Type type = field.FieldType;
				if (type.IsArray)
				{
					Type elementType = type.GetElementType();
					Array rows = Array.CreateInstance(elementType, lines.Count);
					for (int i = 0; i < lines.Count; i++)
					{
						rows.SetValue(ToStructure(elementType, lines[i]), i);
					}
					field.SetValue(request, rows);
				}
				else if (type == typeof(string))
				{
					field.SetValue(request, lines.Count == 0 ? string.Empty : lines[0].TrimEnd(Delimiter));
				}
				else if (type.IsClass)
				{
					field.SetValue(request, lines.Count == 0 ? Activator.CreateInstance(type) : ToStructure(type, lines[0]));
				}
				else if (lines.Count > 0)
				{
					field.SetValue(request, Convert.ChangeType(lines[0].TrimEnd(Delimiter), type, CultureInfo.InvariantCulture));
				}
			}
			return request;
		}

		/// <summary>
		/// Writes a reply: one block per parameter of the response's fullest constructor, named
		/// and ordered as that constructor has them.
		/// </summary>
		public static string FromResponse(string function, object response)
		{
			var text = new StringBuilder();
			text.Append(FunctionPrefix).Append(function).Append('\r');
			ConstructorInfo constructor = response.GetType().GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
			foreach (ParameterInfo parameter in constructor.GetParameters())
			{
				object value = response.GetType().GetField(parameter.Name)?.GetValue(response);
				text.Append(ParameterPrefix).Append(parameter.Name).Append('\r');
				if (value is Array rows)
				{
					foreach (object row in rows)
					{
						text.Append(Row(row)).Append('\r');
					}
				}
				else if (value is string || (value != null && value.GetType().IsValueType))
				{
					text.Append(Cell(value)).Append(Delimiter).Append('\r');
				}
				else if (value != null)
				{
					text.Append(Row(value)).Append('\r');
				}
			}
			// Unlike a request, a reply has no end mark: the app would read it as one more row.
			return text.ToString();
		}

		/// <summary>
		/// The non-bool properties of a structure in the order both sides use for cells.
		/// </summary>
		public static IList<PropertyInfo> Cells(Type structureType)
		{
			PropertyInfo[] infos = structureType.GetProperties();
			var list = new PropertyInfoList(infos.Length);
			foreach (PropertyInfo info in infos.Where(i => i.PropertyType != typeof(bool)))
			{
				list.Add(info);
			}
			return list.Infos.Values;
		}

		private static object ToStructure(Type type, string line)
		{
			object structure = Activator.CreateInstance(type);
			string[] cells = line.Split(Delimiter);
			IList<PropertyInfo> properties = Cells(type);
			for (int i = 0; i < properties.Count && i < cells.Length; i++)
			{
				SetText(structure, properties[i], cells[i]);
			}
			return structure;
		}

		private static string Row(object structure)
		{
			var row = new StringBuilder();
			foreach (PropertyInfo property in Cells(structure.GetType()))
			{
				row.Append(Cell(property.GetValue(structure))).Append(Delimiter);
			}
			return row.ToString();
		}

		private static string Cell(object value)
		{
			string text = value switch
			{
				null => string.Empty,
				decimal number => number.ToString("0.###", German),
				IFormattable number => number.ToString(null, German),
				_ => value.ToString()
			};
			return text.Replace(Delimiter.ToString(), string.Empty).Replace("\r", " ").Replace("\n", " ");
		}

		/// <summary>
		/// Sets a property from its text, reading numbers in German or invariant format.
		/// </summary>
		public static void SetText(object structure, PropertyInfo property, string text)
		{
			if (property.SetMethod == null)
			{
				return;
			}
			Type type = property.PropertyType;
			if (type == typeof(string))
			{
				property.SetValue(structure, text);
				return;
			}
			CultureInfo culture = text.Contains(',') ? German : CultureInfo.InvariantCulture;
			if (type == typeof(decimal))
			{
				property.SetValue(structure, decimal.TryParse(text, NumberStyles.Any, culture, out decimal d) ? d : 0m);
			}
			else if (type == typeof(int))
			{
				property.SetValue(structure, int.TryParse(text, NumberStyles.Any, culture, out int n) ? n : 0);
			}
			else if (type == typeof(sbyte))
			{
				property.SetValue(structure, sbyte.TryParse(text, out sbyte s) ? s : (sbyte)0);
			}
		}
	}
}
