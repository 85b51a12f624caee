/*
 * Keeps a TreeListControl's columns best-fitted as its data changes. Once the control loads, it
 * subscribes to source replacements and to the current source's collection changes; each later
 * change-notifying source is subscribed too, and every collection change queues a best-fit request
 * to the tree-view manager resolved from the IoC container.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    public class BestFitBehavior : Behavior<TreeListControl>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Subscriptions wait until Loaded, so an items source assigned before loading is
            // picked up there.
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.ItemsSourceChanged += AssociatedObject_ItemsSourceChanged;

            var currentSourceEvent = AssociatedObject.ItemsSource as INotifyCollectionChanged;
            if (currentSourceEvent != null)
                currentSourceEvent.CollectionChanged += notify_CollectionChanged;
        }

        private void AssociatedObject_ItemsSourceChanged(object sender, ItemsSourceChangedEventArgs e)
        {
            if (e.NewItemsSource != null && e.NewItemsSource is INotifyCollectionChanged)
                (e.NewItemsSource as INotifyCollectionChanged).CollectionChanged += notify_CollectionChanged;
        }
        private void notify_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // BeginInvoke queues the best-fit on the dispatcher instead of running it inside the
            // change notification, so it runs after the current handler returns.
            base.Dispatcher.BeginInvoke(new Action(() =>
            {
                Caliburn.Micro.IoC.Get<ITreeViewManager>().BestFitTreeViewColumns();
            }));
        }




        protected override void OnDetaching()
        {
            // Only the base detach logic runs here.
            base.OnDetaching();
        }
    }
}
