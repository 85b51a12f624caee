/*
 * Wraps a private List<T> and raises change notifications after each mutation. Add, Insert and
 * Remove raise PropertyChanged for Count and the indexer, then CollectionChanged with the item and
 * its index. The indexer setter raises only the indexer name and a Replace event, and Clear raises
 * only a Reset event. Reads go straight to the list and raise nothing. INotifyPropertyChanged is
 * implemented explicitly over a protected virtual event, so subclasses can change how it is
 * raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace PelreLin.DIAStudio.Collections
{
    /// <summary>
    /// Internal Observable Collections
    /// </summary>
    public class InternalObservableCollection<T>:IEnumerable<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        #region Privates

        /// <summary>
        /// Backing store for every read and write; no event fires until it has already changed.
        /// </summary>
        List<T> items = new List<T>();

        private const string CountString = "Count";
        /// <summary>
        /// The same indexer property name that ObservableCollection raises, telling listeners that
        /// indexed values may have changed.
        /// </summary>
        private const string IndexerName = "Item[]";
        
        #endregion

        #region Publics

        /// <summary>
        /// Define an "indexer" named and its access method(property) for class 'InternalObservableCollection'.
        /// </summary>
        /// <param name="index">Collection index</param>
        public T this[int index]
        {
            get
            {
                return items[index];
            }
            // An out-of-range index throws from the list before anything changes or any event
            // fires; Count stays the same here, so it is not announced.
            set
            {
                var oldItem = this.items[index];
                this.items[index] = value;
                OnPropertyChanged(IndexerName);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
            }
        }       

        #endregion

        #region NotifyCollectionChaned Implmentations

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        #endregion NotifyCollectionChaned Implmentations

        #region PropertyChaned Implmentations

        protected virtual event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        #endregion PropertyChaned Implmentations

        /// <summary>
        /// Raises a Reset event but no Count or indexer property change, even when the list was
        /// already empty.
        /// </summary>
        public void Clear()
        {            
            items.Clear();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Add(T item)
        {
            items.Add(item);
            var itemIndex = items.Count - 1;
            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, itemIndex));
        }

        /// <summary>
        /// Looks up the index first because the Remove event needs it. List.Remove drops the first
        /// equal item, the same one IndexOf found: removing a from [a, b, a] reports index 0. An
        /// absent item returns with no events.
        /// </summary>
        public void Remove(T item)
        {
            var oriIndex = items.IndexOf(item);
            if (oriIndex < 0)
                return;
            items.Remove(item);
            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, oriIndex));
        }

        public void Insert(int index, T item)
        {
            items.Insert(index, item);
            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        /// <summary>
        /// Unlike the indexer, returns default(T), such as null for reference types, for an index
        /// outside 0..Count-1 instead of throwing.
        /// </summary>
        public T GetItem(int index)
        {
            if(index >= items.Count || index < 0)
            {
                return default(T);
            }
            return this.items[index];
        }

        public int IndexOf(T item)
        {
            return this.items.IndexOf(item);
        }

        public System.Boolean Contains(T item)
        {
            return items.Contains(item);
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
