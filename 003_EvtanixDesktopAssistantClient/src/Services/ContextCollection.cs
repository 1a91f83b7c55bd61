/*
 * Maps subjects to JSON text and renders them either as one formatted JSON object or as an
 * ExpandoObject. Both forms turn dots in keys into underscores, so "user.name" becomes
 * "user_name".
 */
using System.Collections.Generic;
using System.Dynamic;
using Newtonsoft.Json;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.Services;

public class ContextCollection : Dictionary<string, string>
{
	public string ToJson()
	{
		// Values are spliced in unquoted, so each must already be valid JSON.
		var pairsJson = this.Select(pair => $"\"{pair.Key.Replace('.', '_')}\": {pair.Value}");

		if (pairsJson.Count() is 0) return string.Empty;

		return JsonHelper.Format("{" + string.Join(",", pairsJson) + "}");
	}

	public object? ToObject()
	{
		if (Count is 0) return null;

		var expandoObject = new ExpandoObject();
		var dict = (IDictionary<string, object>)expandoObject;

		foreach (var pair in this)
		{
			dict.Add(pair.Key.Replace('.', '_'), JsonHelper.Deserialize<object?>(pair.Value));
		}

		return expandoObject;
	}
}
