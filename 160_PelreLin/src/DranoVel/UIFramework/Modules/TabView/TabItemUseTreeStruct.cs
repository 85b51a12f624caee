/*
 * Base for tab items whose content is a tree view model: it passes the key to DIATreeViewModel and
 * gives each instance a fresh Guid as its ContentId.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;

namespace PelreLin.DranoVel.UIFramework.Modules.TabView
{
    /// <summary>
    /// 标签树前端需要显示树结构的ViewModel的基类
    /// </summary>
    public class TabItemUseTreeStruct<T> : DIATreeViewModel<T>, ITabItemViewModel where T : IDIATreeNodeItem
    {
        public TabItemUseTreeStruct(string key) : base(key)
        { }

        #region 字段
        /// <summary>
        /// ITabItemViewModel的ContentId属性
        /// </summary>
        public object ContentId { get; } = Guid.NewGuid();
        #endregion 字段
    }
}
