/*
 * Holds the ordered tab items, the selected item and index, and the strip placement for a tab
 * control. Items enter through AddTabItem, which skips null and duplicates, and leave through
 * RemoveTabItem or ClearAllTabItem; the collection-changed handler hooks each item's
 * PropertyChanged and raises TabItems. Setting SelectedItem fires SelectedItemChangedEvent, which
 * TabViewManager listens to.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace PelreLin.DranoVel.UIFramework.Modules.TabView
{
    public class TabViewModel : ViewModelBase, ITabViewModel
    {
        #region 字段
        private ObservableCollection<ITabItemViewModel> tabItems;

        /// <summary>
        /// 标签页面停靠的方向
        /// </summary>
        private Dock tabStripPlacement = Dock.Top;

        /// <summary>
        /// 切换页面触发
        /// </summary>
        public event EventHandler<ItemChangedEventArgs> SelectedItemChangedEvent;

        /// <summary>
        /// 选中项的索引
        /// </summary>
        private int selectedIndex = -1;
        #endregion 字段

        public TabViewModel()
        {
            tabItems = new ObservableCollection<ITabItemViewModel>();
            // Hooked before any item is added so every item gets its PropertyChanged relayed.
            tabItems.CollectionChanged += TabItems_CollectionChanged;
            if (tabItems.Count() > 0)
            {
                selectedIndex = 0;
            }
        }

        /// <summary>
        /// 可用的标签项
        /// </summary>
        public IEnumerable<ITabItemViewModel> TabItems
        {
            get
            {
                // Exposes the live collection as IEnumerable, so callers see changes; the add,
                // remove and clear methods are the only paths here that modify it.
                return tabItems;
            }
        }

        /// <summary>
        /// 选中的标签项的索引
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                // SelectedIndex is stored separately from SelectedItem; setting one does not
                // update the other in this class.
                SetProperty(ref selectedIndex, value);
            }
        }

        /// <summary>
        /// 选中的标签项
        /// </summary>
        public ITabItemViewModel SelectedItem
        {
            get
            {
                return GetProperty(() => SelectedItem);
            }
            set
            {
                // OnSelecedItemChagned is passed as the callback of SetProperty, so
                // SelectedItemChangedEvent is raised from that helper rather than from this
                // setter.
                SetProperty(() => SelectedItem, value, OnSelecedItemChagned);
            }
        }

        /// <summary>
        /// 标签页停靠方式
        /// </summary>
        public Dock TabStripPlacement
        {
            get
            {
                return tabStripPlacement;
            }
            set
            {
                SetProperty(ref tabStripPlacement, value);
            }
        }

        /// <summary>
        /// 标签项项发生变化时触发的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Each added item's PropertyChanged is forwarded through Item_PropertyChanged, so
                // a change in any tab surfaces as a change on this view model.
                foreach (ITabItemViewModel item in e.NewItems)
                {
                    item.PropertyChanged += Item_PropertyChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                // For Remove and Reset the handler is detached from each item in OldItems, which
                // can be null, hence the check.
                if (e.OldItems != null)
                {
                    foreach (ITabItemViewModel item in e.OldItems)
                    {
                        item.PropertyChanged -= Item_PropertyChanged;
                    }
                }
            }
            // Raised for every action, including Move and Replace, so TabViewManager relays a
            // TabItems change after each edit.
            RaisePropertyChanged("TabItems");
        }

        /// <summary>
        /// 标签项属性发生变化触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The item's property name is re-raised as if it belonged to this view model; a tab
            // raising DisplayName produces a DisplayName notification here.
            RaisePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// 增加一个标签项
        /// </summary>
        /// <param name="item"></param>
        public void AddTabItem(ITabItemViewModel item)
        {
            if (item == null)
                return;

            // Adding an item already present does nothing, so each item appears at most once and
            // is hooked only once.
            if (!tabItems.Contains(item))
            {
                tabItems.Add(item);
            }
        }

        /// <summary>
        /// 移除一个标签项
        /// </summary>
        /// <param name="item"></param>
        public void RemoveTabItem(ITabItemViewModel item)
        {

            if (item == null)
                return;

            if (tabItems.Contains(item))
            {
                tabItems.Remove(item);
            }
        }

        /// <summary>
        /// 清除所有的标签项
        /// </summary>
        public void ClearAllTabItem()
        {
            tabItems.Clear();
        }

        /// <summary>
        /// 选中项发生变更触发
        /// </summary>
        private void OnSelecedItemChagned()
        {
            // The event args carry this view model and SelectedItem as read after SetProperty
            // stored it.
            SelectedItemChangedEvent?.Invoke(this, new ItemChangedEventArgs(this, SelectedItem));
        }

    }
}
