using PelreLin.DranoVel.DranoVel.Common.Modules.TreeNodes;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Project;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.ComponentModel;

namespace PelreLin.DIAStudio.DIAStudio.Common.Modules.TreeNodes
{
    /// <summary>
    /// Solution 樹節點Model
    /// </summary>
    /// <seealso cref="PelreLin.DIAStudio.UIFramework.Modules.TreeView.TreeNodeItem" />
    public class SolutionTreeNode : TreeNodeItem
    {
        /// <summary>
        /// The solution
        /// </summary>
        private ISolution solution;

        /// <summary>
        /// Initializes a new instance of the <see cref="SolutionTreeNode"/> class.
        /// </summary>
        /// <param name="solution">The solution.</param>
        public SolutionTreeNode(ISolution solution)
        {
            this.ContentId = solution.ContentID;

            // 設置圖標
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/" + @"Resources/Images/ElementPart/project.png"));

            // 設置右鍵菜單
            this.ContextMenuViewModel = new SolutionContextMenuViewModel(this);
            this.IsEnabled = true;
            this.IsEnableRename = false;

            this.solution = solution;
            // Subscribed for the node's lifetime with no unsubscribe, so the solution keeps this
            // node alive.
            this.solution.PropertyChanged += Solution_PropertyChanged;
        }

        /// <summary>
        /// 顯示在結構樹上的名稱
        /// </summary>
        public override string DisplayName
        {
            get => this.solution?.DisplayName;

            set
            {
                // Unlike the project node, an empty or null name is passed on to the solution.
                if (this.solution != null)
                {
                    this.solution.DisplayName = value;
                }
            }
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

        public override void Paste()
        {
            // Pasting onto the solution node does nothing, overriding any base paste behaviour.
            return;
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Solution control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Solution_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only DisplayName changes are forwarded to the tree; other solution changes are
            // ignored.
            if (e.PropertyName == nameof(this.DisplayName))
            {
                this.RaisePropertyChanged(() => this.DisplayName);
            }
        }
    }
}
