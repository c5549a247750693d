// Stand-in for the MiniJSON library's MiniJsonExtensions: parses JSON text into Hashtable, ArrayList,
// string, double, bool and null, handing the parsing to System.Text.Json. Invalid text gives null,
// as MiniJSON does.
using System.Collections;
using System.Text.Json;

public static class MiniJsonExtensions
{
	public static Hashtable hashtableFromJson(this string json) { return Parse(json) as Hashtable; }

	public static ArrayList arrayListFromJson(this string json) { return Parse(json) as ArrayList; }

	private static object Parse(string json)
	{
		if(string.IsNullOrEmpty(json)) return null;
		try
		{
			using(JsonDocument document = JsonDocument.Parse(json)) return Convert(document.RootElement);
		}
		catch(JsonException)
		{
			return null;
		}
	}

	private static object Convert(JsonElement element)
	{
		switch(element.ValueKind)
		{
			case JsonValueKind.Object:
				var table = new Hashtable();
				foreach(JsonProperty property in element.EnumerateObject()) table[property.Name] = Convert(property.Value);
				return table;
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach(JsonElement item in element.EnumerateArray()) list.Add(Convert(item));
				return list;
			case JsonValueKind.String: return element.GetString();
			case JsonValueKind.Number: return element.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
