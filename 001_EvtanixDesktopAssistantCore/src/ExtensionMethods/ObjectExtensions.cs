using System.Collections;
using System.Reflection;
using Evtanix.DesktopAssistant.Core.Data;
using MongoDB.Bson;
using Realms;

namespace Evtanix.DesktopAssistant.Core.ExtensionMethods;

public static class ObjectExtensions
{
	public static DateTimeOffset TruncateMilliseconds(this DateTimeOffset Value) => Value.AddTicks(-(Value.Ticks % TimeSpan.TicksPerSecond));

	/// <summary>
	/// The first 12 bytes of the Guid, so the same Guid always gives the same ObjectId.
	/// </summary>
	public static ObjectId ToObjectId(this Guid Value) => new(Value.ToByteArray()[..12]);

	public static Agent Clone(this Agent Agent) => CloneObject(Agent);

	public static User Clone(this User User) => CloneObject(User);

	public static ChatRoomConfiguration Clone(this ChatRoomConfiguration Configuration) => CloneObject(Configuration);

	/// <summary>
	/// An unstored copy, same Id included, with its own lists, sets and embedded objects.
	/// </summary>
	private static T CloneObject<T>(T Source) where T : new()
	{
		var copy = new T();
		foreach (var property in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(p => p.GetCustomAttribute<IgnoredAttribute>() is null && p.GetCustomAttribute<BacklinkAttribute>() is null && p.GetIndexParameters().Length == 0))
		{
			var value = property.GetValue(Source);
			if (property.CanWrite)
				property.SetValue(copy, value is ChatRoomConfiguration configuration ? configuration.Clone() : value);
			else if (value is IEnumerable items && property.GetValue(copy) is { } target && target.GetType().GetMethod("Add") is { } add)
				foreach (var item in items) add.Invoke(target, [item]);
		}
		return copy;
	}

	/// <summary>
	/// Shuffles the list in place and returns it.
	/// </summary>
	public static IList<T> Shuffle<T>(this List<T> List)
	{
		for (var i = List.Count - 1; i > 0; i--)
		{
			var j = Random.Shared.Next(i + 1);
			(List[i], List[j]) = (List[j], List[i]);
		}
		return List;
	}
}
