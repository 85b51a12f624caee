/*
 * Contract for a tab view manager: it tracks the selected tab, the tab strip's dock side and the
 * tab model, and adds, removes or clears tabs.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace PelreLin.DranoVel.UIFramework.Modules.TabView
{
    public interface ITabViewManager : INotifyPropertyChanged
    {
        ITabItemViewModel SelectedTabItem { get; set; }
        Dock TabStripPlacement { get; set; }
        ITabViewModel TabViewModel { get; set; }

        void AddTabItem(ITabItemViewModel item);

        /// <summary>
        /// 清除所有分頁
        /// </summary>
        void ClearAllTabItem();

        void RemoveTabItem(ITabItemViewModel item);
    }
}
