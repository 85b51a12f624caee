/*
 * Keeps a dictionary whose own Add and Remove methods raise events carrying the key, the value and
 * the kind of change. Add raises its event after the entry is stored, and Remove raises its event
 * before the entry is deleted. Both methods hide the base methods instead of overriding them. So
 * only calls made through a CustomDictionary reference raise events, and indexer writes never do.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public class CustomDictionary<K, V> : Dictionary<K, V>
    {
        public CustomDictionary()
        {
        }

        #region Events

        public enum Type
        {
            AddItem,
            RemoveItem,
        }

        public delegate void DictionaryChanged(object sender, DictChangedEventArgs<K, V> e);

        public event DictionaryChanged OnDictionaryAddEvent;

        public event DictionaryChanged OnDictionaryRemoveEvent;

        #endregion Events

        #region Methods

        /// <summary>
        /// The base add runs first, so a duplicate or null key throws before any handler is called.
        /// </summary>
        public new void Add(K key, V value)
        {
            base.Add(key, value);
            if (this.OnDictionaryAddEvent != null)
            {
                DictChangedEventArgs<K, V> args = new DictChangedEventArgs<K, V>
                {
                    Type = Type.AddItem,
                    Key = key,
                    Value = value,
                };
                this.OnDictionaryAddEvent(this, args);
            }
        }

        public new void Remove(K key)
        {
            // Handlers run while the entry still exists. A missing key still raises the event,
            // with Value at default(V). A null key skips the event and then throws in base.Remove.
            if (this.OnDictionaryRemoveEvent != null && key != null)
            {
                V value;
                this.TryGetValue(key, out value);
                DictChangedEventArgs<K, V> args = new DictChangedEventArgs<K, V>()
                {
                    Type = Type.RemoveItem,
                    Key = key,
                    Value = value,
                };
                this.OnDictionaryRemoveEvent(this, args);
            }

            base.Remove(key);
        }

        public class DictChangedEventArgs<T2, T3> : EventArgs
        {
            public Type Type { get; set; }

            public T2 Key { get; set; }

            public T3 Value { get; set; }
        }

        #endregion Methods
    }
}
