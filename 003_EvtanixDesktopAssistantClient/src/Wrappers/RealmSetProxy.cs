/*
 * Presents a Realm set as an ISet<T>, running every mutating member (Add, Remove, Clear and the
 * in-place set operations) inside a separate write transaction on the stored realm. Membership
 * tests, subset and superset comparisons, copying and enumeration read the set directly without a
 * transaction.
 */
using Realms;
using System.Collections;
using System.Collections.Generic;

namespace Evtanix.DesktopAssistant.Client.Wrappers
{
    public class RealmSetProxy<T> : ISet<T>
    {
        private readonly RealmSet<T> _set;
        private readonly Realm _realm;

        public RealmSetProxy(RealmSet<T> set, Realm realm)
        {
            _set = set;
            _realm = realm;
        }

        public int Count => _set.Count;

        public bool IsReadOnly => _set.IsReadOnly;

        public bool Add(T item)
        {
            bool result = false;
            // Write accepts an action, so the bool saying whether the item was newly added is
            // captured in a local and returned after the transaction completes; false means the
            // item was already present.
            _realm.Write(() => result = _set.Add(item));
            return result;
        }

        public void Clear()
        {
            _realm.Write(() => _set.Clear());
        }

        public bool Contains(T item)
        {
            return _set.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _set.CopyTo(array, arrayIndex);
        }

        public void ExceptWith(IEnumerable<T> other)
        {
            // The other sequence is consumed inside the transaction, so each in-place set
            // operation commits as one write.
            _realm.Write(() => _set.ExceptWith(other));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _set.GetEnumerator();
        }

        public void IntersectWith(IEnumerable<T> other)
        {
            _realm.Write(() => _set.IntersectWith(other));
        }

        public bool IsProperSubsetOf(IEnumerable<T> other)
        {
            return _set.IsProperSubsetOf(other);
        }

        public bool IsProperSupersetOf(IEnumerable<T> other)
        {
            return _set.IsProperSupersetOf(other);
        }

        public bool IsSubsetOf(IEnumerable<T> other)
        {
            return _set.IsSubsetOf(other);
        }

        public bool IsSupersetOf(IEnumerable<T> other)
        {
            return _set.IsSupersetOf(other);
        }

        public bool Overlaps(IEnumerable<T> other)
        {
            return _set.Overlaps(other);
        }

        public bool Remove(T item)
        {
            bool result = false;
            // As with Add, the result is captured by the closure; false means the item was not in
            // the set.
            _realm.Write(() => result = _set.Remove(item));
            return result;
        }

        public bool SetEquals(IEnumerable<T> other)
        {
            return _set.SetEquals(other);
        }

        public void SymmetricExceptWith(IEnumerable<T> other)
        {
            _realm.Write(() => _set.SymmetricExceptWith(other));
        }

        public void UnionWith(IEnumerable<T> other)
        {
            _realm.Write(() => _set.UnionWith(other));
        }

        /// <summary>
        /// ICollection&lt;T&gt;.Add returns nothing, so this explicit implementation performs the
        /// same transactional add and drops the bool that the public Add returns.
        /// </summary>
        void ICollection<T>.Add(T item)
        {
            _realm.Write(() => _set.Add(item));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _set.GetEnumerator();
        }
    }
}
