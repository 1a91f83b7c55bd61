/*
 * Serializes with the default contract, but suppresses any property whose resolved JSON name is
 * ChatSystemPrompt, on whatever type declares it.
 */
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using System.Reflection;

namespace Evtanix.DesktopAssistant.Core.Json.ContractResolver;

public class MessageDiagnosticDataResolver : DefaultContractResolver
{
    protected override JsonProperty CreateProperty(MemberInfo Member,
        MemberSerialization MemberSerialization)
    {
        var property = base.CreateProperty(Member, MemberSerialization);
        if (property.PropertyName == "ChatSystemPrompt")
        {
            property.ShouldSerialize = _ => false;
        }
        return property;
    }
}
