using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    /// <summary>
    /// 提供樹狀結構的行為與資料。
    /// </summary>
    public interface ITreeViewManager
    {
        /// <summary>
        /// 樹狀結構節點集合。
        /// </summary>
        ObservableCollection<ITreeNodeItem> TreeNodeItems { get; }

        /// <summary>
        /// 使用者是否該啟動此物件編輯功能。
        /// </summary>       
        bool IsEnableEditing { get; set; }

        /// <summary>
        /// 目前選取的節點。
        /// </summary>
        ITreeNodeItem SelectedItem { get; set; }

        /// <summary>
        /// All selected nodes when more than one is selected. SelectedItem holds only one of them.
        /// </summary>
        ObservableCollection<ITreeNodeItem> SelectedItems { get; set; }

        /// <summary>
        /// The service for selecting nodes and finding nodes by row handle.
        /// </summary>
        ITreeViewService TreeViewService { get; }

        /// <summary>
        /// Nodes that are marked as cut and waiting for a paste. Use ClearCutNodes to empty the
        /// list.
        /// </summary>
        IEnumerable<ITreeNodeItem> CutNodes { get; }

        /// <summary>
        /// 選取節點的變動事件。
        /// </summary>
        event SelectedItemChangedEventHandler SelectedItemChanged;

        /// <summary>
        /// 展開所有節點。
        /// </summary>
        void ExpandAllTreeNodes();

        /// <summary>
        /// 縮合所有節點。
        /// </summary>
        void CollapseAllTreeNodes();

        /// <summary>
        /// 加入節點。
        /// </summary>
        /// <param name="node">節點。</param>
        void AddNode(ITreeNodeItem node);

        /// <summary>
        /// 加入節點。
        /// </summary>
        /// <param name="nodes">節點集合。</param>
        void AddNode(IEnumerable<ITreeNodeItem> nodes);

        /// <summary>
        /// 移除節點。
        /// </summary>
        /// <param name="node">節點。</param>
        void RemoveNode(ITreeNodeItem node);

        /// <summary>
        /// 移除節點。
        /// </summary>
        /// <param name="nodes">節點集合。</param>
        void RemoveNode(IEnumerable<ITreeNodeItem> nodes);

        /// <summary>
        /// 設置剪下節點
        /// </summary>
        /// <param name="node">節點。</param>
        void AddCutNode(ITreeNodeItem node);

        /// <summary>
        /// 清除剪下節點
        /// </summary>
        void ClearCutNodes();

        /// <summary>
        /// 告知TreeView 是否已 Open or Close Solution
        /// </summary>
        /// <param name="state">是否已開啟。</param>
        void SetSolutionLoaded(bool state);

        /// <summary>
        /// Fits the tree view's columns to their content.
        /// </summary>
        void BestFitTreeViewColumns();
    }
}
