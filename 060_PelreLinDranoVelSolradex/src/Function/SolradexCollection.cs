/*
 * Wraps a list and raises CollectionChanged with EventArgs.Empty after each Clear, Add or Remove.
 * Those three are internal, so only this assembly can change membership. Outside code can still
 * replace elements through the indexer setter, which raises no event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Solradex.Function
{
    public class SolradexCollection<T> : IEnumerable<T>
    {
        private List<T> items = new List<T>();
        public T this[int index]
        {
            get
            {
                // Out-of-range indices throw here, through List<T>, while GetItem returns default
                // instead.
                return items[index];
            }
            set
            {
                items[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        public event EventHandler CollectionChanged;

        internal void Clear()
        {
            items.Clear();
            
            if (CollectionChanged != null)
                CollectionChanged(this, EventArgs.Empty);
        }

        internal void Add(T item)
        {
            items.Add(item);
            if (CollectionChanged != null)
                CollectionChanged(this, EventArgs.Empty);
        }

        internal void Remove(T item)
        {
            // The event is raised even when the item was absent and nothing was removed.
            items.Remove(item);
            if (CollectionChanged != null)
                CollectionChanged(this, EventArgs.Empty);
        }

        public T GetItem(int index)
        {
            // Out-of-range indices give default(T), for example null for reference types, so a
            // null result can mean either a missing slot or a stored null.
            if(index >= items.Count || index < 0)
            {
                return default(T);
            }
            return items[index];
        }

        public int GetIndex(T item)
        {
            // Uses the list's default equality and returns -1 when the item is absent.
            return items.IndexOf(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
