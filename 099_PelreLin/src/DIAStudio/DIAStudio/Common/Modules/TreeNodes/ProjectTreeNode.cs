using PelreLin.DranoVel.DranoVel.Common.Modules.TreeNodes;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Project;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.ComponentModel;
using static PelreLin.DranoVel.Project.Project;

namespace PelreLin.DIAStudio.DIAStudio.Common.Modules.TreeNodes
{
    /// <summary>
    /// DIAStudio根節點
    /// </summary>
    /// <seealso cref="PelreLin.DIAStudio.UIFramework.Modules.TreeView.TreeNodeItem" />
    public class ProjectTreeNode : TreeNodeItem
    {
        /// <summary>
        /// The project
        /// </summary>
        private IProject project;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectTreeNode"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public ProjectTreeNode(IProject project)
        {
            // The project must not be null; its ContentID is read before any check.
            this.ContentId = project.ContentID;
            // 設置圖標
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/" + @"Resources/Images/Platform/BOP_Project.ico"));

            // 設置右鍵菜單
            this.ContextMenuViewModel = new ProjectContextMenuViewModel(this);
            this.IsEnabled = true;
            this.IsEnableRename = false;
            this.project = project;
            // The node subscribes to the project and never unsubscribes, so the project keeps this
            // node alive.
            this.project.PropertyChanged += Project_PropertyChanged;
        }

        /// <summary>
        /// 顯示在結構樹上的名稱
        /// </summary>
        public override string DisplayName
        {
            get => this.project?.DisplayName;

            set
            {
                // Empty names are ignored, so the project name can never be cleared from the tree.
                if (this.project != null && !string.IsNullOrEmpty(value))
                {
                    this.project.DisplayName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the edit.
        /// </summary>
        /// <value>
        /// The name of the edit.
        /// </value>
        public override string EditName
        {
            get { return base.EditName; }
            set { base.EditName = value; }
        }

        /// <summary>
        /// 根據指定的命令返回命令捕獲器
        /// </summary>
        /// <param name="command">命令ViewModle</param>
        /// <returns>命令的具體捕獲器</returns>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return base.GetCommandHandler(command);
        }

        /// <summary>
        /// Gets the project.
        /// </summary>
        /// <value>
        /// The project.
        /// </value>
        public IProject Project
        {
            get
            {
                return this.project;
            }
        }

        /// <summary>
        /// Determines can be Drag the specified drag over information.
        /// </summary>
        /// <param name="dragOverInfo">The drag over information.</param>
        /// <returns>
        ///   <c>true</c> if this instance can drag the specified drag over information; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanDrag(DragInfo dragOverInfo)
        {
            // Any one dragged item that fails a rule blocks the whole drag.
            bool canAccept = true;
            foreach (var dragItem in dragOverInfo.DragItems)
            {
                var nodeItem = dragItem.Node;
                // Only devices and virtual folders may be moved here.
                if (!(nodeItem is DeviceTreeNode || nodeItem is VirtualFolderTreeNode))
                {
                    canAccept = false;
                }

                if (nodeItem == this)
                {
                    canAccept = false;
                }

                // An item already directly under this project gives no move.
                if (nodeItem.ParentNode == this)
                {
                    canAccept = false;
                }

                // Rejects an item that contains this project somewhere below it, which would make
                // a cycle.
                if ((nodeItem as TreeNodeItem)?.GetFirstOrDefaultNode(this.ContentId) != null)
                {
                    canAccept = false;
                }
            }

            return canAccept;
        }

        /// <summary>
        /// Determines whether this instance can drop the specified drag over information.
        /// </summary>
        /// <param name="dragOverInfo">The drag over information.</param>
        /// <returns>
        ///   <c>true</c> if this instance can drop the specified drag over information; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanDrop(DragInfo dragOverInfo)
        {
            // Uses the same rules as CanDrag, so every drag that can start here can also drop
            // here.
            bool canAccept = true;
            foreach (var dragItem in dragOverInfo.DragItems)
            {
                var nodeItem = dragItem.Node;
                if (!(nodeItem is DeviceTreeNode || nodeItem is VirtualFolderTreeNode))
                {
                    canAccept = false;
                }

                if (nodeItem == this)
                {
                    canAccept = false;
                }

                if (nodeItem.ParentNode == this)
                {
                    canAccept = false;
                }

                if ((nodeItem as TreeNodeItem)?.GetFirstOrDefaultNode(this.ContentId) != null)
                {
                    canAccept = false;
                }
            }

            return canAccept;
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Project control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the project's rename so the tree label refreshes; it relies on the project
            // raising the name "DisplayName".
            if (e.PropertyName == nameof(this.DisplayName))
            {
                this.RaisePropertyChanged(() => this.DisplayName);
            }
        }
    }
}
