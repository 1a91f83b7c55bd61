using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evtanix.DesktopAssistant.Core.Helpers;

/// <summary>
/// JSON through Newtonsoft, which reads the JSON attributes of the data classes.
/// </summary>
public static class JsonHelper
{
	public static string Serialize<T>(T Value) => JsonConvert.SerializeObject(Value);

	public static string Serialize<T>(T Value, Formatting Formatting, JsonSerializerSettings? Settings = null) => JsonConvert.SerializeObject(Value, Formatting, Settings);

	/// <summary>
	/// Returns default instead of throwing when the text is not JSON of that shape.
	/// </summary>
	public static T? Deserialize<T>(string Json)
	{
		try
		{
			return JsonConvert.DeserializeObject<T>(Json);
		}
		catch (JsonException)
		{
			return default;
		}
	}

	public static string Format(string Json) => JToken.Parse(Json).ToString(Formatting.Indented);

	public static string Compact(string Json) => JToken.Parse(Json).ToString(Formatting.None);
}
