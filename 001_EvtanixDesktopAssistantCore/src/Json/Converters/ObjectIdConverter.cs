/*
 * Converts an ObjectId to and from its JSON string form.
 */
using MongoDB.Bson;
using Newtonsoft.Json;
using System;

namespace Evtanix.DesktopAssistant.Core.Json.Converters;

public class ObjectIdConverter : JsonConverter<ObjectId>
{
    public override void WriteJson(JsonWriter Writer, ObjectId Value, JsonSerializer Serializer)
    {
        Writer.WriteValue(Value.ToString());
    }

    /// <summary>
    /// Unlike the nullable converter, a null token also throws, because only a parseable string is
    /// accepted.
    /// </summary>
    public override ObjectId ReadJson(JsonReader Reader, Type ObjectType, ObjectId ExistingValue, bool HasExistingValue, JsonSerializer Serializer)
    {
        if (Reader.TokenType == JsonToken.String && ObjectId.TryParse((string?)Reader.Value, out var objectId))
        {
            return objectId;
        }
        else
        {
            throw new JsonSerializationException("Invalid ObjectId value");
        }
    }
}
