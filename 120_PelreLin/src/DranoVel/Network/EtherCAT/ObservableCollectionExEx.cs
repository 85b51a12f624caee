/*
 * Raises Add, Remove or Replace change notifications for one item without touching the
 * collection's contents, so listeners hear of that item as if it had been added, removed or
 * swapped.
 */
using System.Collections.Specialized;

using SolsaVel.Common.Utility;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    internal class ObservableCollectionExEx<T> : ObservableCollectionEx<T>
    {
        internal void TriggerRemoveEvent(T item)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
        }

        internal void TriggerAddEvent(T item)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        internal void TriggerReplaceEvent(T item)
        {
            // The same item is passed as both the new item and the old item.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, item));
        }
    }
}
