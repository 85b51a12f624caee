/*
 * Holds the tree's root-level nodes, the current and multiple selections, and the list of nodes
 * marked as cut. It forwards view actions such as focusing the selection, font size and column
 * fitting to TreeViewService. The MEF export with shared creation gives one instance to every
 * importer. Changing SelectedItem calls TreeViewService without a null check, so the service must
 * be assigned before any selection is made.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    /// <summary>
    /// Shared creation means one instance per MEF container, so each panel importing
    /// ITreeViewManager sees the same tree and selection.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ITreeViewManager))]
    public class TreeViewManager : ITreeViewManager
    {
        private BindableCollection<ITreeNodeItem> treeNodeItems;
        private ITreeNodeItem selectedItem;
        
        /// <summary>
        /// Created lazily as a List. AddCutNode and ClearCutNodes cast it to IList to change it.
        /// </summary>
        private IEnumerable<ITreeNodeItem> cutNodes;
        

        private ObservableCollection<ITreeNodeItem> selectedItems;

        public ITreeNodeItem SelectedItem
        {
            get => selectedItem;
            set
            {
                // Uses reference comparison, so only a different object runs the change logic,
                // even if the objects are equal.
                if (!ReferenceEquals(selectedItem, value))
                {
                    var oldValue = selectedItem;
                    selectedItem = value;
                    OnSelectedItemChaged(oldValue, value);
                }
            }
        }

        public ObservableCollection<ITreeNodeItem> TreeNodeItems => treeNodeItems;

        public ITreeViewService TreeViewService { get; set; }

        public bool IsEnableEditing { get; set; } = true;

        public IEnumerable<ITreeNodeItem> CutNodes
        {
            get
            {
                if (cutNodes == null)
                {
                    cutNodes = new List<ITreeNodeItem>();
                }
                return cutNodes;
            }
        }


        public ObservableCollection<ITreeNodeItem> SelectedItems
        {
            get { return selectedItems; }
            set
            {
                selectedItems = value;
            }
        }

        public TreeViewManager()
        {
            treeNodeItems = new UIObservableCollection<ITreeNodeItem>();
            treeNodeItems.CollectionChanged += TreeNodeItems_CollectionChanged;
            selectedItems = new ObservableCollection<ITreeNodeItem>();
        }

        /// <summary>
        /// Reset arguments carry no item lists, so the remove and add handlers are run over the
        /// items currently in the collection.
        /// </summary>
        private void TreeNodeItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    e.NewItems.OfType<ITreeNodeItem>().Apply(OnItemAdded);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    e.OldItems.OfType<ITreeNodeItem>().Apply(OnItemRemoved);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    e.OldItems.OfType<ITreeNodeItem>().Apply(OnItemRemoved);
                    e.NewItems.OfType<ITreeNodeItem>().Apply(OnItemAdded);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    treeNodeItems.Apply(OnItemRemoved);
                    treeNodeItems.Apply(OnItemAdded);
                    break;
                default:
                    return;
            }
        }

        protected virtual void OnSelectedItemChaged(ITreeNodeItem oldItem, ITreeNodeItem newItem)
        {
            // The service focuses the new item before subscribers are told, including when the new
            // item is null.
            TreeViewService.FocusSelectItem(newItem);
            this.SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(this, oldItem, newItem));
        }

        public event SelectedItemChangedEventHandler SelectedItemChanged;

        private void OnItemAdded(ITreeNodeItem item)
        {
            this.TreeNodeItems.Contains(item);
        }

        private void OnItemRemoved(ITreeNodeItem item)
        {
            
        }

        /// <summary>
        /// Searches only the flat TreeNodeItems collection for items whose ParentContentId equals
        /// this item's ContentId, then recurses. Direct children come first, then their
        /// descendants. For example, if A has children B and C and B has child D, the result is [B,
        /// C, D].
        /// </summary>
        private IEnumerable<ITreeNodeItem> GetChilds(ITreeNodeItem item)
        {
            var childs = new List<ITreeNodeItem>(TreeNodeItems.Where(treeNode => treeNode.ParentContentId.Equals(item.ContentId)));
            var temp = new List<ITreeNodeItem>();
            foreach (var c in childs)
            {
                var t = GetChilds(c);
                if (t != null)
                {
                    temp.AddRange(t);
                }
            }
            if (temp != null)
            {
                childs.AddRange(temp);
            }
            return childs;
        }

        public void AddNode(ITreeNodeItem node)
        {
            // The single-node overload skips nodes already present. The enumerable overload adds
            // without checking.
            if (!this.TreeNodeItems.Contains(node))
            {
                this.treeNodeItems.Add(node);
            }

        }

        public void AddNode(IEnumerable<ITreeNodeItem> node)
        {
            this.treeNodeItems.AddRange(node);
        }

        public void RemoveNode(ITreeNodeItem node)
        {
            this.TreeNodeItems.Remove(node);
        }

        public void RemoveNode(IEnumerable<ITreeNodeItem> nodes)
        {
            foreach (ITreeNodeItem node in nodes)
            {
                RemoveNode(node);
            }
        }

        public void ExpandAllTreeNodes()
        {
            // Touches only root-level items. Expanding one also expands its ancestors through
            // TreeNodeItem, but its children are left unchanged.
            foreach (ITreeNodeItem node in this.TreeNodeItems)
            {
                node.IsExpanded = true;
            }
        }

        public void CollapseAllTreeNodes()
        {
            foreach (ITreeNodeItem node in this.TreeNodeItems)
            {
                node.IsExpanded = false;
            }
        }

        /// <summary>
        /// Marks the node's IsCutting for display. Adding the same node twice lists it twice.
        /// </summary>
        public void AddCutNode(ITreeNodeItem node)
        {
            (CutNodes as IList<ITreeNodeItem>)?.Add(node);
            node.IsCutting = true;
        }

        public void ClearCutNodes()
        {
            // Flags are reset before the list is emptied, so every listed node is unmarked.
            foreach (var node in CutNodes)
            {
                node.IsCutting = false;
            }
            (CutNodes as IList<ITreeNodeItem>)?.Clear();
        }

        private bool isSolutionLoaded = false;

        public static readonly string NodeName = "ProjectTree";

        private double projectTreeFontSize = 13;

        public double ProjectTreeFontSize
        {
            get
            {
                return projectTreeFontSize;
            }
            set
            {
                // Only an actual change reaches the service. This property raises no
                // PropertyChanged.
                if (value != projectTreeFontSize)
                {
                    projectTreeFontSize = value;
                    OnProjectTreeFontSizeChanged();
                }
            }
        }


        public void OnProjectTreeFontSizeChanged()
        {
            TreeViewService?.SetProjectTreeFontSize(ProjectTreeFontSize);
        }

        public void SetSolutionLoaded(bool state)
        {
            isSolutionLoaded = state;
        }

        public void BestFitTreeViewColumns()
        {
            TreeViewService?.BestFitColumns();
        }

        public bool? CompareViewHandle { get; set; }

        public void Dispose()
        {
            // Only unhooks the collection handler. The nodes themselves are not disposed.
            treeNodeItems.CollectionChanged -= TreeNodeItems_CollectionChanged;
        }
        private void RaiseHandler(object sender, EventHandler handler)
        {
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Refreshes every binding on each root item. Every item must be a TreeNodeItem, because
        /// the as-cast gives null otherwise.
        /// </summary>
        public void RaiseExpenad()
        {
            foreach (var item in TreeNodeItems)
            {
                (item as TreeNodeItem).RaiseAll();
            }
        }
    }
}
