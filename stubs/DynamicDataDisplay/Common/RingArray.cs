// Stand-in for DynamicDataDisplay: a sequence of fixed capacity; once full, each new item drops the oldest.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Research.DynamicDataDisplay.Common
{
    public class RingArray<T> : IEnumerable<T>
    {
        private readonly List<T> items;

        public RingArray(int capacity)
        {
            Capacity = capacity;
            items = new List<T>(capacity);
        }

        public int Capacity { get; }

        public int Count => items.Count;

        public void Add(T item)
        {
            if (items.Count == Capacity)
            {
                items.RemoveAt(0);
            }
            items.Add(item);
        }

        public void AddPart(IEnumerable<T> part)
        {
            foreach (T item in part)
            {
                Add(item);
            }
        }

        /// <summary>Removes the item at the index, counted from the oldest.</summary>
        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public void Clear()
        {
            items.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
