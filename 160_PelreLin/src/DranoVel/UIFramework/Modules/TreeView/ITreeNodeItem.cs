using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    /// <summary>
    /// A project tree node. ContentId must be unique, and ParentContentId links the node to its
    /// parent's ContentId.
    /// </summary>
    public interface ITreeNodeItem : IDisplayModel, IKeyword, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// 父節點標示值。
        /// </summary>
        object ParentContentId { get; }

        /// <summary>
        /// 唯一性標示值。
        /// </summary>
        object ContentId { get; }

        /// <summary>
        /// 鼠標移到節點的提示內容
        /// </summary>
        System.Windows.FrameworkElement ToolTip { get; set; }
        /// <summary>
        /// 節點Text(名字)是否可更動
        /// </summary>
        bool IsEnableRename { get; set; }

        /// <summary>
        /// 節點文字(修改)
        /// </summary>
        string EditName { get; set; }

        /// <summary>
        /// 副檔名
        /// </summary>
        string ExtensionName { get; set; }

        /// <summary>
        /// 樹狀結構是否展開。
        /// </summary>
        bool IsExpanded { get; set; }

        /// <summary>
        /// 是否啟用該節點。
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// 註解。
        /// </summary>
        string Notes { get; set; }

        /// <summary>
        /// 是否開放複製。
        /// </summary>
        bool EnableCopy { get; }

        /// <summary>
        /// 是否開放貼上。
        /// </summary>
        bool EnablePaste { get; }

        /// <summary>
        /// 是否開放剪下。
        /// </summary>
        bool EnableCut { get; }

        /// <summary>
        /// 是否開放刪除。
        /// </summary>
        bool EnableDelete { get; }

        /// <summary>
        /// 取得父節點。
        /// </summary>
        ITreeNodeItem ParentNode { get; set; }

        /// <summary>
        /// 取得樹狀結構子節點集合。
        /// </summary>
        ObservableCollection<ITreeNodeItem> Nodes { get; }

        /// <summary>
        /// 是否正在剪下中。
        /// </summary>
        bool IsCutting { get; set; }

        /// <summary>
        /// 是否正在移動中。
        /// </summary>
        bool IsMoving { get; set; }

        /// <summary>
        /// 是否正顯示拖曳內容。
        /// </summary>
        bool IsContentDragDrop { get; set; }

        /// <summary>
        /// 單擊事件。
        /// </summary>
        Action SingleClick { get; set; }

        /// <summary>
        /// 雙擊事件。
        /// </summary>
        Action DoubleClick { get; set; }

        /// <summary>
        /// 取得或設定右鍵選單內容
        /// </summary>
        ContextMenuViewModel ContextMenuViewModel { get; set; }

        /// <summary>
        /// 取得或設定節點的顯示內容。
        /// </summary>
        FrameworkElement DisplayContent { get; set; }

        System.Windows.Media.ImageSource Glyph { get; set; }

        /// <summary>
        /// 判斷該節點是否可被拖曳。
        /// </summary>
        /// <param name="dragOverInfo">拖曳與被拖曳的資訊。</param>
        /// <returns>是否可拖曳。</returns>
        bool CanDrag(DragInfo dragOverInfo);

        /// <summary>
        /// 判斷該節點本身能否被拖曳。
        /// </summary>
        /// <param name="dragOverInfo">拖曳與被拖曳的資訊。</param>
        /// <returns>是否可拖曳。</returns>
        bool CanDrop(DragInfo dragOverInfo);

        /// <summary>
        /// 放開拖曳行為。
        /// </summary>
        /// <param name="dropInfo">拖曳與被拖曳的資訊。</param>
        void Drop(DragInfo dropInfo);

        /// <summary>
        /// 複製。
        /// </summary>
        void Copy();

        /// <summary>
        /// 貼上。
        /// </summary>
        void Paste();

        /// <summary>
        /// 剪下。
        /// </summary>
        void Cut();

        /// <summary>
        /// 刪除。
        /// </summary>
        void Delete();

        /// <summary>
        /// Deletes the node. The argument chooses whether the node is also disposed, so pass false
        /// when the node is to be reused, for example after a cut.
        /// </summary>
        void Delete(bool isDispose);

        /// <summary>
        /// 複製樹狀結構。
        /// </summary>
        ///  <returns>目前樹狀結構。</returns>
        ITreeNodeItem Clone();

        /// <summary>
        /// 取得本身或子節點中指定ContentId的第一個節點
        /// </summary>
        /// <param name="targetContentId">目標節點的ContentId</param>
        /// <returns>符合的節點。</returns>
        ITreeNodeItem GetFirstOrDefaultNode(object targetContentId);

        /// <summary>
        /// 取得節點所在樹層顯示名稱，例如：PLC / Program ...
        /// </summary>
        /// <returns>樹層顯示名稱。</returns>
        string GetTreeNodeLayerDisplayName();
    }
}
