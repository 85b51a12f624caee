// Stand-in for DevExpress Xpf.Core: an observable collection whose change notices can be held back while it is filled.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DevExpress.Xpf.Core
{
    public class ObservableCollectionCore<T> : ObservableCollection<T>
    {
        private int lockCount;

        public void BeginUpdate()
        {
            lockCount++;
        }

        /// <summary>The last EndUpdate sends one reset notice for all the changes made meanwhile.</summary>
        public void EndUpdate()
        {
            if (lockCount > 0 && --lockCount == 0)
            {
                base.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                base.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (lockCount == 0) base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (lockCount == 0) base.OnPropertyChanged(e);
        }
    }
}
