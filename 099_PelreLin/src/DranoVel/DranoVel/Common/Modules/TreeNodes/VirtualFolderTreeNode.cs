/*
 * A folder node in the project tree that groups other nodes without a matching directory.
 * Construction gives it an id and runs Init, which sets its icon, attaches its context menu and
 * enables rename, delete and cut. The icon follows the expanded state through OnIsExpandedChanged.
 * The folder cannot be dragged itself, but CanDrop decides what may be dropped onto it.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.DranoVel.Common.Modules.TreeNodes
{
    public class VirtualFolderTreeNode : TreeNodeItem
    {
        #region Private Fields

        /// <summary>
        /// Each node loads its own pair of icons from the pack resource path.
        /// </summary>
        private readonly ImageSource folderClosingIcon = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/folder_closing.png"));
        private readonly ImageSource folderOpeningIcon = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/folder_opening.png"));

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// A new folder gets a fresh Guid as ContentId, set before Init runs.
        /// </summary>
        public VirtualFolderTreeNode(string header) : base(header, null, null)
        {
            this.ContentId = Guid.NewGuid();
            this.Init();
        }

        /// <summary>
        /// Uses the caller's contentId instead of generating a Guid.
        /// </summary>
        public VirtualFolderTreeNode(string header, object contentId) : base(contentId, header, null, null)
        {
            this.Init();
        }

        #endregion Public Constructors

        #region Protected Methods

        /// <summary>
        /// Init is virtual and called from both constructors, so an override runs before the
        /// subclass's own constructor body.
        /// </summary>
        protected virtual void Init()
        {
            // The starting icon follows the expanded state at construction; later changes are
            // handled in OnIsExpandedChanged.
            this.Glyph = IsExpanded ? folderOpeningIcon : folderClosingIcon;
            this.ContextMenuViewModel = new VirtualDirectoryContextMenuViewModel(this);
            this.IsEnabled = true;
            this.IsEnableRename = true;
            this.EnableDelete = true;
            this.EnableCut = true;
        }

        #endregion Protected Methods

        #region Public Methods

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return base.GetCommandHandler(command);
        }

        /// <summary>
        /// Folders themselves can never be dragged, whatever is selected.
        /// </summary>
        public override bool CanDrag(UIFramework.Modules.TreeView.DragInfo dragOverInfo)
        {
            return false;
        }

        public override bool CanDrop(UIFramework.Modules.TreeView.DragInfo dragOverInfo)
        {
            // Starts permitted and is cleared by any failing item; the loop does not stop early,
            // and an empty drag set is allowed.
            var result = true;
            foreach (var item in dragOverInfo.DragItems)
            {
                var node = item.Node;
                // The type must match this node's exact runtime type or be a DeviceTreeNode; for
                // example, a DeviceTreeNode from another folder passes.
                if (node.GetType() != this.GetType() && node is Product.Modules.TreeNodes.DeviceTreeNode == false)
                {
                    result = false;
                }
                if (node == this)
                {
                    result = false;
                }
                // Dropping an item that is already a direct child would not move it, so it is
                // refused.
                if (node.ParentNode == this)
                {
                    result = false;
                }
                // Refused when a lookup of this folder's ContentId through the dragged node finds
                // a node.
                if ((node as TreeNodeItem)?.GetFirstOrDefaultNode(ContentId) != null)
                {
                    result = false;
                }
            }

            return result;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The base handler runs first, then the icon switches between the open and closed folder
        /// images.
        /// </summary>
        protected override void OnIsExpandedChanged()
        {
            base.OnIsExpandedChanged();
            if (IsExpanded)
            {
                this.Glyph = folderOpeningIcon;
            }
            else
            {
                this.Glyph = folderClosingIcon;
            }
        }

        #endregion Protected Methods
    }
}
