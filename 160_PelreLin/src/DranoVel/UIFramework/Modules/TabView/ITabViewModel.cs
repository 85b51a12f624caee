using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

namespace PelreLin.DranoVel.UIFramework.Modules.TabView
{
    /// <summary>
    /// View model behind a tab control. SelectedIndex and SelectedItem refer to the same page and
    /// are expected to change together.
    /// </summary>
    public interface ITabViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 取得目前使用者選取的索引編號。
        /// </summary>
        int SelectedIndex { get; set; }

        /// <summary>
        /// 取得或設定使用者選取的頁面。
        /// </summary>
        ITabItemViewModel SelectedItem { get; set; }

        /// <summary>
        /// 取得所有頁面的集合。
        /// </summary>
        IEnumerable<ITabItemViewModel> TabItems { get; }

        /// <summary>
        /// 取得或設置 <see cref="TabControl"/> 上的 <see cref="TabItem"/> 標籤的位置。
        /// </summary>
        Dock TabStripPlacement { get; set; }

        /// <summary>
        /// Raised after SelectedItem changes.
        /// </summary>
        event EventHandler<ItemChangedEventArgs> SelectedItemChangedEvent;

        /// <summary>
        /// Adds a page to TabItems.
        /// </summary>
        void AddTabItem(ITabItemViewModel item);

        /// <summary>
        /// 清除所有分頁
        /// </summary>
        void ClearAllTabItem();

        /// <summary>
        /// Removes a page from TabItems.
        /// </summary>
        void RemoveTabItem(ITabItemViewModel item);
    }
}
