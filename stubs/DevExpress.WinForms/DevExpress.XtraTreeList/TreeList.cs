// Stand-in for DevExpress XtraTreeList: the TreeList control's state, data binding, layout and input,
// on which part 200's own TreeList source (compiled into this assembly) builds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Accessibility;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Gesture;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Painter;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.Scrolling;
using DevExpress.XtraTreeList.StyleFormatConditions;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    public partial class TreeList : ISupportInitialize, DevExpress.XtraEditors.ISearchControlClient
    {
        object dataSource;
        string dataMember = string.Empty;
        object rootValue = 0;
        string imageIndexFieldName = "ImageIndex";
        string keyFieldName = "ID";
        string parentFieldName = "ParentID";
        string previewFieldName = string.Empty;
        string checkBoxFieldName = string.Empty;
        BorderStyles borderStyle = BorderStyles.Default;
        ShowButtonModeEnum showButtonMode = ShowButtonModeEnum.ShowForFocusedCell;
        int indicatorWidth = -1;
        int previewLineCount = 1;

        readonly TreeListOptionsView optionsView = new TreeListOptionsView();
        readonly TreeListOptionsSelection optionsSelection = new TreeListOptionsSelection();
        readonly TreeListOptionsBehavior optionsBehavior = new TreeListOptionsBehavior();
        readonly TreeListOptionsPrint optionsPrint = new TreeListOptionsPrint();
        readonly TreeListOptionsMenu optionsMenu = new TreeListOptionsMenu();
        readonly OptionsLayoutTreeList optionsLayout = new OptionsLayoutTreeList();
        readonly TreeListOptionsFilter optionsFilter = new TreeListOptionsFilter();
        readonly TreeListOptionsFind optionsFind = new TreeListOptionsFind();
        readonly TreeListOptionsCustomization optionsCustomization = new TreeListOptionsCustomization();
        readonly TreeListOptionsNavigation optionsNavigation = new TreeListOptionsNavigation();
        readonly TreeListOptionsDragAndDrop optionsDragAndDrop = new TreeListOptionsDragAndDrop();

        bool treeListDisposing;
        GestureHelper touchHelper;
        Message lastKeyboardMessage;
        object searchInfo;
        TreeListControlAccessible treeListAccesible;
        readonly TreeListFilter activeFilter = new TreeListFilter();
        readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();
        readonly UserLookAndFeel elementsLookAndFeel = new UserLookAndFeel();
        readonly AppearanceObject appearance = new AppearanceObject();
        readonly TreeListColumnCollection columns;
        readonly NotifyingCollection<object> bands = new NotifyingCollection<object>();
        readonly ScrollInfo scrollInfo;
        readonly TreeListErrorInfo errorInfo = new TreeListErrorInfo();
        readonly List<object> cloneInfoList = new List<object>();
        readonly TreeListPrinter printer = new TreeListPrinter();
        readonly TreeListViewInfo viewInfo;
        readonly TreeListPainter painter;
        readonly TreeListHandler handler;
        readonly TreeListNodes nodes;
        readonly List<TreeListColumn> visibleColumns = new List<TreeListColumn>();
        readonly Dictionary<TreeListNode, object> dataRecords = new Dictionary<TreeListNode, object>();
        List<TreeListNode> visibleNodesCache;
        int lockUpdate;
        int initCount;
        int lastNodeId = -1;
        int topVisibleNodeIndex;
        int leftCoord;
        int rowHeight = -1;
        int treeLevelWidth = 18;
        TreeListNode focusedNode;
        TreeListColumn focusedColumn;
        System.Windows.Forms.Control activeEditor;

        public TreeList()
        {
            SetUpControlStyles();
            columns = new TreeListColumnCollection(this);
            nodes = new TreeListNodes(this, null);
            Data = new TreeListData(this);
            NodesIterator = new TreeListNodesIterator(this);
            viewInfo = new TreeListViewInfo(this);
            painter = new TreeListPainter(this);
            handler = new TreeListHandler(this);
            scrollInfo = CreateScrollInfo();
            FormatConditions.CollectionChanged += OnFormatConditionChanged;
            FormatRules.CollectionChanged += OnFormatRulesCollectionChanged;
            activeFilter.Changed += new EventHandler(OnActiveFilterChanged);
            lookAndFeel.StyleChanged += new EventHandler(OnLookAndFeel_StyleChanged);
            appearance.Changed += new EventHandler(OnAppearanceChanged);
            columns.CollectionChanged += new CollectionChangeEventHandler(Columns_Changed);
            bands.CollectionChanged += new CollectionChangeEventHandler(OnBandCollectionChanged);
            scrollInfo.VScroll.ValueChanged += new EventHandler(OnVScroll);
            scrollInfo.VScroll.Scroll += new ScrollEventHandler(OnVertScroll);
            scrollInfo.HScroll.ValueChanged += new EventHandler(OnHScroll);
            errorInfo.Changed += new EventHandler(OnErrorInfo_Changed);
            optionsView.Changed += new BaseOptionChangedEventHandler(OnOptionsViewChanged);
            optionsBehavior.Changed += new BaseOptionChangedEventHandler(OnOptionsBehaviorChanged);
            optionsNavigation.Changed += new BaseOptionChangedEventHandler(OnOptionsNavigationChanged);
            optionsPrint.Changed += new BaseOptionChangedEventHandler(OnOptionsPrintChanged);
            optionsSelection.Changed += new BaseOptionChangedEventHandler(OnOptionsSelectionChanged);
            optionsDragAndDrop.Changed += new BaseOptionChangedEventHandler(OnOptionsDragAndDropChanged);
            optionsFilter.Changed += (s, e) => FilterNodes();
        }

        #region events
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event BeforeFocusNodeEventHandler BeforeFocusNode;
        public event BeforeCollapseEventHandler BeforeCollapse;
        public event CustomRowFilterEventHandler CustomRowFilter;
        public event EventHandler ColumnFilterChanged;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
        public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;
        public event CustomDrawColumnHeaderEventHandler CustomDrawColumnHeader;
        public event CustomDrawNodeButtonEventHandler CustomDrawNodeButton;
        public event CustomDrawNodeIndicatorEventHandler CustomDrawNodeIndicator;
        public event BeforeDragNodeEventHandler BeforeDragNode;
        public event CalcNodeDragImageIndexEventHandler CalcNodeDragImageIndex;
        public event FocusedColumnChangedEventHandler FocusedColumnChanged;

        internal void RaiseCustomDrawColumnHeader(ColumnHeaderCustomDrawEventArgs e) => CustomDrawColumnHeader?.Invoke(this, e);
        internal void RaiseCustomDrawNodeCell(CustomDrawNodeCellEventArgs e) => CustomDrawNodeCell?.Invoke(this, e);
        internal void RaiseCustomDrawNodeButton(CustomDrawNodeButtonEventArgs e) => CustomDrawNodeButton?.Invoke(this, e);
        internal void RaiseCustomDrawNodeIndicator(CustomDrawNodeIndicatorEventArgs e) => CustomDrawNodeIndicator?.Invoke(this, e);

        /// <summary>The tree list draws itself with GDI+ in the stand-in whatever this says.</summary>
        public DefaultBoolean UseDirectXPaint { get; set; } = DefaultBoolean.Default;
        #endregion

        #region state used by the control's own source
        protected internal bool IsLoading => initCount > 0;
        protected internal TreeListData Data { get; }
        protected internal CurrencyManager CurrencyManager { get; set; }
        protected internal TreeListNodesIterator NodesIterator { get; }
        protected internal object MRUFilterPopup { get; set; }
        protected internal object FilterPopup { get; set; }
        protected internal object LookUpOwner { get; set; }
        public NotifyingCollection<StyleFormatCondition> FormatConditions { get; } = new NotifyingCollection<StyleFormatCondition>();
        public TreeListFormatRuleCollection FormatRules { get; } = new TreeListFormatRuleCollection();
        public TreeListViewInfo ViewInfo => viewInfo;

        bool alwaysExpanded;

        /// <summary>Keeps every node expanded.</summary>
        public bool AlwaysExpanded
        {
            get { return alwaysExpanded; }
            set { alwaysExpanded = value; if (value) ExpandAll(); }
        }
        public TreeListColumnCollection Columns => columns;
        public List<TreeListColumn> VisibleColumns => visibleColumns;
        public TreeListNodes Nodes => nodes;
        public AppearanceObject Appearance => appearance;

        protected internal BaseAccessible DXAccessible
        {
            get
            {
                if (treeListAccesible == null) treeListAccesible = new TreeListControlAccessible(this);
                return treeListAccesible;
            }
        }

        protected internal bool AllowAutoFilterConditionChange => OptionsFilter.AllowAutoFilterConditionChange != DefaultBoolean.False;

        protected internal bool AllowAutoFilterCondition(TreeListColumn column, AutoFilterCondition condition)
        {
            return column != null && column.OptionsFilter.AllowAutoFilter;
        }

        object IServiceProvider.GetService(Type serviceType) => GetService(serviceType);
        #endregion

        #region initialization and updates
        public void BeginInit()
        {
            initCount++;
        }

        public void EndInit()
        {
            if (--initCount > 0) return;
            UpdateDataSourceOnChangeDataSource();
        }

        public void BeginUpdate()
        {
            lockUpdate++;
        }

        public void EndUpdate()
        {
            if (lockUpdate > 0) lockUpdate--;
            if (lockUpdate == 0) LayoutChanged();
        }

        public void LayoutChanged()
        {
            if (lockUpdate > 0 || IsLoading || IsDisposed) return;
            ClearVisibleIndicesCache();
            UpdateScrollBars();
            Invalidate();
        }

        /// <summary>Tells the designer, when there is one, that the control changed.</summary>
        protected internal void FireChanged()
        {
            var changeService = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            changeService?.OnComponentChanged(this, null, null, null);
        }

        protected virtual void OnPropertyChanged()
        {
            FireChanged();
        }

        protected internal void RefreshRowsInfo()
        {
            if (lockUpdate == 0) Invalidate();
        }

        void UpdatePixelScrollingInfo()
        {
            UpdateScrollBars();
        }

        void ClearAutoHeights()
        {
            // Rows of the stand-in all have one height; there are no per-row heights to drop.
        }

        void ClearVisibleIndicesCache()
        {
            visibleNodesCache = null;
        }

        void DestroyDragArrows()
        {
            // The stand-in draws no drag arrows.
        }

        void DestroyFindPanel()
        {
            activeFilter.FindText = string.Empty;
        }

        void DestroyCustomization()
        {
            // The stand-in opens no customization form.
        }

        void ResetExcelFilteringProvider()
        {
            // The stand-in has no Excel-style filter popup.
        }

        void ClearDateFilterCache()
        {
            // The stand-in has no date filter popup.
        }
        #endregion

        #region change handlers
        void OnActiveFilterChanged(object sender, EventArgs e)
        {
            FilterNodes();
            ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
        }

        void OnLookAndFeel_StyleChanged(object sender, EventArgs e) => LayoutChanged();
        void OnAppearanceChanged(object sender, EventArgs e) => Invalidate();
        void Columns_Changed(object sender, CollectionChangeEventArgs e) => LayoutChanged();
        void OnBandCollectionChanged(object sender, CollectionChangeEventArgs e) => LayoutChanged();
        void OnErrorInfo_Changed(object sender, EventArgs e) => Invalidate();
        void OnOptionsViewChanged(object sender, BaseOptionChangedEventArgs e) => LayoutChanged();
        void OnOptionsBehaviorChanged(object sender, BaseOptionChangedEventArgs e) => LayoutChanged();
        void OnOptionsNavigationChanged(object sender, BaseOptionChangedEventArgs e) => LayoutChanged();
        void OnOptionsPrintChanged(object sender, BaseOptionChangedEventArgs e) => FireChanged();
        void OnOptionsSelectionChanged(object sender, BaseOptionChangedEventArgs e) => LayoutChanged();
        void OnOptionsDragAndDropChanged(object sender, BaseOptionChangedEventArgs e) => FireChanged();

        void OnVScroll(object sender, EventArgs e)
        {
            TopVisibleNodeIndex = scrollInfo.VScroll.Value;
        }

        void OnVertScroll(object sender, ScrollEventArgs e)
        {
            if (e.Type == ScrollEventType.EndScroll) Invalidate();
        }

        void OnHScroll(object sender, EventArgs e)
        {
            leftCoord = scrollInfo.HScroll.Value;
            Invalidate();
        }
        #endregion

        #region data binding
        void UpdateDataSourceOnChangeDataSource()
        {
            if (IsLoading) return;
            Data.SetDataSource(dataSource, dataMember);
            if (Columns.Count == 0) PopulateColumns();
            CurrencyManager = dataSource != null && BindingContext != null ? BindingContext[dataSource, dataMember] as CurrencyManager : null;
            RefreshDataSource();
        }

        void ServiceColumnChanged(ServiceColumnEnum column, string fieldName)
        {
            OnPropertyChanged();
            if (column != ServiceColumnEnum.ImageIndexFieldName && Data.List != null) RefreshDataSource();
            else LayoutChanged();
        }

        /// <summary>
        /// Builds the nodes from the record list again: a record whose parent field holds no other
        /// record's key (or the root value) is a root; the others hang under the record with that key.
        /// </summary>
        public void RefreshDataSource()
        {
            if (IsLoading) return;
            object focusedRecord = GetDataRecordByNode(focusedNode);
            var expandedRecords = new HashSet<object>(dataRecords.Where(p => p.Key.Expanded).Select(p => p.Value));
            BeginUpdate();
            try
            {
                ClearAllNodes();
                IList list = Data.List;
                if (list != null)
                {
                    var byKey = new Dictionary<object, TreeListNode>();
                    var pending = new List<KeyValuePair<TreeListNode, object>>();
                    foreach (object record in list)
                    {
                        var node = CreateNode();
                        node.DataRecord = record;
                        dataRecords[node] = record;
                        object key = Data.GetValue(record, KeyFieldName);
                        if (key != null && key != DBNull.Value && !byKey.ContainsKey(key)) byKey[key] = node;
                        pending.Add(new KeyValuePair<TreeListNode, object>(node, Data.GetValue(record, ParentFieldName)));
                    }
                    if (ChildListFieldName.Length > 0)
                        foreach (var entry in pending.ToList())
                            AddChildListNodes(entry.Key);
                    foreach (var entry in pending)
                    {
                        TreeListNode parent = null;
                        bool isRoot = entry.Value == null || entry.Value == DBNull.Value || Equals(entry.Value, RootValue) || !byKey.TryGetValue(entry.Value, out parent) || parent == entry.Key;
                        if (isRoot) nodes.AddNode(entry.Key);
                        else parent.Nodes.AddNode(entry.Key);
                        if (CheckBoxFieldName.Length > 0) entry.Key.checkState = GetObjectCheckState(entry.Key);
                    }
                    foreach (var entry in dataRecords) entry.Key.expanded = expandedRecords.Contains(entry.Value);
                }
                FilterNodes();
            }
            finally
            {
                EndUpdate();
            }
            TreeListNode refocus = focusedRecord == null ? null : dataRecords.FirstOrDefault(p => p.Value == focusedRecord).Key;
            SetFocusedNodeCore(refocus ?? nodes.FirstNode);
        }

        /// <summary>
        /// The name of the record property whose list gives the record's child nodes (each child
        /// record again by this property); empty for none.
        /// </summary>
        public string ChildListFieldName
        {
            get { return childListFieldName; }
            set { childListFieldName = value ?? string.Empty; if (Data.List != null) RefreshDataSource(); }
        }

        string childListFieldName = string.Empty;

        void AddChildListNodes(TreeListNode node)
        {
            var children = Data.GetValue(node.DataRecord, ChildListFieldName) as IEnumerable;
            if (children == null) return;
            foreach (object record in children)
            {
                var child = CreateNode();
                child.DataRecord = record;
                dataRecords[child] = record;
                node.Nodes.AddNode(child);
                AddChildListNodes(child);
            }
        }

        /// <summary>The number of nodes at all levels.</summary>
        public int AllNodesCount => GetAllNodes().Count();

        /// <summary>The first node (at any level) whose value in the field equals the given one; null for none.</summary>
        public TreeListNode FindNodeByFieldValue(string fieldName, object value)
        {
            return GetAllNodes().FirstOrDefault(n => Equals(n.GetValue(fieldName), value)
                || (n.GetValue(fieldName) != null && value != null && Convert.ToString(n.GetValue(fieldName)) == Convert.ToString(value)));
        }

        /// <summary>Draws the node again with the current values of its record.</summary>
        public void RefreshNode(TreeListNode node)
        {
            if (node != null) Invalidate();
        }

        /// <summary>Takes the value of the open editor into its cell and closes the editor.</summary>
        public void EndCurrentEdit()
        {
            PostEditor();
            CloseEditor();
        }

        public object GetDataRecordByNode(TreeListNode node)
        {
            object record;
            return node != null && dataRecords.TryGetValue(node, out record) ? record : null;
        }

        CheckState GetObjectCheckState(TreeListNode node)
        {
            object value = node.GetValue(CheckBoxFieldName);
            if (value is CheckState) return (CheckState)value;
            if (value is bool) return (bool)value ? CheckState.Checked : CheckState.Unchecked;
            return value == null || value == DBNull.Value ? CheckState.Indeterminate : node.checkState;
        }

        internal string GetFieldName(object column)
        {
            var treeListColumn = column as TreeListColumn;
            if (treeListColumn != null) return treeListColumn.FieldName;
            if (column is int)
            {
                int index = (int)column;
                return index >= 0 && index < columns.Count ? columns[index].FieldName : null;
            }
            return column as string;
        }

        readonly DevExpress.XtraEditors.Repository.RepositoryItemTextEdit defaultEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();

        /// <summary>The editor that draws and edits the cell: the column's (a text editor when it has none), or the one CustomNodeCellEdit gives.</summary>
        internal DevExpress.XtraEditors.Repository.RepositoryItem GetCellEditor(TreeListNode node, TreeListColumn column)
        {
            var e = new GetCustomNodeCellEditEventArgs(node, column, column.ColumnEdit ?? defaultEdit);
            CustomNodeCellEdit?.Invoke(this, e);
            return e.RepositoryItem;
        }

        /// <summary>
        /// The cell's text: its value as text, or what the cell editor gives (a check editor's display value,
        /// a text editor's CustomDisplayText handlers), then the CustomColumnDisplayText handlers.
        /// </summary>
        internal string GetNodeDisplayText(TreeListNode node, TreeListColumn column) => column == null ? string.Empty : GetNodeDisplayText(node, column, GetCellEditor(node, column));

        /// <summary>The cell's text through the editor already got for it (the painter asks for the editor once a cell).</summary>
        internal string GetNodeDisplayText(TreeListNode node, TreeListColumn column, DevExpress.XtraEditors.Repository.RepositoryItem editor)
        {
            object value = node.GetValue(column);
            string text = Convert.ToString(value) ?? string.Empty;
            var textEdit = editor as DevExpress.XtraEditors.Repository.RepositoryItemTextEdit;
            var checkEdit = editor as DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit;
            if (textEdit != null) text = textEdit.GetDisplayText(value, text);
            else if (checkEdit != null) text = Convert.ToString((value as bool? ?? false) ? checkEdit.DisplayValueChecked : checkEdit.DisplayValueUnchecked) ?? text;
            if (CustomColumnDisplayText == null) return text;
            var e = new CustomColumnDisplayTextEventArgs(node, column, value, text);
            CustomColumnDisplayText(this, e);
            return e.DisplayText;
        }
        #endregion

        #region nodes
        TreeListNode CreateNode() => new TreeListNode(++lastNodeId, nodes);

        public void ClearNodes()
        {
            ClearAllNodes();
            OnNodesChanged();
        }

        void ClearAllNodes()
        {
            nodes.ClearCore();
            dataRecords.Clear();
            lastNodeId = -1;
            focusedNode = null;
        }

        internal void OnNodesChanged()
        {
            if (focusedNode != null && !GetAllNodes().Contains(focusedNode)) SetFocusedNodeCore(nodes.FirstNode);
            LayoutChanged();
        }

        internal void OnNodeValueChanged(TreeListNode node, TreeListColumn column, object value) => RefreshRowsInfo();

        internal bool RaiseBeforeExpandChange(TreeListNode node, bool expand)
        {
            if (expand) return true;
            var e = new BeforeCollapseEventArgs(node);
            BeforeCollapse?.Invoke(this, e);
            return e.CanCollapse;
        }

        internal void OnNodeExpandedChanged(TreeListNode node) => LayoutChanged();

        public void ExpandAll()
        {
            BeginUpdate();
            foreach (TreeListNode node in nodes) node.ExpandAll();
            EndUpdate();
        }

        /// <summary>Expands the nodes above the given level and collapses those at it and below.</summary>
        public void ExpandToLevel(int level)
        {
            BeginUpdate();
            NodesIterator.DoOperation(n => n.Expanded = n.Level < level);
            EndUpdate();
        }

        public void MoveFirst()
        {
            FocusedNode = GetVisibleNodes().FirstOrDefault();
        }

        public LineStyle TreeLineStyle
        {
            get { return OptionsView.TreeLineStyle; }
            set { OptionsView.TreeLineStyle = value; }
        }

        /// <summary>The width of the fixed-column separator line.</summary>
        public int FixedLineWidth { get; set; } = 2;

        /// <summary>Collapses the nodes of the given level and deeper; the nodes above keep their state.</summary>
        public void CollapseToLevel(int level)
        {
            BeginUpdate();
            NodesIterator.DoOperation(n => { if (n.Level >= level) n.Expanded = false; });
            EndUpdate();
        }

        /// <summary>The printing stand-in (XtraPrinting) is in this assembly.</summary>
        public bool IsPrintingAvailable => true;

        public UserLookAndFeel LookAndFeel => lookAndFeel;

        public void CollapseAll()
        {
            BeginUpdate();
            NodesIterator.DoOperation(n => n.Expanded = false);
            EndUpdate();
        }

        IEnumerable<TreeListNode> GetAllNodes()
        {
            var all = new List<TreeListNode>();
            NodesIterator.DoOperation(all.Add);
            return all;
        }

        /// <summary>The nodes that are shown now, top to bottom: visible ones under expanded parents.</summary>
        internal List<TreeListNode> GetVisibleNodes()
        {
            if (visibleNodesCache != null) return visibleNodesCache;
            var list = new List<TreeListNode>();
            AddVisible(nodes, list);
            return visibleNodesCache = list;
        }

        static void AddVisible(TreeListNodes source, List<TreeListNode> list)
        {
            foreach (TreeListNode node in source)
            {
                if (!node.Visible) continue;
                list.Add(node);
                if (node.Expanded) AddVisible(node.Nodes, list);
            }
        }

        public TreeListNode FocusedNode
        {
            get { return focusedNode; }
            set { SetFocusedNodeCore(value); }
        }

        public void SetFocusedNode(TreeListNode node) => FocusedNode = node;

        /// <summary>The node shown at the index among the shown (expanded) rows, or null.</summary>
        public TreeListNode GetNodeByVisibleIndex(int visibleIndex)
        {
            var list = GetVisibleNodes();
            return visibleIndex >= 0 && visibleIndex < list.Count ? list[visibleIndex] : null;
        }

        void SetFocusedNodeCore(TreeListNode node)
        {
            if (node == focusedNode) return;
            var before = new BeforeFocusNodeEventArgs(focusedNode, node);
            BeforeFocusNode?.Invoke(this, before);
            if (!before.CanFocus) return;
            CloseEditor();
            TreeListNode old = focusedNode;
            focusedNode = node;
            for (TreeListNode parent = node?.ParentNode; parent != null; parent = parent.ParentNode) parent.Expanded = true;
            MakeNodeVisible(node);
            Invalidate();
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
        }

        public void MakeNodeVisible(TreeListNode node)
        {
            int index = node == null ? -1 : GetVisibleNodes().IndexOf(node);
            if (index < 0) return;
            int rows = Math.Max(1, (ClientSize.Height - (OptionsView.ShowColumns ? viewInfo.RowHeight : 0)) / viewInfo.RowHeight);
            if (index < topVisibleNodeIndex) TopVisibleNodeIndex = index;
            else if (index >= topVisibleNodeIndex + rows) TopVisibleNodeIndex = index - rows + 1;
        }

        public TreeListColumn FocusedColumn
        {
            get { return focusedColumn; }
            set
            {
                if (focusedColumn == value) return;
                CloseEditor();
                TreeListColumn old = focusedColumn;
                focusedColumn = value;
                Invalidate();
                FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(old, value));
            }
        }

        public int TopVisibleNodeIndex
        {
            get { return topVisibleNodeIndex; }
            set
            {
                value = Math.Max(0, Math.Min(value, GetVisibleNodes().Count - 1));
                if (topVisibleNodeIndex == value) return;
                topVisibleNodeIndex = value;
                if (scrollInfo.VScroll.Maximum >= value) scrollInfo.VScroll.Value = value;
                Invalidate();
            }
        }

        internal int LeftCoord => leftCoord;

        /// <summary>The least width of the columns.</summary>
        public int MinWidth { get; set; } = 20;

        /// <summary>Finishes a pending initialization now: binds the data and lays out.</summary>
        public void ForceInitialize()
        {
            if (initCount > 0) { initCount = 1; EndInit(); }
            else LayoutChanged();
        }

        public int RowHeight
        {
            get { return rowHeight; }
            set { value = CheckRowHeight(value); if (rowHeight == value) return; rowHeight = value; LayoutChanged(); }
        }

        public int TreeLevelWidth
        {
            get { return treeLevelWidth; }
            set { if (treeLevelWidth == value) return; treeLevelWidth = Math.Max(0, value); LayoutChanged(); }
        }
        #endregion

        #region columns
        internal void SetColumnVisibleIndex(TreeListColumn column, int index)
        {
            visibleColumns.Remove(column);
            if (index >= 0) visibleColumns.Insert(Math.Min(index, visibleColumns.Count), column);
            for (int i = 0; i < columns.Count; i++) columns[i].SetVisibleIndexCore(-1);
            for (int i = 0; i < visibleColumns.Count; i++) visibleColumns[i].SetVisibleIndexCore(i);
            LayoutChanged();
        }
        #endregion

        #region filtering
        public bool ActiveFilterEnabled
        {
            get { return activeFilter.Enabled; }
            set { activeFilter.Enabled = value; }
        }

        public void ApplyFindFilter(string text)
        {
            activeFilter.FindText = text;
        }

        /// <summary>
        /// Shows the nodes that pass the find text or the CustomRowFilter handlers, with their parents;
        /// with EntireBranch also the children of those that pass.
        /// </summary>
        protected internal void FilterNodes()
        {
            if (IsLoading) return;
            bool filtering = activeFilter.Enabled && (activeFilter.FindText.Length > 0 || CustomRowFilter != null);
            foreach (TreeListNode node in nodes) FilterNode(node, filtering, false);
            LayoutChanged();
        }

        bool FilterNode(TreeListNode node, bool filtering, bool parentPasses)
        {
            bool passes = !filtering || NodePasses(node);
            bool showBranch = passes && OptionsFilter.FilterMode == FilterMode.EntireBranch;
            bool anyChild = false;
            foreach (TreeListNode child in node.Nodes) anyChild |= FilterNode(child, filtering, parentPasses || showBranch);
            node.Visible = passes || anyChild || parentPasses;
            return passes || anyChild;
        }

        bool NodePasses(TreeListNode node)
        {
            string text = activeFilter.FindText;
            bool visible = text.Length == 0 || visibleColumns.Any(c => GetNodeDisplayText(node, c).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0);
            var e = new CustomRowFilterEventArgs(node, visible);
            CustomRowFilter?.Invoke(this, e);
            return e.Handled ? e.Visible : visible;
        }
        #endregion

        #region cell appearance and menu
        /// <summary>The appearance of a cell: the column's, then the NodeCellStyle handlers'.</summary>
        internal AppearanceObject GetCellAppearance(TreeListNode node, TreeListColumn column)
        {
            var appearance = new AppearanceObject();
            appearance.Assign(column.AppearanceCell);
            // As DevExpress's cell appearance, it carries the list's font where the column sets none.
            if (appearance.Font == null) appearance.Font = Font;
            NodeCellStyle?.Invoke(this, new GetCustomNodeCellStyleEventArgs(node, column, appearance));
            return appearance;
        }

        /// <summary>On a right click, PopupMenuShowing may fill the menu or forbid it; a menu with items opens.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right) return;
            var args = new PopupMenuShowingEventArgs(new DevExpress.Utils.Menu.DXPopupMenu(), CalcHitInfo(e.Location), e.Location);
            PopupMenuShowing?.Invoke(this, args);
            if (args.Allow && args.Menu.Items.Count > 0) args.Menu.Show(this, e.Location);
        }
        #endregion

        #region editing
        /// <summary>Opens a text box on the focused cell when the cell may be edited.</summary>
        public void ShowEditor()
        {
            TreeListNode node = focusedNode;
            TreeListColumn column = focusedColumn ?? visibleColumns.FirstOrDefault();
            if (activeEditor != null || node == null || column == null || !OptionsBehavior.Editable || OptionsBehavior.ReadOnly || !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly) return;
            var cancel = new CancelEventArgs();
            ShowingEditor?.Invoke(this, cancel);
            if (cancel.Cancel) return;
            ColumnInfo columnInfo = viewInfo.ColumnsInfo[column];
            RowInfo rowInfo = viewInfo.GetRowInfo(node);
            if (columnInfo == null || rowInfo == null) return;
            DevExpress.XtraEditors.Repository.RepositoryItem item = GetCellEditor(node, column);
            if (item != null && item.ReadOnly) return;
            focusedColumn = column;
            var bounds = new Rectangle(columnInfo.Bounds.X, rowInfo.Bounds.Y, columnInfo.Bounds.Width, rowInfo.Bounds.Height);
            var combo = item as DevExpress.XtraEditors.Repository.RepositoryItemComboBox;
            if (combo != null)
            {
                var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                box.Items.AddRange(combo.Items.ToArray());
                box.SelectedItem = node.GetValue(column);
                box.SelectionChangeCommitted += (s, e) => combo.RaiseEditValueChanged(box);
                activeEditor = box;
            }
            else if (item is DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit)
            {
                var check = (DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit)item;
                var box = new CheckBox { Checked = node.GetValue(column) is bool && (bool)node.GetValue(column), BackColor = BackColor, Text = check.Caption };
                box.CheckedChanged += (s, e) => check.RaiseCheckedChanged(box);
                activeEditor = box;
            }
            else activeEditor = new TextBox { Text = GetNodeDisplayText(node, column) };
            activeEditor.Bounds = bounds;
            if (item != null)
            {
                activeEditor.Click += (s, e) => item.RaiseClick(s);
                activeEditor.MouseDown += (s, e) => item.RaiseMouseDown(s, e);
            }
            activeEditor.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter) { PostEditor(); CloseEditor(); }
                else if (e.KeyCode == Keys.Escape) CloseEditor();
            };
            activeEditor.Leave += (s, e) => { PostEditor(); CloseEditor(); };
            Controls.Add(activeEditor);
            activeEditor.Focus();
            ShownEditor?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A click on a cell drawn by a check editor toggles it, where the cell may be edited.</summary>
        internal void ToggleCheckCell()
        {
            ShowEditor();
            var box = activeEditor as CheckBox;
            if (box == null) return;
            box.Checked = !box.Checked;
            EndCurrentEdit();
        }

        /// <summary>Writes the editor's text to the cell, converted to the type of the value it replaces.</summary>
        public bool PostEditor()
        {
            if (activeEditor == null || focusedNode == null || focusedColumn == null) return false;
            object old = focusedNode.GetValue(focusedColumn);
            var box = activeEditor as ComboBox;
            if (box != null) { focusedNode.SetValue(focusedColumn, box.SelectedItem); return true; }
            var check = activeEditor as CheckBox;
            if (check != null) { focusedNode.SetValue(focusedColumn, check.Checked); return true; }
            object value = activeEditor.Text;
            if (old != null && !(old is string))
            {
                try { value = TypeDescriptor.GetConverter(old.GetType()).ConvertFromString(activeEditor.Text); }
                catch (Exception) { return false; }
            }
            focusedNode.SetValue(focusedColumn, value);
            return true;
        }

        public void CloseEditor()
        {
            if (activeEditor == null) return;
            System.Windows.Forms.Control editor = activeEditor;
            activeEditor = null;
            Controls.Remove(editor);
            editor.Dispose();
            Focus();
        }
        #endregion

        #region layout, painting and input
        Rectangle GetViewRect()
        {
            Rectangle r = ClientRectangle;
            if (scrollInfo.VScroll.Visible) r.Width -= scrollInfo.VScroll.Width;
            if (scrollInfo.HScroll.Visible) r.Height -= scrollInfo.HScroll.Height;
            return r;
        }

        void UpdateScrollBars()
        {
            if (scrollInfo == null) return;
            int rows = Math.Max(1, (ClientSize.Height - viewInfo.RowHeight) / viewInfo.RowHeight);
            int count = GetVisibleNodes().Count;
            scrollInfo.VScroll.Visible = count > rows;
            scrollInfo.VScroll.Maximum = Math.Max(0, count - 1);
            scrollInfo.VScroll.LargeChange = rows;
            int width = visibleColumns.Sum(c => c.Width);
            scrollInfo.HScroll.Visible = horzScrollVisible && !OptionsView.AutoWidth && width > ClientSize.Width;
            scrollInfo.HScroll.Maximum = Math.Max(0, width);
            scrollInfo.HScroll.LargeChange = Math.Max(1, ClientSize.Width);
        }

        public TreeListHitInfo CalcHitInfo(Point point)
        {
            var hit = new TreeListHitInfo();
            viewInfo.CalcViewInfo(GetViewRect());
            ColumnInfo column = viewInfo.ColumnsInfo.FirstOrDefault(c => point.X >= c.Bounds.Left && point.X < c.Bounds.Right);
            hit.Column = column?.Column;
            if (column != null && column.Bounds.Contains(point)) { hit.HitInfoType = HitInfoType.Column; return hit; }
            RowInfo row = viewInfo.RowsInfo.FirstOrDefault(r => r.Bounds.Contains(point));
            if (row == null) { hit.HitInfoType = HitInfoType.Empty; return hit; }
            hit.Node = row.Node;
            int indent = row.Node.Level * viewInfo.LevelWidth;
            bool onButton = column == viewInfo.ColumnsInfo.FirstOrDefault() && point.X - column.Bounds.X < indent + viewInfo.LevelWidth && point.X - column.Bounds.X >= indent;
            hit.HitInfoType = onButton && row.Node.HasChildren ? HitInfoType.Button : HitInfoType.Cell;
            return hit;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            viewInfo.CalcViewInfo(GetViewRect());
            painter.Draw(e.Graphics, viewInfo);
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutChanged();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            handler.OnMouseDown(e);
            base.OnMouseDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled) handler.OnKeyDown(e);
        }

        #region dragging nodes
        Point dragStart = Point.Empty;

        /// <summary>Pressing on a node and moving past the drag size starts dragging it, unless BeforeDragNode refuses.</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left || focusedNode == null || activeEditor != null || OptionsDragAndDrop.DragNodesMode == DragNodesMode.None) { dragStart = Point.Empty; return; }
            if (dragStart == Point.Empty) { dragStart = e.Location; return; }
            Size drag = SystemInformation.DragSize;
            if (Math.Abs(e.X - dragStart.X) < drag.Width && Math.Abs(e.Y - dragStart.Y) < drag.Height) return;
            dragStart = Point.Empty;
            var before = new BeforeDragNodeEventArgs(focusedNode);
            BeforeDragNode?.Invoke(this, before);
            if (before.CanDrag) DoDragDrop(focusedNode, DragDropEffects.Move | DragDropEffects.Copy);
        }

        /// <summary>Over a node, CalcNodeDragImageIndex tells whether the node may be dropped there (-1: no).</summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            TreeListHitInfo hit = CalcHitInfo(PointToClient(new Point(e.X, e.Y)));
            var calc = new CalcNodeDragImageIndexEventArgs(hit.Node, hit.Node == null ? -1 : 0);
            if (e.Data.GetDataPresent(typeof(TreeListNode))) CalcNodeDragImageIndex?.Invoke(this, calc);
            e.Effect = calc.ImageIndex == -1 ? DragDropEffects.None : e.AllowedEffect & DragDropEffects.Move;
            base.OnDragOver(e);
        }
        #endregion

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right || base.IsInputKey(keyData);
        }
        #endregion
    }
}
