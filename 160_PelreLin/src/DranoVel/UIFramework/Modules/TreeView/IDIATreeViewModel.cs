/*
 * Two contracts for a tree view model: a base one carrying edit mode, content, drag and drop
 * commands and a context menu, and a generic one that adds typed nodes and a selected node.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    public interface IDIATreeViewModel : ICommandRerouter
    {
        /// <summary>
        /// 是否在編輯模式
        /// </summary>
        bool IsInEditMode { get; set; }

        /// <summary>
        /// 內容。
        /// </summary>
        object Content { get; set; }

        /// <summary>
        /// 拖曳命令。
        /// </summary>
        ICommand DragCommand { get; }

        /// <summary>
        /// 放開拖曳命令。
        /// </summary>
        ICommand DropCommand { get; }

        /// <summary>
        /// 右鍵選單內容。
        /// </summary>
        ContextMenuViewModel ContextMenuViewModel { get; set; }
    }

    /// <summary>
    /// The type parameter binds Items and SelectedItem to a single node type that implements
    /// IDIATreeNodeItem, so callers get typed nodes without casting.
    /// </summary>
    public interface IDIATreeViewModel<T> : IDIATreeViewModel where T : IDIATreeNodeItem
    {
        /// <summary>
        /// 節點集合。
        /// </summary>
        IEnumerable<T> Items { get; }

        /// <summary>
        /// 目前選取的節點。
        /// </summary>
        T SelectedItem { get; set; }
    }
}
