// Small local replacement of the Realm .NET package (not served here): an object database that
// keeps the objects of one file in memory, saves them to that file (as BSON) after every write and
// tells the objects and live collections what changed, on the thread that opened the database.
// Writes are not rolled back when the write action throws.
using System.Collections;
using System.Reflection;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using Realms.Exceptions;

namespace Realms
{
    public class Realm : IDisposable
    {
        private static readonly Dictionary<string, Store> Stores = new();

        internal Store Store { get; }
        public bool IsClosed { get; private set; }

        private Realm(Store store) => Store = store;

        /// <summary>Opens the database file at the path, creating it if it does not exist yet.</summary>
        public static Realm GetInstance(string path)
        {
            // Relative paths are resolved against the current directory here. The package resolves
            // a relative path against its default database folder.
            path = Path.GetFullPath(path);
            Store store;
            lock (Stores)
                if (!Stores.TryGetValue(path, out store))
                    Stores[path] = store = new Store(path);
            var realm = new Realm(store);
            store.Attach(realm);
            return realm;
        }

        public void Write(Action action) => Store.Write(() => { action(); return 0; });
        public T Write<T>(Func<T> function) => Store.Write(function);

        /// <summary>
        /// Add and Remove open their own write, so they work outside Write. The package throws when
        /// they are called outside a write transaction.
        /// </summary>
        public T Add<T>(T obj, bool update = false) where T : IRealmObject => (T)Store.Write(() => Store.Add(obj, update));

        public void Remove(IRealmObjectBase obj) => Store.Write(() => { Store.Remove(obj); return 0; });

        public IQueryable<T> All<T>() where T : IRealmObject => new RealmResults<T>(() => this, Store.Objects<T>);

        public T Find<T>(ObjectId? primaryKey) where T : IRealmObject => primaryKey is null ? default : (T)Store.Find(typeof(T), primaryKey.Value);
        public T Find<T>(string primaryKey) where T : IRealmObject => primaryKey is null ? default : (T)Store.Find(typeof(T), primaryKey);

        /// <summary>Closing the last open instance of a file lets the next GetInstance read it again.</summary>
        public void Dispose()
        {
            if (IsClosed) return;
            IsClosed = true;
            // Closing marks no object invalid, and the objects keep their database. In the
            // package, objects of a closed instance are no longer valid.
            lock (Stores)
                if (Store.Detach())
                    Stores.Remove(Stores.First(s => s.Value == Store).Key);
        }
    }

    internal class Store
    {
        private readonly string _path;
        private readonly object _lock = new();
        private readonly Dictionary<Type, List<object>> _objects = new();
        private readonly Dictionary<(Type, object), object> _byKey = new();
        private readonly Dictionary<object, Dictionary<string, object>> _snapshots = new(ReferenceEqualityComparer.Instance);
        private readonly List<WeakReference<IRefreshable>> _watched = [];
        private readonly HashSet<IRefreshable> _touched = [];
        private Realm _realm;
        private SynchronizationContext _context;
        private int _depth;
        private int _open;

        internal interface IRefreshable { void Refresh(); }

        public Store(string path) => _path = path;

        public void Attach(Realm realm)
        {
            if (_realm == null)
            {
                _realm = realm;
                if (File.Exists(_path)) Load();
            }
            // Any thread may use this database, and notices go to the synchronization context of
            // the first opener that had one. The package ties each instance to its thread and
            // throws when it is used from another.
            _context ??= SynchronizationContext.Current;
            _open++;
        }

        public bool Detach() => --_open == 0;

        /// <summary>Weakly held: a live query nobody holds any more stops being refreshed.</summary>
        public void Watch(IRefreshable collection)
        {
            lock (_lock) _watched.Add(new WeakReference<IRefreshable>(collection));
        }

        public void Touched(IRefreshable list)
        {
            lock (_lock) _touched.Add(list);
        }

        public List<T> Objects<T>()
        {
            lock (_lock) return _objects.TryGetValue(typeof(T), out var list) ? list.Cast<T>().ToList() : [];
        }

        public object Find(Type type, object key)
        {
            lock (_lock) return _byKey.GetValueOrDefault((type, key));
        }

        public List<T> Backlinks<T>(object owner, string property)
        {
            var prop = typeof(T).GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return Objects<T>().Where(o => prop.GetValue(o) is var v && (ReferenceEquals(v, owner) || v is IEnumerable e && v is not string && e.Cast<object>().Contains(owner))).ToList();
        }

        public T Write<T>(Func<T> function)
        {
            List<Action> notifications;
            Monitor.Enter(_lock);
            try
            {
                _depth++;
                // An exception leaves every change already made in place, and the outermost write
                // still saves and notifies in the finally block; the package rolls the write back.
                // A nested Write only raises _depth and joins the outer one, whereas the package
                // refuses a second write begun on the same thread.
                try { return function(); }
                finally { _depth--; }
            }
            finally
            {
                notifications = _depth == 0 ? Commit() : [];
                Monitor.Exit(_lock);
                Dispatch(notifications);
            }
        }

        private void Dispatch(List<Action> notifications)
        {
            if (notifications.Count == 0) return;
            void Run() { foreach (var n in notifications) n(); }
            if (_context != null && SynchronizationContext.Current != _context) _context.Post(_ => Run(), null);
            else Run();
        }

        public object Add(object obj, bool update)
        {
            var model = Model.Of(obj.GetType());
            var state = StateOf(obj);
            // An object that is already stored is returned as it is, whichever database holds it.
            // The package throws when the object belongs to another database.
            if (state.Realm != null) return obj;
            var key = model.Key(obj);
            if (key != null && _byKey.TryGetValue((model.Type, key), out var existing))
            {
                if (!update) throw new RealmDuplicatePrimaryKeyValueException($"an object of type {model.Name} with key {key} already exists");
                foreach (var p in model.Properties.Where(p => p != model.PrimaryKey)) p.CopyValue(obj, existing);
                return existing;
            }
            state.Realm = _realm;
            (_objects.TryGetValue(model.Type, out var list) ? list : _objects[model.Type] = []).Add(obj);
            if (key != null) _byKey[(model.Type, key)] = obj;
            foreach (var linked in model.Properties.SelectMany(p => p.Linked(obj)).ToList())
                if (linked is IRealmObject && StateOf(linked).Realm == null) Add(linked, true);
            return obj;
        }

        public void Remove(object obj)
        {
            var model = Model.Of(obj.GetType());
            if (!_objects.TryGetValue(model.Type, out var list) || !list.Remove(obj)) throw new RealmException("the object is not in this database");
            if (model.Key(obj) is { } key) _byKey.Remove((model.Type, key));
            StateOf(obj).IsValid = false;
            _snapshots.Remove(obj);
            foreach (var other in _objects.Values.SelectMany(l => l).ToList())
                foreach (var p in Model.Of(other.GetType()).Properties)
                    p.Unlink(other, obj);
        }

        private static ObjectState StateOf(object obj) => (ObjectState)((IRealmObjectBase)obj).Accessor;

        /// <summary>Stores new linked objects, saves the file and works out whom to tell about what.</summary>
        private List<Action> Commit()
        {
            foreach (var obj in _objects.Values.SelectMany(l => l).ToList())
                foreach (var linked in Model.Of(obj.GetType()).Properties.SelectMany(p => p.Linked(obj)).ToList())
                    if (linked is IRealmObject && StateOf(linked).Realm == null) Add(linked, true);
            var notifications = new List<Action>();
            var reachable = new HashSet<object>(ReferenceEqualityComparer.Instance);
            foreach (var obj in _objects.Values.SelectMany(l => l)) Diff(obj, notifications, reachable);
            foreach (var gone in _snapshots.Keys.Where(o => !reachable.Contains(o)).ToList())
            {
                _snapshots.Remove(gone);
                if (gone is IEmbeddedObject) StateOf(gone).IsValid = false;
            }
            var refresh = _touched.ToList();
            _touched.Clear();
            _watched.RemoveAll(w => !w.TryGetTarget(out _));
            refresh.AddRange(_watched.Select(w => w.TryGetTarget(out var r) ? r : null).Where(r => r != null));
            notifications.AddRange(refresh.Select(r => (Action)r.Refresh));
            Save();
            return notifications;
        }

        private void Diff(object obj, List<Action> notifications, HashSet<object> reachable)
        {
            reachable.Add(obj);
            var model = Model.Of(obj.GetType());
            var now = model.Properties.ToDictionary(p => p.Name, p => p.Snapshot(obj));
            if (_snapshots.TryGetValue(obj, out var before))
            {
                var changed = model.Properties.Where(p => !Model.Prop.Same(before[p.Name], now[p.Name])).Select(p => p.Info.Name).ToList();
                if (changed.Count > 0)
                    notifications.Add(() =>
                    {
                        foreach (var name in changed)
                            if (obj is IGeneratedRealmObject g) g.NotifyPropertyChanged(name); else StateOf(obj).Notify(name);
                    });
            }
            _snapshots[obj] = now;
            foreach (var embedded in model.Properties.Where(p => p.IsEmbedded).SelectMany(p => p.Linked(obj)))
            {
                StateOf(embedded).Realm = _realm;
                Diff(embedded, notifications, reachable);
            }
        }

        private void Save()
        {
            var doc = new BsonDocument();
            foreach (var (type, list) in _objects)
                doc[Model.Of(type).Name] = new BsonArray(list.Select(o => Model.Of(type).ToBson(o)));
            Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
            // The file is one BSON document of all objects grouped by class name. It is written to
            // a temporary file and then moved over the old one. This is not the package's file
            // format, so neither can read the other's files.
            File.WriteAllBytes(_path + ".tmp", doc.ToBson());
            File.Move(_path + ".tmp", _path, true);
        }

        private void Load()
        {
            var doc = BsonSerializer.Deserialize<BsonDocument>(File.ReadAllBytes(_path));
            var loaded = new List<(object, BsonDocument)>();
            foreach (var element in doc)
            {
                var model = Model.ByName(element.Name);
                if (model == null) continue;
                foreach (BsonDocument item in element.Value.AsBsonArray)
                {
                    var obj = Activator.CreateInstance(model.Type)!;
                    model.ReadValues(obj, item, null);
                    StateOf(obj).Realm = _realm;
                    (_objects.TryGetValue(model.Type, out var list) ? list : _objects[model.Type] = []).Add(obj);
                    if (model.Key(obj) is { } key) _byKey[(model.Type, key)] = obj;
                    loaded.Add((obj, item));
                }
            }
            foreach (var (obj, item) in loaded) Model.Of(obj.GetType()).ReadValues(obj, item, (t, k) => _byKey.GetValueOrDefault((t, k)));
            foreach (var obj in _objects.Values.SelectMany(l => l)) Diff(obj, [], new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        /// <summary>The stored properties of a data class, read by reflection.</summary>
        internal class Model
        {
            private static readonly Dictionary<Type, Model> Models = new();
            public Type Type { get; private init; }
            public string Name { get; private init; }
            public Prop PrimaryKey { get; private init; }
            public List<Prop> Properties { get; private init; }

            public static Model Of(Type type)
            {
                lock (Models)
                {
                    if (Models.TryGetValue(type, out var model)) return model;
                    var props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(p => p.GetCustomAttribute<IgnoredAttribute>() == null && p.GetCustomAttribute<BacklinkAttribute>() == null && p.GetIndexParameters().Length == 0)
                        .Where(p => p.CanWrite || Prop.IsCollection(p.PropertyType))
                        .Select(p => new Prop(p)).ToList();
                    return Models[type] = new Model
                    {
                        Type = type,
                        Name = type.GetCustomAttribute<MapToAttribute>()?.Mapping ?? type.Name,
                        Properties = props,
                        PrimaryKey = props.FirstOrDefault(p => p.Info.GetCustomAttribute<PrimaryKeyAttribute>() != null),
                    };
                }
            }

            public static Model ByName(string name)
            {
                lock (Models) if (Models.Values.FirstOrDefault(m => m.Name == name) is { } known) return known;
                return FindType(name);
            }

            private static Model FindType(string name)
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return []; } })
                    .FirstOrDefault(t => typeof(IRealmObject).IsAssignableFrom(t) && t.IsClass && (t.GetCustomAttribute<MapToAttribute>()?.Mapping ?? t.Name) == name);
                return type == null ? null : Of(type);
            }

            public object Key(object obj) => PrimaryKey?.Info.GetValue(obj);

            public BsonDocument ToBson(object obj) => new(Properties.Select(p => new BsonElement(p.Name, p.ToBson(obj))));

            /// <summary>Reads values; links are resolved only when a resolver is given, everything else only when not.</summary>
            public void ReadValues(object obj, BsonDocument doc, Func<Type, object, object> resolve)
            {
                foreach (var p in Properties)
                    if (doc.TryGetValue(p.Name, out var value) && p.IsLink == (resolve != null))
                        p.FromBson(obj, value, resolve);
            }

            internal class Prop(PropertyInfo info)
            {
                public PropertyInfo Info { get; } = info;
                public string Name { get; } = info.GetCustomAttribute<MapToAttribute>()?.Mapping ?? info.Name;
                private Type Element => IsCollection(Info.PropertyType) ? Info.PropertyType.GetGenericArguments()[0] : Info.PropertyType;
                public bool IsEmbedded => typeof(IEmbeddedObject).IsAssignableFrom(Element);
                public bool IsLink => typeof(IRealmObject).IsAssignableFrom(Element);
                private bool IsList => IsCollection(Info.PropertyType);

                public static bool IsCollection(Type t) => t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(IList<>) || t.GetGenericTypeDefinition() == typeof(ISet<>));

                private IEnumerable<object> Items(object obj) => (Info.GetValue(obj) as IEnumerable)?.Cast<object>() ?? [];

                public IEnumerable<object> Linked(object obj)
                {
                    if (!IsLink && !IsEmbedded) return [];
                    return IsList ? Items(obj).ToList() : Info.GetValue(obj) is { } v ? [v] : [];
                }

                public object Snapshot(object obj) => IsList ? Items(obj).ToArray() : Info.GetValue(obj);

                public static bool Same(object a, object b) => a is object[] x && b is object[] y ? x.SequenceEqual(y) : a is IRealmObjectBase || b is IRealmObjectBase ? ReferenceEquals(a, b) : Equals(a, b);

                public void CopyValue(object from, object to)
                {
                    if (!IsList) { Info.SetValue(to, Info.GetValue(from)); return; }
                    dynamic list = Info.GetValue(to);
                    list.Clear();
                    foreach (dynamic item in Items(from).ToList()) list.Add(item);
                }

                public void Unlink(object obj, object removed)
                {
                    if (!IsLink) return;
                    if (!IsList) { if (ReferenceEquals(Info.GetValue(obj), removed)) Info.SetValue(obj, null); return; }
                    dynamic list = Info.GetValue(obj);
                    if (Items(obj).Contains(removed)) list.Remove((dynamic)removed);
                }

                public BsonValue ToBson(object obj) => IsList ? new BsonArray(Items(obj).Select(Encode)) : Encode(Info.GetValue(obj));

                private BsonValue Encode(object value) => value switch
                {
                    null => BsonNull.Value,
                    IEmbeddedObject e => Model.Of(e.GetType()).ToBson(e),
                    IRealmObject o => Encode(Model.Of(o.GetType()).Key(o)),
                    DateTimeOffset d => new BsonString(d.ToString("o")),
                    float f => new BsonDouble(f),
                    Enum e => new BsonString(e.ToString()),
                    _ => BsonValue.Create(value),
                };

                public void FromBson(object obj, BsonValue value, Func<Type, object, object> resolve)
                {
                    if (!IsList) { Info.SetValue(obj, Decode(Info.PropertyType, value, resolve)); return; }
                    dynamic list = Info.GetValue(obj);
                    list.Clear();
                    foreach (var item in value.AsBsonArray) list.Add((dynamic)Decode(Element, item, resolve));
                }

                private static object Decode(Type type, BsonValue value, Func<Type, object, object> resolve)
                {
                    if (value.IsBsonNull) return null;
                    var t = Nullable.GetUnderlyingType(type) ?? type;
                    if (typeof(IEmbeddedObject).IsAssignableFrom(t))
                    {
                        var embedded = Activator.CreateInstance(t)!;
                        Model.Of(t).ReadValues(embedded, value.AsBsonDocument, null);
                        Model.Of(t).ReadValues(embedded, value.AsBsonDocument, resolve ?? ((_, _) => null));
                        return embedded;
                    }
                    if (typeof(IRealmObject).IsAssignableFrom(t))
                        return resolve(t, Decode(Model.Of(t).PrimaryKey.Info.PropertyType, value, resolve));
                    if (t == typeof(DateTimeOffset)) return DateTimeOffset.Parse(value.AsString, null, System.Globalization.DateTimeStyles.RoundtripKind);
                    if (t.IsEnum) return Enum.Parse(t, value.AsString);
                    if (t == typeof(ObjectId)) return value.AsObjectId;
                    return Convert.ChangeType(BsonTypeMapper.MapToDotNetValue(value), t);
                }
            }
        }
    }
}
