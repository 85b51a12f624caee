using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.DragDrop;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    /// <summary>
    /// The tree list of the application's tree view manager: it shows the manager's nodes, hands its
    /// selection to the manager, and takes the focus when the panel around it is activated.
    /// </summary>
    public class TreeView : TreeListControl
    {
        public TreeView()
        {
            TreeViewManager = IoC.Get<ITreeViewManager>();
            ItemsSource = TreeViewManager.TreeNodeItems;
            SelectedItemChanged += (s, e) => TreeViewManager.SelectedItem = SelectedItem as ITreeNodeItem;
        }

        public ITreeViewManager TreeViewManager { get; }

        public event TreeListCopyingToClipboardEventHandler CopyingToClipboard;

        public event DevExpress.Xpf.Grid.PastingFromClipboardEventHandler PastingFromClipboard;

        public void RegisterLayoutPanelEvent(ILayoutPanel layoutPanel)
        {
            layoutPanel.Activated += (s, e) => Focus();
        }

        /// <summary>The tree nodes of the dragged rows (row handles or nodes).</summary>
        public static IEnumerable<ITreeNodeItem> GetNodes(IList draggedRows, TreeListDragDropManager manager)
        {
            return draggedRows.Cast<object>().Select(row => (row as TreeListNode)?.Content ?? row).OfType<ITreeNodeItem>().ToList();
        }

        /// <summary>The tree's drop position named as the tree list names it.</summary>
        public static DropTargetType ChangeTargetType(DevExpress.Xpf.Core.Native.DropTargetType dropTargetType)
        {
            return (DropTargetType)Enum.Parse(typeof(DropTargetType), dropTargetType.ToString());
        }
    }
}
