/*
 * Maps an event record (id, timestamp, optional chat room id, subject, display name, message and
 * data) to the Realm table DA_Event and to BSON. Each public property forwards to an accessor. An
 * unmanaged accessor holds plain fields until the object is added to a Realm. Then
 * SetManagedAccessor swaps in a managed accessor that reads and writes the database by stored
 * property name, and copies the pending field values across. The static constructor builds the
 * schema and registers the BSON serializer, which fills fresh unmanaged instances through the
 * public setters. Change notifications are subscribed on the current accessor only while
 * PropertyChanged has listeners.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using Realms;
using Realms.Schema;
using Realms.Serialization;
using Realms.Weaving;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evtanix.DesktopAssistant.Core.Data
{
    /// <summary>
    /// The name DA_Event appears here, in the static constructor's schema builder and as the
    /// serializer's SchemaName; all three must stay identical.
    /// </summary>
    [MapTo("DA_Event")]
    [PreserveAttribute(AllMembers = true)]
    [WovenAttribute(typeof(EventObjectHelper))]
    [GeneratedAttribute]
    public class Event : IRealmObject, ISettableManagedAccessor, INotifyPropertyChanged, IReflectableType
    {
        #region Generated Database Members

        /// <summary>
        /// Assigned once by the static constructor and returned by the unmanaged accessor's
        /// ObjectSchema, so unmanaged and managed objects describe the same seven properties.
        /// </summary>
        [Obfuscation]
        public static ObjectSchema RealmSchema;

        /// <summary>
        /// Stays null until the first read of Accessor creates an unmanaged accessor, or until
        /// SetManagedAccessor assigns a managed one.
        /// </summary>
        private IEventAccessor _accessor;

        /// <summary>
        /// Stored under "_id" as the primary key, so managed writes go through SetValueUnique
        /// rather than SetValue.
        /// </summary>
        [PrimaryKey]
        [MapTo("_id")]
        [PropertyChanged.DoNotNotify]
        public ObjectId Id
        {
            get => Accessor.Id;
            set => Accessor.Id = value;
        }

        [PropertyChanged.DoNotNotify]
        public DateTimeOffset Timestamp
        {
            get => Accessor.Timestamp;
            set => Accessor.Timestamp = value;
        }

        /// <summary>
        /// The only nullable column; null means the event has no chat room, and under skipDefaults
        /// a null value is not copied into the Realm.
        /// </summary>
        [PropertyChanged.DoNotNotify]
        public ObjectId? ChatRoomId
        {
            get => Accessor.ChatRoomId;
            set => Accessor.ChatRoomId = value;
        }

        [PropertyChanged.DoNotNotify]
        public string Subject
        {
            get => Accessor.Subject;
            set => Accessor.Subject = value;
        }

        [PropertyChanged.DoNotNotify]
        public string DisplayName
        {
            get => Accessor.DisplayName;
            set => Accessor.DisplayName = value;
        }

        [PropertyChanged.DoNotNotify]
        public string Message
        {
            get => Accessor.Message;
            set => Accessor.Message = value;
        }

        [PropertyChanged.DoNotNotify]
        public string Data
        {
            get => Accessor.Data;
            set => Accessor.Data = value;
        }

        [Preserve]
        static Event()
        {
            // Subject, DisplayName, Message and Data are declared non-nullable, so the unmanaged
            // fields start empty. The property names here must match the strings used in the
            // accessors and the serializer.
            var ___schemaBuilder = new ObjectSchema.Builder("DA_Event", ObjectSchema.ObjectType.RealmObject)
            {
                Property.Primitive("_id", RealmValueType.ObjectId, isPrimaryKey: true, indexType: IndexType.None, isNullable: false, managedName: "Id"),
                Property.Primitive("Timestamp", RealmValueType.Date, isPrimaryKey: false, indexType: IndexType.None, isNullable: false, managedName: "Timestamp"),
                Property.Primitive("ChatRoomId", RealmValueType.ObjectId, isPrimaryKey: false, indexType: IndexType.None, isNullable: true, managedName: "ChatRoomId"),
                Property.Primitive("Subject", RealmValueType.String, isPrimaryKey: false, indexType: IndexType.None, isNullable: false, managedName: "Subject"),
                Property.Primitive("DisplayName", RealmValueType.String, isPrimaryKey: false, indexType: IndexType.None, isNullable: false, managedName: "DisplayName"),
                Property.Primitive("Message", RealmValueType.String, isPrimaryKey: false, indexType: IndexType.None, isNullable: false, managedName: "Message"),
                Property.Primitive("Data", RealmValueType.String, isPrimaryKey: false, indexType: IndexType.None, isNullable: false, managedName: "Data"),
            };

            RealmSchema = ___schemaBuilder.Build();
            // Registering here means BSON conversion of Event is available as soon as the type is
            // initialized, with no separate setup call.
            RealmObjectSerializer.Register(new EventSerializer());
        }

        IRealmAccessor IRealmObjectBase.Accessor => Accessor;

        /// <summary>
        /// Example: reading new Event().Subject creates an EventUnmanagedAccessor on that first
        /// access and returns its empty string.
        /// </summary>
        private IEventAccessor Accessor => _accessor ??= new EventUnmanagedAccessor(typeof(Event));

        /// <summary>
        /// These status members forward to whichever accessor is current, so their answers change
        /// once the object is added to a Realm.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public bool IsManaged => Accessor.IsManaged;

        [IgnoreDataMember]
        [XmlIgnore]
        public bool IsValid => Accessor.IsValid;

        [IgnoreDataMember]
        [XmlIgnore]
        public bool IsFrozen => Accessor.IsFrozen;

        [IgnoreDataMember]
        [XmlIgnore]
        public Realm Realm => Accessor.Realm;

        [IgnoreDataMember]
        [XmlIgnore]
        public ObjectSchema ObjectSchema => Accessor.ObjectSchema;

        [IgnoreDataMember]
        [XmlIgnore]
        public DynamicObjectApi DynamicApi => Accessor.DynamicApi;

        [IgnoreDataMember]
        [XmlIgnore]
        public int BacklinksCount => Accessor.BacklinksCount;

        /// <summary>
        /// Called when the object becomes managed: it replaces the accessor, copies any values held
        /// unmanaged, and moves change subscriptions to the new accessor.
        /// </summary>
        void ISettableManagedAccessor.SetManagedAccessor(IRealmAccessor managedAccessor, IRealmObjectHelper helper, bool update, bool skipDefaults)
        {
            // The cast relies on the accessor coming from EventObjectHelper.CreateAccessor, which
            // returns EventManagedAccessor and so implements IEventAccessor.
            var newAccessor = (IEventAccessor)managedAccessor;
            var oldAccessor = _accessor;
            _accessor = newAccessor;

            // Values are copied only if an unmanaged accessor already existed; if none was ever
            // created there is nothing pending to carry over.
            if (helper != null && oldAccessor != null)
            {
                // With skipDefaults set, a default Id is left unwritten; without it the Id is
                // always copied.
                if (!skipDefaults || oldAccessor.Id != default(ObjectId))
                {
                    newAccessor.Id = oldAccessor.Id;
                }
                // Timestamp and the four strings are copied whether or not skipDefaults is set.
                newAccessor.Timestamp = oldAccessor.Timestamp;
                if (!skipDefaults || oldAccessor.ChatRoomId.HasValue)
                {
                    newAccessor.ChatRoomId = oldAccessor.ChatRoomId;
                }
                newAccessor.Subject = oldAccessor.Subject;
                newAccessor.DisplayName = oldAccessor.DisplayName;
                newAccessor.Message = oldAccessor.Message;
                newAccessor.Data = oldAccessor.Data;
            }

            // Handlers attached before the swap were subscribed on the old accessor, so
            // resubscribing on the new one keeps them receiving changes made through the database.
            if (_propertyChanged != null)
            {
                SubscribeForNotifications();
            }
        }

        private event PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Subscribes on the accessor when the first handler is added and unsubscribes when the
        /// last is removed. Example: two handlers added cause one subscription, and removing one of
        /// them keeps it; removing the second ends it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                if (_propertyChanged == null)
                {
                    SubscribeForNotifications();
                }

                _propertyChanged += value;
            }

            remove
            {
                _propertyChanged -= value;

                if (_propertyChanged == null)
                {
                    UnsubscribeFromNotifications();
                }
            }
        }

        /// <summary>
        /// Passed to the accessor as its callback, so the accessor supplies the property name that
        /// changed.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SubscribeForNotifications()
        {
            Accessor.SubscribeForNotifications(RaisePropertyChanged);
        }

        private void UnsubscribeFromNotifications()
        {
            Accessor.UnsubscribeFromNotifications();
        }

        /// <summary>
        /// A RealmValue of type Null becomes a null Event; any other value is converted with
        /// AsRealmObject.
        /// </summary>
        public static explicit operator Event(RealmValue val) => val.Type == RealmValueType.Null ? null : val.AsRealmObject<Event>();

        /// <summary>
        /// A null Event becomes RealmValue.Null, so nulls survive the round trip through the
        /// explicit conversion above.
        /// </summary>
        public static implicit operator RealmValue(Event val) => val == null ? RealmValue.Null : RealmValue.Object(val);

        /// <summary>
        /// Lets an Event be passed directly as a query argument by going through the RealmValue
        /// conversion.
        /// </summary>
        public static implicit operator QueryArgument(Event val) => (RealmValue)val;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public TypeInfo GetTypeInfo() => Accessor.GetTypeInfo(this);

        /// <summary>
        /// Checks run in order: null, same reference, the invalid-object marker, any other Realm
        /// object, and finally accessor equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An InvalidObject compares equal only to an Event that is no longer valid.
            if (obj is InvalidObject)
            {
                return !IsValid;
            }

            if (!(obj is IRealmObjectBase iro))
            {
                return false;
            }

            return Accessor.Equals(iro.Accessor);
        }

        /// <summary>
        /// Unmanaged objects use the reference hash and managed ones the accessor's, so the hash
        /// can change when the object is added to a Realm; keys in hashed collections should not
        /// span that change.
        /// </summary>
        public override int GetHashCode() => IsManaged ? Accessor.GetHashCode() : base.GetHashCode();

        public override string ToString() => Accessor.ToString();

        #endregion

        /// <summary>
        /// Parameterless constructor used by both EventObjectHelper.CreateInstance and the
        /// serializer's CreateInstance.
        /// </summary>
        public Event()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [PreserveAttribute(AllMembers = true)]
        private class EventObjectHelper : IRealmObjectHelper
        {
            /// <summary>
            /// Copying into a Realm for this class happens through SetManagedAccessor, so this path
            /// throws instead.
            /// </summary>
            void IRealmObjectHelper.CopyToRealm(IRealmObjectBase instance, bool update, bool skipDefaults)
            {
                throw new InvalidOperationException("This method should not be called for source generated classes.");
            }

            ManagedAccessor IRealmObjectHelper.CreateAccessor() => new EventManagedAccessor();

            IRealmObjectBase IRealmObjectHelper.CreateInstance() => new Event();

            /// <summary>
            /// Always reports a key: the Id from whichever accessor is current, whether managed or
            /// unmanaged.
            /// </summary>
            bool IRealmObjectHelper.TryGetPrimaryKeyValue(IRealmObjectBase instance, out RealmValue value)
            {
                value = ((IEventAccessor)instance.Accessor).Id;
                return true;
            }
        }

        /// <summary>
        /// Implemented by both the managed and the unmanaged accessor, so Event's properties work
        /// unchanged before and after the object is added to a Realm.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [PreserveAttribute(AllMembers = true)]
        internal interface IEventAccessor : IRealmAccessor
        {
            ObjectId Id { get; set; }

            DateTimeOffset Timestamp { get; set; }

            ObjectId? ChatRoomId { get; set; }

            string Subject { get; set; }

            string DisplayName { get; set; }

            string Message { get; set; }

            string Data { get; set; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [PreserveAttribute(AllMembers = true)]
        private class EventManagedAccessor : ManagedAccessor, IEventAccessor
        {
            /// <summary>
            /// Every property reads and writes by stored name, so "_id" here must match the schema
            /// entry rather than the C# name Id.
            /// </summary>
            public ObjectId Id
            {
                get => (ObjectId)GetValue("_id");
                set => SetValueUnique("_id", value);
            }

            public DateTimeOffset Timestamp
            {
                get => (DateTimeOffset)GetValue("Timestamp");
                set => SetValue("Timestamp", value);
            }

            /// <summary>
            /// The nullable cast lets a null column come back as null instead of failing.
            /// </summary>
            public ObjectId? ChatRoomId
            {
                get => (ObjectId?)GetValue("ChatRoomId");
                set => SetValue("ChatRoomId", value);
            }

            public string Subject
            {
                get => (string)GetValue("Subject");
                set => SetValue("Subject", value);
            }

            public string DisplayName
            {
                get => (string)GetValue("DisplayName");
                set => SetValue("DisplayName", value);
            }

            public string Message
            {
                get => (string)GetValue("Message");
                set => SetValue("Message", value);
            }

            public string Data
            {
                get => (string)GetValue("Data");
                set => SetValue("Data", value);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [PreserveAttribute(AllMembers = true)]
        private class EventUnmanagedAccessor : UnmanagedAccessor, IEventAccessor
        {
            public override ObjectSchema ObjectSchema => RealmSchema;

            /// <summary>
            /// The defaults here are set when the accessor is created, which happens on the first
            /// access through Accessor and not in Event's constructor. Example: a new Event whose
            /// Timestamp is first read later gets the time of that read.
            /// </summary>
            private ObjectId _id = ObjectId.GenerateNewId();
            public ObjectId Id
            {
                get => _id;
                // Each setter raises a change notification every time it is called, even when the
                // new value equals the old one.
                set
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }

            private DateTimeOffset _timestamp = DateTimeOffset.Now;
            public DateTimeOffset Timestamp
            {
                get => _timestamp;
                set
                {
                    _timestamp = value;
                    RaisePropertyChanged("Timestamp");
                }
            }

            private ObjectId? _chatRoomId;
            public ObjectId? ChatRoomId
            {
                get => _chatRoomId;
                set
                {
                    _chatRoomId = value;
                    RaisePropertyChanged("ChatRoomId");
                }
            }

            private string _subject = string.Empty;
            public string Subject
            {
                get => _subject;
                set
                {
                    _subject = value;
                    RaisePropertyChanged("Subject");
                }
            }

            private string _displayName = string.Empty;
            public string DisplayName
            {
                get => _displayName;
                set
                {
                    _displayName = value;
                    RaisePropertyChanged("DisplayName");
                }
            }

            private string _message = string.Empty;
            public string Message
            {
                get => _message;
                set
                {
                    _message = value;
                    RaisePropertyChanged("Message");
                }
            }

            private string _data = string.Empty;
            public string Data
            {
                get => _data;
                set
                {
                    _data = value;
                    RaisePropertyChanged("Data");
                }
            }

            public EventUnmanagedAccessor(Type objectType) : base(objectType)
            {
            }

            /// <summary>
            /// Looks values up by stored name, as managed code does. Example: GetValue("_id")
            /// returns Id, but GetValue("Id") throws MissingMemberException.
            /// </summary>
            public override RealmValue GetValue(string propertyName)
            {
                return propertyName switch
                {
                    "_id" => Id,
                    "Timestamp" => Timestamp,
                    "ChatRoomId" => ChatRoomId,
                    "Subject" => Subject,
                    "DisplayName" => DisplayName,
                    "Message" => Message,
                    "Data" => Data,
                    _ => throw new MissingMemberException("The object does not have a gettable Realm property with name " + propertyName),
                };
            }

            public override void SetValue(string propertyName, RealmValue val)
            {
                switch (propertyName)
                {
                    // The primary key may only be set through SetValueUnique, the same split that
                    // the managed accessor follows.
                    case "_id":
                        throw new InvalidOperationException("Cannot set the value of a primary key property with SetValue. You need to use SetValueUnique");
                    case "Timestamp":
                        Timestamp = (DateTimeOffset)val;
                        break;
                    case "ChatRoomId":
                        ChatRoomId = (ObjectId?)val;
                        break;
                    case "Subject":
                        Subject = (string)val;
                        break;
                    case "DisplayName":
                        DisplayName = (string)val;
                        break;
                    case "Message":
                        Message = (string)val;
                        break;
                    case "Data":
                        Data = (string)val;
                        break;
                    default:
                        throw new MissingMemberException("The object does not have a settable Realm property with name " + propertyName);
                }
            }

            /// <summary>
            /// The reverse rule: only "_id" is accepted, and any other name throws before a value
            /// is assigned.
            /// </summary>
            public override void SetValueUnique(string propertyName, RealmValue val)
            {
                if (propertyName != "_id")
                    throw new InvalidOperationException("Cannot set the value of non primary key property (" + propertyName + ") with SetValueUnique");

                Id = (ObjectId)val;
            }

            /// <summary>
            /// No property is a list, set or dictionary, so each collection lookup throws for every
            /// name.
            /// </summary>
            public override IList<T> GetListValue<T>(string propertyName)
            {
                throw new MissingMemberException("The object does not have a Realm list property with name " + propertyName);
            }

            public override ISet<T> GetSetValue<T>(string propertyName)
            {
                throw new MissingMemberException("The object does not have a Realm set property with name " + propertyName);
            }

            public override IDictionary<string, TValue> GetDictionaryValue<TValue>(string propertyName)
            {
                throw new MissingMemberException("The object does not have a Realm dictionary property with name " + propertyName);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [PreserveAttribute(AllMembers = true)]
        private class EventSerializer : RealmObjectSerializerBase<Event>
        {
            /// <summary>
            /// Must equal the MapTo name and the schema name so serialized documents and the Realm
            /// table agree.
            /// </summary>
            public override string SchemaName => "DA_Event";

            /// <summary>
            /// Writes one document whose field names are the stored names, "_id" included, in
            /// schema order, so ReadValue can read back every field it writes.
            /// </summary>
            protected override void SerializeValue(global::MongoDB.Bson.Serialization.BsonSerializationContext context,
                global::MongoDB.Bson.Serialization.BsonSerializationArgs args,
                Event value)
            {
                context.Writer.WriteStartDocument();
                WriteValue(context, args, "_id", value.Id);
                WriteValue(context, args, "Timestamp", value.Timestamp);
                WriteValue(context, args, "ChatRoomId", value.ChatRoomId);
                WriteValue(context, args, "Subject", value.Subject);
                WriteValue(context, args, "DisplayName", value.DisplayName);
                WriteValue(context, args, "Message", value.Message);
                WriteValue(context, args, "Data", value.Data);
                context.Writer.WriteEndDocument();
            }

            protected override Event CreateInstance() => new Event();

            /// <summary>
            /// Called once per field name in the incoming document. Unknown fields are skipped so
            /// extra fields do not stop reading, and absent fields keep the unmanaged defaults: a
            /// new Id, the time of first access and empty strings.
            /// </summary>
            protected override void ReadValue(Event instance, string name, global::MongoDB.Bson.Serialization.BsonDeserializationContext context)
            {
                switch (name)
                {
                    case "_id":
                        // Each case deserializes with the registered serializer for the property's
                        // type and assigns through the public setter, which on a new instance
                        // updates the unmanaged fields.
                        instance.Id = global::MongoDB.Bson.Serialization.BsonSerializer.LookupSerializer<ObjectId>().Deserialize(context);
                        break;
                    case "Timestamp":
                        instance.Timestamp = global::MongoDB.Bson.Serialization.BsonSerializer.LookupSerializer<DateTimeOffset>().Deserialize(context);
                        break;
                    case "ChatRoomId":
                        instance.ChatRoomId = global::MongoDB.Bson.Serialization.BsonSerializer.LookupSerializer<ObjectId?>().Deserialize(context);
                        break;
                    case "Subject":
                        instance.Subject = global::MongoDB.Bson.Serialization.BsonSerializer.LookupSerializer<string>().Deserialize(context);
                        break;
                    case "DisplayName":
                        instance.DisplayName = global::MongoDB.Bson.Serialization.BsonSerializer.LookupSerializer<string>().Deserialize(context);
                        break;
                    case "Message":
                        instance.Message = global::MongoDB.Bson.Serialization.BsonSerializer.LookupSerializer<string>().Deserialize(context);
                        break;
                    case "Data":
                        instance.Data = global::MongoDB.Bson.Serialization.BsonSerializer.LookupSerializer<string>().Deserialize(context);
                        break;
                    default:
                        context.Reader.SkipValue();
                        break;
                }
            }

            /// <summary>
            /// No property is an array or an embedded document, so these two hooks have nothing to
            /// read.
            /// </summary>
            protected override void ReadArrayElement(Event instance, string name, global::MongoDB.Bson.Serialization.BsonDeserializationContext context)
            {
            }

            protected override void ReadDocumentField(Event instance, string name, string fieldName, global::MongoDB.Bson.Serialization.BsonDeserializationContext context)
            {
            }
        }
    }
}
