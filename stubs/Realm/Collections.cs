// Small local replacement of the Realm .NET package (not served here): live collections. Query
// results are re-evaluated on every read and raise CollectionChanged after each committed write.
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Realms
{
    public interface IRealmCollection<out T> : IReadOnlyList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        bool IsValid { get; }
    }

    public static class CollectionExtensions
    {
        public static IRealmCollection<T> AsRealmCollection<T>(this IQueryable<T> query) => query as IRealmCollection<T> ?? throw new ArgumentException("not a query of the database", nameof(query));

        public static IRealmCollection<T> AsRealmCollection<T>(this IList<T> list) => list as IRealmCollection<T> ?? throw new ArgumentException("not a list of the database", nameof(list));
    }

    /// <summary>
    /// Base of the collections that notify their listeners after a committed write. As the package's
    /// collections, each is a read-only IList too: XAML lists follow the changes of an IList source only.
    /// </summary>
    public abstract class NotifyingCollection<T> : IRealmCollection<T>, IList, Store.IRefreshable
    {
        private NotifyCollectionChangedEventHandler _collectionChanged;
        private List<T> _lastSeen;

        public abstract Realm Realm { get; }
        /// <summary>
        /// Always true here. The package's collections turn invalid when their database is closed
        /// or their owning object is deleted.
        /// </summary>
        public bool IsValid => true;
        public abstract IEnumerator<T> GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public int Count => this.AsEnumerable().ToList().Count; // Enumerable.Count would ask ICollection.Count, this
        public T this[int index] => this.AsEnumerable().ElementAt(index);
        public event PropertyChangedEventHandler PropertyChanged;

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                if (_collectionChanged == null) { _lastSeen = this.AsEnumerable().ToList(); Realm?.Store.Watch(this); }
                _collectionChanged += value;
            }
            remove => _collectionChanged -= value;
        }

        internal bool HasListeners => _collectionChanged != null;

        object IList.this[int index] { get => this[index]; set => throw new NotSupportedException(); }
        bool IList.IsReadOnly => true;
        bool IList.IsFixedSize => false;
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
        int IList.IndexOf(object value) => value is T item ? this.AsEnumerable().ToList().IndexOf(item) : -1;
        bool IList.Contains(object value) => ((IList)this).IndexOf(value) >= 0;
        void ICollection.CopyTo(Array array, int index) => this.AsEnumerable().ToArray().CopyTo(array, index);
        int IList.Add(object value) => throw new NotSupportedException();
        void IList.Insert(int index, object value) => throw new NotSupportedException();
        void IList.Remove(object value) => throw new NotSupportedException();
        void IList.RemoveAt(int index) => throw new NotSupportedException();
        void IList.Clear() => throw new NotSupportedException();

        void Store.IRefreshable.Refresh() => Refresh();

        /// <summary>Compares the contents with what the listeners saw last and tells them the difference.</summary>
        internal void Refresh()
        {
            if (_collectionChanged == null) return;
            var now = this.AsEnumerable().ToList();
            var old = _lastSeen;
            _lastSeen = now;
            var events = new List<NotifyCollectionChangedEventArgs>();
            var working = old.ToList();
            for (var i = working.Count - 1; i >= 0; i--)
                if (!now.Contains(working[i])) { events.Add(new(NotifyCollectionChangedAction.Remove, working[i], i)); working.RemoveAt(i); }
            for (var i = 0; i < now.Count; i++)
                if (!working.Contains(now[i])) { working.Insert(Math.Min(i, working.Count), now[i]); events.Add(new(NotifyCollectionChangedAction.Add, now[i], Math.Min(i, working.Count - 1))); }
            if (!working.SequenceEqual(now)) events = [new(NotifyCollectionChangedAction.Reset)];
            foreach (var e in events) _collectionChanged?.Invoke(this, e);
            if (events.Count > 0) PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
        }
    }

    /// <summary>A live query: its source is read again on every enumeration.</summary>
    public class RealmResults<T> : NotifyingCollection<T>, IOrderedQueryable<T>, IQueryProvider
    {
        private readonly Func<Realm> _realm;
        private readonly Func<IEnumerable<T>> _source;

        internal RealmResults(Func<Realm> realm, Func<IEnumerable<T>> source, Expression expression = null)
        {
            _realm = realm;
            _source = source;
            Expression = expression ?? Expression.Constant(this);
        }

        /// <summary>The objects whose property (a link or a list) points at the owner.</summary>
        public static RealmResults<T> Backlink(object owner, string property)
        {
            var state = ObjectState.Of(owner);
            return new RealmResults<T>(() => state.Realm, () => state.Realm?.Store.Backlinks<T>(owner, property) ?? []);
        }

        public override Realm Realm => _realm();
        public Type ElementType => typeof(T);
        public Expression Expression { get; }
        public IQueryProvider Provider => this;
        public override IEnumerator<T> GetEnumerator() => _source().ToList().GetEnumerator();

        IQueryable IQueryProvider.CreateQuery(Expression expression) => throw new NotSupportedException();

        /// <summary>
        /// Operators run through LINQ to Objects over a fresh snapshot at each enumeration, so
        /// every standard operator works. The package translates queries into its own query
        /// language and rejects operators it cannot translate.
        /// </summary>
        IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(Expression expression)
            => new RealmResults<TElement>(_realm, () => new EnumerableQuery<TElement>(Bind(expression)), expression);

        object IQueryProvider.Execute(Expression expression) => throw new NotSupportedException();

        TResult IQueryProvider.Execute<TResult>(Expression expression)
            => ((IQueryProvider)new EnumerableQuery<T>([])).Execute<TResult>(Bind(expression));

        /// <summary>Replaces each live collection in the expression by a snapshot of its contents.</summary>
        private static Expression Bind(Expression expression) => new Binder().Visit(expression);

        private class Binder : ExpressionVisitor
        {
            protected override Expression VisitConstant(ConstantExpression node)
            {
                if (node.Value is IQueryable q && node.Value.GetType().IsGenericType && node.Value.GetType().GetGenericTypeDefinition() == typeof(RealmResults<>))
                {
                    var items = typeof(Enumerable).GetMethod(nameof(Enumerable.ToList))!.MakeGenericMethod(q.ElementType).Invoke(null, [q]);
                    return Expression.Constant(Queryable.AsQueryable((IEnumerable)items), typeof(IQueryable<>).MakeGenericType(q.ElementType));
                }
                return base.VisitConstant(node);
            }
        }
    }

    /// <summary>A list property of a data object; on a stored object, changes are told after the write.</summary>
    public class RealmList<T>(object owner) : NotifyingCollection<T>, IList<T>
    {
        private readonly List<T> _items = [];

        public override Realm Realm => ObjectState.Of(owner).Realm;
        public override IEnumerator<T> GetEnumerator() { lock (_items) return _items.ToList().GetEnumerator(); }
        public new int Count { get { lock (_items) return _items.Count; } }
        public bool IsReadOnly => false;
        public new T this[int index] { get { lock (_items) return _items[index]; } set { Change(() => _items[index] = value); } }
        public void Add(T item) => Change(() => _items.Add(item));
        public void Insert(int index, T item) => Change(() => _items.Insert(index, item));
        public bool Remove(T item) { var removed = false; Change(() => removed = _items.Remove(item)); return removed; }
        public void RemoveAt(int index) => Change(() => _items.RemoveAt(index));
        public void Clear() => Change(_items.Clear);
        public int IndexOf(T item) { lock (_items) return _items.IndexOf(item); }
        public bool Contains(T item) { lock (_items) return _items.Contains(item); }
        public void CopyTo(T[] array, int arrayIndex) { lock (_items) _items.CopyTo(array, arrayIndex); }

        private void Change(Action change)
        {
            lock (_items) change();
            var realm = Realm;
            // Works outside a write too. On a stored owner the change is only marked, and
            // listeners hear of it after the next committed write. On an owner in no database they
            // hear at once. The package throws when a stored object's list is changed outside a
            // write.
            if (realm == null) Refresh(); else realm.Store.Touched(this);
        }
    }

    /// <summary>A set property of a data object.</summary>
    public class RealmSet<T>(object owner) : HashSet<T>
    {
        /// <summary>
        /// A plain HashSet: unlike the package's sets, it raises no collection change events and
        /// cannot be turned into a live collection.
        /// </summary>
        public Realm Realm => ObjectState.Of(owner).Realm;
        public bool IsReadOnly => false;
    }
}
