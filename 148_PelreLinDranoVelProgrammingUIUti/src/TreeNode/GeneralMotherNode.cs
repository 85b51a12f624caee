/*
 * A tree node whose drag-and-drop rules come from the caller as delegates. One predicate filters
 * what may be dragged onto the node, a second filters what may be dropped, and a callback carries
 * out the drop. Create turns an icon path into a bitmap and forwards to the constructor, which
 * gives the node a new Guid as its content id. OnDispose releases the delegates only on its first
 * call.
 */
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.UI.Utility.TreeNode
{
    public class GeneralMotherNode : ProgramBaseTreeNode
    {
        private bool _isDisposed;

        private Func<ITreeNodeItem, bool> dragAcceptCondition;

        private Func<ITreeNodeItem, bool> dropAcceptCondition;

        private Func<GeneralMotherNode, DragInfo, bool> dropAction;

        public GeneralMotherNode(string header, ImageSource icon = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null, Func<ITreeNodeItem, bool> dragAcceptCondition = null, Func<ITreeNodeItem, bool> dropAcceptCondition = null, Func<GeneralMotherNode, DragInfo, bool> dropAction = null)
  : base(Guid.NewGuid(), header, icon, null, null, null)
        {
            this.dragAcceptCondition = dragAcceptCondition;
            this.dropAcceptCondition = dropAcceptCondition;
            this.dropAction = dropAction;
        }

        public static GeneralMotherNode Create(
            string header,
            string iconSource = null,
            ContextMenuViewModel contextMenuViewModel = null,
            FrameworkElement toolTip = null,
            Func<ITreeNodeItem, bool> dragAcceptCondition = null,
            Func<ITreeNodeItem, bool> dropAcceptCondition = null,
            Func<GeneralMotherNode, DragInfo, bool> dropAction = null)
        {
            // A null or empty iconSource gives a node without an icon; any other value is read as
            // a relative URI, so it must resolve relative to the application.
            var icon = string.IsNullOrEmpty(iconSource) ? null : new System.Windows.Media.Imaging.BitmapImage(new Uri(iconSource, UriKind.Relative));

            return new GeneralMotherNode(header, icon, contextMenuViewModel, toolTip, dragAcceptCondition, dropAcceptCondition, dropAction);
        }

        public override bool CanDrag(DragInfo dragOverInfo)
        {
            var result = true;

            // Every dragged item is checked, with no early exit, so dragAcceptCondition runs once
            // per item even after a failure. An empty DragItems leaves the result true.
            foreach (var info in dragOverInfo.DragItems)
            {
                var node = info.Node;

                // Without a drag condition the dragged item is not restricted by one.
                if (dragAcceptCondition != null && !dragAcceptCondition.Invoke(node)) result = false;

                // These rejections keep a node off itself and off its current parent, and the next
                // one rejects a dragged node whose subtree yields a match for this node's
                // ContentId.
                if (node == this) result = false;

                if (node.ParentNode == this) result = false;

                if ((node as TreeNodeItem)?.GetFirstOrDefaultNode(base.ContentId) != null) result = false;
            }

            return result;
        }

        public override bool CanDrop(DragInfo dragOverInfo)
        {
            var result = true;

            // Unlike CanDrag, a missing drop predicate refuses every drop instead of allowing it.
            if (dropAcceptCondition == null) return false;

            foreach (var info in dragOverInfo.DragItems)
            {
                var node = info.Node;

                if (!dropAcceptCondition.Invoke(node)) result = false;

                if (node == this) result = false;
            }

            return result;
        }

        public override void Drop(DragInfo dropInfo)
        {
            // IsMoving stays true only while dropAction runs; the bool that dropAction returns is
            // not read.
            this.IsMoving = true;

            if (this.dropAction != null) this.dropAction.Invoke(this, dropInfo);

            this.IsMoving = false;
        }

        protected override void OnDispose()
        {
            // Repeated Dispose calls return here, so the delegates are cleared and base.OnDispose
            // runs only once.
            if (_isDisposed) return;

            dragAcceptCondition = null;
            dropAcceptCondition = null;
            dropAction = null;

            _isDisposed = true;

            base.OnDispose();
        }
    }
}
