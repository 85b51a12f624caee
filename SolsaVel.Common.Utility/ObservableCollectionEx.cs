using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// The observable collection that the models hand to their views. Its notices can be held back
    /// during a batch of changes (RaiseCollectionChangedEvents = false) and then given as one reset
    /// (ResetBindings).
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        public bool RaiseCollectionChangedEvents { get; set; } = true;

        public void AddRange(IEnumerable<T> items)
        {
            bool raise = RaiseCollectionChangedEvents;
            RaiseCollectionChangedEvents = false;
            foreach (T item in items)
                Add(item);
            RaiseCollectionChangedEvents = raise;
            ResetBindings();
        }

        /// <summary>Inserts the items in order from index on.</summary>
        public void InsertRange(int index, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Insert(index++, item);
            }
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            bool raise = RaiseCollectionChangedEvents;
            RaiseCollectionChangedEvents = false;
            foreach (T item in items)
                Remove(item);
            RaiseCollectionChangedEvents = raise;
            ResetBindings();
        }

        /// <summary>
        /// Replaces the content with the given items, with one reset notice at the end.
        /// </summary>
        public void ReplaceAll(IEnumerable<T> items)
        {
            bool raise = RaiseCollectionChangedEvents;
            RaiseCollectionChangedEvents = false;
            Clear();
            foreach (T item in items)
                Add(item);
            RaiseCollectionChangedEvents = raise;
            ResetBindings();
        }

        public void ResetBindings()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Clear takes the items out one by one, so listeners that follow Add and Remove (the
        /// diagram manager closes a station's tabs on its Remove) learn which items left.
        /// </summary>
        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveAt(Count - 1);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (RaiseCollectionChangedEvents)
                base.OnCollectionChanged(e);
        }

        /// <summary>
        /// Moves items in turn: each entry takes the item at order[0] to position order[1].
        /// </summary>
        public void MoveItems(IEnumerable<(int[] order, T item)> moves)
        {
            foreach (var (order, _) in moves)
                Move(order[0], order[1]);
        }

        /// <summary>
        /// Removes the items at the given positions with one notice, which lists the items from the
        /// highest position down together with their positions (NotifyCollectionChangedEventArgsEx),
        /// so putting them back in the reverse order restores the list.
        /// </summary>
        public void RemoveRangeByIndex(IEnumerable<int> indices)
        {
            var positions = new List<int>(new SortedSet<int>(indices));
            positions.Reverse();
            if (positions.Count == 0)
                return;
            var removed = new List<T>(positions.Count);
            bool raise = RaiseCollectionChangedEvents;
            RaiseCollectionChangedEvents = false;
            foreach (int index in positions)
            {
                removed.Add(this[index]);
                RemoveAt(index);
            }
            RaiseCollectionChangedEvents = raise;
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgsEx(removed, positions));
        }

        public void SwapItems(int index1, int index2)
        {
            var item1 = this[index1];
            this[index1] = this[index2];
            this[index2] = item1;
        }
    }

    /// <summary>
    /// A removal notice of items that did not stand together: OldStartingIndexList holds each
    /// item's position, in the order of OldItems.
    /// </summary>
    public class NotifyCollectionChangedEventArgsEx : NotifyCollectionChangedEventArgs
    {
        public NotifyCollectionChangedEventArgsEx(System.Collections.IList removedItems, IList<int> oldStartingIndexList)
            : base(NotifyCollectionChangedAction.Remove, removedItems, oldStartingIndexList.Count > 0 ? oldStartingIndexList[oldStartingIndexList.Count - 1] : -1)
        {
            OldStartingIndexList = oldStartingIndexList;
        }

        public IList<int> OldStartingIndexList { get; }
    }
}
