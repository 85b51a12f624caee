/*
 * An ObservableCollection that can add many items while raising change notifications only once.
 * AddRange and Reset write to the inner Items list directly, then raise a single Reset
 * notification.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Motion.Project.UI.Module.AxesVar
{
    /// <summary>
    /// 大量加入資料時只發出一次集合變更通知，以提升效能
    /// </summary>
    public class ObservableCollectionFast<T> : ObservableCollection<T>
    {
        public ObservableCollectionFast() : base()
        { }

        public ObservableCollectionFast(IEnumerable<T> collection) : base(collection)
        { }

        public ObservableCollectionFast(List<T> list) : base(list)
        { }

        public void AddRange(IEnumerable<T> range)
        {
            foreach (var item in range)
            {
                // Writing to Items skips the per-item notifications that Add would raise.
                Items.Add(item);
            }
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            // One Reset event makes bound views reload the whole list, and it is raised even when
            // the range is empty.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Reset(IEnumerable<T> range)
        {
            Items.Clear();
            AddRange(range);
        }
    }
}
