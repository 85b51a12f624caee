/*
 * Facade over one ITabViewModel: it forwards tab add, remove, clear, selection and strip placement
 * to that model and relays two of its notifications. A TabItems property change is re-raised under
 * the same name, and the model's selection event becomes a call to the virtual
 * OnSelectedItemChanged, which subclasses can override to react to tab switches.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.UIFramework.Modules.TabView
{
    /// <summary>
    /// 提供标签页相关操作
    /// </summary>
    public class TabViewManager : NotifyPropertyChanged, ITabViewManager
    {
        /// <summary>
        /// 字段
        /// </summary>
        private ITabViewModel _tabViewModel;

        /// <summary>
        /// 选中的标签
        /// </summary>
        public ITabItemViewModel SelectedTabItem
        {
            // Reads and writes go straight to the current TabViewModel, so a selection made here
            // is reported by that model's SelectedItemChangedEvent and reaches
            // OnSelectedItemChanged.
            get { return _tabViewModel.SelectedItem; }
            set { _tabViewModel.SelectedItem = value; }
        }

        /// <summary>
        /// 标签停靠方式
        /// </summary>
        public System.Windows.Controls.Dock TabStripPlacement
        {
            get { return _tabViewModel.TabStripPlacement; }
            set { _tabViewModel.TabStripPlacement = value; }
        }

        /// <summary>
        /// 标签页ViewModel
        /// </summary>
        public ITabViewModel TabViewModel
        {
            get
            {
                return _tabViewModel;
            }
            set
            {
                // The old model is unhooked before the swap and the new one hooked after it, so
                // events from a replaced model no longer reach this manager and assigning the same
                // model twice does not stack handlers.
                if (_tabViewModel != null)
                {
                    _tabViewModel.PropertyChanged -= TabViewModel_PropertyChanged;
                    _tabViewModel.SelectedItemChangedEvent -= TabViewModel_SelectedItemChangedEvent;
                }
                Set(ref _tabViewModel, value);
                if (_tabViewModel != null)
                {
                    _tabViewModel.PropertyChanged += TabViewModel_PropertyChanged;
                    _tabViewModel.SelectedItemChangedEvent += TabViewModel_SelectedItemChangedEvent;
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TabViewManager()
        {
            // Sets the field directly instead of going through the TabViewModel setter, so the
            // default model is hooked without calling Set.
            _tabViewModel = new TabViewModel();
            _tabViewModel.PropertyChanged += TabViewModel_PropertyChanged;
            _tabViewModel.SelectedItemChangedEvent += TabViewModel_SelectedItemChangedEvent;
        }

        /// <summary>
        /// 增加一个标签项
        /// </summary>
        /// <param name="item"></param>
        public void AddTabItem(ITabItemViewModel item)
        {
            _tabViewModel.AddTabItem(item);
        }

        /// <summary>
        /// 清除所有的标签项
        /// </summary>
        public void ClearAllTabItem()
        {
            _tabViewModel.ClearAllTabItem();
        }

        /// <summary>
        /// 移除一个标签项
        /// </summary>
        /// <param name="item"></param>
        public void RemoveTabItem(ITabItemViewModel item)
        {
            _tabViewModel.RemoveTabItem(item);
        }

        /// <summary>
        /// 标签页切换触发的事件
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSelectedItemChanged(ItemChangedEventArgs e)
        {
            // do nothing
        }

        /// <summary>
        /// 标签页的属性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the TabItems change is relayed; other property changes of the model, such as
            // SelectedItem, are not re-raised by this manager.
            if (e.PropertyName == "TabItems")
            {
                RaisePropertyChanged("TabItems");
            }
        }

        /// <summary>
        /// 标签页切换触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabViewModel_SelectedItemChangedEvent(object sender, ItemChangedEventArgs e)
        {
            OnSelectedItemChanged(e);
        }
    }
}
