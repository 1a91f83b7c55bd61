/*
 * Converts a nullable ObjectId to its string form, or to a JSON null when absent, and reads it
 * back from either token.
 */
using MongoDB.Bson;
using Newtonsoft.Json;
using System;

namespace Evtanix.DesktopAssistant.Core.Json.Converters;

public class NullableObjectIdConverter : JsonConverter<ObjectId?>
{
	public override void WriteJson(JsonWriter writer, ObjectId? value, JsonSerializer serializer)
	{
		if (value.HasValue)
		{
			writer.WriteValue(value.Value.ToString());
		}
		else
		{
			writer.WriteNull();
		}
	}

	public override ObjectId? ReadJson(JsonReader reader, Type objectType, ObjectId? existingValue,
		bool hasExistingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
		{
			return null;
		}
		// Any other token, such as a number, or a string that does not parse, throws
		// JsonSerializationException.
		if (reader.TokenType == JsonToken.String && ObjectId.TryParse((string?)reader.Value, out var objectId))
		{
			return objectId;
		}
		throw new JsonSerializationException("Invalid ObjectId value");
	}
}
