using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    /// <summary>
    /// A tree node with nested children, parent links, clipboard actions, drag and drop, and search
    /// filtering. ContentID identifies it, and ParentContentID holds the ContentID of its parent.
    /// </summary>
    public interface IDIATreeNodeItem : IDisplayModel, IKeyword, INotifyPropertyChanged, ICommandRerouter, IDisposable
    {
        /// <summary>
        /// 取得或設定節點類型物件。
        /// </summary>
        object NodeType { get; set; }

        /// <summary>
        /// 取得或設定節點值物件。
        /// </summary>
        object ContentID { get; set; }

        /// <summary>
        /// 取得或設定節點父類值物件。
        /// </summary>
        object ParentContentID { get; set; }

        /// <summary>
        /// 取得或設定父節點。
        /// </summary>
        IDIATreeNodeItem ParentNode { get; set; }

        /// <summary>
        /// 取得或設定節點型別。
        /// </summary>
        Type ItemType { get; set; }

        /// <summary>
        /// 取得或設定節點的資料格式。
        /// </summary>
        string Data_Formate { get; set; }

        /// <summary>
        /// 取得或設定是否開放拖曳。
        /// </summary>
        bool AllowDrag { get; set; }

        /// <summary>
        /// 取得或設定是否開放被拖曳。
        /// </summary>
        bool AllowDrop { get; set; }

        /// <summary>
        /// 取得或設定是否開放重新命名
        /// </summary>
        bool IsEnableRename { get; set; }

        /// <summary>
        /// 取得或設定是否開放觸控節點
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// 取得或設定編輯節點的名稱
        /// </summary>
        string EditName { get; set; }

        /// <summary>
        /// 取得或設定節點集合。
        /// </summary>
        IEnumerable<IDIATreeNodeItem> Nodes { get; }

        /// <summary>
        /// 取得或設定按下鍵盤的行為。
        /// </summary>
        Action<Key> KeyDown { get; set; }

        /// <summary>
        /// 取得或設定滑鼠雙按的行為。
        /// </summary>
        Action DoubleClick { get; set; }

        /// <summary>
        /// 取得或設定提示內容。
        /// </summary>
        FrameworkElement ToolTip { get; set; }

        /// <summary>
        /// 取得或設定是否開啟提示內容功能。
        /// </summary>
        bool IsEnableToolTip { get; set; }

        /// <summary>
        /// 取得或設定節點是否被展開。
        /// </summary>
        bool IsExpanded { get; set; }

        /// <summary>
        /// 取得是否開放複製功能。
        /// </summary>
        bool EnableCopy { get; }

        /// <summary>
        /// 取得是否開放貼上功能。
        /// </summary>
        bool EnablePaste { get; }

        /// <summary>
        /// 取得是否開放剪下功能。
        /// </summary>
        bool EnableCut { get; }

        /// <summary>
        /// 取得是否開放刪除功能。
        /// </summary>
        bool EnableDelete { get; }

        /// <summary>
        /// 取得是否正在剪下中。
        /// </summary>
        bool IsCutting { get; set; }

        /// <summary>
        /// 取得或設定節點右鍵選單內容
        /// </summary>
        ContextMenuViewModel ContextMenuViewModel { get; set; }

        /// <summary>
        /// 設定節點的顯示內容(object)
        /// </summary>
        object DisplayContent { get; set; }

        /// <summary>
        /// 取得或設定節點是否為第一次得到焦點
        /// </summary>
        bool IsFristFocus { get; set; }

        /// <summary>
        /// 複製事件。
        /// </summary>
        event EventHandler Copied;

        /// <summary>
        /// 貼上事件。
        /// </summary>
        event EventHandler Pasted;

        /// <summary>
        /// 刪除事件。
        /// </summary>
        event EventHandler Deleted;

        /// <summary>
        /// 剪下事件。
        /// </summary>
        event EventHandler Cutted;

        /// <summary>
        /// 加入節點項目。
        /// </summary>
        /// <param name="item">節點項目。</param>
        void AddChildItem(IDIATreeNodeItem item);

        /// <summary>
        /// 移除節點項目。
        /// </summary>
        /// <param name="item">節點項目。</param>
        void RemoveChildItem(IDIATreeNodeItem item);

        /// <summary>
        /// 移除節點項目。
        /// </summary>
        /// <param name="index">索引。</param>
        void RemoveChildItem(int index);

        /// <summary>
        /// 插入節點項目。
        /// </summary>
        /// <param name="index">索引。</param>
        /// <param name="item">節點項目。</param>
        void InsertChildItem(int index, IDIATreeNodeItem item);

        /// <summary>
        /// 複製節點項目。
        /// </summary>
        /// <returns>節點項目。</returns>
        IDIATreeNodeItem Clone();

        /// <summary>
        /// Returns this node, or the first node below it, whose ContentID equals the target.
        /// Returns null when no node matches.
        /// </summary>
        IDIATreeNodeItem GetFirstOrDefaultNode(object targetContentId);

        /// <summary>
        /// 搜索過濾器節點
        /// </summary>
        /// <param name="search">搜尋文字。</param>
        /// <param name="ancestors">上層節點堆疊。</param>
        void ApplySearchText(string search, Stack<DIATreeNodeItem> ancestors);

        /// <summary>
        /// 取得節點所在樹層顯示名稱，例如：PLC / Program ...
        /// </summary>
        /// <returns>樹層顯示名稱。</returns>
        string GetTreeNodeLayerDisplayName();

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
    }
}
