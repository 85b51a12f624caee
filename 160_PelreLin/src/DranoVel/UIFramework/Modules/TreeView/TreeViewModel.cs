/*
 * Left-docked layout panel that exposes the shared ITreeViewManager's root nodes and selections
 * for binding. It owns no tree state. SelectedItem and SelectedItems read and write through to the
 * manager, and the view model raises its own change notification only when the change passes
 * through it.
 */
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    public class TreeViewModel : LayoutPanelViewModel
    {
        private ITreeViewManager treeViewManager;
        protected override LayoutPanelPosition WorkspaceName => LayoutPanelPosition.Left;

        public override string ObjectName
        {
            get { return "TreeViewPanel"; }
        }
        public bool AllowDragDrop
        {
            get { return GetProperty(() => AllowDragDrop); }
            set { SetProperty(() => AllowDragDrop, value); }
        }

        /// <summary>
        /// Separate from the manager's IsEnableEditing. Setting one does not change the other.
        /// </summary>
        public bool IsEnableEditing { get; set; } = true;

        public TreeViewModel(ITreeViewManager manager)
        {
            Key = "EPT_PROJECTEXPLORER";
            treeViewManager = manager;
            AllowDragDrop = true;
        }

        public ObservableCollection<ITreeNodeItem> TreeNodeItems => treeViewManager.TreeNodeItems;

        public ITreeNodeItem SelectedItem
        {
            get => treeViewManager.SelectedItem;
            set
            {
                // Compared with the manager's current value. A selection made directly on the
                // manager raises no notification from this view model.
                if (!ReferenceEquals(treeViewManager.SelectedItem, value))
                {
                    treeViewManager.SelectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                }
            }
        }

        public ObservableCollection<ITreeNodeItem> SelectedItems
        {
            get { return treeViewManager.SelectedItems; }
            // Replaces the manager's collection reference, so code holding the old collection no
            // longer sees selection updates.
            set { treeViewManager.SelectedItems = value; }
        }

        public ITreeViewManager TreeViewManager => treeViewManager;

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
