/*
 * Holds one node of a bindable tree, with its child nodes kept in an observable collection whose
 * change handler sets each added child's ParentNode to this node and clears it on removal.
 * Expanding a node also expands every ancestor, and disabling a node collapses it. ApplySearchText
 * walks the tree depth-first with a stack of ancestors, hiding nodes whose DisplayName lacks the
 * search text and revealing the ancestors of those that match. Clone makes a copy by a binary
 * serialize and deserialize round trip, and Dispose recurses into the children before releasing
 * delegates.
 */
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
	/// <summary>
	/// BinaryFormatter only serializes types marked with this attribute, and Clone passes the node
	/// through it.
	/// </summary>
	[Serializable]
	public class DIATreeNodeItem : UIViewModelBase, IDIATreeNodeItem, IDisplayModel, Globalization.IKeyword, System.ComponentModel.INotifyPropertyChanged, Commands.ICommandRerouter, IDisposable
	{
		#region Public Properties

		/// <summary>
		/// The setter ignores its value, so the format always stays DATA_FORMATE; the tree view
		/// model compares this string with the formats in drag data before it accepts a drop.
		/// </summary>
		public virtual string Data_Formate { get { return DATA_FORMATE; } set { } }
        public virtual System.Type ItemType
        {
            get
            {
                return GetProperty<System.Type>(() => ItemType);
            }
            set
            {
                SetProperty<System.Type>(() => ItemType, value);
            }
        }

        /// <summary>
        /// NodeType starts as this class's Type, but any object may be stored in it.
        /// </summary>
        private object datatype = typeof(DIATreeNodeItem);

        public virtual object NodeType { get { return datatype; } set { datatype = value; } }

		public virtual string EditName
		{
			get
			{
				// An empty edit name falls back to DisplayName: with editName null and DisplayName
				// "A", EditName reads "A".
				return string.IsNullOrEmpty(editName) ? DisplayName : editName;
			}
			set
			{
				// OnChangeDisplay copies a changed edit name into DisplayName, so renaming through
				// EditName renames the node.
				SetProperty<string>(ref editName, value, "EditName", OnChangeDisplay);
			}
		}
		
		public bool AllowDrag
		{
			get
			{
				return GetProperty(() => AllowDrag);
			}
			set
			{
				SetProperty(() => AllowDrag, value);
			}
		}
		public bool AllowDrop
		{
			get
			{
				return GetProperty(() => AllowDrop);
			}
			set
			{
				SetProperty(() => AllowDrop, value);
			}
		}

		public object ParentContentID { get; set; }

		public bool IsExpanded
		{
			get
			{
				return GetProperty<bool>(() => IsExpanded);
			}
			set
			{
				// OnIsExpandedChanged runs after each change, so expanding this node also expands
				// its ancestors.
				SetProperty(() => IsExpanded, value, OnIsExpandedChanged);
			}
		}

        public string Series { get; set; } = "";

		public bool IsEnabled
		{
			get
			{
				return GetProperty<bool>(() => IsEnabled);
			}
			set
			{
				SetProperty(() => IsEnabled, value ,OnIsEnabledChanged);
			}
		}

		public bool IsFristFocus
		{
			get { return GetProperty<bool>(() => IsFristFocus); }
			set { SetProperty<bool>(() => IsFristFocus, value); }
		}

		public bool IsVisibility
		{
			get { return GetProperty<bool>(() => IsVisibility); }
			set { SetProperty<bool>(() => IsVisibility, value); }
		}

		public Action DoubleClick
		{
			get { return GetProperty<Action>(() => DoubleClick); }
			set { SetProperty<Action>(() => DoubleClick, value); }
		}

		public ContextMenuViewModel ContextMenuViewModel
		{
			get { return GetProperty<ContextMenuViewModel>(() => ContextMenuViewModel); }
			set { SetProperty<ContextMenuViewModel>(() => ContextMenuViewModel, value); }
		}
		#endregion

		#region Properties

		/// <summary>
		/// Each node gets a fresh Guid unless a constructor or Create supplies an ID;
		/// GetFirstOrDefaultNode compares IDs with Equals, so boxed Guids match by value.
		/// </summary>
		public object ContentID { get; set; } = Guid.NewGuid();

		public object DisplayContent
		{
			get { return GetProperty<object>(() => DisplayContent); }
			set { SetProperty<object>(() => DisplayContent, value); }
		}

		public const string DATA_FORMATE = "DIATreeNodeItem";
		#endregion

		#region Events

		public event EventHandler Copied;
		public event EventHandler Pasted;
		public event EventHandler Deleted;
		public event EventHandler Cutted;
		#endregion

		#region method
		/// <summary>
		/// 添加子节点
		/// </summary>
		public void AddChildItem(IDIATreeNodeItem item)
		{
			// The collection's change handler sets item.ParentNode to this node, so callers need
			// not link it themselves.
			nodes.Add(item);
			
		}

		public void InsertChildItem(int index, IDIATreeNodeItem item)
		{
			nodes.Insert(index, item);
		}

		public void RemoveChildItem(int index)
		{
			// Removal through the collection clears the removed child's ParentNode.
			nodes.RemoveAt(index);
		}

		public void RemoveChildItem(IDIATreeNodeItem item)
		{
			nodes.Remove(item);
		}

		/// <summary>
		/// The copy includes every serialized field, child nodes among them, and keeps the same
		/// ContentID as the original, so an ID search over a tree that holds both can return either
		/// one.
		/// </summary>
		public IDIATreeNodeItem Clone()
		{
			var stream = SerializeDeserialize.SerializeToStream(this);
			var result = SerializeDeserialize.DeserializeFromStream(stream) as IDIATreeNodeItem;
			return result;
		}
		/// <summary>
		/// Depth-first, pre-order search: this node is checked before its children, and the first
		/// match found is returned, or null if none matches. It walks Nodes, so it does not search
		/// children while AllChildrenHidden is set.
		/// </summary>
		public IDIATreeNodeItem GetFirstOrDefaultNode(object targetContentId)
		{
			IDIATreeNodeItem result = null;
			if (!this.ContentID.Equals(targetContentId))
			{
				foreach (var item in this.Nodes)
				{
					var node = item.GetFirstOrDefaultNode(targetContentId);
					if (node != null)
					{
						return node;
					}
				}
			}
			else
			{
				result = this;
			}
			return result;
		}
		/// <summary>
        /// 获取树节点的从顶至本节点的节点层级信息, 由顶至本节点间以 " > " 间隔
        /// </summary>
        /// <returns>树节点的层级信息, 由顶至本节点间以 " > " 间隔.</returns>
        public string GetTreeNodeLayerDisplayName()
        {
            var result = new StringBuilder();

            result.Append(this.DisplayName);

            // Climbs toward the root and prepends each parent: for root "Root", parent "A" and
            // this node "B", the text grows from "B" to "A > B" to "Root > A > B".
            for (IDIATreeNodeItem itemParent = this; itemParent.ParentNode != null; itemParent = itemParent.ParentNode)
            {
                IDIATreeNodeItem parentNode = itemParent.ParentNode;

                result.Insert(0, parentNode.DisplayName + " > ");
            }

            return result.ToString();
        }


        /// <summary>
        /// Call on a root with an empty stack; each node pushes itself before recursing and pops
        /// afterwards, so the stack always holds exactly the current node's ancestors. A node
        /// hidden here can be made visible again later, when one of its descendants matches.
        /// </summary>
        public void ApplySearchText(string search, Stack<DIATreeNodeItem> ancestors)
        {
            if (IsCriteriaMatched(search))//檢查搜尋條件，如果符合
            {
                IsVisibility = true;

                // Stack enumeration starts at the top, so the nearest parent is handled first and
                // the root last.
                foreach(DIATreeNodeItem ancestor in ancestors)//      通過它的所有祖先
                {
                    ancestor.IsVisibility = true;//, ensuring that they are visible and expanded
                    // With an empty search every node matches, so this collapses the ancestors
                    // instead of expanding them.
                    ancestor.IsExpanded = !string.IsNullOrEmpty(search);//  ensuring that they are visible and expanded
                    // Hides leaf nodes under the ancestor that do not match, so the revealed
                    // branch shows only matching leaves.
                    CheckChildren(search, ancestor);
                }

                IsExpanded = false;
            }
            else
            {
                IsVisibility = false;//否則設置   為隱藏狀態
            }

            ancestors.Push(this);//將此項目   壓入堆棧

            // Uses the nodes field and not Nodes, so children are filtered even while
            // AllChildrenHidden is set.
            foreach (IDIATreeNodeItem child in nodes)//   遍歷所有子節點

                child.ApplySearchText(search, ancestors);//   遞歸調用

            ancestors.Pop();
        }

		/// <summary>
		/// Ignores this node and climbs from item to the top of its tree; an item with no parent is
		/// returned as its own root.
		/// </summary>
		public IDIATreeNodeItem GetFirstParentNode(IDIATreeNodeItem item)
		{
			IDIATreeNodeItem node = null;

			if (item.ParentNode != null)
			{
				node = GetFirstParentNode(item.ParentNode);
			}
			else
			{
				node = item;
			}

			return node;
		}
		
		protected virtual void OnIsExpandedChanged()
		{
			// 一旦本节点展开，父节点也跟着展开，本节点关闭，父节点不变
			if (this.IsExpanded == true)
			{
				ExpandParentNode(this);
			}
		}

		/// <summary>
		/// Each step sets the parent's IsExpanded, continuing until a node has no parent.
		/// </summary>
		private void ExpandParentNode(IDIATreeNodeItem node)
		{
			if (node.ParentNode != null)
			{
				node.ParentNode.IsExpanded = true;
				ExpandParentNode(node.ParentNode);
			}
		}

		protected virtual void OnIsEnabledChanged()
		{
			if (this.IsEnabled == false)
			{
				// Re-enabling does not restore the earlier expansion state.
				this.IsExpanded = false;
			}
		}

		private void OnChangeDisplay()
		{
			// Because EditName falls back to DisplayName, setting EditName to null or empty leaves
			// DisplayName unchanged.
			if (!string.Equals(DisplayName, EditName))
			{
				DisplayName = EditName;
			}
		}

		public void Copy()
		{
		}

		public void Paste()
		{
		}

		public void Cut()
		{
		}

		public void Delete()
		{
			// Detaching first clears this node's ParentNode through the parent's collection
			// handler.
			if (ParentNode != null)
			{
				ParentNode.RemoveChildItem(this);
			}
			if (nodes.Count() > 0)
			{
				// Iterates over a copy because each child's Delete removes it from this node's
				// collection, which would otherwise change during enumeration. Children raise
				// their Deleted events before this node raises its own.
				foreach (IDIATreeNodeItem child in new List<IDIATreeNodeItem>(nodes))
				{
					child.Delete();
				}
			}
			Deleted?.Invoke(this, EventArgs.Empty);
		}

        public static DIATreeNodeItem Create(string header, string iconSource = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null)
        {
            return Create(Guid.NewGuid(), header, iconSource, contextMenuViewModel, toolTip);
        }

        public static DIATreeNodeItem Create(object contentId, string header, string iconSource = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null)
        {
            // A null or empty icon path gives no glyph; otherwise the path may be relative or
            // absolute.
            ImageSource imageSource = string.IsNullOrEmpty(iconSource) ? null : new BitmapImage(new System.Uri(iconSource, UriKind.RelativeOrAbsolute));
            var result = new DIATreeNodeItem(contentId, header, imageSource, contextMenuViewModel, toolTip);
            return result;
        }

        /// <summary>
        /// 获取选择的 Command 处理类（从节点的右键菜单获取）
        /// </summary>
        /// <param name="command">命令 CommandViewModel.</param>
        /// <returns>处理 Command 命令的类实体</returns>
        public Commands.ICommandHandler GetCommandHandler(Commands.CommandViewModel command)
        {
            // Returns null when the node has no context menu.
            return ContextMenuViewModel?.GetCommandHandler(command);
        }

        public DIATreeNodeItem()
		{
			nodes = new ObservableCollection<IDIATreeNodeItem>();
			// Subscribing before any child is added keeps ParentNode links set from the first
			// insertion.
			nodes.CollectionChanged += Nodes_CollectionChanged;
			IsVisibility = true;
			IsEnabled = true;
		}

		public DIATreeNodeItem(string header, ImageSource icon = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null)
            : this(Guid.NewGuid(), header, icon, contextMenuViewModel, toolTip)
		{
		}

		public DIATreeNodeItem(object contentId, string header, ImageSource icon = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null)
            : this()
		{
			ContentID = contentId;
			DisplayName = header;
			Glyph = icon;
			ContextMenuViewModel = contextMenuViewModel;
			ToolTip = toolTip;
		}

		public System.Collections.Generic.IEnumerable<IDIATreeNodeItem> Nodes
		{
			get
			{
				// The empty dummy collection lets a bound view show no children while the real
				// children stay in nodes.
				if (AllChildrenHidden)
				{
					return dummyNodes;
				}
				return nodes;
			}
		}

		public bool AllChildrenHidden
		{
			get
			{
				return GetProperty<bool>(() => AllChildrenHidden);
			}
			set
			{
				SetProperty<bool>(() => AllChildrenHidden, value, () => OnAllChildrenHiddenChanged());
			}
		}

        private void OnAllChildrenHiddenChanged()
        {
            // Bindings read Nodes, and its value depends on AllChildrenHidden, so they must be
            // told to read it again.
            RaisePropertyChanged("Nodes");
        }

        public IDIATreeNodeItem ParentNode { get; set; }

		public Action<Key> KeyDown { get; set; }

		public FrameworkElement ToolTip
		{
			get
			{
				return GetProperty<FrameworkElement>(() => ToolTip);
			}
			set
			{
				SetProperty<FrameworkElement>(() => ToolTip, value);
			}
		}

		public bool IsEnableToolTip
		{
			get { return GetProperty<bool>(() => IsEnableToolTip); }
			set { SetProperty<bool>(() => IsEnableToolTip, value); }
		}

		public bool IsEnableRename
		{
			get { return GetProperty<bool>(() => IsEnableRename); }
			set { SetProperty<bool>(() => IsEnableRename, value); }
		}

		public bool EnableCopy
		{
			get
			{
				return GetProperty<bool>(() => EnableCopy);
			}
			// Only subclasses can switch the edit operations on or off.
			protected set
			{
				SetProperty<bool>(() => EnableCopy, value);
			}
		}

		public bool EnablePaste
		{
			get
			{
				return GetProperty<bool>(() => EnablePaste);
			}
			protected set
			{
				SetProperty<bool>(() => EnablePaste, value);
			}
		}

		public bool EnableCut
		{
			get
			{
				return GetProperty<bool>(() => EnableCut);
			}
			protected set
			{
				SetProperty<bool>(() => EnableCut, value);
			}
		}

		public bool EnableDelete
		{
			get
			{
				return GetProperty<bool>(() => EnableDelete);
			}
			protected set
			{
				SetProperty<bool>(() => EnableDelete, value);
			}
		}

		public bool IsCutting
		{
			get { return GetProperty<bool>(() => IsCutting); }
			set { SetProperty<bool>(() => IsCutting, value); }
		}

		//帮助函数，检查搜索条件是否匹配
		private bool IsCriteriaMatched(string search)
		{
			return string.IsNullOrEmpty(search) || this.DisplayName.Contains(search, StringComparison.OrdinalIgnoreCase);//没有搜索时展示节点，否则按显示名称匹配搜索条件
		}

		//Helper function to check the children of the parent
		//After checking the direct children of the ancestor, we need to check all the descendants of each direct child
		//For this, we recursively call this function
		private void CheckChildren(string search, DIATreeNodeItem parent)
		{
			// Assumes every child is a DIATreeNodeItem, since the cast result is used without a
			// null check.
			foreach (IDIATreeNodeItem child in parent.Nodes)
			{
				DIATreeNodeItem subchild = child as DIATreeNodeItem;
                if (!subchild.nodes.Any() && !subchild.IsCriteriaMatched(search))
                {
                    subchild.IsVisibility = false;
                }

				CheckChildren(search, subchild);
			}
		}

		/// <summary>
		/// Hook for subclasses; it runs after the ParentNode links for the change have been
		/// updated.
		/// </summary>
		protected virtual void OnNodeChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
		}
		#endregion

		#region Members
		private ObservableCollection<IDIATreeNodeItem> nodes;

		private ObservableCollection<IDIATreeNodeItem> dummyNodes = new ObservableCollection<IDIATreeNodeItem>();

		private string editName;

		#endregion

        #region Event
        private void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    (item as IDIATreeNodeItem).ParentNode = this;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                // The null check covers Reset, which carries no OldItems when raised by Clear.
                if(e.OldItems != null)
                {
                    foreach (var item in e.OldItems)
                    {
                        (item as IDIATreeNodeItem).ParentNode = null;
                    }
                }
            }
            OnNodeChanged(sender, e);
        }
        #endregion

		#region IDisposable
		protected override void OnDispose()
		{
			// Each child's Dispose recurses through its own subtree; clearing runs before the
			// handler is removed, so the Reset reaches the handler once more.
			if (nodes != null)
			{
				foreach (var node in nodes)
				{
					node.Dispose();
				}
				nodes.Clear();
				nodes.CollectionChanged -= Nodes_CollectionChanged;
				nodes = null;
			}

			if (KeyDown != null)
			{
				KeyDown = null;
			}

			if (DoubleClick != null)
			{
				DoubleClick = null;
			}

			base.OnDispose();
		}
		#endregion
	}

    public class SerializeDeserialize
    {
        /// <summary>
        /// The stream's position is left at its end; DeserializeFromStream rewinds it, so the
        /// returned stream can be passed there directly. The caller owns the stream.
        /// </summary>
        public static MemoryStream SerializeToStream(System.Object o)
        {
            MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, o);
            return stream;
        }
        public static System.Object DeserializeFromStream(MemoryStream stream)
        {

            BinaryFormatter formatter = new BinaryFormatter();
            stream.Seek(0, SeekOrigin.Begin);
            System.Object o = formatter.Deserialize(stream);
            return o;
        }
    }
}
