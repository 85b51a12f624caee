/*
 * Holds one node of a tree view and keeps its parent link and its parent's child list in step from
 * both sides: the ParentNode setter adds and removes the node in the parent's Nodes, and the Nodes
 * change handler sets ParentNode on every child added. Copy and Cut put only this node's ContentId
 * and a cut flag on the clipboard. Paste resolves each id to a live node through the
 * ITreeViewManager's TreeViewService taken from IoC. A cut node is then moved under the target,
 * and a copied one is cloned under it. Expanding a node expands each of its ancestors, disabling a
 * node collapses it, and a node whose child list becomes empty collapses itself.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    public class TreeNodeItem : UIViewModelBase, ITreeNodeItem
    {
        /// <summary>
        /// Identity used for clipboard round trips and by GetFirstOrDefaultNode; each instance
        /// starts with its own Guid unless a constructor or ChangeContentID replaces it.
        /// </summary>
        private object contentId = Guid.NewGuid();
        private string editName = string.Empty;
        private bool _isDisposed = false;

        /// <summary>
        /// Starts as "Normal". The NameColor setter raises a change only when the string actually
        /// differs.
        /// </summary>
        private string nameColor = "Normal";
        /// <summary>
        /// Owned by this node: OnDispose disposes it and clears the reference.
        /// </summary>
        public IDIATreeNodeItem libNode { get; set; }
        public ObservableCollection<ITreeNodeItem> Nodes { get; } = new ObservableCollection<ITreeNodeItem>();
        private ITreeNodeItem _parentNode;

        public object ActiveEditor { get; set; }

        public object ParentContentId
        {
            get
            {
                // Null for a node without a parent.
                return ParentNode?.ContentId;
            }
        }

        public object ContentId
        {
            get { return contentId; }
            protected set
            {
                // With object operands, != compares references, so a boxed value equal to the
                // current one is still assigned. This setter raises no change notification.
                if (contentId != value)
                {
                    contentId = value;
                }
            }
        }

        public FrameworkElement ToolTip
        {
            get { return GetProperty(() => ToolTip); }
            set { SetProperty(() => ToolTip, value); }
        }

        private bool isEnableRename = false;
        /// <summary>
        /// Plain flag with no change notification, so bindings do not see updates made after they
        /// first read it.
        /// </summary>
        public bool IsEnableRename
        {
            get
            {
                return isEnableRename;
            }
            set
            {
                if (isEnableRename != value)
                {
                    isEnableRename = value;
                }
            }
        }

        public virtual bool IsExpanded
        {
            get { return GetProperty(() => IsExpanded); }
            // OnIsExpandedChanged runs after every assignment, whatever SetProperty does with an
            // unchanged value.
            set
            {
                SetProperty(() => IsExpanded, value);
                OnIsExpandedChanged();
            }
        }

        public virtual bool IsEnabled
        {
            get { return GetProperty(() => IsEnabled); }
            set
            {
                SetProperty(() => IsEnabled, value, OnIsEnabledChanged);
            }
        }

        public string Notes { get; set; }

        public virtual bool EnableCopy { get; protected set; }

        /// <summary>
        /// Clipboard access can throw when another process holds the clipboard. Each failure
        /// retries recursively while retry is above zero, so retry = 1 gives at most two attempts.
        /// The method returns null if every attempt fails.
        /// </summary>
        private IDataObject TryGetClipboardDataObject(int retry = 1)
        {
            IDataObject result = null;
            try
            {
                result = Clipboard.GetDataObject();
            }
            catch (Exception)
            {
                if (retry > 0)
                {
                    result = TryGetClipboardDataObject(retry = retry - 1);
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the clipboard on every evaluation. It is true only if the clipboard holds a
        /// TreeNodeData list under TreeViewCopyFormat and CanDrag accepts a DragInfo built from the
        /// nodes those ids resolve to. The base CanDrag returns false, so this stays false unless a
        /// subclass overrides CanDrag.
        /// </summary>
        public virtual bool EnablePaste
        {
            get
            {
                var dataObj = TryGetClipboardDataObject(1);

                if (dataObj == null)
                {
                    return false;
                }

                if (dataObj.GetDataPresent(TreeNodeData.TreeViewCopyFormat))
                {
                    var copiedData = dataObj.GetData(TreeNodeData.TreeViewCopyFormat) as List<TreeNodeData>;
                    if (copiedData != null)
                    {
                        List<DragItem> items = new List<DragItem>();
                        foreach (var item in copiedData)
                        {
                            // Ids are resolved at the time of the query, so the result reflects
                            // the tree as it is now, not as it was when copied.
                            var node = IoC.Get<ITreeViewManager>().TreeViewService.GetNodeByContentId(item.ContentId);
                            items.Add(new DragItem(node, null));
                        }

                        DragInfo dragInfo = new DragInfo(items, DropTargetType.None);
                        return this.CanDrag(dragInfo);
                    }
                }
                return false;
            }
        }

        public virtual bool EnableCut { get; protected set; }

        public virtual bool EnableDelete { get; protected set; }

        /// <summary>
        /// Order matters here. The node leaves the old parent's Nodes while _parentNode still
        /// points to the old parent, then it is added to the new parent's Nodes. That add fires the
        /// parent's Nodes_CollectionChanged, which assigns ParentNode = parent again. The
        /// inequality check turns that second assignment into a no-op and stops the recursion.
        /// </summary>
        public ITreeNodeItem ParentNode
        {
            get { return _parentNode; }
            set
            {
                if (_parentNode != value)
                {
                    _parentNode?.Nodes.Remove(this);
                    _parentNode = value;
                    RaisePropertyChanged(nameof(ParentNode));
                    RaisePropertyChanged(nameof(ParentContentId));

                    if (value != null)
                    {
                        // The Contains check keeps the node from appearing twice when the caller
                        // has already inserted it into Nodes.
                        if (!value.Nodes.Contains(this))
                            value.Nodes.Add(this);
                    }
                }
            }
        }
        /// <summary>
        /// Moves this node under newParentNode at position idx. A null parent leaves everything
        /// unchanged. The shared IsMoving flag is raised for the duration of the move.
        /// </summary>
        public void SetParentNode(ITreeNodeItem newParentNode, int idx)
        {
            ITreeNodeItem orgParentNode = ParentNode;

            if (newParentNode == null)
            {
                return;
            }

            newParentNode.IsMoving = true;

            if (orgParentNode != null)
            {
                orgParentNode.Nodes.Remove(this);
            }

            SetProperty(() => ParentNode, newParentNode);
            RaisePropertyChanged(() => ParentContentId);

            // The insert at idx happens only when the node is not yet among the new parent's
            // children.
            if (newParentNode?.Nodes.FirstOrDefault(node => node == this) == null)
            {
                // Collection.Insert throws when idx is greater than Count, so idx is capped to
                // append at the end in that case.
                if (newParentNode != null && newParentNode.Nodes.Count < idx)
                {
                    idx = newParentNode.Nodes.Count;
                }

                newParentNode?.Nodes.Insert(idx, this);

                // Snapshots the children, then detaches each one and reattaches it in snapshot
                // order. Every child is removed before any is re-added, so the final order matches
                // the snapshot (with this node at idx), and each child raises its ParentNode and
                // ParentContentId notifications. If the new parent is a TreeNodeItem, its list
                // passes through empty during this loop, so its handler sets its IsExpanded to
                // false.
                ObservableCollection<ITreeNodeItem> childNodes = new ObservableCollection<ITreeNodeItem>();

                foreach (var node in newParentNode?.Nodes)
                {
                    childNodes.Add(node);
                }

                foreach (var node in childNodes)
                {
                    node.ParentNode = null;
                }
                foreach (var node in childNodes)
                {
                    node.ParentNode = newParentNode;
                }
            }

            // Because isMoving is static, this clears the flag for every node, not only
            // newParentNode.
            newParentNode.IsMoving = false;
        }

        private bool isCutting;
        public bool IsCutting
        {
            get { return isCutting; }
            set { SetProperty(ref isCutting, value, () => IsCutting); }
        }
        /// <summary>
        /// Static, so all TreeNodeItem instances share one flag: setting IsMoving on any node
        /// changes what every node reports.
        /// </summary>
        private static bool isMoving = false;
        public bool IsMoving
        {
            get { return isMoving; }
            set { isMoving = value; }
        }

        public bool IsContentDragDrop { get; set; }

        public Action SingleClick { get; set; }
        public Action DoubleClick { get; set; }

        public ContextMenuViewModel ContextMenuViewModel
        {
            get { return GetProperty(() => ContextMenuViewModel); }
            set { SetProperty(() => ContextMenuViewModel, value); }
        }

        public FrameworkElement DisplayContent
        {
            get { return GetProperty(() => DisplayContent); }
            set { SetProperty(() => DisplayContent, value); }
        }

        /// <summary>
        /// Calls ReloadDisplayName on each read, then appends ExtensionName after a space. For
        /// example, with EditName "Motor", no Key and ExtensionName "(2)", the getter returns
        /// "Motor (2)", while base.DisplayName keeps "Motor".
        /// </summary>
        public override string DisplayName
        {
            get
            {
                ReloadDisplayName();
                string disName = base.DisplayName;
                if (!string.IsNullOrEmpty(ExtensionName))
                {
                    disName = string.Format("{0} {1}", disName, ExtensionName);
                }
                return disName;
            }
            set
            {
                base.DisplayName = value;
            }
        }

        public virtual string EditName
        {
            get
            {
                // Lazy localisation: only an empty editName with a non-empty Key is filled from
                // the language manager, using ResourceName when one is given. The result is
                // cached, so a later language switch does not refresh it.
                if (string.IsNullOrEmpty(editName) && !string.IsNullOrEmpty(Key))
                {
                    ILanguageManager lanMgr = UIFrameworkManager.LanguageManager;
                    if (string.IsNullOrEmpty(ResourceName))
                    {
                        editName = lanMgr.GetString(Key);
                    }
                    else
                    {
                        editName = lanMgr.GetString(Key, ResourceName);
                    }
                }
                return editName;
            }
            set
            {
                if (editName != value)
                {
                    editName = value;
                    // Refreshes DisplayName, which takes EditName only when Key is empty.
                    ReloadDisplayName();
                }
            }
        }


        public string ExtensionName
        {
            get { return GetProperty(() => ExtensionName); }
            set { SetProperty(() => ExtensionName, value); }
        }

        /// <summary>
        /// Joins DisplayName values from the root down with dots, e.g. "Root.Folder.Item". The
        /// climb stops at the first ancestor that is not a TreeNodeItem, and extension names are
        /// included because DisplayName includes them.
        /// </summary>
        public string NodePath
        {
            get
            {
                var path = DisplayName;
                if (ParentNode != null)
                {
                    if (ParentNode is TreeNodeItem)
                    {
                        path = (ParentNode as TreeNodeItem).NodePath + "." + DisplayName;
                    }
                }
                return path;
            }
        }

        public string NameColor
        {
            get { return nameColor; }
            set
            {
                if (nameColor != value)
                {
                    nameColor = value;
                    RaisePropertyChanged("NameColor");
                }
            }
        }

        /// <summary>
        /// Leaves IsEnabled at its default and keeps the field's Guid. Only the child-list handler
        /// is hooked.
        /// </summary>
        public TreeNodeItem()
        {
            Nodes.CollectionChanged += Nodes_CollectionChanged;
        }

        public TreeNodeItem(string header, ImageSource icon = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null, string extensionName = null)
            : this(Guid.NewGuid(), header, icon, contextMenuViewModel, toolTip, extensionName)
        {
        }

        public TreeNodeItem(object contentId, string header, ImageSource icon = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null, string extensionName = null)
        {
            this.contentId = contentId;
            this.DisplayName = header;
            // editName is seeded with the header, so a node without a Key keeps showing its header
            // when ReloadDisplayName copies EditName into DisplayName.
            this.editName = header;
            this.ExtensionName = extensionName;
            this.Glyph = icon;
            this.ContextMenuViewModel = contextMenuViewModel;
            this.ToolTip = toolTip;
            this.IsEnabled = true;
            // Hooked last, after the properties are initialised, so parent wiring applies only to
            // children added after construction.
            Nodes.CollectionChanged += Nodes_CollectionChanged;
        }

        public static TreeNodeItem Create(string header, string iconSource = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null, string extensionName = null)
        {
            return Create(Guid.NewGuid(), header, iconSource, contextMenuViewModel, toolTip, extensionName);
        }

        public static TreeNodeItem Create(object contentId, string header, string iconSource = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null, string extensionName = null)
        {
            // An empty or null iconSource gives no glyph. Otherwise the string is loaded as a
            // relative or absolute URI.
            var icon = string.IsNullOrEmpty(iconSource) ? null : new System.Windows.Media.Imaging.BitmapImage(new Uri(iconSource, UriKind.RelativeOrAbsolute));

            return new TreeNodeItem(contentId, header, icon, contextMenuViewModel, toolTip, extensionName);
        }

        public ITreeNodeItem AppendChildNode(string deviceID, string languageKey, Action doubleClick, string icon)
        {
            // The content id is deviceID plus "_" plus a fresh Guid, so repeated calls with the
            // same device never collide. The header is null, so the shown name comes from
            // languageKey through Key.
            ITreeNodeItem node = TreeNodeItem.Create(deviceID + "_" + Guid.NewGuid().ToString(), null, icon);
            node.Key = languageKey;
            node.DoubleClick = doubleClick;
            // Adding to Nodes fires Nodes_CollectionChanged, which sets the child's ParentNode to
            // this node.
            this.Nodes.Add(node);
            return node;
        }

        /// <summary>
        /// The base refuses every drag. EnablePaste also uses CanDrag, so pasting onto a node needs
        /// an override.
        /// </summary>
        public virtual bool CanDrag(DragInfo dragOverInfo)
        {
            return false;
        }

        public virtual bool CanDrop(DragInfo dragOverInfo)
        {
            return false;
        }

        /// <summary>
        /// Each dragged node is appended under this node through the ParentNode setter, which also
        /// detaches it from its former parent.
        /// </summary>
        public virtual void Drop(DragInfo dropInfo)
        {
            IsMoving = true;
            foreach (var dragItem in dropInfo.DragItems)
            {
                dragItem.Node.ParentNode = this;
            }
            IsMoving = false;
        }

        /// <summary>
        /// The clipboard holds only this node's id, not a snapshot. A node deleted before the paste
        /// is skipped because its id no longer resolves.
        /// </summary>
        public virtual void Copy()
        {
            CopyToClipboard(false);
            Copied?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Paste()
        {
            var dataObj = TryGetClipboardDataObject(1);

            if (dataObj != null && dataObj.GetDataPresent(TreeNodeData.TreeViewCopyFormat))
            {
                var copiedData = dataObj.GetData(TreeNodeData.TreeViewCopyFormat) as List<TreeNodeData>;
                if (copiedData != null)
                {
                    OnPaste(copiedData);
                }
            }
            // Raised even when the clipboard held nothing usable.
            Pasted?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPaste(IEnumerable<TreeNodeData> slides)
        {
            foreach (var item in slides)
            {
                var node = IoC.Get<ITreeViewManager>().TreeViewService.GetNodeByContentId(item.ContentId);
                if (node != null)
                {
                    // A cut entry moves the existing node here. A copy entry adds a clone only
                    // when this target node's EnableCopy is true, since the flag is read on the
                    // target, not the source.
                    if (item.IsCutting)
                    {
                        node.ParentNode = this;
                    }
                    else
                    {
                        if (this.EnableCopy)
                        {
                            var clonedNode = node.Clone();
                            Nodes.Add(clonedNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The node stays where it is until pasted. Only the clipboard entry carries the cut flag;
        /// the node's own IsCutting is set through TreeViewManager.AddCutNode.
        /// </summary>
        public virtual void Cut()
        {
            CopyToClipboard(true);
            Cutted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Detaches from the parent first, then deletes the children from a copy of the list,
        /// because each child's Delete removes it from this Nodes during the loop. Descendants
        /// raise Deleted before this node does.
        /// </summary>
        public virtual void Delete()
        {
            if (ParentNode != null)
            {
                ParentNode.Nodes.Remove(this);
            }

            if (Nodes.Count > 0)
            {
                var childNodes = new List<ITreeNodeItem>(Nodes);
                foreach (var node in childNodes)
                {
                    node.Delete();
                }
            }

            Deleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Delete() runs in both cases, so Deleted is raised whether or not the node is disposed
        /// first.
        /// </summary>
        public virtual void Delete(bool isDispose)
        {
            if (isDispose)
            {
                ParentNode?.Nodes.Remove(this);
                Dispose();
            }
            this.Delete();
        }

        public event EventHandler Copied;
        public event EventHandler Pasted;
        public event EventHandler Deleted;
        public event EventHandler Cutted;

        public Func<XElement, XElement> GetSelfNodeXmlEvent { get; set; }

        /// <summary>
        /// CloneObject makes a shallow copy without children, because Nodes has no setter, and
        /// CloneChildren then fills the clone's subtree.
        /// </summary>
        public virtual ITreeNodeItem Clone()
        {
            var clonedNode = CloneObject(this) as ITreeNodeItem;
            CloneChildren(clonedNode, this);

            return clonedNode;
        }

        /// <summary>
        /// Depth-first pre-order search that returns the first node whose ContentId equals the
        /// target, or null if none does. Equals compares boxed Guids by value.
        /// </summary>
        public ITreeNodeItem GetFirstOrDefaultNode(object targetContentId)
        {
            ITreeNodeItem foundNode = null;
            if (this.ContentId.Equals(targetContentId) == false)
            {
                foreach (var node in this.Nodes)
                {
                    var targetNode = node.GetFirstOrDefaultNode(targetContentId);
                    if (targetNode != null)
                    {
                        return targetNode;
                    }
                }
            }
            else
            {
                foundNode = this;
            }
            return foundNode;
        }

        /// <summary>
        /// Prepends each ancestor's name with " &gt; " while walking up, e.g. "Root &gt; Folder
        /// &gt; Item".
        /// </summary>
        public string GetTreeNodeLayerDisplayName()
        {
            StringBuilder treeNodeLayerDisplayName = new StringBuilder();
            treeNodeLayerDisplayName.Append(this.DisplayName);

            ITreeNodeItem currNode = this;

            while (currNode.ParentNode != null)
            {
                var parentNode = currNode.ParentNode;
                treeNodeLayerDisplayName.Insert(0, parentNode.DisplayName + " > ");
                currNode = parentNode;
            }
            return treeNodeLayerDisplayName.ToString();
        }

        private void CopyToClipboard(bool isCutting)
        {
            DataObject dataObj = new DataObject();
            List<TreeNodeData> copiedNodes = new List<TreeNodeData>();
            copiedNodes.Add(new TreeNodeData() { ContentId = this.ContentId, IsCutting = isCutting });
            // The list is stored without auto-conversion under the custom format, and the read
            // side expects exactly a List of TreeNodeData.
            dataObj.SetData(TreeNodeData.TreeViewCopyFormat, copiedNodes, false);
            Clipboard.SetDataObject(dataObj);
        }

        private void CloneChildren(ITreeNodeItem target, ITreeNodeItem source)
        {
            // Works on a copy of the source's child list, so changes to that list during cloning
            // do not disturb the loop.
            var copyingNodes = new List<ITreeNodeItem>(source.Nodes);

            foreach (var node in copyingNodes)
            {
                var cloneNode = node.Clone();
                if (cloneNode != null)
                {
                    target.Nodes.Add(cloneNode);

                    // A child's Clone may already have filled its subtree, as TreeNodeItem.Clone
                    // does. The count check keeps grandchildren from being cloned twice.
                    if (node.Nodes.Count > 0 && cloneNode.Nodes.Count == 0)
                    {
                        CloneChildren(cloneNode, node);
                    }
                }
            }
        }

        /// <summary>
        /// Expanding a node expands each ancestor up to the root, so the node can be seen.
        /// </summary>
        protected virtual void OnIsExpandedChanged()
        {
            if (IsExpanded)
            {
                ExpandParentNode(this);
            }
        }

        private void ExpandParentNode(ITreeNodeItem node)
        {
            if (node.ParentNode != null)
            {
                node.ParentNode.IsExpanded = true;
                ExpandParentNode(node.ParentNode);
            }
        }

        /// <summary>
        /// A disabled node is always collapsed.
        /// </summary>
        protected virtual void OnIsEnabledChanged()
        {
            if (!IsEnabled)
            {
                this.IsExpanded = false;
            }
        }

        public virtual ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Returns null when the node has no context menu.
            return ContextMenuViewModel?.GetCommandHandler(command);
        }

        /// <summary>
        /// The new instance comes from a constructor taking one string, the display name. Value
        /// types, enums and strings are copied. Other writable properties share the same reference,
        /// and null stays null. ContentId is not copied when set, so the clone keeps its own Guid.
        /// ParentNode is not copied when set, so the clone is not placed under the source's parent.
        /// Exceptions are swallowed: a failure before creation returns null, and a failure after it
        /// returns a partly copied object.
        /// </summary>
        public static object CloneObject(object opSource)
        {
            var source = opSource as TreeNodeItem;
            object objTarget = null;
            try
            {
                Type t = opSource.GetType();
                // OptionalParamBinding lets the one-argument call match constructors whose
                // remaining parameters are optional, such as the header-based constructor.
                objTarget = Activator.CreateInstance(t, BindingFlags.CreateInstance | BindingFlags.Public | BindingFlags.Instance | BindingFlags.OptionalParamBinding, null, new object[] { source.DisplayName }, null);
                foreach (PropertyInfo item in t.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                {
                    // Only writable properties are read, so getter-only members such as Nodes,
                    // ParentContentId and EnablePaste are never copied or evaluated.
                    if (item.CanWrite)
                    {
                        if (item.PropertyType.IsValueType || item.PropertyType.IsEnum || item.PropertyType.Equals(typeof(System.String)))
                        {
                            item.SetValue(objTarget, item.GetValue(opSource, null), null);
                        }
                        else
                        {
                            object objPropertyValue = item.GetValue(opSource, null);
                            if (objPropertyValue == null)
                            {
                                item.SetValue(objTarget, null, null);
                            }
                            else
                            {
                                if (!(string.Compare(item.Name, "ContentId") == 0) && !(string.Compare(item.Name, "ParentNode") == 0))
                                {
                                    item.SetValue(objTarget, objPropertyValue, null);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return objTarget;
        }

        /// <summary>
        /// Public route to the protected ContentId setter. It changes the identity that clipboard
        /// lookups and GetFirstOrDefaultNode match against.
        /// </summary>
        public void ChangeContentID(object contentID)
        {
            this.ContentId = contentID;
        }

        private void Nodes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Adding a child directly to Nodes also sets its ParentNode, so both ways of
                    // attaching a child end up linked.
                    foreach (ITreeNodeItem newItem in e.NewItems)
                    {
                        newItem.ParentNode = this;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // Removed children keep their ParentNode value here. Detaching is done through
                    // the ParentNode setter.
                    foreach (ITreeNodeItem oldItem in e.OldItems)
                    {
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    break;
            }

            // Whatever the action, a node left without children collapses. This includes a Clear,
            // which arrives as Reset.
            if (this.Nodes.Count == 0)
            {
                this.IsExpanded = false;
            }
        }

        public void RaiseAll()
        {
            // An empty property name tells WPF bindings that every property changed.
            this.RaisePropertyChanged("");
        }

        protected override void ReloadDisplayName()
        {
            if (string.IsNullOrEmpty(Key))
            {
                // Assigns through the DisplayName setter, which writes base.DisplayName directly,
                // so the getter's reload is not re-entered.
                DisplayName = EditName;
            }
            else
            {
                base.ReloadDisplayName();
            }
        }

        protected override void OnDispose()
        {
            // Repeated calls do nothing after the first completes.
            if (_isDisposed)
            {
                return;
            }

            if (this.DoubleClick != null)
            {
                this.DoubleClick = null;
            }

            if (this.SingleClick != null)
            {
                this.SingleClick = null;
            }

            // Clears the link without removing the node from the parent's Nodes.
            if (_parentNode != null)
            {
                _parentNode = null;
                RaisePropertyChanged(nameof(ParentNode));
                RaisePropertyChanged(nameof(ParentContentId));
            }

            if (libNode != null)
            {
                libNode.Dispose();
                libNode = null;
            }

            // The handler is removed before the children are cleared, so Clear does not change
            // IsExpanded through Nodes_CollectionChanged.
            this.Nodes.CollectionChanged -= Nodes_CollectionChanged;
            foreach (var node in this.Nodes)
            {
                node.Dispose();
            }
            this.Nodes.Clear();

            if (this.ContextMenuViewModel != null)
            {
                this.ContextMenuViewModel.Dispose();
                this.ContextMenuViewModel = null;
            }

            DetachPropertyChanged();
            _isDisposed = true;
            base.OnDispose();
        }
    }

    /// <summary>
    /// Clipboard payload: a node's id plus whether it was cut. It is marked Serializable so the
    /// list can be placed on the clipboard under TreeViewCopyFormat.
    /// </summary>
    [Serializable]
    public class TreeNodeData
    {
        public static readonly string TreeViewCopyFormat = "TreeViewCopyFormat";

        public object ContentId { get; set; }

        public bool IsCutting { get; set; }
    }
}
