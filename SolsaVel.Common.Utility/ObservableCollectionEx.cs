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

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (RaiseCollectionChangedEvents)
                base.OnCollectionChanged(e);
        }

        public void SwapItems(int index1, int index2)
        {
            var item1 = this[index1];
            this[index1] = this[index2];
            this[index2] = item1;
        }
    }
}
