using System.Collections.Generic;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    /// <summary>
    /// Node lookup by row handle or ContentId, node selection, and font size for the project tree.
    /// </summary>
    public interface ITreeViewService
    {
        /// <summary>
        /// 根據列舉號取得節點。
        /// </summary>
        /// <param name="rowHandle">列舉號</param>
        /// <returns>節點。</returns>
        ITreeNodeItem GetNodeByRowHandle(int rowHandle);

        /// <summary>
        /// 根據ContentId取得節點。
        /// </summary>
        /// <param name="ContentId">ContentId</param>
        /// <returns>節點。</returns>
        ITreeNodeItem GetNodeByContentId(object ContentId);

        /// <summary>
        /// 根據節點取得列舉號。
        /// </summary>
        /// <param name="node">節點。</param>
        /// <returns>列舉號。</returns>
        int GetRowHandleByContentId(ITreeNodeItem node);

        /// <summary>
        /// 選擇節點。
        /// </summary>
        /// <param name="treeNodeItem">節點。</param>
        void SelectItem(ITreeNodeItem treeNodeItem);

        /// <summary>
        /// 焦點選取節點。
        /// </summary>
        /// <param name="treeNodeItem">節點。</param>
        void FocusSelectItem(ITreeNodeItem treeNodeItem);

        /// <summary>
        /// 選擇多個節點。
        /// </summary>
        /// <param name="treeNodeItems">節點集合。</param>
        void SelectItems(IEnumerable<ITreeNodeItem> treeNodeItems);

        /// <summary>
        /// 取消節點選擇。
        /// </summary>
        /// <param name="treeNodeItem">節點。</param>
        void UnselectItem(ITreeNodeItem treeNodeItem);

        /// <summary>
        /// 取消多個節點選擇。
        /// </summary>
        /// <param name="treeNodeItems">節點集合。</param>
        void UnselectItems(IEnumerable<ITreeNodeItem> treeNodeItems);

        /// <summary>
        /// 選定所有節點
        /// </summary>
        void SelectAll();

        /// <summary>
        /// 取消所有節點選取
        /// </summary>
        void UnselectAll();

        /// <summary>
        /// 設定專案樹的FontSize
        /// </summary>
        /// <param name="fontsize">字型大小。</param>
        void SetProjectTreeFontSize(double fontsize);

        /// <summary>
        /// Fits the tree view's columns to their content.
        /// </summary>
        void BestFitColumns();
    }
}
