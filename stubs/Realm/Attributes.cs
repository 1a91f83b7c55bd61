// Small local replacement of the Realm .NET package (not served here): the schema attributes,
// interfaces and generator-facing types that the project's data classes use.
using System.ComponentModel;
using System.Reflection;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization.Serializers;
using Realms.Schema;

namespace Realms
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class MapToAttribute(string mapping) : Attribute { public string Mapping { get; } = mapping; }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoredAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class BacklinkAttribute(string property) : Attribute { public string Property { get; } = property; }

    public enum IndexType { None, General, FullText }

    [AttributeUsage(AttributeTargets.Property)]
    public class IndexedAttribute(IndexType type = IndexType.General) : Attribute { public IndexType Type { get; } = type; }

    public class RealmException(string message) : Exception(message) { }

    public interface IRealmObjectBase
    {
        IRealmAccessor Accessor { get; }
        bool IsManaged { get; }
        bool IsValid { get; }
    }

    public interface IRealmObject : IRealmObjectBase { }

    public interface IEmbeddedObject : IRealmObjectBase { }

    /// <summary>What the generator adds to a data class, so the database can notify it.</summary>
    public interface IGeneratedRealmObject
    {
        void NotifyPropertyChanged(string propertyName);
    }

    public interface IRealmAccessor
    {
        bool IsManaged { get; }
        bool IsValid { get; }
        bool IsFrozen { get; }
        Realm Realm { get; }
        ObjectSchema ObjectSchema { get; }
        DynamicObjectApi DynamicApi { get; }
        int BacklinksCount { get; }
        void SubscribeForNotifications(Action<string> notifyPropertyChangedDelegate);
        void UnsubscribeFromNotifications();
        TypeInfo GetTypeInfo(IRealmObjectBase obj);
    }

    public interface ISettableManagedAccessor
    {
        void SetManagedAccessor(IRealmAccessor managedAccessor, IRealmObjectHelper helper = null, bool update = false, bool skipDefaults = false);
    }

    public interface IRealmObjectHelper
    {
        void CopyToRealm(IRealmObjectBase instance, bool update, bool skipDefaults);
        ManagedAccessor CreateAccessor();
        IRealmObjectBase CreateInstance();
        bool TryGetPrimaryKeyValue(IRealmObjectBase instance, out RealmValue value);
    }

    public class DynamicObjectApi { }

    public sealed class InvalidObject { }

    /// <summary>
    /// The state the database keeps for each object it knows: whether it is stored (managed) and
    /// still valid. Objects whose class brings no accessor of its own use this one.
    /// </summary>
    public class ObjectState : IRealmAccessor
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, ObjectState> States = new();
        private Action<string> _notify;

        public static ObjectState Of(object obj) => States.GetValue(obj, _ => new ObjectState());

        public bool IsManaged => Realm != null;
        public bool IsValid { get; internal set; } = true;
        /// <summary>
        /// Always false in this stub, unlike the package, whose objects can be frozen into
        /// read-only snapshots.
        /// </summary>
        public bool IsFrozen => false;
        public Realm Realm { get; internal set; }
        /// <summary>
        /// Null here for every accessor that does not override it, ManagedAccessor included. In the
        /// package, a stored object reports its class's schema.
        /// </summary>
        public virtual ObjectSchema ObjectSchema => null;
        public DynamicObjectApi DynamicApi => null;
        /// <summary>
        /// Always 0 in this stub, even for a stored object that other objects link to. The package
        /// counts the backlinks of a stored object.
        /// </summary>
        public int BacklinksCount => 0;
        public void SubscribeForNotifications(Action<string> notify) => _notify = notify;
        public void UnsubscribeFromNotifications() => _notify = null;
        public TypeInfo GetTypeInfo(IRealmObjectBase obj) => obj.GetType().GetTypeInfo();
        internal void Notify(string name) => _notify?.Invoke(name);

        /// <summary>Called by the woven setters of the data classes (stubs/Realm.Weaver): an object in no database tells of a change at once.</summary>
        public static void NotifyUnmanaged(object obj, string name)
        {
            if (!Of(obj).IsManaged && obj is IGeneratedRealmObject g) g.NotifyPropertyChanged(name);
        }
    }

    /// <summary>Property values kept in memory, for classes whose generated code reads through an accessor.</summary>
    public abstract class UnmanagedAccessor(Type objectType) : ObjectState
    {
        public Type ObjectType { get; } = objectType;
        public abstract override ObjectSchema ObjectSchema { get; }
        public abstract RealmValue GetValue(string propertyName);
        public abstract void SetValue(string propertyName, RealmValue val);
        public abstract void SetValueUnique(string propertyName, RealmValue val);
        public abstract IList<T> GetListValue<T>(string propertyName);
        public abstract ISet<T> GetSetValue<T>(string propertyName);
        public abstract IDictionary<string, TValue> GetDictionaryValue<TValue>(string propertyName);
        protected void RaisePropertyChanged(string propertyName) => Notify(propertyName);
    }

    public abstract class ManagedAccessor : ObjectState
    {
        private readonly Dictionary<string, RealmValue> _values = new();
        protected RealmValue GetValue(string propertyName) => _values.TryGetValue(propertyName, out var v) ? v : RealmValue.Null;
        /// <summary>
        /// Tells listeners at once, even in the middle of a write. In the package, a stored
        /// object's change notices come only after the write is committed.
        /// </summary>
        protected void SetValue(string propertyName, RealmValue val) { _values[propertyName] = val; Notify(propertyName); }
        /// <summary>
        /// Stores the value with no notice and no check. The package refuses to change a primary
        /// key once it is set; this stub allows it.
        /// </summary>
        protected void SetValueUnique(string propertyName, RealmValue val) => _values[propertyName] = val;
    }

    public enum RealmValueType { Null, Int, Bool, String, Data, Date, Float, Double, Decimal128, ObjectId, Guid, Object }

    /// <summary>A value of any type a property can hold.</summary>
    public readonly struct RealmValue
    {
        private readonly object _value;
        public RealmValueType Type { get; }
        private RealmValue(object value, RealmValueType type) { _value = value; Type = value is null ? RealmValueType.Null : type; }

        public static RealmValue Null => default;
        public static RealmValue Object(IRealmObjectBase obj) => new(obj, RealmValueType.Object);
        public T AsRealmObject<T>() where T : IRealmObjectBase => (T)_value;

        /// <summary>
        /// Only objects, ObjectIds, dates and strings convert in this stub. The package's
        /// RealmValue also converts numbers, booleans, byte arrays, Guids and more.
        /// </summary>
        public static implicit operator RealmValue(ObjectId v) => new(v, RealmValueType.ObjectId);
        public static implicit operator RealmValue(ObjectId? v) => new(v, RealmValueType.ObjectId);
        public static implicit operator RealmValue(DateTimeOffset v) => new(v, RealmValueType.Date);
        public static implicit operator RealmValue(string v) => new(v, RealmValueType.String);
        public static explicit operator ObjectId(RealmValue v) => (ObjectId)v._value;
        public static explicit operator ObjectId?(RealmValue v) => (ObjectId?)v._value;
        public static explicit operator DateTimeOffset(RealmValue v) => (DateTimeOffset)v._value;
        public static explicit operator string(RealmValue v) => (string)v._value;
    }

    public readonly struct QueryArgument
    {
        public RealmValue Value { get; }
        private QueryArgument(RealmValue value) => Value = value;
        public static implicit operator QueryArgument(RealmValue value) => new(value);
    }
}

namespace Realms.Schema
{
    public class Property
    {
        public string Name { get; init; }
        public string ManagedName { get; init; }
        public RealmValueType Type { get; init; }
        public bool IsPrimaryKey { get; init; }
        public bool IsNullable { get; init; }
        public IndexType IndexType { get; init; }

        public static Property Primitive(string name, RealmValueType type, bool isPrimaryKey = false, IndexType indexType = IndexType.None, bool isNullable = false, string managedName = null)
            => new() { Name = name, Type = type, IsPrimaryKey = isPrimaryKey, IndexType = indexType, IsNullable = isNullable, ManagedName = managedName ?? name };
    }

    public class ObjectSchema
    {
        public enum ObjectType { RealmObject, EmbeddedObject }

        public string Name { get; private init; }
        public ObjectType BaseType { get; private init; }
        public IReadOnlyList<Property> Properties { get; private init; }

        public class Builder(string name, ObjectType type) : List<Property>
        {
            public ObjectSchema Build() => new() { Name = name, BaseType = type, Properties = ToArray() };
        }
    }
}

namespace Realms.Weaving
{
    [AttributeUsage(AttributeTargets.Class)]
    public class WovenAttribute(Type helperType) : Attribute { public Type HelperType { get; } = helperType; }

    [AttributeUsage(AttributeTargets.Class)]
    public class GeneratedAttribute : Attribute { }
}

namespace Realms.Serialization
{
    /// <summary>BSON serialisation of a data class, registered with MongoDB's serializer registry.</summary>
    public abstract class RealmObjectSerializerBase<T> : SerializerBase<T>
    {
        public abstract string SchemaName { get; }
        protected abstract void SerializeValue(BsonSerializationContext context, BsonSerializationArgs args, T value);
        protected abstract T CreateInstance();
        protected abstract void ReadValue(T instance, string name, BsonDeserializationContext context);
        protected abstract void ReadArrayElement(T instance, string name, BsonDeserializationContext context);
        protected abstract void ReadDocumentField(T instance, string name, string fieldName, BsonDeserializationContext context);

        protected static void WriteValue<TValue>(BsonSerializationContext context, BsonSerializationArgs args, string name, TValue value)
        {
            context.Writer.WriteName(name);
            BsonSerializer.LookupSerializer<TValue>().Serialize(context, value);
        }

        public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, T value) => SerializeValue(context, args, value);

        public override T Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
        {
            var instance = CreateInstance();
            context.Reader.ReadStartDocument();
            while (context.Reader.ReadBsonType() != BsonType.EndOfDocument)
                ReadValue(instance, context.Reader.ReadName(Utf8NameDecoder.Instance), context);
            context.Reader.ReadEndDocument();
            return instance;
        }
    }

    public static class RealmObjectSerializer
    {
        public static void Register<T>(RealmObjectSerializerBase<T> serializer) => BsonSerializer.TryRegisterSerializer(serializer);
    }
}

namespace Realms.Exceptions
{
    public class RealmDuplicatePrimaryKeyValueException(string message) : RealmException(message) { }
}
