using System.Globalization;
using System.Text.Json;
using Microsoft.Maui.Storage;

namespace TextHost;

/// <summary>
/// The platform's preference storage behind MAUI Preferences: every value is kept as text in one
/// JSON file (one section per shared name, "" for the default one) and written on every change.
/// </summary>
public sealed class FilePreferences : IPreferences
{
	private readonly string path;
	private readonly object gate = new();
	private readonly Dictionary<string, Dictionary<string, string>> sections;

	public FilePreferences(string path)
	{
		this.path = path;
		sections = File.Exists(path)
			? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path)) ?? new()
			: new();
	}

	public string Path => path;

	public bool ContainsKey(string key, string sharedName = null)
	{
		lock (gate)
		{
			return Section(sharedName, false)?.ContainsKey(key) == true;
		}
	}

	public void Remove(string key, string sharedName = null)
	{
		lock (gate)
		{
			if (Section(sharedName, false)?.Remove(key) == true)
			{
				Save();
			}
		}
	}

	public void Clear(string sharedName = null)
	{
		lock (gate)
		{
			sections.Remove(sharedName ?? string.Empty);
			Save();
		}
	}

	public void Set<T>(string key, T value, string sharedName = null)
	{
		lock (gate)
		{
			// As on the platforms, a null value removes the key.
			if (value == null)
			{
				Section(sharedName, false)?.Remove(key);
			}
			else
			{
				Section(sharedName, true)[key] = ToText(value);
			}
			Save();
		}
	}

	public T Get<T>(string key, T defaultValue, string sharedName = null)
	{
		lock (gate)
		{
			if (Section(sharedName, false)?.TryGetValue(key, out string text) != true)
			{
				return defaultValue;
			}
			try
			{
				return (T)FromText(text, typeof(T));
			}
			catch (FormatException)
			{
				return defaultValue;
			}
		}
	}

	private Dictionary<string, string> Section(string sharedName, bool create)
	{
		string name = sharedName ?? string.Empty;
		if (!sections.TryGetValue(name, out var section) && create)
		{
			section = new Dictionary<string, string>();
			sections[name] = section;
		}
		return section;
	}

	private static string ToText(object value) => value switch
	{
		DateTime d => d.ToBinary().ToString(CultureInfo.InvariantCulture),
		DateTimeOffset o => o.ToString("O", CultureInfo.InvariantCulture),
		IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
		_ => value.ToString()
	};

	private static object FromText(string text, Type type)
	{
		if (type == typeof(string)) return text;
		if (type == typeof(bool)) return bool.Parse(text);
		if (type == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
		if (type == typeof(long)) return long.Parse(text, CultureInfo.InvariantCulture);
		if (type == typeof(double)) return double.Parse(text, CultureInfo.InvariantCulture);
		if (type == typeof(float)) return float.Parse(text, CultureInfo.InvariantCulture);
		if (type == typeof(DateTime)) return DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture));
		if (type == typeof(DateTimeOffset)) return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		throw new NotSupportedException("Preferences of type " + type + " are not supported.");
	}

	private void Save()
	{
		Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
		string temp = path + ".tmp";
		File.WriteAllText(temp, JsonSerializer.Serialize(sections, new JsonSerializerOptions { WriteIndented = true }));
		File.Move(temp, path, true);
	}
}
