using Realms;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Evtanix.DesktopAssistant.Client.Wrappers
{
    /// <summary>
    /// Wrapper to simplify interaction with realm object properties, so we don't always have to use Realm.Write(() => {}) when updating them.
    /// </summary>
    /// <typeparam name="TRealmObject">Realm object type containing the property</typeparam>
    /// <typeparam name="TProperty">Type of the property being watched</typeparam>
    public class RealmPropertyWrapper<TRealmObject, TProperty> : INotifyPropertyChanged, IDisposable where TRealmObject : IRealmObjectBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The object must raise PropertyChanged for this wrapper to forward changes; the handler
        /// stays attached until Dispose.
        /// </summary>
        private readonly TRealmObject _realmObject;
        private readonly Realm _realm;
        private readonly string _propertyName;

        public event PropertyChangedEventHandler PropertyChanged;

        public RealmPropertyWrapper(TRealmObject realmObject, Expression<Func<TRealmObject, TProperty>> property, Realm realm)
        {
            _realmObject = realmObject;
            _realm = realm;
            // Only a direct member access such as x => x.Name works here; any other expression
            // body makes the cast yield null and throws on construction.
            _propertyName = GetPropertyName(property);

            _realmObject.PropertyChanged += RealmObject_PropertyChanged;
        }

        private void RealmObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other properties of the same object are ignored, so listeners hear only
            // about the watched one.
            if (e.PropertyName == _propertyName)
                OnPropertyChanged(nameof(Value));
        }

        public TProperty Value
        {
            get
            {
                // Read through reflection on each access, so the value always reflects the
                // object's current state rather than a cached copy.
                var rawProperty = typeof(TRealmObject).GetProperty(_propertyName).GetValue(_realmObject);

                // Wrap lists and sets in RealmList/SetProxy objects each time this property is called so the business layer can make writes on them.
                // Because we can't return misc. List/ISet<> to a TProperty property type and expect it to work
                try
                {
                    if (typeof(TProperty).IsGenericType)
                    {
                        // The element type comes from the runtime collection, not from TProperty,
                        // because the proxy constructor needs the concrete RealmSet or RealmList
                        // element type.
                        var elementType = rawProperty.GetType().GetGenericArguments()[0];

                        // Matches only when TProperty's open generic definition is ISet<> itself,
                        // e.g. ISet<string>; a concrete set type falls through to the raw value.
                        if (typeof(ISet<>).IsAssignableFrom(typeof(TProperty).GetGenericTypeDefinition()))
                        {
                            // If the raw value is not a RealmSet of that element type,
                            // construction fails, the empty catch swallows it, and the raw value
                            // is returned instead.
                            dynamic setInstance = Activator.CreateInstance(typeof(RealmSetProxy<>).MakeGenericType(elementType), rawProperty, _realm);

                            return (TProperty)setInstance;
                        }
                        else if (typeof(IList<>).IsAssignableFrom(typeof(TProperty).GetGenericTypeDefinition()))
                        {
                            dynamic listInstance = Activator.CreateInstance(typeof(RealmListProxy<>).MakeGenericType(elementType), rawProperty, _realm);

                            return (TProperty)listInstance;
                        }
                    }
                }
                catch
                {
                }

                // Fallback on returning the raw property
                return (TProperty)rawProperty;
            }
            set
            {
                // Skipping equal values avoids an empty write transaction and a redundant change
                // notification.
                if (Equals(Value, value))
                    return;

                _realm.Write(() =>
                {
                    // Must run inside Write because Realm rejects changes to managed objects
                    // outside a transaction.
                    typeof(TRealmObject).GetProperty(_propertyName)?.SetValue(_realmObject, value);
                });

                // Raised here as well as from the object's own event, so listeners may be told
                // twice for a single set.
                OnPropertyChanged(nameof(Value));
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string GetPropertyName(Expression<Func<TRealmObject, TProperty>> property)
        {
            return (property.Body as MemberExpression).Member.Name;
        }

        public void Dispose()
        {
            // Detaching the handler lets the realm object stop holding this wrapper alive.
            _realmObject.PropertyChanged -= RealmObject_PropertyChanged;
        }
    }
}
