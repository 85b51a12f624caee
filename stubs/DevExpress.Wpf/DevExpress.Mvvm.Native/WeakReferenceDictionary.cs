// Stand-in for DevExpress Mvvm.Native: a dictionary whose keys are held weakly; entries of collected keys drop out.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Mvvm.Native
{
    public class WeakReferenceDictionary<TKey, TValue> where TKey : class
    {
        readonly List<KeyValuePair<WeakReference<TKey>, TValue>> entries = new List<KeyValuePair<WeakReference<TKey>, TValue>>();

        int IndexOf(TKey key)
        {
            entries.RemoveAll(e => { TKey k; return !e.Key.TryGetTarget(out k); });
            return entries.FindIndex(e => { TKey k; return e.Key.TryGetTarget(out k) && ReferenceEquals(k, key); });
        }

        public bool ContainsKey(TKey key) => IndexOf(key) >= 0;

        public bool ContainsValue(TValue value)
        {
            IndexOf(null);
            return entries.Any(e => EqualityComparer<TValue>.Default.Equals(e.Value, value));
        }

        public void Add(TKey key, TValue value)
        {
            if (IndexOf(key) >= 0) throw new ArgumentException("An entry with this key exists already.");
            entries.Add(new KeyValuePair<WeakReference<TKey>, TValue>(new WeakReference<TKey>(key), value));
        }

        public TValue this[TKey key]
        {
            get
            {
                int index = IndexOf(key);
                if (index < 0) throw new KeyNotFoundException();
                return entries[index].Value;
            }
            set
            {
                int index = IndexOf(key);
                var entry = new KeyValuePair<WeakReference<TKey>, TValue>(new WeakReference<TKey>(key), value);
                if (index < 0) entries.Add(entry);
                else entries[index] = entry;
            }
        }
    }
}
