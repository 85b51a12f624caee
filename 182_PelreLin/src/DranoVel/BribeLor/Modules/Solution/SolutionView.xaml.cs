/*
 * Hosts the project tree and the preview block. The constructor builds a SolutionExplorerViewModel
 * from the tree's manager and a solution manager, then makes it the DataContext. The
 * IsProjectTreePreviewVisible property shows or collapses the preview block. During drag and drop,
 * each dragged node is paired with its device and wrapped in a DragInfo with the drop target type,
 * so the target node can decide whether to accept the drop and then carry it out.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.UI;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using TreeView = PelreLin.DranoVel.UIFramework.Modules.TreeView.TreeView;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.DragDrop;
using DevExpress.Xpf.Grid.TreeList;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// SolutionView.xaml 的交互逻辑
    /// </summary>
    public partial class SolutionView : UserControl
    {
        /// <summary>
        /// Created once in the constructor and shared by the drag helper and the Loaded handler.
        /// </summary>
        private SolutionExplorerViewModel viewModel;

        /// <summary>
        /// Defaults to false; the change callback forwards the new value to the instance method
        /// that toggles ProjectTreePreviewBlock.
        /// </summary>
        public static readonly DependencyProperty IsProjectTreePreviewVisibleProperty = DependencyProperty.Register("IsProjectTreePreviewVisible", typeof(bool), typeof(SolutionView), new FrameworkPropertyMetadata(false, OnIsProjectTreePreviewVisibleChanged));
        /// <summary>
        /// 新建工程树预览的可见性
        /// </summary>
        public bool IsProjectTreePreviewVisible
        {
            get { return (bool)GetValue(IsProjectTreePreviewVisibleProperty); }
            set { SetValue(IsProjectTreePreviewVisibleProperty, value); }
        }

        /// <summary>
        /// 获取当前工程树中选中的节点
        /// </summary>
        public ITreeNodeItem SelectedItem { get { return treeView.TreeViewManager.SelectedItem; } }

        /// <summary>
        /// Resolves the solution manager from the Caliburn.Micro IoC container, so the control can
        /// be created without arguments, for example from XAML.
        /// </summary>
        public SolutionView()
            : this(IoC.Get<PelreLin.DranoVel.Project.ISolutionManager>())
        {

        }

        public SolutionView(PelreLin.DranoVel.Project.ISolutionManager manager)
        {
            // Must come first, since treeView and ProjectTreePreviewBlock exist only after it and
            // the view model needs treeView.TreeViewManager.
            InitializeComponent();

            viewModel = new SolutionExplorerViewModel(treeView.TreeViewManager, manager);
            this.DataContext = viewModel;

            // WPF does not call the change callback for an unchanged default, so this call applies
            // the initial state; with the default false the preview starts collapsed.
            OnIsProjectTreePreviewVisibleChanged(IsProjectTreePreviewVisible);

            // Registering layout panel events is deferred until the control is loaded.
            this.Loaded += SolutionView_Loaded;
        }

        /// <summary>
        /// 工程树预览标志变化时处理预览视图的可见情况
        /// </summary>
        /// <param name="isVisible"></param>
        protected void OnIsProjectTreePreviewVisibleChanged(bool isVisible)
        {
            this.ProjectTreePreviewBlock.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Returns one DragItem per node, in input order, each carrying the device the view model
        /// maps to that node; no nodes gives an empty list.
        /// </summary>
        private IEnumerable<DragItem> GetNodeDragInfo(IEnumerable<ITreeNodeItem> nodes)
        {
            var items = new List<DragItem>();

            foreach (var node in nodes)
            {
                items.Add(new DragItem(node, viewModel.GetDevice(node)));
            }

            return items;
        }

        void SolutionView_Loaded(object sender, RoutedEventArgs e)
        {
            treeView.RegisterLayoutPanelEvent(viewModel);
        }

        private void treeView_DragOver(object sender, TreeListDragOverEventArgs e)
        {
            var targetItem = e.TargetNode?.Content as ITreeNodeItem;
            // Only a drop into a node is considered; drops before or after rows, or over no node,
            // are refused and the drag hint is hidden.
            if (targetItem != null && TreeView.ChangeTargetType(e.DropTargetType) == DropTargetType.InsertRowsIntoNode)
            {
                var draggedNodes = TreeView.GetNodes(e.DraggedRows, e.Manager);
                var dragInfos = new DragInfo(GetNodeDragInfo(draggedNodes), TreeView.ChangeTargetType(e.DropTargetType));
                // The target node alone decides, based on the dragged items and the drop type.
                e.AllowDrop = targetItem.CanDrag(dragInfos);
                e.Handled = true;
            }
            else
            {
                e.ShowDragInfo = false;
                e.AllowDrop = false;
                e.Handled = true;
            }
        }

        private void treeView_Drop(object sender, TreeListDropEventArgs e)
        {
            var targetItem = e.TargetNode?.Content as ITreeNodeItem;
            // Unlike DragOver, the drop type is not checked here; it is passed in DragInfo for the
            // target node to handle.
            if (targetItem != null)
            {
                var draggedNodes = TreeView.GetNodes(e.DraggedRows, e.Manager);
                var dragInfos = new DragInfo(GetNodeDragInfo(draggedNodes), TreeView.ChangeTargetType(e.DropTargetType));
                targetItem.Drop(dragInfos);
                e.Handled = true;
            }
        }

        private void treeView_CopyingToClipboard(object sender, TreeListCopyingToClipboardEventArgs e)
        {
        }

        private void treeView_PastingFromClipboard(object sender, PastingFromClipboardEventArgs e)
        {
        }

        /// <summary>
        /// Casts the sender back to the control and passes the new bool value to the instance
        /// overload.
        /// </summary>
        private static void OnIsProjectTreePreviewVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SolutionView).OnIsProjectTreePreviewVisibleChanged((bool)e.NewValue);
        }

        private void treeView_DragOver(object sender, System.Windows.DragEventArgs e)
        {

        }

        private void treeView_Drop(object sender, System.Windows.DragEventArgs e)
        {

        }
    }
}
