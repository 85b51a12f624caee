/*
 * Defines the tree node type used for the library project's Programming root. The node cannot be
 * dragged, and it accepts folder, POU and DUT nodes dropped onto it by reparenting them. Whether
 * Paste is enabled comes from a predicate supplied from outside, and the paste itself is handed to
 * its context-menu view model once the clipboard holds a recognised format.
 */
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    public class LibTreeNodeItem : UIFramework.Modules.TreeView.TreeNodeItem
    {
        /// <summary>
        /// Set only through the write-only CanPaste property; while it is null, EnablePaste reports
        /// false.
        /// </summary>
        private Func<bool> canPaste;

        public LibTreeNodeItem(object contentId, string header, ImageSource icon = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null, string extensionName = null) : base(contentId, header, icon, contextMenuViewModel, toolTip, extensionName)
        {
        }

        /// <summary>
        /// A non-empty iconSource is loaded as a BitmapImage from a relative or absolute URI; null
        /// or empty gives a node without an icon.
        /// </summary>
        public static LibTreeNodeItem Create(object contentId, string header, string iconSource = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null, string extensionName = null)
        {
            ImageSource icon;
            if (!string.IsNullOrEmpty(iconSource))
            {
                icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(iconSource, UriKind.RelativeOrAbsolute));
            }
            else
            {
                icon = null;
            }

            var newNode = new LibTreeNodeItem(contentId, header, icon, contextMenuViewModel, toolTip, extensionName);
            return newNode;
        }

        public override bool CanDrag(UIFramework.Modules.TreeView.DragInfo dragOverInfo)
        {
            return false;
        }

        /// <summary>
        /// Only the first dragged item's node is checked, so a drop counts as acceptable whenever
        /// that one node is a folder, POU or DUT.
        /// </summary>
        public override bool CanDrop(UIFramework.Modules.TreeView.DragInfo dragOverInfo)
        {
            var firstNode = dragOverInfo.DragItems.First().Node;
            if (firstNode is FolderTreeNode || firstNode is PouTreeNode || firstNode is DutTreeNode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each dragged node becomes a child of this node by assigning its ParentNode. IsMoving
        /// stays true for the whole loop and is reset afterwards.
        /// </summary>
        public override void Drop(UIFramework.Modules.TreeView.DragInfo dropInfo)
        {
            IsMoving = true;
            foreach (var item in dropInfo.DragItems)
            {
                item.Node.ParentNode = this;
            }

            IsMoving = false;
        }

        public override bool EnablePaste
        {
            get { return canPaste?.Invoke() ?? false; }
        }

        public Func<bool> CanPaste
        {
            set
            {
                canPaste = value;
            }
        }

        /// <summary>
        /// pragrammingRootNode Pasted event
        /// </summary>
        public event EventHandler Pasted;

        /// <summary>
        /// The detected format returned through the out parameter is not used here. Paste proceeds
        /// only when some recognised format is present and the context menu is a
        /// LibProjProgrammingNodeMenuViewModel.
        /// </summary>
        public override void Paste()
        {
            string clipboardContentPouType = string.Empty;
            if (IsClipboardConentVaild(out clipboardContentPouType))
            {
                (ContextMenuViewModel as LibProjProgrammingNodeMenuViewModel)?.PasteOperation();
            }
        }

        /// <summary>
        /// Formats are checked in a fixed order (FOLDER, PROGRAM, FUNCTION_BLOCK, FUNCTION, then
        /// "DataType") and the first match wins. For example, a clipboard holding both PROGRAM and
        /// DataType reports "PROGRAM". When none match, the result is false with an empty string.
        /// </summary>
        private bool IsClipboardConentVaild(out string pouType)
        {
            bool result = false;
            string resultType = string.Empty;
            if (Clipboard.ContainsData(Programming.Project.Type.PouType.FOLDER.ToString()))
            {
                resultType = Programming.Project.Type.PouType.FOLDER.ToString();
                result = true;
            }
            else if (Clipboard.ContainsData(Programming.Project.Type.PouType.PROGRAM.ToString()))
            {
                resultType = Programming.Project.Type.PouType.PROGRAM.ToString();
                result = true;
            }
            else if (Clipboard.ContainsData(Programming.Project.Type.PouType.FUNCTION_BLOCK.ToString()))
            {
                resultType = Programming.Project.Type.PouType.FUNCTION_BLOCK.ToString();
                result = true;
            }
            else if (Clipboard.ContainsData(Programming.Project.Type.PouType.FUNCTION.ToString()))
            {
                resultType = Programming.Project.Type.PouType.FUNCTION.ToString();
                result = true;
            }
            else if (Clipboard.ContainsData("DataType"))
            {
                resultType = "DataType";
                result = true;
            }

            pouType = resultType;
            return result;
        }
    }
}
