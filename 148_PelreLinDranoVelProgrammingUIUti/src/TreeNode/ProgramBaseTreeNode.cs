/*
 * Tree node base classes. ProgramBaseTreeNode routes Copy and Paste: when the node's ActiveEditor
 * is a DevExpress TextEditBase, the clipboard operation goes to that editor; otherwise it goes to
 * actions injected through write-only properties. Paste enablement comes from an injected
 * predicate. VirtualFolderTreeNode is a folder-style node with a fresh Guid content id, a
 * VirtualDirectoryContextMenuViewModel built around itself, an open or closed glyph that follows
 * IsExpanded, and delegate-based drag filtering.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.UI.Utility.TreeNode
{
    public class ProgramBaseTreeNode : TreeNodeItem, IProgramTreeNode
    {
        #region Fields

        private Func<bool> canPaste;

        private Action copyAction;

        private Action pasteAction;

        #endregion Fields

        #region ActionSetting

        /// <summary>
        /// Write-only; EnablePaste is the only reader, and it reports false until a predicate is
        /// set.
        /// </summary>
        public Func<bool> CanPaste
        {
            set { canPaste = value; }
        }

        /// <summary>
        /// NOTE:由外部設定實作複製的Action
        /// </summary>
        public Action CopyAction
        {
            set { copyAction = value; }
        }

        /// <summary>
        /// NOTE:由外部設定實作貼入的Action
        /// </summary>
        public Action PasteAction
        {
            set { pasteAction = value; }
        }

        #endregion ActionSetting

        #region Override Methods

        /// <summary>
        /// 是否能進行貼上
        /// </summary>
        public override bool EnablePaste
        {
            get
            {
                // A null predicate gives false instead of throwing.
                return canPaste?.Invoke() ?? false;
            }
        }

        /// <summary>
        /// 進行貼上
        /// </summary>
        public override void Paste()
        {
            // An active text editor takes priority, so while one has focus the injected
            // pasteAction is bypassed; with no editor and no action set, nothing happens.
            if (ActiveEditor is DevExpress.Xpf.Editors.TextEditBase)
            {
                (ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Paste();
            }
            else
            {
                pasteAction?.Invoke();
            }
        }

        /// <summary>
        /// 進行複製
        /// </summary>
        public override void Copy()
        {
            // Same routing as Paste: the editor copies its own text when active; otherwise
            // copyAction runs if one was set.
            if (ActiveEditor is DevExpress.Xpf.Editors.TextEditBase)
            {
                (ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Copy();
            }
            else
            {
                copyAction?.Invoke();
            }
        }

        #endregion Override Methods

        #region Constructors

        public ProgramBaseTreeNode()
        {
        }

        /// <summary>
        /// Constructed TreeItemViewModel
        /// </summary>
        /// <param name="header">
        /// TreeItemViewModel header
        /// </param>
        /// <param name="icon">
        /// TreeItemViewModel display icon
        /// </param>
        public ProgramBaseTreeNode(string header, ImageSource icon = null, ContextMenuViewModel contextMenuViewModel = default(ContextMenuViewModel), FrameworkElement toolTip = null, string extensionName = null) : base(header, icon, contextMenuViewModel, toolTip, extensionName) { }

        public ProgramBaseTreeNode(object contentId, string header, ImageSource icon = null, ContextMenuViewModel contextMenuViewModel = default(ContextMenuViewModel), FrameworkElement toolTip = null, string extensionName = null) : base(contentId, header, icon, contextMenuViewModel, toolTip, extensionName) { }

        #endregion Constructors
    }

    public class VirtualFolderTreeNode : TreeNodeItem
    {
        /// <summary>
        /// Both folder bitmaps are field initializers, so each instance loads its own copies. They
        /// are ready before the base constructor runs, which Init depends on.
        /// </summary>
        private readonly ImageSource folderClosingIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/folder_closing.png"));

        private readonly ImageSource folderOpeningIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/folder_opening.png"));

        private Func<ITreeNodeItem, bool> dragAcceptCondition;

        /// <summary>
        /// ContentId is replaced by a new Guid after the base constructor, and only then is Init
        /// called, so the context menu is built with the final id.
        /// </summary>
        public VirtualFolderTreeNode(string header, Func<ITreeNodeItem, bool> dragAcceptCondition) : base(header, null, null, null, null)
        {
            this.ContentId = Guid.NewGuid();
            this.dragAcceptCondition = dragAcceptCondition;

            Init();
        }

        /// <summary>
        /// Called from the constructor: an override runs before the body of any derived
        /// constructor, so it may read only state that the field initializers have set.
        /// </summary>
        protected virtual void Init()
        {
            // Picks the starting glyph from the current IsExpanded; after that,
            // OnIsExpandedChanged keeps it in step.
            Glyph = IsExpanded ? folderOpeningIcon : folderClosingIcon;
            ContextMenuViewModel = new Menu.VirtualDirectoryContextMenuViewModel(this, dragAcceptCondition);
            IsEnabled = true;
            IsEnableRename = true;
            EnableDelete = true;
            EnableCut = true;
        }

        // command system
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return base.GetCommandHandler(command);
        }

        /// <summary>
        /// 判斷是否可以父節點是否可以Drag &amp; Drop
        /// </summary>
        public override bool CanDrag(DragInfo dragOverInfo)
        {
            var result = true;

            // Same rules as GeneralMotherNode.CanDrag: any dragged item that fails the optional
            // predicate, is this node, is already a direct child, or whose subtree yields a match
            // for this ContentId makes the whole drag invalid. No items means true.
            foreach (var info in dragOverInfo.DragItems)
            {
                var node = info.Node;
                // Without a drag condition the dragged item is not restricted by one.
                if (dragAcceptCondition != null && !dragAcceptCondition.Invoke(node)) result = false;

                if (node == this) result = false;

                if (node.ParentNode == this) result = false;

                if ((node as TreeNodeItem)?.GetFirstOrDefaultNode(ContentId) != null) result = false;
            }

            return result;
        }

        protected override void OnIsExpandedChanged()
        {
            // The base handler runs first, and then the glyph is switched so that an expanded
            // folder shows the open icon.
            base.OnIsExpandedChanged();
            if (IsExpanded)
            {
                Glyph = folderOpeningIcon;
            }
            else
            {
                Glyph = folderClosingIcon;
            }
        }
    }
}
