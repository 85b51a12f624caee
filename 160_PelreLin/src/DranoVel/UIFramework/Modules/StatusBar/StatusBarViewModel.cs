/*
 * Binds the view to the status bar items held by an IStatusBarManager and tells the view to
 * re-read Items whenever that collection changes.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using Commands;
    using System.Collections.Specialized;

    /// <summary>
    /// 状态栏视图模型
    /// </summary>
    public class StatusBarViewModel : ViewModelBase
    {
        #region 字段
        /// <summary>
        /// 状态栏管理
        /// </summary>
        private IStatusBarManager statusBarManager;
        #endregion 字段

        #region 属性
        public IEnumerable<StatusBarItem> Items
        {
            // Returns the manager's collection itself, so the view always sees its current
            // contents.
            get { return statusBarManager.Fields; }
        }
        #endregion 属性

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="manager">状态栏管理者</param>
        public StatusBarViewModel(IStatusBarManager manager)
        {
            this.statusBarManager = manager;
            // Subscribing here means any add, remove or other change in the manager's fields
            // raises a PropertyChanged for Items.
            this.statusBarManager.Fields.CollectionChanged += Fields_CollectionChanged;
        }
        #endregion 构造函数

        #region 事件
        /// <summary>
        /// 集合发生变更触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Fields_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Raised for every kind of change, without looking at the action.
            RaisePropertyChanged<IEnumerable<StatusBarItem>>(() => Items);
        }

        #endregion 事件
    }
}
