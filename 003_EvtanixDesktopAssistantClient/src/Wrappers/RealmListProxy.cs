/*
 * Presents a Realm list as an ordinary IList<T>. Each mutating call runs inside its own write
 * transaction on the given realm, while reads, lookups, copying and enumeration go straight to the
 * underlying list. Callers can therefore edit the list without opening a transaction themselves,
 * at the cost of one transaction per change.
 */
using Realms;
using System.Collections;
using System.Collections.Generic;

namespace Evtanix.DesktopAssistant.Client.Wrappers
{
    public class RealmListProxy<T> : IList<T>
    {
        private readonly RealmList<T> _list;
        private readonly Realm _realm;

        public RealmListProxy(RealmList<T> list, Realm realm)
        {
            _list = list;
            _realm = realm;
        }

        public T this[int index]
        {
            get
            {
                return _list[index];
            }
            set
            {
                // Only the setter opens a transaction; the getter above reads directly from the
                // list.
                _realm.Write(() =>
                {
                    _list[index] = value;
                });
            }
        }

        public int Count => _list.Count;

        public bool IsReadOnly => _list.IsReadOnly;

        public void Add(T item)
        {
            _realm.Write(() => _list.Add(item));
        }

        public void Clear()
        {
            _realm.Write(() => _list.Clear());
        }

        public bool Contains(T item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _realm.Write(() => _list.Insert(index, item));
        }

        public bool Remove(T item)
        {
            bool result = false;
            // Write takes an action, so the removal result is captured into a local by the lambda
            // and returned once the transaction has finished.
            _realm.Write(() => result = _list.Remove(item));
            return result;
        }

        public void RemoveAt(int index)
        {
            _realm.Write(() => _list.RemoveAt(index));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
