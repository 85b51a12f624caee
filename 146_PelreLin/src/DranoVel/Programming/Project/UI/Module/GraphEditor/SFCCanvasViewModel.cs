/*
 * Drives an SFC chart editor canvas. It owns the view models for steps, transitions, jumps,
 * comments and branch lines (Items) and the connectors between them (ConnectorItems), and it
 * answers the editor's commands for drawing, inserting, bookmarks, find and replace, IntelliSense
 * and online monitoring. InitWorkSheet builds the chart from the worksheet's code body in two
 * passes, items first and then links; the controller's IsInit flag makes those adds skip undo, and
 * the undo history is cleared afterwards. After loading, user edits are recorded as undoable
 * actions, and the two collection-changed handlers hook or unhook each object's events and keep
 * the worksheet's graph objects in step. Many features share one reading order of items, by Y and
 * then by X, and Closed unhooks everything and leaves the collections null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Core.DragDrop;
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.IntelliSense.CustomControl;
using CustomControl = PelreLin.DranoVel.IntelliSense.CustomControl;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Extension;
using PelreLin.DIAStudio.UIFramework.Extension;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Diagram;
using IEditableObject = PelreLin.DranoVel.Programming.Utility.IEditableObject;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class SFCCanvasViewModel : UIViewModelBase, ISFCCanvasViewModelBase, ISFCCommonEvent, IDisplayModel, IKeyword, INotifyPropertyChanged, ICommandRerouter, IFindReplace, ISFCCanvasViewModelUndoRedoMethod, ISFCCanvasViewModelCommandMethod, ISFCCanvasViewModelBookMarkMethod, ISFCCanvasViewModelMonitor, ISFCLanguageChange
    {
        public static readonly string SFCCopyFormat = "SFCCopyFormat";
        /// <summary>
        /// Buffer that GetCanvasData clears and refills on every call and then returns, so a list a
        /// caller got from an earlier call changes when GetCanvasData is called again.
        /// </summary>
        private List<UIElementInfo> graphElements = new List<UIElementInfo>();

        #region Fields
        /// <summary>
        /// While isNewOpen is true (from construction until the first DiagramItemsGenerated),
        /// OnGoToSelectItem only stores its target here; OnDiagramItemsGenerated selects or focuses
        /// it once the diagram items exist and then clears it.
        /// </summary>
        private ISFCCommon newOpenRecordItem;
        private bool isNewOpen;
        /// <summary>
        /// Canvas-wide flag flipped by BookmarkEnable and copied to every bookmarked item, so
        /// successive calls alternate between disabling and enabling.
        /// </summary>
        private bool IsBookMarkDisable;
        /// <summary>
        /// Registers watched in online monitor mode. UpdateNextRoundMonitorItemList rebuilds it,
        /// UpdateMonitorItemList reads values into it on each round, and MonitorItemClear sets it
        /// to null during Closed, after which it must not be used.
        /// </summary>
        private List<SFCMonitorItem> MonitorItemList;
        private MonitorAdaptor monitorAdaptor;
        /// <summary>
        /// Item whose online on/off popup is currently open; it is set back to null wherever the
        /// popup is taken off its canvas.
        /// </summary>
        private SFCItemViewModelBase onlineEditItem;
        /// <summary>
        /// The three tool objects are created once in the constructor, and ActiveTool switches
        /// between them by reference, so checks such as activeTool != pantool depend on these same
        /// instances.
        /// </summary>
        private PointerTool pointertool;
        private ConnectorTool connectortool;
        private DevExpress.Diagram.Core.DiagramTool activeTool;
        private PanTool pantool;
        private bool isDrawing;
        private SFCWorkSheet workSheet;
        private ScaleRange scaleRange;
        private bool showConnectPointBorder;
        private ObservableCollectionCore<SFCItemViewModelBase> items;
        private ObservableCollectionCore<SFCLineSourceData> connectorItems;
        private SFCItemViewModelBase selectItemVM;
        /// <summary>
        /// The last two tool-activation arguments reported by items. Item_UpdateActiveTool writes
        /// tempsource, OnDrawingMode moves it into previoussource when drawing starts, and
        /// CheckConnectorItem compares the two.
        /// </summary>
        private ActiveToolEventArgs tempsource;
        private ActiveToolEventArgs previoussource;
        private CustomControl.IntelliSenseListBox intelliSenseListBox;
        private SFCOnlineBooleanEdit onlineBooleanEdit;
        /// <summary>
        /// Canvas that hosts the current popup. Both the IntelliSense list and the online boolean
        /// editor use it, so hiding one of them also clears it for the other.
        /// </summary>
        private Canvas currectCanvas;
        private bool IsInit;
        private const int ItemOffset = 50;
        /// <summary>
        /// Find state: isFoundItem is the last match, InfoStartFoundItem is where the current
        /// search pass began, and PreviousInfo holds the search settings of that pass. FindNext and
        /// GetSearchItems use them to wrap around the chart once and then stop.
        /// </summary>
        private ISFCCommon isFoundItem;
        private ISFCCommon currectEditItem;
        private ISFCCommon InfoStartFoundItem;
        private IFindReplaceInfo PreviousInfo;
        /// <summary>
        /// True only while Replace is renaming an item. During that time Item_VarNameChangeEvent
        /// records the renamed items in recordReplaceItem and OnUpdateIntelliSenseContentEvent
        /// shows no suggestions.
        /// </summary>
        private bool isReplaceChanged;
        private List<ISFCCommon> recordReplaceItem;
        /// <summary>
        /// Non-line items in reading order, rebuilt by OnSortSFCItem after every Items change or
        /// Position change, and used by the next, previous and first navigation helpers.
        /// </summary>
        private List<SFCItemViewModelBase> sortItemList;
        private VariableTableSettingOption VariableOption;
        /// <summary>
        /// Last item focused by navigation; it is told to lose focus before the next target takes
        /// over.
        /// </summary>
        private ISFCCommon preSelectItem;
        /// <summary>
        /// Holds the two-phase state of Replace: set when Replace's search finds a match, and
        /// cleared once the next call has performed the rename.
        /// </summary>
        private bool isReplaceFirst;
        /// <summary>
        /// Suffixes joined to item and POU names to form the variable names looked up for
        /// monitoring: a step S1 is looked up as "S1.X" and "S1.T", an action A of POU P as
        /// "P.A.active", and a transition fallback as "P.&lt;name&gt;.transOut".
        /// </summary>
        private string StepX = "X";
        private string StepT = "T";
        private string ActionActive = "active";
        private string TransOUT = "transOut";
        #endregion

        #region Public Property

        /// <summary>
        /// Pairs every item whose Content is a DiagramItem with its current position; items without
        /// such content are skipped. Old entries first get ControlElem set to null so they stop
        /// holding their controls, and the same list instance is returned each time.
        /// </summary>
        public List<UIElementInfo> GetCanvasData()    //获取SFC数据
        {
            foreach (UIElementInfo ele in this.graphElements)
            {
                ele.ControlElem = null;                                
            }
            this.graphElements.Clear();

            foreach (SFCItemViewModelBase item in this.Items)
            {
                if (item.Content is DiagramItem)
                {
                    UIElementInfo eleinfo = new UIElementInfo(item.Content as DiagramItem, item.GetPosition());

                    this.graphElements.Add(eleinfo);
                }
            }

            return this.graphElements;
        }
        
        #endregion

        #region BookMark
        /// <summary>
        /// Created lazily on first read. OnDiagramItemsGenerated uses this command to apply a
        /// selection that was requested before the diagram had built its items.
        /// </summary>
        public ICommand DiagramItemsGenerated
        {
            get
            {
                return diagramItemsGenerated
                    ?? (diagramItemsGenerated = DelegateCommandFactory.Create<DiagramItemsGeneratedEventArgs>(OnDiagramItemsGenerated, true));
            }
        }
        private IBookMarkItem bookmarkParent = null;

        public IBookMarkItem BookMarkParent
        {
            get => bookmarkParent;
            // Moves the ClearAllInDocEvent subscription from the old parent to the new one, so
            // only the current parent can clear this canvas's bookmark flags; setting null, as
            // Closed does, just unsubscribes.
            set
            {
                if (bookmarkParent != null)
                {
                    bookmarkParent.ClearAllInDocEvent -= BookmarkParent_ClearAllInDocEvent;
                }

                bookmarkParent = value;

                if (bookmarkParent != null)
                {
                    bookmarkParent.ClearAllInDocEvent += BookmarkParent_ClearAllInDocEvent;
                }
            }
        }
        private ICommand diagramItemsGenerated;

        /// <summary>
        /// Adds or removes a bookmark on the selected item through an undoable action, so the
        /// toggle can be undone. The label is the item name followed by its position text in
        /// parentheses, and Line is the item's index in the reading order (-1 when not found).
        /// Item_UpdateSortIndexEvent runs first so that existing bookmarks also carry current
        /// indexes.
        /// </summary>
        public void BookmarkToggle()
        {
            if (SelectItemVM != null)
            {
                string bookmarkname = String.Format("{0}({1})", SelectItemVM.Name, SelectItemVM.Position.ToString());

                Item_UpdateSortIndexEvent();
                int itemindex = GetSortItemIndex(SelectItemVM);

                IBookMarkItem item = null;
                if (SelectItemVM.HasBookMark)
                {
                    UndoActionManager.RecordAction(new DelBookMarkItemUndoableAction(this, SelectItemVM));
                }
                else
                {
                    item = new BookMarkItem(bookmarkname, SelectItemVM.ID, args => { onBookMarkShow(args); }) {
                        Line = itemindex
                    };
                    UndoActionManager.RecordAction(new AddBookMarkItemUndoableAction(this, SelectItemVM, item));
                }
            }
        }

        /// <summary>
        /// Walks the reading order and gives each bookmarked item's bookmark a fresh label and a
        /// sort index equal to the item's place in the list. Bookmarks the parent does not know are
        /// skipped. BookMarkParent must be set whenever any item has a bookmark.
        /// </summary>
        internal void Item_UpdateSortIndexEvent()
        {
            // GetSortItems already returns a new list; copying it gives a List with an indexer for
            // the loop.
            List<SFCItemViewModelBase> itemlist = new List<SFCItemViewModelBase>(GetSortItems());

            for (int i = 0; i < itemlist.Count(); i++)
            {
                SFCItemViewModelBase item = itemlist[i];

                if (item.HasBookMark)
                {
                    IBookMarkItem childitem = BookMarkParent.GetChildItem(item.ID);

                    if (childitem != null)
                    {
                        UpdateBookmarkDisplayName(item, childitem);

                        childitem.UpdateSortIndex(i);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a bookmark's label in step with a renamed item; only canvas items that have a
        /// bookmark are affected, not actions.
        /// </summary>
        internal void Item_VarNameChangedToBookMarkEvent(ISFCCommon obj)
        {
            if (obj is SFCItemViewModelBase)
            {
                SFCItemViewModelBase item = obj as SFCItemViewModelBase;

                if (item.HasBookMark)
                {
                    IBookMarkItem bookmark = BookMarkParent.GetChildItem(item.ID);

                    if (bookmark != null)
                    {
                        UpdateBookmarkDisplayName(item, bookmark);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the reading order. Items are visited by ascending Y and grouped by exact Y, and
        /// the Dictionary enumerates its groups in insertion order, which is ascending Y. A
        /// SortedList orders each group by X. When two items share both Y and X, only the first one
        /// is kept. Lines are dropped at the end. Example: (50,10), (10,10), (0,5) come out as
        /// (0,5), (10,10), (50,10).
        /// </summary>
        internal IEnumerable<SFCItemViewModelBase> GetSortItems()
        {
            Dictionary<double, SortedList<double, SFCItemViewModelBase>> sortdict = new Dictionary<double, SortedList<double, SFCItemViewModelBase>>();

            foreach (SFCItemViewModelBase item in items.OrderBy(item => item.Position.Y))
            {
                var Y = item.Position.Y;
                if (sortdict.ContainsKey(Y))
                {
                    SortedList<double, SFCItemViewModelBase> sublist = sortdict[Y];

                    // A second item at exactly the same X and Y is silently left out of the order;
                    // SortedList.Add would throw on the duplicate key.
                    if (!sublist.ContainsKey(item.Position.X))
                    {
                        sublist.Add(item.Position.X, item);
                    }
                }
                else
                {
                    SortedList<double, SFCItemViewModelBase> newlist = new SortedList<double, SFCItemViewModelBase>();

                    newlist.Add(item.Position.X, item);

                    sortdict.Add(Y, newlist);
                }
            }

            List<SFCItemViewModelBase> newsortitem = new List<SFCItemViewModelBase>();

            foreach (var item in sortdict)
            {
                foreach (KeyValuePair<double, SFCItemViewModelBase> item1 in item.Value)
                {
                    SFCItemViewModelBase addobj = item1.Value;
                    if (!(addobj is LineViewModel))
                    {
                        newsortitem.Add(addobj);
                    }
                }
            }

            return newsortitem;
        }

        public bool CanBookmarkToggle()
        {
            return SelectItemVM != null;
        }

        /// <summary>
        /// The bookmark toggle is offered only when at most one diagram item is selected.
        /// </summary>
        public bool IsBookmarkVisible()
        {
            return Controller.SelectedItemsCount() <= 1;
        }

        /// <summary>
        /// ToList evaluates the HasBookMark filter once, before the loop changes the items' flags.
        /// </summary>
        public void BookmarkDisableAll()
        {

            var enumable = items.Where(item => item.HasBookMark);

            if (enumable.Any())
            {
                foreach (var item in enumable.ToList())
                {
                    item.IsBookMarkDisable = true;
                }
            }
        }

        public bool CanBookmarkDisableAll()
        {
            // True if any item, bookmarked or not, still has IsBookMarkDisable false.
            return items.Where(item => item.IsBookMarkDisable == false).Any();
        }

        /// <summary>
        /// Applies the flipped canvas flag to every bookmarked item, whatever each item's own state
        /// is. On a new canvas the first call sets every bookmark disabled, and the second enables
        /// them all. With no bookmarks the flag is not flipped.
        /// </summary>
        public void BookmarkEnable()
        {
            var bookmarks = items.Where(item => item.HasBookMark);
            if (bookmarks.Any())
            {
                IsBookMarkDisable = !IsBookMarkDisable;
                foreach (var item in bookmarks.ToList())
                {
                    item.IsBookMarkDisable = IsBookMarkDisable;
                }
            }
        }

        public bool CanBookmarkEnableOrDisable()
        {
            return items.Where(item => item.HasBookMark).Any();
        }

        /// <summary>
        /// Asks the parent for the previous bookmark in this document and navigates to its item
        /// through OnGoToSelectItem.
        /// </summary>
        public void BookmarkPreviousInDoc()
        {
            var item = BookMarkParent.GetPreviousInDoc();
            onBookMarkShow(new BookMarkEventArgs(item));
        }

        public bool CanBookmarkPreviousInDoc()
        {
            return items.Where(item => item.HasBookMark).Any();

        }

        public void BookmarkNextInDoc()
        {
            var item = BookMarkParent.GetNextInDoc();
            onBookMarkShow(new BookMarkEventArgs(item));
        }

        public bool CanBookmarkNextInDoc()
        {
            return items.Where(item => item.HasBookMark).Any();
        }

        /// <summary>
        /// Deletes every bookmark inside one undo transaction, so a single undo restores them all.
        /// The transaction is opened and committed even when there is nothing to delete.
        /// </summary>
        public void BookmarksClearInDoc()
        {
            Controller.UndoManagerCreateTransaction();
            var bookmarks = items.Where(item => item.HasBookMark);
            if (bookmarks.Any())
            {
                foreach (var item in bookmarks.ToList())
                {
                    UndoActionManager.RecordAction(new DelBookMarkItemUndoableAction(this, item));
                }
            }

            Controller.UndoManagerCommitTransaction();
        }

        public bool CanBookmarksClearInDoc()
        {
            return items.Where(item => item.HasBookMark).Any();
        }

        /// <summary>
        /// The global previous, next and clear commands go straight to the bookmark parent and can
        /// always be executed; only the in-document variants check this canvas's items.
        /// </summary>
        public void BookmarkPrevious()
        {
            BookMarkParent.GetPrevious();
        }

        public bool CanBookmarkPrevious()
        {
            return true;
        }

        public void BookmarkNext()
        {
            BookMarkParent.GetNext();
        }

        public bool CanBookmarkNext()
        {
            return true;
        }

        public void BookmarksClear()
        {
            BookMarkParent.ClearAll();
        }

        public bool CanBookmarksClear()
        {
            return true;
        }

        /// <summary>
        /// Reconnects saved bookmarks to the items built at load. A bookmark whose ContentId equals
        /// an item ID marks that item and subscribes to its sort-index and rename events. Every
        /// bookmark, even one with no matching item, routes its double-click to onBookMarkShow.
        /// </summary>
        public void InitBookMark()
        {
            var list = BookMarkParent.ChildItems;
            if (list.Any())
            {
                foreach (var item in list.ToList())
                {
                    var viewmodellist = items.Where(obj => obj.ID.Equals(item.ContentId));
                    if (viewmodellist.Any())
                    {
                        var viewmodelobj = viewmodellist.First();
                        viewmodelobj.HasBookMark = true;
                        viewmodelobj.UpdateSortIndexEvent += Item_UpdateSortIndexEvent;
                        viewmodelobj.VarNameChangedEvent += Item_VarNameChangedToBookMarkEvent;
                    }

                    item.OnDoubleClick = onBookMarkShow;
                }

                // If bookmarks asked for a pending double-click, navigation to the first of them
                // is queued on the dispatcher so it runs after the current work, and all their
                // pending flags are cleared there.
                var needRaise = list.Where(item => item.IsNeedRaiseDoubleClick);
                if (needRaise.Any())
                {
                    var raiseitem = needRaise.ToList().FirstOrDefault();
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        // If isNewOpen is still true at that point, OnGoToSelectItem only records
                        // the target and OnDiagramItemsGenerated applies it later.
                        OnGoToSelectItem(raiseitem.ContentId);
                        foreach (var item1 in needRaise.ToList())
                        {
                            item1.IsNeedRaiseDoubleClick = false;
                        }
                    }));
                }
            }
        }

        private void BookmarkParent_ClearAllInDocEvent(object sender, BookMarkEventArgs e)
        {
            // Reacts only when the cleared document is this parent's, compared by ContentId. It
            // resets flags directly and records no undo actions.
            if (e.Item.ContentId.Equals(BookMarkParent.ContentId))
            {
                CanvasClearAllBookmark();
            }
        }

        private void onBookMarkShow(BookMarkEventArgs e)
        {
            OnGoToSelectItem(e.Item.ContentId);
        }

        /// <summary>
        /// Resets both bookmark flags on every bookmarked item; the bookmark objects themselves
        /// belong to the parent.
        /// </summary>
        private void CanvasClearAllBookmark()
        {
            var bookmarks = items.Where(item => item.HasBookMark);
            if (bookmarks.Any())
            {
                foreach (var item in bookmarks.ToList())
                {
                    item.HasBookMark = false;
                    item.IsBookMarkDisable = false;
                }
            }
        }

        private void UpdateBookmarkDisplayName(SFCItemViewModelBase item, IBookMarkItem bookmark)
        {
            // Uses the same name(position) format as BookmarkToggle, so labels look the same after
            // a move or a rename.
            string displayname = String.Format("{0}({1})", item.Name, item.Position.ToString());

            bookmark.UpdateDisplayName(displayname);
        }

        /// <summary>
        /// Acts only on the first items-generated event after construction, because isNewOpen is
        /// never set true again. A target recorded by OnGoToSelectItem in the meantime is focused
        /// if it is an action (ModelSetFocus) and otherwise selected through the controller.
        /// </summary>
        private void OnDiagramItemsGenerated(DiagramItemsGeneratedEventArgs e)
        {
            if (isNewOpen)
            {
                isNewOpen = false;
                if (newOpenRecordItem is ActionAdapterItem)
                {
                    newOpenRecordItem.ModelSetFocus(null, false);
                }
                else
                {
                    Controller.SetSelectItem(newOpenRecordItem as SFCItemViewModelBase, false);
                }

                newOpenRecordItem = null;
            }
        }
        #endregion

        #region Property
        /// <summary>
        /// Zoom bounds. The ScaleRange getter copies them into the range on each read, so changes
        /// show up the next time the range is read.
        /// </summary>
        public double ScaleMax { get; set; } = 4;

        public double ScaleMin { get; set; } = 0.5;
        #endregion

        #region Constructor
        /// <summary>
        /// Hooks the collection-changed handlers before anything is added, so every item or
        /// connector added later gets its events wired. It subscribes to the shared
        /// VariableTableSettingOption instance, which Closed unsubscribes. Controller, Pou and the
        /// worksheet are not set here and must be assigned before InitWorkSheet or any command that
        /// uses them.
        /// </summary>
        public SFCCanvasViewModel()
        {
            pointertool = new PointerTool();
            connectortool = new ConnectorTool();
            pantool = new PanTool();
            items = new ObservableCollectionCore<SFCItemViewModelBase>();
            connectorItems = new ObservableCollectionCore<SFCLineSourceData>();
            MonitorItemList = new List<SFCMonitorItem>();
            sortItemList = new List<SFCItemViewModelBase>();
            recordReplaceItem = new List<ISFCCommon>();
            items.CollectionChanged += Items_CollectionChanged;
            connectorItems.CollectionChanged += ConnectorItems_CollectionChanged;
            PropertyChanged += SFCCanvasViewModel_PropertyChanged;
            onlineBooleanEdit = new SFCOnlineBooleanEdit();
            onlineBooleanEdit.OnBooleanStateChangedEvent += OnlineBooleanSetObject_OnBooleanStateChangedEvent;
            onlineBooleanEdit.OnCancelBooleanSettingEvent += OnlineBooleanSetObject_OnCancelBooleanSettingEvent;
            isNewOpen = true;
            VariableOption = VariableTableSettingOption.Instance();
            VariableOption.PropertyChanged += VariableOption_PropertyChanged;
            // Items is still empty here, so the OnShowVarMode and OnShowAddressMode callbacks
            // touch nothing; items added later copy both flags in Items_CollectionChanged.
            IsShowVarMode = true;
            IsShowAddressMode = false;
            ZoomFactor = 1D;
        }

        private void VariableOption_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the switch being turned off matters: address display is then forced off, while
            // turning the switch on leaves address mode as it is.
            if (e.PropertyName == nameof(VariableOption.IsVariableTableAddressSwitch))
            {
                if (!VariableOption.IsVariableTableAddressSwitch)
                {
                    ShowAddressMode(false);
                }
            }
        }

        private void SFCCanvasViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        #endregion

        #region Method
        /// <summary>
        /// Shows the loading indicator around OnInitObject, which rebuilds every item and link from
        /// the worksheet and resets undo.
        /// </summary>
        public void InitWorkSheet()
        {
            UIFrameworkManager.LoadingDecoratorManager.Start(null, null);

            OnInitObject();

            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Toolbar and drop entry point for a step. If the selected item is a step with a free Out
        /// point, the new step is chained under it and connected through AddlinkSelectItem.
        /// Otherwise the step is placed at the given point, which passes through
        /// Controller.CalculateNewPosition unless the call comes from a drop (isDragDrop), where
        /// the drop point is used as is.
        /// </summary>
        public void AddStep(PointData position)
        {
            var link = false;
            if (SelectItemVM != null && SelectItemVM.SFCItemType == ItemType.Step
                && !SelectItemVM.CheckPointIsConnected((int)ConnectPointType.Out))
            {
                link = true;
            }

            if (!link)
            {
                var point = position.Point;
                if (!isDragDrop)
                {
                    point = Controller.CalculateNewPosition(point);
                }

                AddStep(null, point);                
            }
            else
            {
                AddlinkSelectItem(AddStep);
            }
        }

        /// <summary>
        /// Same rules as AddStep, except that chaining happens when the selected item is a
        /// transition with a free Out point.
        /// </summary>
        public void AddTransition(PointData position)
        {
            var link = false;
            if (SelectItemVM != null && SelectItemVM.SFCItemType == ItemType.Transition
                && !SelectItemVM.CheckPointIsConnected((int)ConnectPointType.Out))
            {
                link = true;
            }

            if (!link)
            {
                var point = position.Point;
                if (!isDragDrop)
                {
                    point = Controller.CalculateNewPosition(point);
                }

                AddTransition(null, point);
            }
            else
            {
                AddlinkSelectItem(AddTransition);
            }
        }

        /// <summary>
        /// Chains a jump under a selected step with a free Out point; otherwise it places the jump
        /// at the given point. AddlinkSelectItem receives the (string, Point) overload that returns
        /// the JumpViewModel.
        /// </summary>
        public void AddJumpStep(PointData position)
        {
            var link = false;
            if (SelectItemVM != null && SelectItemVM.SFCItemType == ItemType.Step
                && !SelectItemVM.CheckPointIsConnected((int)ConnectPointType.Out))
            {
                link = true;
            }

            if (!link)
            {
                var point = position.Point;
                if (!isDragDrop)
                {
                    point = Controller.CalculateNewPosition(point);
                }

                PointData poi = new PointData(point);

                AddJumpStep(null, poi);
            }
            else
            {
                AddlinkSelectItem(AddJumpStep);
            }
        }

        /// <summary>
        /// Unlike the other Add methods, uses the given point without CalculateNewPosition and
        /// always records through the undo manager, even during initialization.
        /// </summary>
        public void AddStop(PointData position)
        {
            StopViewModel item = new StopViewModel();

            item.SetPosition(position.Point, true);

            item.UIItemName = this.Controller.TempNameController.GetStopTempName();

            StopView stop = new StopView(item);

            AddSfcItemUseUndoManager(item);
        }

        /// <summary>
        /// Comments are never chained to the selection; only the position adjustment applies.
        /// </summary>
        public void AddComment(PointData position)
        {
            var point = position.Point;
            if (!isDragDrop)
            {
                point = Controller.CalculateNewPosition(point);
            }
            PointData poi = new PointData(point);

            AddComment(null, poi);
        }

        /// <summary>
        /// Turns a connector the user drew into model links inside one undo transaction.
        /// isbegincontain and isendcontain tell whether the start point and the end point already
        /// have a link; the checks below branch on those two flags and on the item types at each
        /// end.
        /// </summary>
        public void AddConnectLine(DiagramConnector connector)
        {
            Controller.UndoManagerCreateTransaction();
            // 画线
            SFCDiagramItem beginitem = connector.BeginItem as SFCDiagramItem;
            SFCDiagramItem enditem = connector.EndItem as SFCDiagramItem;
            if (beginitem != null && enditem != null)
            {
                // 先判断连线点的个数，如果两个连接点都有连接(含idv)则不连接
                bool isbegincontain = (beginitem.DataContext as SFCItemViewModelBase).CheckPointIsConnected(connector.BeginItemPointIndex);
                bool isendcontain = (enditem.DataContext as SFCItemViewModelBase).CheckPointIsConnected(connector.EndItemPointIndex);

                // 如果为同类型
                if (beginitem.ItemType == enditem.ItemType)
                {
                    // Same types at both ends need a branch line. Both points free creates a new
                    // line, only the end linked joins the end's existing link into a branch, and
                    // any case where the start is already linked does nothing.
                    if (!isbegincontain || isendcontain)
                    {
                        if (isendcontain && !isbegincontain)
                        {
                            AddDiversionLineAndInOrOutLine(connector);
                        }
                        else if (!(isendcontain && isbegincontain))
                        {
                            CreatDiversionLine(connector);
                        }
                    }
                }
                else
                {
                    // 先判断连线点的个数，如果两个连接点都有连接(含idv)则不连接
                    if (!isbegincontain && !isendcontain)
                    {
                        // 如果为线
                        if (enditem.ItemType == ItemType.Line)
                        {
                            LineViewModel lineitem = (enditem.DataContext as LineViewModel);
                            // A line whose branch type equals the start item's type takes the
                            // drawn connector as one more branch. Otherwise the start item is
                            // attached to the line at its own point index.
                            if (lineitem.DiversionLineItemType == beginitem.ItemType)
                            {
                                // 如果线分支类型与开始的点类型一致 则连接
                                lineitem.AddLinkItem(connector);
                            }
                            else
                            {
                                // 如果线分支类型与开始的点类型不一致 则创建分支
                                lineitem.AddLinkItem(beginitem.DataContext as SFCItemViewModelBase, connector.BeginItemPointIndex);
                            }
                        }
                        // 如果为diversion则判断开始点类型
                        else if (enditem.ItemType == ItemType.Diversion)
                        {
                            // For a Diversion end, a transition start creates a branch line, while
                            // a step start gets a plain connector using the raw point indexes.
                            if (beginitem.ItemType == ItemType.Transition)
                            {
                                // 如果为Trans则创建线分支
                                CreatDiversionLine(connector);
                            }
                            else if (beginitem.ItemType == ItemType.Step)
                            {
                                CreateConnectObject(beginitem.DataContext, enditem.DataContext, connector.BeginItemPointIndex, connector.EndItemPointIndex);
                            }
                        }
                        else if (beginitem.ItemType == ItemType.Diversion)
                        {
                            if (enditem.ItemType == ItemType.Transition)
                            {
                                // 如果为trans则创建线分支
                                CreatDiversionLine(connector);
                            }
                            else if (enditem.ItemType == ItemType.Step)
                            {
                                CreateConnectObject(beginitem.DataContext, enditem.DataContext, connector.BeginItemPointIndex, connector.EndItemPointIndex);
                            }
                        }
                        else
                        {
                            // 非上述情况则创建连接对象
                            SFCItemViewModelBase fromobject = beginitem.DataContext as SFCItemViewModelBase;
                            SFCItemViewModelBase toobject = enditem.DataContext as SFCItemViewModelBase;

                            // Plain items: the raw point indexes are mapped to In or Out, and a
                            // connector is created only when both map to a real point type.
                            ConnectPointType i = fromobject.GetTypeFromIndex(connector.BeginItemPointIndex);
                            ConnectPointType j = toobject.GetTypeFromIndex(connector.EndItemPointIndex);

                            if (i != ConnectPointType.None && j != ConnectPointType.None)
                            {
                                // 创建连接对象
                                CreateConnectObject(fromobject, toobject, i, j);
                            }
                        }
                    }
                    else if (isendcontain && !isbegincontain)
                    {
                        AddDiversionLineAndInOrOutLine(connector);
                    }
                }
            }
            // The editor always returns to the pointer tool, whether or not any link was made.
            ActiveTool = pointertool;
            Controller.UndoManagerCommitTransaction();
        }

        /// <summary>
        /// While drawing, rejects two cases. Same item type with different point kinds is rejected
        /// (for example step Out to step In), and so are different item types with the same point
        /// kind (for example step Out to transition Out). Everything else passes, including the
        /// case where either recorded event is missing.
        /// </summary>
        public bool CheckConnectorItem()
        {
            if (IsDrawing && tempsource != null && previoussource != null
                && (tempsource.ConnectPointType != previoussource.ConnectPointType)
                && tempsource.ItemType == previoussource.ItemType)
            {
                return false;
            }

            if (IsDrawing && tempsource != null && previoussource != null
                && tempsource.ConnectPointType == previoussource.ConnectPointType
                && tempsource.ItemType != previoussource.ItemType)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both overloads name the new connector with a temporary connector name and add it through
        /// the undo manager, marshalled to the UI thread if needed. The returned object is the one
        /// that was added.
        /// </summary>
        public SFCLineSourceData CreateConnectObject(object from, object to, int fromidx, int toidx)
        {
            SFCLineSourceData link1 = new SFCLineSourceData(from, to, fromidx, toidx);

            link1.UIItemName = this.Controller.TempNameController.GetConnectorTempName();

            AddConnectorDataInvoke(link1);

            return link1;
        }

        public SFCLineSourceData CreateConnectObject(SFCItemViewModelBase from, SFCItemViewModelBase to, ConnectPointType fromidx, ConnectPointType toidx)
        {
            SFCLineSourceData link1 = new SFCLineSourceData(from, to, fromidx, toidx);

            link1.UIItemName = this.Controller.TempNameController.GetConnectorTempName();

            AddConnectorDataInvoke(link1);

            return link1;
        }

        public void MainDiagramControl_UpdateDragDropObject(object o, Point position)
        {
            // A toolbar button dropped on the canvas runs its command with the drop point while
            // isDragDrop is true, so the Add methods keep the exact drop point. Any other payload,
            // such as variables or tree records, goes to UpdateDragDropItem.
            if (o is BarButtonItem)
            {
                isDragDrop = true;
                (o as BarButtonItem).Command?.Execute(new PointData(position));
                isDragDrop = false;
            }
            else
            {
                UpdateDragDropItem(o, position);
            }
        }

        public void MainDiagramControl_ZoomFactorChanged(object sender, DiagramZoomFactorChangedEventArgs e)
        {
            UpdateZoomChangedEvent?.Invoke(this, new ZoomChangedEventArgs(e.NewValue));
        }

        /// <summary>
        /// Brings the primary selection to the front and makes it the selected view model. For
        /// user-driven selections (not Controller.IsModelSet) the find cursor restarts at this
        /// item, so the next search begins from what was clicked. Lines become SelectItemVM but
        /// never SelectSFCItem.
        /// </summary>
        public void MainDiagramControl_SelectionChanged(object sender, DiagramSelectionChangedEventArgs e)
        {
            DiagramItem diagramitem = ((SFCDiagramControl)sender).PrimarySelection;
            if (diagramitem != null)
            {
                List<DiagramItem> temp = new List<DiagramItem>() { diagramitem };
                ((SFCDiagramControl)sender).BringItemsToFront(temp);

                if (diagramitem.DataContext is SFCItemViewModelBase)
                {
                    SelectItemVM = diagramitem.DataContext as SFCItemViewModelBase;

                    if (!Controller.IsModelSet)
                    {
                        isFoundItem = SelectItemVM;
                        InfoStartFoundItem = SelectItemVM;
                        PreviousInfo = null;
                    }

                    if (!(SelectItemVM is LineViewModel))
                    {
                        SelectSFCItem = SelectItemVM;
                    }

                    return;
                }
            }

            // With no selection, or a selection that is not an item view model, SelectItemVM is
            // cleared, but an action item held in SelectSFCItem is kept.
            SelectItemVM = null;
            if (!(SelectSFCItem is ActionAdapterItem))
            {
                SelectSFCItem = null;
            }
        }

        public bool MainDiagramControl_CheckTransitionExist(Guid id)
        {
            return CheckTransitionExist(id);
        }

        public bool MainDiagramControl_CheckIsSameDevice(object deviceinfo)
        {
            // Returns false when no host handler is attached.
            return CheckDeviceIsSameEvent?.Invoke(deviceinfo) ?? false;
        }

        /// <summary>
        /// The host handler fills the event argument; when it supplies action info, an adapter with
        /// that action's qualifier and time is added to the selected step.
        /// </summary>
        public void OnAddNewAction()
        {
            AddActionEventArgs addActionEvent = new AddActionEventArgs(true);
            AddNewActionEvent?.Invoke(addActionEvent);
            if (addActionEvent.ActionInfo != null)
            {
                AddAction(CreateActionAdapterItem(addActionEvent.ActionInfo.ActionInstance, addActionEvent.ActionInfo.ActionQualifier, addActionEvent.ActionInfo.Time));
            }
        }

        public void OnSetInitalStep()
        {
            if (SelectItemVM is StepViewModel)
            {
                // Records an undoable move of the initial flag from the current initial step,
                // which may be null, to the selected step.
                UndoActionManager.RecordAction(new SetStepInitalUndoableAction(StepInitalItem, SelectItemVM as StepViewModel));
            }
        }

        public void SelectAll()
        {
            Controller.SelectAll();
        }

        public bool CanSelectAll()
        {
            return Controller.CanSelectAll();
        }

        /// <summary>
        /// Opens a modal, fixed-size 320 by 400 dialog for the selected step's actions; it does
        /// nothing for other items. The title falls back to English text when the language resource
        /// is empty. Esc runs the cancel command and Enter runs the OK command, and both close the
        /// window through the view model's click events.
        /// </summary>
        public void ShowActionEditorView()
        {
            if (SelectItemVM is StepViewModel)
            {
                StepViewModel step = SelectItemVM as StepViewModel;
                ActionEditorViewModel viewModel = new ActionEditorViewModel(step, ActionManager, SFCActionQualifiers);
                viewModel.GetActionAdapterItem = CreateActionAdapterItem;
                ActionEditorView view = new ActionEditorView(viewModel);
                PopupWindowView window = new PopupWindowView();
                string title = UIFrameworkManager.LanguageManager.GetString("PRG_ActionSetting");
                window.Title = string.IsNullOrEmpty(title) ? "Action Settings" : title;
                window.CustomContent = view;
                window.Height = 400;
                window.Width = 320;
                window.Owner = Application.Current.MainWindow;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowIcon = false;
                viewModel.CancelClick += (s, e) =>
                {
                    window.Close();
                };
                viewModel.OkClick += (s, e) =>
                {
                    window.Close();
                };
                window.KeyDown += (sender, e) =>
                {
                    if (e.Key == System.Windows.Input.Key.Escape)
                    {
                        viewModel.CancelCommand.Execute(null);
                        e.Handled = true;
                    }
                    else if (e.Key == System.Windows.Input.Key.Return)
                    {
                        viewModel.OkCommand.Execute(null);
                        e.Handled = true;
                    }
                };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Expands or collapses every step that has actions. The exact type test leaves out
        /// subclasses of StepViewModel.
        /// </summary>
        public void FoldChange(bool state)
        {
            var steps = items.Where(item => item.GetType().Equals(typeof(StepViewModel)));
            if (steps.Any())
            {
                foreach (var item in steps)
                {
                    StepViewModel step = item as StepViewModel;
                    if (step.HasActionItem)
                    {
                        step.IsExpand = state;
                    }
                }
            }
        }

        public void ZoomChange(double zoom)
        {
            // Sets ZoomFactor only when the value actually differs, so no change notification is
            // raised for the same zoom.
            if (ZoomFactor.CompareTo(zoom) != 0)
            {
                ZoomFactor = zoom;
            }
        }

        #endregion

        #region Public Event
        /// <summary>
        /// Request events: the canvas builds the argument, the host handler writes the answer into
        /// it, and with no handler attached the argument keeps its defaults.
        /// </summary>
        public event Action<GetVariableEventArgs> TryGetVariableByNameEvent;

        public event Action<GetDUTEventArgs> TryGetDUTByNameEvent;

        public event Action<CheckCanUseAddressEventArgs> IsVaildAddressCanUseEvent;

        /// <summary>
        /// Raised by OnBooleanStateChange with the text "True" or "False"; this class does not talk
        /// to the device for writes itself.
        /// </summary>
        public event EventHandler<SFCWriteBooleanToDeviceEventArgs> WriteBooleanToDeviceEvent;

        public event Action<GetAddressAndTypeEventArgs> TryGetAddressAndTypeByVarNameEvent;
        #endregion Public Event

        #region Monitor
        /// <summary>
        /// Gets or sets MonitorAdaptor property.
        /// </summary>
        public MonitorAdaptor MonitorAdaptor
        {
            get => this.monitorAdaptor;
            set => this.monitorAdaptor = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether is online mode.
        /// </summary>
        public bool IsOnlineMode
        {
            get => this.GetProperty(() => this.IsOnlineMode);
            // OnChangedOnlineMode runs as the change callback and pushes the new mode to every
            // item and connector.
            set => this.SetProperty(() => this.IsOnlineMode, value, this.OnChangedOnlineMode);
        }

        /// <summary>
        /// Gets or sets a value indicating whether is debug mode.
        /// </summary>
        public bool IsDebugMode
        {
            get => this.GetProperty(() => this.IsDebugMode);
            set => this.SetProperty(() => this.IsDebugMode, value, this.OnChangedDebugMode);
        }

        /// <summary>
        /// Gets or sets a value indicating whether is monitor mode.
        /// </summary>
        public bool IsMonitorMode
        {
            get => this.GetProperty(() => this.IsMonitorMode);
            // The change callback rebuilds or clears the monitor register list, depending on the
            // three mode flags.
            set => this.SetProperty(() => this.IsMonitorMode, value, this.OnChangedMonitorMode);
        }

        /// <summary>
        /// Gets or sets a value indicating whether is read only with no monitorable.
        /// </summary>
        public bool IsReadOnlyWithNoMonitorable
        {
            get => this.GetProperty(() => this.IsReadOnlyWithNoMonitorable);
            // Read-only-without-monitoring takes part in the same three-flag rule, so changing it
            // also rebuilds or clears the register list.
            set => this.SetProperty(() => this.IsReadOnlyWithNoMonitorable, value, this.OnChangeCanMonitorMode);
        }
        #endregion Monitor

        #region Monitor Event

        #region OnlineMode

        /// <summary>
        /// Checks the true is online mode.
        /// </summary>
        /// <returns>Returns a value indicating whether the result is true is online mode.</returns>
        public bool CheckIsOnlineMode()
        {
            return this.IsOnlineMode;
        }

        /// <summary>
        /// Checks the false is online mode.
        /// </summary>
        /// <returns>Returns a value indicating whether the result is false is online mode.</returns>
        public bool CheckIsNotOnlineMode()
        {
            return !this.IsOnlineMode;
        }

        /// <summary>
        /// Handles the online mode when the chang.
        /// </summary>
        private void OnChangedOnlineMode()
        {
            // Item updates wait for IsFirstInitFinish, because before that Items is not built;
            // OnInitObject calls this method again after loading when the canvas is already
            // online.
            if (this.Controller.IsFirstInitFinish)
            {
                InvokeHelper.Do(updateState =>
                {
                    foreach (SFCItemViewModelBase item in items)
                    {
                        item.IsOnlineMode = IsOnlineMode;
                        // Online mode locks item movement and connector rerouting; going offline
                        // unlocks both.
                        item.CanMove = (!IsOnlineMode);
                        // Items whose name is exactly "TRUE" are marked running as soon as online
                        // mode starts, without waiting for monitor data.
                        if (item.Name?.Equals("TRUE") ?? false)
                        {
                            if (IsOnlineMode)
                            {
                                item.IsRunningItem = true;
                            }
                        }

                        // Going offline clears the running marks and force images on every item.
                        if (!IsOnlineMode)
                        {
                            item.IsRunningItem = IsOnlineMode;
                            item.IsShowForceImage = IsOnlineMode;
                        }

                    }

                    foreach (SFCLineSourceData item in connectorItems)
                    {
                        item.CanChangeRoute = !IsOnlineMode;
                        item.IsOnlineMode = IsOnlineMode;
                    }

                    // The monitor list follows the new mode, and the page background color, which
                    // is derived from IsOnlineMode, is re-announced.
                    this.OnChangedMonitorMode();
                    this.RaisePropertyChanged(nameof(this.OnlinePageColor));
                }, null);
            }

            // Leaving online mode takes any open on/off popup off its canvas, even if the first
            // initialization has not finished.
            if (!IsOnlineMode && onlineEditItem != null && currectCanvas != null)
            {
                {
                    onlineEditItem = null;
                    var edit = this.onlineBooleanEdit;
                    edit.FoldingInSetting();
                    if (currectCanvas.Children.Contains(edit))
                    {
                        currectCanvas.Children.Remove(edit);
                    }

                    currectCanvas = null;
                }
            }

        }

        /// <summary>
        /// Handles the monitor mode when the chang.
        /// </summary>
        private void OnChangedMonitorMode()
        {
            if (this.Controller.IsFirstInitFinish)
            {
                // Monitoring needs all three: online, monitor mode on, and not
                // read-only-without-monitoring. In every other case the list is only cleared and
                // no register list is sent.
                if (IsOnlineMode && IsMonitorMode && !IsReadOnlyWithNoMonitorable)
                {

                    this.UpdateNextRoundMonitorItemList();
                }
                else
                {
                    this.MonitorItemList.Clear();
                }
            }
        }

        /// <summary>
        /// Handles the mointor mode when the chang.
        /// </summary>
        private void OnChangeCanMonitorMode()
        {
            this.OnChangedMonitorMode();
        }

        /// <summary>
        /// Handles the debug mode when the chang.
        /// </summary>
        private void OnChangedDebugMode()
        {
            foreach (SFCItemViewModelBase item in this.items)
            {
            }
        }

        private void OnChangeDisplayColor()
        {
            // Pushes the new color set to every item; connectors take the color only when they are
            // added, in ConnectorItems_CollectionChanged.
            if (Items.Any())
            {
                foreach (var item in this.Items)
                {
                    item.DisplayColor = this.DisplayColor;
                }
            }
        }
        #endregion

        #region MonitorUpdate

        /// <summary>
        /// Monitors the update.
        /// </summary>
        public void MonitorUpdate()
        {
            // Dispatcher.Invoke runs the refresh on the UI thread and blocks the caller until it
            // is done; the IsClosed check inside catches a canvas that was closed while the call
            // waited.
            if (IsOnlineMode && IsMonitorMode && !IsReadOnlyWithNoMonitorable)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (this != null && !IsClosed)
                    {
                        this.UpdateMonitorItemList();
                    }
                });
            }
        }

        /// <summary>
        /// Monitors the add.
        /// </summary>
        public void MonitorAdd()
        {
            this.UpdateNextRoundMonitorItemList();
        }

        /// <summary>
        /// Shows the values the monitor adaptor read for the monitored items (running state, step time).
        /// </summary>
        private void UpdateMonitorItemList()
        {
            if (this.MonitorAdaptor == null)
            {
                return;
            }

            // Each entry reads its value through the adaptor's GetRegisterValue; ToList works on a
            // snapshot of the list.
            foreach (var monitorItem in MonitorItemList.ToList())
            {
                monitorItem.Update(this.MonitorAdaptor.GetRegisterValue);
            }
        }

        /// <summary>
        /// Updates the next round monitor item list.
        /// </summary>
        private void UpdateNextRoundMonitorItemList()
        {
            // Monitor register list
            MonitorItemList.Clear();

            if (IsClosed)
            {
                return;
            }

            foreach (SFCItemViewModelBase item in items)
            {
                // Lines, comments and unnamed items have nothing to watch; names that cannot be
                // resolved are left out because their monitor item is null.
                if (!(item is LineViewModel) && !(item is CommentViewModel) && item.Name != null)
                {
                    SFCMonitorItem monitoritem = GetSFCMonitorItem(item);
                    if (monitoritem != null)
                    {
                        MonitorItemList.Add(monitoritem);
                    }

                    // Steps add the "<step>.T" variable and one "<POU>.<action>.active" entry for
                    // each attached action, in addition to their own entry.
                    if (item is StepViewModel)
                    {
                        //get activeaction
                        string stepspecial = string.Format("{0}.{1}", item.Name, StepT);
                        var obj = GetSFCMonitorItemByName(item, stepspecial);
                        if (obj != null)
                        {
                            MonitorItemList.Add(obj);
                        }

                        StepViewModel steppp = item as StepViewModel;
                        if (steppp.ActionItems.Any())
                        {
                            foreach (ActionAdapterItem actionitem in steppp.ActionItems)
                            {
                                string actionspecial = string.Format("{0}.{1}.{2}", Pou.Name, actionitem.Name, ActionActive);
                                var monitoritem11 = GetSFCMonitorItemByName(actionitem, actionspecial);
                                if (monitoritem11 != null)
                                {
                                    MonitorItemList.Add(monitoritem11);
                                }
                            }
                        }
                    }
                }
            }

            // Address order follows MonitorItemList, and two items that resolve to the same
            // address send that address twice.
            List<string> registerlist = new List<string>(MonitorItemList.Select(item => item.Address));


            if (this.MonitorAdaptor != null)
            {
                this.MonitorAdaptor?.SendResgiterList(registerlist);
            }

        }

        /// <summary>
        /// Shows the boolean edit event when the event occurs.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">SFCUpdateOnlineBooleanEditEventArgs.</param>
        private void ShowOnlineBooleanEditEvent(object sender, SFCUpdateOnlineBooleanEditEventArgs e)
        {
            // Shows or hides the on/off popup for an item. The event's canvas is stored first so
            // that later hide and cancel requests remove the popup from the right canvas. Both
            // requests return early when CheckCanSetAddress fails, for example when the selected
            // item has no address usable for on/off.
            var edit = this.onlineBooleanEdit;
            this.currectCanvas = e.edtCanvas;
            if (!this.CheckCanSetAddress())
            {
                return;
            }

            if (this.IsOnlineMode)
            {
                if (!this.IsMonitorMode || this.IsReadOnlyWithNoMonitorable)
                {
                    return;
                }
            }

            if (e.IsShow)
            {
                {
                    this.onlineEditItem = e.SourceItem as SFCItemViewModelBase;

                    // Places the popup a third of the item's width to the left and 20 units below
                    // the item's top; an area at X=300 with width 90 puts it at X=270.
                    Rect rect = e.edtArea;
                    edit.X = rect.X - (rect.Width / 3);
                    edit.Y = rect.Y + 20;
                    edit.Width = BlockSize.ONLINE_BOOLEAN_EDITOR.Width;
                    edit.Height = BlockSize.ONLINE_BOOLEAN_EDITOR.Height;

                    // The popup title reflects whether the item is currently running.
                    edit.SetStateTitle(this.onlineEditItem.IsRunningItem);

                    // The popup keeps the address it was opened for; later writes use this
                    // address, not the current selection.
                    edit.Address = this.GetSFCItemAddress(this.onlineEditItem);
                    if (!this.currectCanvas.Children.Contains(edit))
                    {
                        this.currectCanvas.Children.Add(edit);
                    }

                    edit.FoldingOutSetting();
                }
            }
            else
            {
                onlineEditItem = null;
                edit.FoldingInSetting();
                if (currectCanvas.Children.Contains(edit))
                {
                    currectCanvas.Children.Remove(edit);
                }

                currectCanvas = null;
            }
        }

        /// <summary>
        /// Called when [online boolean set object on cancel boolean settingevent].
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void OnlineBooleanSetObject_OnCancelBooleanSettingEvent(object sender)
        {
            // Cancelling removes the popup from the canvas it was shown on and forgets both the
            // item and the canvas.
            var edit = this.onlineBooleanEdit;
            this.onlineEditItem = null;
            edit.FoldingInSetting();
            if (this.currectCanvas.Children.Contains(edit))
            {
                this.currectCanvas.Children.Remove(edit);
            }

            this.currectCanvas = null;
        }

        /// <summary>
        /// Called when [online boolean set object on boolean state changedevent].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="state">The state.</param>
        private void OnlineBooleanSetObject_OnBooleanStateChangedEvent(object sender, bool state)
        {
            SFCOnlineBooleanEdit edit = sender as SFCOnlineBooleanEdit;
            // Writes to the popup's own Address, captured when the popup opened.
            this.OnBooleanStateChange(edit.Address, state);
        }

        /// <summary>
        /// Monitors the boolean state change.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="state">if set to <c>true</c> [state].</param>
        private void OnBooleanStateChange(string address, bool state)
        {
            // Sends the state as the text "True" or "False", with unsigned-decimal display format
            // and double-word width.
            this.WriteBooleanToDeviceEvent?.Invoke(this, new SFCWriteBooleanToDeviceEventArgs(address, state.ToString(), DisplayFormat.UnsignDecimal, DisplayBit.DWORD));
        }

        /// <summary>
        /// Sets the on.
        /// </summary>
        public void SetOn()
        {
            if (this.SelectItemVM != null)
            {
                string address = this.GetSFCItemAddress(this.SelectItemVM);
                if (!string.IsNullOrEmpty(address))
                {
                    this.OnBooleanStateChange(address, true);
                }
            }
        }

        /// <summary>
        /// Sets the off.
        /// </summary>
        public void SetOff()
        {
            if (this.SelectItemVM != null)
            {
                string address = this.GetSFCItemAddress(this.SelectItemVM);
                if (!string.IsNullOrEmpty(address))
                {
                    this.OnBooleanStateChange(address, false);
                }
            }
        }

        /// <summary>
        /// UnLocks the execute.
        /// </summary>
        public void UnLockExecute()
        {
            // Releases the forced value on the selected item's address, if one resolves.
            if (this.SelectItemVM != null)
            {
                string address = this.GetSFCItemAddress(this.SelectItemVM);
                if (!string.IsNullOrEmpty(address))
                {
                    this.UnLockExecute(address);
                }
            }
        }

        /// <summary>
        /// UnLocks the execute.
        /// </summary>
        /// <param name="address">The address.</param>
        private void UnLockExecute(string address)
        {
            // Sends one register with command 0xffff, whereas LockExecute sends 1 or 0 for its two
            // states.
            List<RegisterDataInfo> regiterlist = new List<RegisterDataInfo>();
            RegisterDataInfo info = new RegisterDataInfo();
            info.RegisterName = address;
            info.RegisterCommand = 0xffff;
            regiterlist.Add(info);
            this.MonitorAdaptor?.CommunicationProcessMgr?.ExeForceSetResetBit(regiterlist);
        }

        /// <summary>
        /// Locks the execute.
        /// </summary>
        /// <param name="state">The state.</param>
        public void LockExecute(bool state)
        {
            // Forces the selected item's bit to the given state. For a transition with a bar
            // address, the transition name is checked for forcing; if the host rejects it, bit 0
            // of the bar address is forced instead, so a bar address "B" becomes "B.0".
            if (this.SelectItemVM != null)
            {
                string address = this.GetSFCItemAddress(this.SelectItemVM);
                if (this.SelectItemVM is TransitionViewModel)
                {
                    if (!string.IsNullOrEmpty(((this.SelectItemVM as TransitionViewModel).GraphObject as TransitionGraphObject).TransitionBarAddress))
                    {
                        CheckCanUseAddressEventArgs e = new CheckCanUseAddressEventArgs((this.SelectItemVM as TransitionViewModel).Name, CheckAddressType.Force);
                        this.IsVaildAddressCanUseEvent?.Invoke(e);
                        if (!e.IsCanUse && !string.IsNullOrEmpty(((this.SelectItemVM as TransitionViewModel).GraphObject as TransitionGraphObject).TransitionBarAddress))
                        {
                            address = ((this.SelectItemVM as TransitionViewModel).GraphObject as TransitionGraphObject).TransitionBarAddress + ".0";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(address))
                {
                    this.LockExecute(address, state);
                }
            }
        }

        /// <summary>
        /// Determines whether this instance can lock execute.
        /// </summary>
        /// <returns>Returns a value indicating whether the result is this instance can lock execute.</returns>
        public bool CanLockExecute()
        {
            // Available only online, in a monitorable state and on an open canvas. Any selected
            // transition is accepted without an address check, because LockExecute can fall back
            // to the bar address; other items need an address the host accepts for forcing.
            if (!this.IsOnlineMode)
            {
                return false;
            }

            if (this.IsReadOnlyWithNoMonitorable)
            {
                return false;
            }

            if (this.IsClosed)
            {
                return false;
            }

            if (this.SelectItemVM != null)
            {
                if (this.SelectItemVM is TransitionViewModel)
                {
                    return true;
                }
                string address = this.GetSFCItemAddress(this.SelectItemVM);
                if (!string.IsNullOrEmpty(address))
                {
                    CheckCanUseAddressEventArgs e = new CheckCanUseAddressEventArgs(address, CheckAddressType.Force);
                    this.IsVaildAddressCanUseEvent?.Invoke(e);
                    return e.IsCanUse;
                }
            }

            return false;
        }

        /// <summary>
        /// Locks the execute.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="state">The state.</param>
        private void LockExecute(string address, bool state)
        {
            // Command 1 forces the bit on and 0 forces it off; the request goes through the
            // adaptor's communication manager and is skipped when either is missing.
            List<RegisterDataInfo> regiterlist = new List<RegisterDataInfo>();
            RegisterDataInfo info = new RegisterDataInfo();
            info.RegisterName = address;
            if (state)
            {
                info.RegisterCommand = 1;
            }
            else
            {
                info.RegisterCommand = 0;
            }

            regiterlist.Add(info);
            this.MonitorAdaptor?.CommunicationProcessMgr?.ExeForceSetResetBit(regiterlist);
        }

        /// <summary>
        /// UnLocks all execute.
        /// </summary>
        void ISFCCanvasViewModelMonitor.UnLockAllExecute()
        {
            // Releases every forced bit through the communication manager; nothing happens when
            // the adaptor or its manager is missing.
            this.MonitorAdaptor?.CommunicationProcessMgr?.ExeReleaseAllForceBitValue();
        }

        /// <summary>
        /// Risings the trigger execute.
        /// </summary>
        public void RisingTriggerExecute()
        {
            // Sends a rising-trigger request for the selected item's address;
            // FallingTriggerExecute is the falling-edge counterpart.
            if (this.SelectItemVM != null)
            {
                string address = this.GetSFCItemAddress(this.SelectItemVM);
                if (!string.IsNullOrEmpty(address))
                {
                    this.MonitorAdaptor?.CommunicationProcessMgr?.ExeControllerRegisterRisingTrigger(address);
                }
            }
        }

        /// <summary>
        /// Fallings the trigger execute.
        /// </summary>
        public void FallingTriggerExecute()
        {
            if (this.SelectItemVM != null)
            {
                string address = this.GetSFCItemAddress(this.SelectItemVM);
                if (!string.IsNullOrEmpty(address))
                {
                    this.MonitorAdaptor?.CommunicationProcessMgr?.ExeControllerRegisterFallingTrigger(address);
                }
            }
        }

        /// <summary>
        /// Determines whether this instance [can be trigger execute].
        /// </summary>
        /// <returns>Returns a value indicating whether the result is  this instance can be trigger execute. </returns>
        public bool CanBeTriggerExecute()
        {
            // Triggers are refused for transition items and for any item whose name is a
            // transition defined in the POU; other items need an address the host accepts for
            // triggering.
            if (!this.IsOnlineMode)
            {
                return false;
            }

            if (this.IsReadOnlyWithNoMonitorable)
            {
                return false;
            }

            if (this.IsClosed)
            {
                return false;
            }

            if (this.SelectItemVM != null)
            {
                bool? isexist = this.TransitionManager?.IsTransitionExist(this.SelectItemVM.Name);
                if (isexist == true)
                {
                    return false;
                }
                if (this.SelectItemVM is TransitionViewModel)
                {
                    return false;
                }
                string address = this.GetSFCItemAddress(this.SelectItemVM);
                if (!string.IsNullOrEmpty(address))
                {
                    CheckCanUseAddressEventArgs e = new CheckCanUseAddressEventArgs(address, CheckAddressType.Trigger);
                    this.IsVaildAddressCanUseEvent?.Invoke(e);
                    return e.IsCanUse;
                }
            }

            return false;
        }

        /// <summary>
        /// 获取变量引用地址（无偏移）
        /// </summary>
        /// <param name="item">变量引用节点</param>
        /// <returns></returns>
        private string GetAddressByItem(ISFCCommon item)
        {
            // Returns the empty string when no monitor item can be built for the item.
            string address = string.Empty;
            SFCMonitorItem monitorItem = this.GetSFCMonitorItem(item);
            if (monitorItem != null)
            {
                address = monitorItem.Address;
            }

            return address;
        }

        /// <summary>
        /// Gets the SFC monitor item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Returns the result of the SFC monitor item.</returns>
        private SFCMonitorItem GetSFCMonitorItem(ISFCCommon item)
        {
            // Resolves the register to watch for an item. Steps and jumps are looked up as
            // "<name>.X", all other items by their plain name. A name the host does not resolve
            // falls through to the address checks below.
            SFCMonitorItem result = null;
            string name = string.Empty;
            if (item is StepViewModel || item is JumpViewModel)
            {
                name = string.Format("{0}.{1}", item.Name, StepX);
            }
            else
            {
                name = item.Name;
            }

            result = this.GetSFCMonitorItemByName(item, name);
            if (result == null)
            {
                if (item is TransitionViewModel)
                {
                    // Only transitions have their name normalized, and only for the address check
                    // that follows.
                    name = PelreLin.DranoVel.Programming.Utility.Function.NormalizeUtility.NormalizeIspAddress(name);
                }

                AddressValidEventArgs e = new AddressValidEventArgs(name);
                // Invoked without a null check, so a handler must be attached to
                // IsValidObjectNameIsAddressEvent before monitoring starts.
                this.IsValidObjectNameIsAddressEvent.Invoke(e);
                if (e.IsBooleanAddress)
                {
                    // A boolean address is watched directly as the item's upper-cased name; a
                    // transition with a bar address watches bit 0 of that bar address instead.
                    result = new SFCMonitorItem(item, item.Name.ToUpper(), DisplayFormat.UnsignDecimal, DisplayBit.DWORD);
                    if (item is TransitionViewModel)
                    {
                        if (!string.IsNullOrEmpty(((item as TransitionViewModel).GraphObject as TransitionGraphObject).TransitionBarAddress))
                        {
                            string special = string.Format("{0}.{1}.{2}", Pou.Name, item.Name, TransOUT);
                            string barAddress = ((item as TransitionViewModel).GraphObject as TransitionGraphObject).TransitionBarAddress + ".0";
                            result = new SFCMonitorItem(item, barAddress, DisplayFormat.UnsignDecimal, DisplayBit.DWORD);
                        }
                    }
                }
                else if (!e.IsBooleanAddress && !e.IsAddress)
                {
                    if (item is TransitionViewModel)
                    {
                        string special = string.Format("{0}.{1}.{2}", Pou.Name, item.Name, TransOUT);
                        result = GetSFCMonitorItemByName(item, special);
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// Gets the SFC monitor item by name.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Returns the result of the SFC monitor item.</returns>
        private SFCMonitorItem GetSFCMonitorItemByName(ISFCCommon item, string name)
        {
            // Asks the host for the address and type behind a variable name, and returns null when
            // the host does not resolve it.
            GetAddressAndTypeEventArgs getAddressAndTypeEventArgs = new GetAddressAndTypeEventArgs(name);
            this.TryGetAddressAndTypeByVarNameEvent?.Invoke(getAddressAndTypeEventArgs);
            if (getAddressAndTypeEventArgs.IsGet)
            {
                {
                    // Names of transitions defined in the POU are watched as bits: an address
                    // without a dot gets ".0" appended, so "A" becomes "A.0".
                    if (Pou.TransitionManager.TryGetTransitionByName(name, out _))
                    {
                        if (getAddressAndTypeEventArgs.Address.Contains("."))
                        {
                            return new SFCMonitorItem(item, getAddressAndTypeEventArgs.Address, getAddressAndTypeEventArgs.BaseType);
                        }
                        else
                        {
                            return new SFCMonitorItem(item, getAddressAndTypeEventArgs.Address + ".0", getAddressAndTypeEventArgs.BaseType);
                        }
                    }

                    // A transition item with a bar address watches bit 0 of that bar address
                    // rather than the resolved address.
                    if (item is TransitionViewModel)
                    {
                        if (!string.IsNullOrEmpty(((item as TransitionViewModel).GraphObject as TransitionGraphObject).TransitionBarAddress))
                        {
                            string special = string.Format("{0}.{1}.{2}", Pou.Name, item.Name, TransOUT);
                            string barAddress = ((item as TransitionViewModel).GraphObject as TransitionGraphObject).TransitionBarAddress + ".0";
                            return new SFCMonitorItem(item, barAddress, getAddressAndTypeEventArgs.BaseType);
                        }
                    }

                    return new SFCMonitorItem(item, getAddressAndTypeEventArgs.Address, getAddressAndTypeEventArgs.BaseType);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the SFC item address.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Returns the result of the SFC item address.</returns>
        private string GetSFCItemAddress(SFCItemViewModelBase item)
        {
            // Returns the empty string for null or unnamed items, so callers can test with
            // IsNullOrEmpty alone.
            if (item == null)
            {
                return string.Empty;
            }

            if (item.Name != null)
            {
                return this.GetAddressByItem(item);
            }

            return string.Empty;
        }

        /// <summary>
        /// Monitor是否可以设置地址
        /// </summary>
        /// <returns>Returns a value indicating whether the result is can set address.</returns>
        public bool CheckCanSetAddress()
        {
            // Gate for the on/off commands and the online popup. TransitionManager?. yields a
            // nullable bool, so a missing manager counts as "not a transition".
            if (!this.IsOnlineMode)
            {
                return false;
            }

            if (this.IsReadOnlyWithNoMonitorable)
            {
                return false;
            }

            if (this.IsClosed)
            {
                return false;
            }

            if (this.SelectItemVM != null)
            {
                var isexist = this.TransitionManager?.IsTransitionExist(this.SelectItemVM.Name);
                if (isexist == true)
                {
                    return false;
                }

                string address = this.GetSFCItemAddress(this.SelectItemVM);
                if (!string.IsNullOrEmpty(address))
                {
                    CheckCanUseAddressEventArgs e = new CheckCanUseAddressEventArgs(address, CheckAddressType.OnOff);
                    this.IsVaildAddressCanUseEvent?.Invoke(e);
                    return e.IsCanUse;
                }
            }

            return false;
        }

        /// <summary>
        /// Monitors the item clear.
        /// </summary>
        private void MonitorItemClear()
        {
            // Disposes every entry and then sets the list to null; it runs from Closed, and the
            // list must not be used after this.
            foreach (var item in MonitorItemList.ToList())
            {
                //SFCMonitorItem对象依赖SFC对象，SFC对象依赖SFC Canvas对象，从而导致内存泄露，这里进行切断
                MonitorItemList.Remove(item);
                item.Dispose();
            }

            MonitorItemList.Clear();
            MonitorItemList = null;
        }
        #endregion
        #endregion
        #region VarMode
        public bool IsShowAddressMode
        {
            get => this.GetProperty(() => this.IsShowAddressMode);
            // The change callback copies the flag to step items only.
            set => this.SetProperty(() => this.IsShowAddressMode, value, this.OnShowAddressMode);
        }

        public bool IsShowVarMode
        {
            get => this.GetProperty(() => this.IsShowVarMode);
            set => this.SetProperty(() => this.IsShowVarMode, value, this.OnShowVarMode);
        }

        private void OnShowAddressMode()
        {
            // Only steps receive the flag here; items added later copy both display flags in
            // Items_CollectionChanged.
            foreach (var item in Items.Where(item => item.SFCItemType == ItemType.Step))
            {
                item.IsShowAddressMode = IsShowAddressMode;
            }
        }

        private void OnShowVarMode()
        {
            foreach (var item in Items.Where(item => item.SFCItemType == ItemType.Step))
            {
                item.IsShowVarMode = IsShowVarMode;
            }
        }

        public void ShowAddressMode(bool state)
        {
            IsShowAddressMode = state;
        }

        public void ShowVariableMode(bool state)
        {
            IsShowVarMode = state;
        }
        #endregion
        #region SFC Public Event
        /// <summary>
        /// Host-facing events. The items' own events are forwarded to these by the Item_ and
        /// StepItem_ handlers, and the Can* queries answer false when no host handler is attached.
        /// </summary>
        public event SFCCheckSymboNamelHandler CheckSymbolNameEvent;

        public event EventHandler<ZoomChangedEventArgs> UpdateZoomChangedEvent;

        public event EventHandler<SFCGetNewSymbolNameEventArgs> GetNewSymbolNameEvent;

        public event EventHandler<SFCItemNameValidEventArgs> IsValidInputNameEvent;

        public event Action<AddressValidEventArgs> IsValidObjectNameIsAddressEvent;

        public event Action<string, System.Type> OpenProgrammingEditor;

        public event Action<AddActionEventArgs> AddNewActionEvent;

        public event Action ActivateEvent;

        public event Action<CheckIsShowAddressByNameEventArgs> CheckIsShowAddressByNameEvent;

        public event Action<string> UpdateObjNumberEvent;

        public event Func<object, bool> CheckDeviceIsSameEvent;

        public event Action<string> OnGoToVariableTableEvent;

        public event Func<string, bool> CanGoToVariableTableEvent;

        public event Action<string> OnFindAllReferenceEvent;

        public event Func<string, bool> CanFindAllReferenceEvent;

        public event Action<string> OnAddVarToMonitorTableEvent;

        public event Func<string, bool> CanAddVarToMonitorTableEvent;

        public event Action<string> OnAddVarToDataTracerEvent;

        public event Func<string, bool> CanAddVarToDataTracerEvent;

        public event Action<string> OnAddVarToDataLoggerEvent;

        public event Func<string, bool> CanAddVarToDataLoggerEvent;

        public event Action<string> OnGoToDeviceRegisterEvent;

        public event Func<POU> GetPouEvent;

        public event Func<string, bool> CanGoToRegisterUsageEvent;
        #endregion
        #region SFC Command And Property

        /// <summary>
        /// Created lazily; OnLoaded acts only on the first Loaded event.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                return _loadedCommand
                    ?? (_loadedCommand = DelegateCommandFactory.Create<RoutedEventArgs>(OnLoaded));
            }
        }

        private ICommand _loadedCommand;

        public ICommand SelectAllCommand
        {
            get
            {
                return selectallCommand
                    ?? (selectallCommand = DelegateCommandFactory.Create(SelectAll, CanSelectAll));
            }
        }
        private ICommand selectallCommand;

        /// <summary>
        /// This class only reads the flag: initialization, monitoring and graph-object syncing skip
        /// their work once it is true.
        /// </summary>
        public bool IsClosed { get; set; }

        /// <summary>
        /// True only while a dropped toolbar button's command runs, so the Add methods keep the
        /// exact drop point.
        /// </summary>
        private bool isDragDrop = false;

        public DevExpress.Diagram.Core.DiagramTool ActiveTool
        {
            // Falls back to the pointer tool when unset. After Closed has set both pointertool and
            // activeTool to null, the getter returns null.
            get
            {
                if (activeTool == null)
                {
                    activeTool = pointertool;
                }
                return activeTool;
            }
            set => SetProperty(ref activeTool, value, "ActiveTool");
        }

        public bool IsDrawing
        {
            get => isDrawing;
            // Starting to draw moves the last tool event into previoussource (OnDrawingMode), so
            // CheckConnectorItem can compare the start point with the next one.
            set => SetProperty(ref isDrawing, value, "IsDrawing", OnDrawingMode);
        }

        private bool firstLoad = false;

        public SFCWorkSheet SFCWorkSheet
        {
            get => workSheet;
            set => workSheet = value;
        }

        public ScaleRange ScaleRange
        {
            // The range is created once and then re-synced from ScaleMax and ScaleMin on every
            // read; the setter copies its bounds back, so the two stay in step whichever side is
            // assigned.
            get
            {
                if (scaleRange == null)
                {
                    scaleRange = new ScaleRange(ScaleMax, ScaleMin);
                }
                else
                {
                    scaleRange.Max = ScaleMax;
                    scaleRange.Min = ScaleMin;
                }

                return scaleRange;
            }

            set
            {
                scaleRange = value;
                ScaleMax = scaleRange.Max;
                ScaleMin = scaleRange.Min;
            }
        }

        public bool ShowConnectPointBorder
        {
            get => showConnectPointBorder;
            set => SetProperty(ref showConnectPointBorder, value, "ShowConnectPointBorder");
        }

        /// <summary>
        /// Item_UpdateActiveTool sets this true when an item reports no active point while drawing,
        /// and false on any other report.
        /// </summary>
        public bool CursorShowNo { get; set; } = false;      // false - editor   true - no

        public bool IsShowGrid
        {
            get => showGrid;
            set => SetProperty(ref showGrid, value, "IsShowGrid", onTest);
        }
        private bool showGrid = true;

        public bool IsShowRulers
        {
            get => showRulers;
            set => SetProperty(ref showRulers, value, "IsShowRulers", ontest2);
        }
        private bool showRulers = true;

        public bool IsShowPageBreaks
        {
            get => showPageBreaks;
            set => SetProperty(ref showPageBreaks, value, "IsShowPageBreaks");
        }
        private bool showPageBreaks = true;

        public double ZoomFactor
        {
            get => this.GetProperty(() => this.ZoomFactor);
            set => this.SetProperty(() => this.ZoomFactor, value);
        }
        #endregion
        #region SFC Public Property
        public ObservableCollectionCore<SFCItemViewModelBase> Items
        {
            // Assigning a new collection does not move the Items_CollectionChanged subscription;
            // only the collection created in the constructor is hooked.
            get => items;
            set => items = value;
        }

        public ObservableCollectionCore<SFCLineSourceData> ConnectorItems
        {
            get => connectorItems;
            set => connectorItems = value;
        }

        public SFCItemViewModelBase SelectItemVM
        {
            get => selectItemVM;
            set => SetProperty(ref selectItemVM, value, "SelectItemVM");
        }

        /// <summary>
        /// May hold an action item as well as a canvas item; lines are never stored here.
        /// </summary>
        public ISFCCommon SelectSFCItem { get; set; }

        public CustomControl.IntelliSenseListBox IntelliSenseListBox
        {
            get => intelliSenseListBox;
            // Moves the VariableSelected subscription to the new list box.
            // UnBindingIntelliSenseEvent clears the field through its ref parameter before the new
            // value is stored.
            set
            {
                if (intelliSenseListBox != null)
                {
                    UnBindingIntelliSenseEvent(ref intelliSenseListBox);
                }

                intelliSenseListBox = value;
                if (intelliSenseListBox != null)
                {
                    intelliSenseListBox.Name = "SFCISListBox";
                    BindingIntelliSenseEvent(intelliSenseListBox);
                }

            }
        }

        /// <summary>
        /// ActionManager and TransitionManager are read through Pou without a null check, so they
        /// need Pou to be set; Closed sets Pou to null.
        /// </summary>
        public ActionManager ActionManager => Pou.ActionManager;

        public TransitionManager TransitionManager => Pou.TransitionManager;

        public POU Pou
        {
            get => this.GetProperty(() => this.Pou);
            // OnSetPou subscribes to the new POU's action and transition lists. Closed
            // unsubscribes only from the POU held at that time.
            set => this.SetProperty(() => this.Pou, value, this.OnSetPou);
        }

        /// <summary>
        /// When true, new steps are never marked initial automatically and
        /// CheckSelectItemIsInitalStep returns false.
        /// </summary>
        public bool NoNeedInitalStep { get; set; }

        public bool IsReplaceChange
        {
            get => isReplaceChanged;
            set => isReplaceChanged = value;
        }

        public ISFCCommon FoundItem => isFoundItem;

        public List<ActionQualifier> SFCActionQualifiers { get; set; }
        #endregion
        #region SFC Interal Property
        internal SFCCanvasModelController Controller { get; set; }


        internal StepViewModel StepInitalItem
        {
            get
            {
                // First step flagged initial, or null. AddStep applies the same test when it
                // decides whether a new step becomes initial.
                var list = Items.Where(x => (x as StepViewModel)?.IsInitalStep ?? false);
                if (list.Any())
                {
                    return list.First() as StepViewModel;
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion
        #region SFC Private Property
        public SFCDisplayColor DisplayColor
        {
            get => this.GetProperty(() => this.DisplayColor);
            set => this.SetProperty(() => this.DisplayColor, value, this.OnChangeDisplayColor);
        }

        public Color OnlinePageColor
        {
            get
            {
                // Derived from IsOnlineMode, which is why OnChangedOnlineMode raises its change
                // notification.
                if (IsOnlineMode)
                {
                    return DisplayColor.OnlinePageColor;
                }
                else
                {
                    return DisplayColor.TransparentColor;
                }
            }
        }
        #endregion
        #region SFC Undo Redo Method
        public UndoableActionManager UndoActionManager
        {
            // Lives on the controller; every item receives this manager when it is added, and
            // loses it when removed.
            get => this.Controller.UndoActionManager;
            set => this.Controller.UndoActionManager = value;
        }
        #endregion

        #region Private Method
        private void OnLoaded(RoutedEventArgs e)
        {
            // On the first load only, resets the zoom to 1 and, through the dispatcher after
            // layout, scrolls so that point (-25,-25) is at the top-left corner, leaving a 25-unit
            // margin around the origin.
            if (!firstLoad)
            {
                firstLoad = true;
                ZoomChange(1);

                //init scroll
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (e.Source is SFCDiagramControl diagramControl)
                    {
                        diagramControl.ScrollToPoint(new Point(-25, -25), HorizontalAlignment.Left, VerticalAlignment.Top);
                    }
                }));
            }
        }

        /// <summary>
        /// Above a step or jump: a new step, then a transition, then the selection. Above a
        /// transition: a transition and a step, plus a step on top when the selection's In point is
        /// free. AddAndChangePosition moves the existing chain up out of the way.
        /// </summary>
        public void AddStepAbove(PointData position)
        {
            if (SelectItemVM is StepViewModel || SelectItemVM is JumpViewModel)
            {
                AddStepAndTrans(SFCAddItemDirection.Above);
            }
            else if (SelectItemVM is TransitionViewModel)
            {
                AddTSTorSTS(SFCAddItemDirection.Above);
            }
        }

        public bool CanAddStepAbove(PointData position)
        {
            // Allowed on a non-initial step, or on any selected item except lines and comments;
            // AddStepAbove itself acts only on steps, jumps and transitions.
            if (IsOnlineMode)
            {
                return false;
            }

            if (SelectItemVM != null)
            {
                if (SelectItemVM is StepViewModel)
                {
                    if (!(SelectItemVM as StepViewModel).IsInitalStep)
                    {
                        {
                            return true;
                        }
                    }
                }
                else if (!(SelectItemVM is LineViewModel) && !(SelectItemVM is CommentViewModel))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Under a step or jump: a transition and a step, plus a trailing transition when the
        /// selection's Out point is free. Under a transition: a step and then a transition.
        /// </summary>
        public void AddStepUnder(PointData position)
        {
            if (SelectItemVM is StepViewModel || SelectItemVM is JumpViewModel)
            {
                AddTSTorSTS(SFCAddItemDirection.Under);
            }
            else if (SelectItemVM is TransitionViewModel)
            {
                AddStepAndTrans(SFCAddItemDirection.Under);
            }
        }

        public bool CanAddStepUnder(PointData position)
        {
            if (IsOnlineMode)
            {
                return false;
            }

            // Steps, the initial one included, and transitions qualify; jumps are not offered
            // here.
            if (SelectItemVM != null)
            {
                if (SelectItemVM is StepViewModel || SelectItemVM is TransitionViewModel)
                {
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Places a new step one step-width plus 50 to the side of the selection and joins it by
        /// branch lines at both the selection's In and Out points.
        /// </summary>
        public void AddStepLeft(PointData position)
        {
            if (SelectItemVM is StepViewModel)
            {
                AddStepDiversion(SFCAddItemDirection.Left);
            }
        }

        public bool CanAddStepLeft(PointData position)
        {
            if (IsOnlineMode)
            {
                return false;
            }
            // Needs a non-initial step whose attached branch lines, if any, all branch steps
            // (CheckLinkLineState).
            if (SelectItemVM != null && SelectItemVM is StepViewModel)
            {
                var item = SelectItemVM as StepViewModel;
                if (!item.IsInitalStep)
                {
                    return CheckLinkLineState(item);
                }
            }
            return false;
        }

        public void AddStepRight(PointData position)
        {
            if (SelectItemVM is StepViewModel)
            {
                AddStepDiversion(SFCAddItemDirection.Right);
            }
        }

        public bool CanAddStepRight(PointData position)
        {
            if (IsOnlineMode)
            {
                return false;
            }
            if (SelectItemVM != null && SelectItemVM is StepViewModel)
            {
                var item = SelectItemVM as StepViewModel;
                if (!item.IsInitalStep)
                {
                    return CheckLinkLineState(item);
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a step-and-transition pair beside the selected step. The branches join at the
        /// step's In point and at the Out point of the transition below it.
        /// </summary>
        public void AddStepLeftStimu(PointData position)
        {
            if (SelectItemVM is StepViewModel)
            {
                AddStepAndTransDiversion(SFCAddItemDirection.Left);
            }
        }

        public bool CanAddStepLeftStimu(PointData position)
        {
            return CheckStepStimu();
        }

        public void AddStepRightStimu(PointData position)
        {
            if (SelectItemVM is StepViewModel)
            {
                AddStepAndTransDiversion(SFCAddItemDirection.Right);
            }
        }

        public bool CanAddStepRightStimu(PointData position)
        {
            return CheckStepStimu();
        }

        /// <summary>
        /// Places a new transition beside the selected one and joins it by branch lines at both of
        /// the selection's points.
        /// </summary>
        public void AddTransitionLeft(PointData position)
        {
            if (SelectItemVM is TransitionViewModel)
            {
                AddTransDiversion(SFCAddItemDirection.Left);
            }
        }
        public bool CanAddTransitionLeft(PointData position)
        {
            if (IsOnlineMode)
            {
                return false;
            }

            return SelectItemVM != null && SelectItemVM is TransitionViewModel && CheckLinkLineState(SelectItemVM);
        }

        public void AddTransitionRight(PointData position)
        {
            if (SelectItemVM is TransitionViewModel)
            {
                AddTransDiversion(SFCAddItemDirection.Right);
            }
        }

        public bool CanAddTransitionRight(PointData position)
        {
            if (IsOnlineMode)
            {
                return false;
            }

            return SelectItemVM != null && SelectItemVM is TransitionViewModel && CheckLinkLineState(SelectItemVM);
        }

        /// <summary>
        /// Adds a transition-and-step pair beside the selected transition. The branches join at its
        /// In point and at the Out point of the step below it.
        /// </summary>
        public void AddTransitionLeftStep(PointData position)
        {
            if (SelectItemVM is TransitionViewModel)
            {
                AddTransAndStepDiversion(SFCAddItemDirection.Left);
            }
        }

        public bool CanAddTransitionLeftStep(PointData position)
        {
            return CheckTransitionStimu();
        }

        public void AddTransitionRightStep(PointData position)
        {
            if (SelectItemVM is TransitionViewModel)
            {
                AddTransAndStepDiversion(SFCAddItemDirection.Right);
            }
        }

        public bool CanAddTransitionRightStep(PointData position)
        {
            return CheckTransitionStimu();
        }

        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Returns null when nothing is selected.
            return SelectItemVM?.GetCommandHandler(command);
        }

        /// <summary>
        /// Adds directly, with no undo record; null and already-present items are ignored. The add
        /// raises Items_CollectionChanged, which wires the item's events and registers its graph
        /// object.
        /// </summary>
        public void DoAddItem(SFCItemViewModelBase item)
        {
            if (!Items.Contains(item) && item != null)
            {
                Items.Add(item);
            }
        }

        public void DoDelItem(SFCItemViewModelBase item)
        {
            // The removal raises Items_CollectionChanged, which unhooks the item and removes its
            // graph object from the worksheet.
            Items.Remove(item);
        }

        public void DoAddLine(SFCLineSourceData item)
        {
            // Adding raises ConnectorItems_CollectionChanged, which links the connector to its end
            // items.
            if (!ConnectorItems.Contains(item) && item != null)
            {
                ConnectorItems.Add(item);
            }
        }

        public void DoDelLine(SFCLineSourceData item)
        {
            ConnectorItems.Remove(item);
        }
        #endregion
        #region ISFCLanguageChange Impl
        public string SelectAllString => UIFrameworkManager.LanguageManager.GetString("NWC_SelectAll");

        public void LanguageChanged()
        {
            this.RaisePropertyChanged(nameof(this.SelectAllString));
        }
        #endregion
        #region SearchWindow
        public void SetSelectItemLostFocus()
        {
            if (preSelectItem != null)
            {
                preSelectItem.ModelSetLostFocus();
                preSelectItem = null;
            }
        }

        /// <summary>
        /// Navigates to an item by ID: canvas items are searched first, then actions inside steps.
        /// While isNewOpen is true the target is only recorded for OnDiagramItemsGenerated.
        /// Otherwise action-grid focus is reset and the item is selected; an action is reached by
        /// selecting its parent step and then focusing the action. The previous target loses focus,
        /// and the new one becomes preSelectItem.
        /// </summary>
        public void OnGoToSelectItem(object contentId)
        {
            if (items == null)
            {
                return;
            }

            if (items.Any())
            {
                var withStepItems = items.Where(obj => obj.ID.Equals(contentId));
                if (withStepItems.Any())
                {
                    if (preSelectItem != null)
                    {
                        preSelectItem.ModelSetLostFocus();
                    }

                    var selectitem = withStepItems.First();
                    if (isNewOpen)
                    {
                        newOpenRecordItem = selectitem;
                    }
                    else
                    {
                        ResetLayoutFocus();
                        Controller.SetSelectItem(selectitem, false);
                    }

                    (withStepItems.FirstOrDefault()?.Content as ISFCGraphView)?.SelectAll();
                    preSelectItem = selectitem;
                }
                else
                {
                    var actiondict = GetSortItemsHasActionItem().Where(obj => obj.ID.Equals(contentId));

                    if (actiondict.Any())
                    {
                        var actionitem = actiondict.First();
                        if (isNewOpen)
                        {
                            newOpenRecordItem = actionitem;
                        }
                        else
                        {
                            //send item grid selected
                            Controller.SetSelectItem(actionitem.ParentObject as SFCItemViewModelBase, true);
                            if (preSelectItem != null)
                            {
                                preSelectItem.ModelSetLostFocus();
                            }

                            actionitem.ModelSetFocus(null, true);

                            preSelectItem = actionitem;
                        }
                    }
                }
            }
        }

        #endregion
        #region 内部使用的方法
        /// <summary>
        /// Tears the canvas down. It unhooks the option, bookmark, POU-list and popup events,
        /// disposes the watch entries, marks items as closing, then empties the connectors before
        /// the items and nulls the remaining references. No member may be used afterwards, because
        /// Items, ConnectorItems, Controller and Pou are null.
        /// </summary>
        public void Closed()
        {
            VariableOption.PropertyChanged -= VariableOption_PropertyChanged;
            VariableOption = null;
            PropertyChanged -= SFCCanvasViewModel_PropertyChanged;
            BookMarkParent = null;

            if (Pou != null)
            {
                if (Pou.ActionManager != null)
                {
                    Pou.ActionManager.ActionList.CollectionChanged -= ActionManager_RemoveItemsEvent;
                }

                if (Pou.TransitionManager != null)
                {
                    Pou.TransitionManager.TransitionList.CollectionChanged -= TransitionManager_RemoveItemsEvent;
                }
            }

            onlineBooleanEdit.OnBooleanStateChangedEvent -= OnlineBooleanSetObject_OnBooleanStateChangedEvent;
            onlineBooleanEdit.OnCancelBooleanSettingEvent -= OnlineBooleanSetObject_OnCancelBooleanSettingEvent;
            onlineBooleanEdit = null;

            //clear monitor register list
            this.MonitorItemClear();

            foreach (var item in items)
            {
                item.IsClosing = true;
            }

            // Each removal goes through the collection-changed handlers. For items this also
            // removes their graph objects from the worksheet unless IsClosed is already true,
            // since workSheet is nulled only afterwards.
            ConnectItemClear();
            ItemClear();

            recordReplaceItem.Clear();
            recordReplaceItem = null;
            sortItemList.Clear();
            sortItemList = null;
            SelectItemVM = null;
            SelectSFCItem = null;

            newOpenRecordItem = null;
            InfoStartFoundItem = null;
            isFoundItem = null;

            onlineEditItem = null;

            this.workSheet = null;
            pointertool = null;
            connectortool = null;
            ActiveTool = null;

            // Setting Pou to null runs OnSetPou, which does nothing for null.
            Pou = null;
            Controller = null;
        }

        private void ItemClear()
        {
            // Each item is removed, which runs the unhooking in Items_CollectionChanged, before it
            // is disposed; only then is the handler detached and the collection dropped.
            foreach (var item in Items.ToList())
            {
                //SFCItemViewModelBase保留了Location属性的引用,还有其他地方引用了SFCItemViewModelBase,这里故需要主动的切断
                items.Remove(item);
                item.Dispose();
            }

            Items.Clear();
            items.CollectionChanged -= Items_CollectionChanged;
            Items = null;
        }

        private void ConnectItemClear()
        {
            // Each removal runs ConnectorItems_CollectionChanged, which unlinks the connector
            // before it is disposed; the host also gets an object-count update for every removal.
            foreach (var item in ConnectorItems.ToList())
            {
                //SFCLineSourceData对象依赖LineViewModel,LineViewmodel对象依赖SFC Canvas对象,从而导致内存泄露,这里进行切断
                connectorItems.Remove(item);
                item.Dispose();
            }

            ConnectorItems.Clear();
            connectorItems.CollectionChanged -= ConnectorItems_CollectionChanged;
            ConnectorItems = null;
        }

        /// <summary>
        /// 检查是否可以进行编辑 非在线模式下可编辑
        /// </summary>
        /// <returns>Returns a value indicating whether the result is can editor.</returns>
        public bool CanEditor()
        {
            return !IsOnlineMode;
        }

        /// <summary>
        /// Clears the select item.
        /// </summary>
        public void ClearSelectItem()
        {
            Controller.ClearSelectItem();
        }

        /// <summary>
        /// Unregisters the variable name change.
        /// </summary>
        /// <param name="item">The item.</param>
        private void UnRegisterVarNameChange(ISFCCommon item)
        {

        }

        /// <summary>
        /// Rebuild order matters. IsInit makes AddSfcItem add directly and keeps
        /// Items_CollectionChanged from re-adding graph objects that the worksheet already holds.
        /// Bookmarks are restored only once items exist, and the undo history is cleared so loading
        /// cannot be undone. IsFirstInitFinish then enables online and monitor updates, and an
        /// online mode set earlier is applied at that point.
        /// </summary>
        private void OnInitObject()
        {
            Controller.IsInit = true;

            items.Clear();
            connectorItems.Clear();

            InitSFCitemData();
            InitBookMark();
            UndoActionManager.Clear();

            Controller.IsInit = false;
            Controller.IsFirstInitFinish = true;

            if (IsOnlineMode)
            {
                this.OnChangedOnlineMode();
            }
        }

        /// <summary>
        /// All items are created before any link, because links find both ends by ID in Items.
        /// BeginInit and EndInit bracket the batch on the controller, and IsInitCreateItem lets
        /// transitions take their stored name through SetInitialName.
        /// </summary>
        private void InitSFCitemData()
        {
            if (this != null && !IsClosed)
            {
                if (SFCWorkSheet.CodeBody.Count() > 0)
                {
                    Controller.BeginInit();
                    Controller.IsInitCreateItem = true;
                    CreateItemFromSFCObject(SFCWorkSheet.CodeBody);
                    CreateItemConnectorLine(SFCWorkSheet.CodeBody);
                    Controller.EndInit();
                }
            }
        }

        /// <summary>
        /// Adds the SFC linkline.
        /// </summary>
        /// <param name="item">The item.</param>
        private void AddSFCLinkLine(ISFCObject item)
        {
            // Finds the view model made from this object by its GlobalId and links it to each
            // source named by its connection-in points. Objects with one in-point and objects with
            // several are both handled, and a missing view model or null connection is skipped.
            IEnumerable<SFCItemViewModelBase> linedest = items.Where(x => x.ID.Equals((item as BaseGraphObject).GlobalId));
            if (linedest.Any())
            {
                if (item is IConnectionPointIn)
                {
                    PelreLin.DranoVel.Programming.Project.GraphObject.Element.ConnectionPointIn con = (item as IConnectionPointIn).ConnectionIn;

                    if (con != null)
                    {
                        Guid sourceId = con.GlobalId;
                        AddSFCLinkLine(linedest.First(), sourceId);
                    }
                }
                else if (item is IConnectionPointIns)
                {
                    foreach (var con in (item as IConnectionPointIns).ConnectionInList)
                    {
                        AddSFCLinkLine(linedest.First(), con.GlobalId);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the SFC linkline.
        /// </summary>
        /// <param name="enditem">The enditem.</param>
        /// <param name="beginguid">The beginguid.</param>
        private void AddSFCLinkLine(SFCItemViewModelBase enditem, Guid beginguid)
        {
            // Load-time link rules: a non-line source joins a branch line at index 1, a plain
            // target joins an outgoing branch line at index 0, line-to-line pairs are ignored, and
            // two plain items get an Out-to-In connector.
            IEnumerable<SFCItemViewModelBase> linesource = items.Where(x => x.ID.Equals(beginguid));
            if (linesource.Any())
            {
                SFCItemViewModelBase beginitem = linesource.First();
                // 如果curitem是line则开始项如果是diversion则连线，如果不是则创建连接对象
                if (enditem.SFCItemType == ItemType.Line)
                {
                    if (beginitem.SFCItemType != ItemType.Line)
                    {
                        (enditem as LineViewModel).AddLinkItem(beginitem, 1);
                    }
                }
                // 如果curitem是点则连线
                else
                {
                    if (beginitem.SFCItemType == ItemType.Line)
                    {
                        (beginitem as LineViewModel).AddLinkItem(enditem, 0);
                    }
                    else
                    {
                        CreateConnectObject(linesource.First(), enditem, ConnectPointType.Out, ConnectPointType.In);
                    }


                }
            }
        }

        /// <summary>
        /// Adds the action block to step.
        /// </summary>
        /// <param name="item">The item.</param>
        private void AddActionBlockToStep(ActionBlock item)
        {
            // An action block belongs to the step named by its ConnectionIn. That step takes the
            // block plus one adapter per action, and blocks whose target is missing or is not a
            // step are ignored.
            Guid stepid = item.ConnectionIn.GlobalId;

            IEnumerable<SFCItemViewModelBase> viewmodels = items.Where(x => x.ID.Equals(stepid));
            if (viewmodels.Any())
            {
                SFCItemViewModelBase viewmodel = viewmodels.First();

                if (viewmodel is StepViewModel)
                {
                    (viewmodel as StepViewModel).SetActionBlock(item);

                    if (item.ActionItems.Any())
                    {
                        foreach (ActionGraphObject childitem in item.ActionItems)
                        {
                            ActionAdapterItem actionitem = this.CreateActionAdapterItem(childitem);
                            (viewmodel as StepViewModel).AddActionItem(actionitem, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the drag drop item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="point">The point.</param>
        private void UpdateDragDropItem(object item, Point point)
        {
            {
                // Dropped BOOL variables become transitions and variables of the derived type
                // named STEP (any case) become steps, all at the same drop point; other types are
                // ignored. Dropped tree records become transitions named after the transition
                // found by the record's ContentId.
                if (item is DragDropObject dragdropobj)
                {
                    {
                        foreach (Variable aa in dragdropobj.Data["Variable"] as List<Variable>)
                        {
                            if (aa.DataType is PelreLin.DranoVel.Tag.Type.ElementaryType)
                            {
                                if ((aa.DataType as ElementaryType).DataType == PelreLin.DranoVel.Tag.Type.ElementaryDataType.BOOL)
                                {
                                    AddTransition(aa.Name, point);
                                }
                            }
                            else if (aa.DataType is PelreLin.DranoVel.Tag.Type.DerivedType)
                            {
                                if ((aa.DataType as DerivedType).Name.EqualsIgnoreCase("STEP"))
                                {
                                    AddStep(aa.Name, point);
                                }
                            }
                        }
                    }
                }
                else if (item is RecordDragDropData)
                {
                    {
                        RecordDragDropData recordobj = item as RecordDragDropData;
                        if ((object[])recordobj.Records != null && ((object[])recordobj.Records).Count() > 0)
                        {
                            {
                                foreach (object aa in (object[])recordobj.Records)
                                {
                                    if (aa is TreeNodeItem)
                                    {
                                        var temp = aa as TreeNodeItem;
                                        Transition transitionitem = GetTransitionItem((Guid)temp.ContentId);
                                        AddTransition(transitionitem.Name, point);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the SFC item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void AddSfcItem(SFCItemViewModelBase item)
        {
            // The single switch between load-time adds, which go straight into Items, and user
            // adds, which are recorded for undo.
            if (Controller.IsInit)
            {
                DoAddItem(item);
            }
            else
            {
                AddSfcItemUseUndoManager(item);
            }
        }

        /// <summary>
        /// Adds the step.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="position">The position.</param>
        /// <returns>Returns the result of the step.</returns>
        private StepViewModel AddStep(string name, Point position)
        {
            StepViewModel item = new StepViewModel(name, null);

            item.UIItemName = this.Controller.TempNameController.GetStepTempName();

            item.SetPosition(position, true);
            // The first step drawn on a chart without an initial step becomes the initial step,
            // unless NoNeedInitalStep is set.
            if (NoNeedInitalStep == false)
            {
                if (items.Where(x => (x as StepViewModel)?.IsInitalStep ?? false).Any() == false)
                {
                    item.SetInitalStep(true);
                }
            }

            StepView step = new StepView(item);
            AddSfcItem(item);
            return item;
        }

        /// <summary>
        /// Adds the step.
        /// </summary>
        /// <param name="stepObject">The step object.</param>
        private void AddStep(Programming.Project.GraphObject.SFC.Step stepObject)
        {
            // Load path: the stored object supplies name and position, and no initial-step rule is
            // applied.
            StepViewModel item = new StepViewModel(stepObject.Name, stepObject);

            item.UIItemName = this.Controller.TempNameController.GetStepTempName();

            StepView step = new StepView(item);
            AddSfcItem(item);
        }

        /// <summary>
        /// Adds the transition.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="position">The position.</param>
        /// <returns>Returns the result of the transition.</returns>
        private TransitionViewModel AddTransition(string name, Point position)
        {
            TransitionViewModel item = new TransitionViewModel(name, null);
            item.SetPosition(position, true);

            item.UIItemName = this.Controller.TempNameController.GetTransitionTempName();

            TransitionView step = new TransitionView(item);
            AddSfcItem(item);
            return item;
        }

        /// <summary>
        /// Adds the transition.
        /// </summary>
        /// <param name="transitionObject">The transition object.</param>
        private void AddTransition(Programming.Project.GraphObject.SFC.TransitionGraphObject transitionObject)
        {
            // The condition reference serves as the transition's name; during initialization it is
            // also set as the initial name.
            TransitionViewModel item = new TransitionViewModel(transitionObject.Condition.Reference, transitionObject);

            item.UIItemName = this.Controller.TempNameController.GetTransitionTempName();

            TransitionView step = new TransitionView(item);

            if (Controller.IsInitCreateItem)
            {
                item.SetInitialName(transitionObject.Condition.Reference);
            }
            AddSfcItem(item);
        }

        /// <summary>
        /// Adds the jump step.
        /// </summary>
        /// <param name="jumpStep">The jump step.</param>
        /// <param name="position">The position.</param>
        private void AddJumpStep(Programming.Project.GraphObject.SFC.JumpStep jumpStep = null, PointData position = null)
        {
            JumpViewModel item = null;

            // A jump is named by its target; without a stored object it starts unnamed and is
            // placed only if a position is given.
            if (jumpStep != null)
            {
                item = new JumpViewModel(jumpStep.TargetName, jumpStep);
            }
            else
            {
                item = new JumpViewModel(null, null);
            }


            item.UIItemName = this.Controller.TempNameController.GetJumpTempName();

            if (position != null)
            {
                item.SetPosition(position.Point, true);
            }

            JumpView jumpView = new JumpView(item);
            AddSfcItem(item);
        }

        private JumpViewModel AddJumpStep(string name, Point position)
        {
            JumpViewModel item = new JumpViewModel(name, null);

            item.UIItemName = this.Controller.TempNameController.GetJumpTempName();

            item.SetPosition(position, true);

            JumpView jumpView = new JumpView(item);
            AddSfcItem(item);
            return item;
        }

        /// <summary>
        /// Adds the comment.
        /// </summary>
        /// <param name="comment">The comment.</param>
        /// <param name="position">The position.</param>
        private void AddComment(Programming.Project.GraphObject.Common.Comment comment = null, PointData position = null)
        {
            CommentViewModel item = null;
            if (comment != null)
            {
                item = new CommentViewModel(null, comment);
            }
            else
            {
                item = new CommentViewModel(null, null);
            }

            if (position != null)
            {
                item.SetPosition(position.Point, true);
            }

            item.UIItemName = this.Controller.TempNameController.GetCommentTempName();

            CommentView view = new CommentView(item);
            AddSfcItem(item);
        }

        /// <summary>
        /// Adds the action.
        /// </summary>
        /// <param name="action">The action.</param>
        private void AddAction(ActionAdapterItem action)
        {
            // If the selection is not a step, the controller's hovered item becomes the selection
            // and is selected in the controller, and the action is then added to that item as a
            // step. Nothing happens when nothing is selected.
            if (this.SelectItemVM != null)
            {
                if (!(this.SelectItemVM is StepViewModel))
                {
                    SFCDiagramItem item = this.Controller.HoveredItem1 as SFCDiagramItem;
                    this.SelectItemVM = (item.Content as FrameworkElement).DataContext as SFCItemViewModelBase;
                    this.Controller.OnSelectItem(item);
                }

                // The local items shadows the field; the filter just finds the selected item again
                // in Items.
                IEnumerable<SFCItemViewModelBase> items = this.Items.Where(x => x.Equals(this.SelectItemVM));
                if (items.Any())
                {
                    (items.First() as StepViewModel).AddActionItem(action, false);
                }
            }
        }

        /// <summary>
        /// Adds the action.
        /// </summary>
        /// <param name="stepViewModel">The step view model.</param>
        /// <param name="actionAdapterItem">The action adapter item.</param>
        private void AddAction(StepViewModel stepViewModel, ActionAdapterItem actionAdapterItem)
        {
            stepViewModel.AddActionItem(actionAdapterItem, false);
        }

        /// <summary>
        /// Creats the diversion line.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <returns>Returns the result of the diversion line.</returns>
        private LineViewModel CreatDiversionLine(DiagramConnector connector)
        {
            // Each overload builds a LineViewModel from a different source (a drawn connector, two
            // items with point indexes and an offset, or a stored branch object) and hands it to
            // the common routine.
            LineViewModel temp = new LineViewModel(connector);
            CreatDiversionLine(temp);

            return temp;
        }

        /// <summary>
        /// Creats the diversion line.
        /// </summary>
        /// <param name="beginitem">The beginitem.</param>
        /// <param name="beginindex">The beginindex.</param>
        /// <param name="enditem">The enditem.</param>
        /// <param name="endindex">The endindex.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>Returns the result of the diversion line.</returns>
        private LineViewModel CreatDiversionLine(SFCItemViewModelBase beginitem, int beginindex, SFCItemViewModelBase enditem, int endindex, double offset)
        {
            LineViewModel temp = new LineViewModel(beginitem, beginindex, enditem, endindex, offset);
            CreatDiversionLine(temp);
            return temp;
        }

        /// <summary>
        /// Creats the diversion line.
        /// </summary>
        /// <param name="graphobj">The graphobj.</param>
        private LineViewModel CreatDiversionLine(BaseGraphObject graphobj)
        {
            LineViewModel temp = new LineViewModel(graphobj);
            CreatDiversionLine(temp);
            return temp;
        }

        /// <summary>
        /// Creats the diversion line.
        /// </summary>
        /// <param name="viewmodel">The viewmodel.</param>
        private void CreatDiversionLine(LineViewModel viewmodel)
        {
            //创建线分支viewmodel
            LineViewModel linemodel = viewmodel;

            // The line is named and recorded through the undo manager even during loading;
            // OnInitObject clears that history afterwards. InitUpdateLineSourceData runs only once
            // the line is in Items.
            linemodel.UIItemName = this.Controller.TempNameController.GetLineTempName();

            //创建view
            LineView lineview = new LineView(linemodel);

            AddSfcItemUseUndoManager(linemodel);
            linemodel.InitUpdateLineSourceData();
        }

        /// <summary>
        /// Adds the diversion line and in or out line.
        /// </summary>
        /// <param name="drawConnector">The draw connector.</param>
        private void AddDiversionLineAndInOrOutLine(DevExpress.Xpf.Diagram.DiagramConnector drawConnector)
        {
            // Splits the drawn connector into the end item and its point, the item currently
            // linked at that point with its point index, and the start item with its point.
            SFCItemViewModelBase targetItem = drawConnector.EndItem.DataContext as SFCItemViewModelBase;
            int targetidx = drawConnector.EndItemPointIndex;
            SFCItemViewModelBase targetLinkItem = targetItem.GetLinkSFCItem(targetidx);
            int targetlinkidx = targetItem.GetLinkSFCItemIndex(targetidx);

            SFCItemViewModelBase sourceItem = drawConnector.BeginItem.DataContext as SFCItemViewModelBase;
            int sourceidx = drawConnector.BeginItemPointIndex;

            AddDiversionLineAndInOrOutLine(targetItem, targetLinkItem, sourceItem, targetidx, targetlinkidx, sourceidx);
        }

        /// <summary>
        /// Adds the diversion line and in or out line.
        /// </summary>
        /// <param name="targetItem">The target item.</param>
        /// <param name="targetLinkItem">The target link item.</param>
        /// <param name="sourceItem">The source item.</param>
        /// <param name="targetidx">The targetidx.</param>
        /// <param name="targetlinkidx">The targetlinkidx.</param>
        /// <param name="sourceidx">The sourceidx.</param>
        private void AddDiversionLineAndInOrOutLine(SFCItemViewModelBase targetItem, SFCItemViewModelBase targetLinkItem, SFCItemViewModelBase sourceItem, int targetidx, int targetlinkidx, int sourceidx)
        {
            // Joins sourceItem into a branch at targetItem's point. When the target is itself a
            // branch line, the source joins if it has the line's branch type, or is a Hybrid
            // joining a step line; any other combination does nothing.
            SFCLineSourceData removeLine = targetItem.GetLineSourceData(targetidx);
            if (targetItem is LineViewModel)
            {
                LineViewModel item = targetItem as LineViewModel;
                if (item.DiversionLineItemType == sourceItem.SFCItemType)
                {
                    item.AddLinkItem(sourceItem, sourceidx);
                }
                else if (item.IsStepType && sourceItem.SFCItemType == ItemType.Hybrid)
                {
                    item.AddLinkItem(sourceItem, sourceidx);
                }
                else
                {
                    ItemType type = sourceItem.SFCItemType;
                    ItemType type1 = targetLinkItem.SFCItemType;
                }
            }
            else
            {
                // When the target's existing link is a branch line, the same two rules apply, and
                // in addition any source whose type differs from the target's joins the line.
                if (targetLinkItem is LineViewModel)
                {
                    LineViewModel item = targetLinkItem as LineViewModel;
                    if (item.DiversionLineItemType == sourceItem.SFCItemType)
                    {
                        item.AddLinkItem(sourceItem, sourceidx);
                    }
                    else if (item.IsStepType && sourceItem.SFCItemType == ItemType.Hybrid)
                    {
                        item.AddLinkItem(sourceItem, sourceidx);
                    }
                    else if (sourceItem.SFCItemType != targetItem.SFCItemType)
                    {
                        item.AddLinkItem(sourceItem, sourceidx);
                    }
                }
                else
                {
                    // No branch line exists yet, so the old connector is replaced by a new line.
                    // Same types, or a Hybrid and Transition pair, draw the line between source
                    // and target and join the linked item; otherwise the line runs from the source
                    // to the linked item and the target is joined.
                    if (sourceItem.SFCItemType == targetItem.SFCItemType)
                    {
                        AddDiversionLine(removeLine, sourceItem, sourceidx, targetItem, targetidx, targetLinkItem, targetlinkidx, sourceItem.PointOffset);
                    }
                    else if (sourceItem.SFCItemType == ItemType.Hybrid && targetItem.SFCItemType == ItemType.Transition || sourceItem.SFCItemType == ItemType.Transition && targetItem.SFCItemType == ItemType.Hybrid)
                    {
                        AddDiversionLine(removeLine, sourceItem, sourceidx, targetItem, targetidx, targetLinkItem, targetlinkidx, sourceItem.PointOffset);
                    }
                    else
                    {
                        AddDiversionLine(removeLine, sourceItem, sourceidx, targetLinkItem, targetlinkidx, targetItem, targetidx, sourceItem.PointOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the diversion line.
        /// </summary>
        /// <param name="removeLine">The line to remove.</param>
        private void AddDiversionLine(SFCLineSourceData removeLine, SFCItemViewModelBase drawSourceItem, int drawSourceIndex, SFCItemViewModelBase drawEndItem, int drawEndIndex, SFCItemViewModelBase otherItem, int otherIndex, double offset)
        {
            // Swaps removeLine for a branch line between the drawn items and joins the third item
            // unless that item is itself a line. The new line keeps its X and moves to the
            // midpoint in Y. For a convergence the midpoint is measured from the bottom of the
            // drawn source, so a source at Y=100 with height 40 and another item at Y=240 give
            // (140+240)/2=190. For a divergence it is measured from the bottom of the other item.
            RemoveSfcLinkLineUseUndoManager(removeLine);
            LineViewModel line = CreatDiversionLine(drawSourceItem, drawSourceIndex, drawEndItem, drawEndIndex, offset);

            if (!(otherItem is LineViewModel))
            {
                line.AddLinkItem(otherItem, otherIndex);

                double otherY = otherItem.Position.Y;
                double drawItemY = drawSourceItem.Position.Y;
                if (line.LineType == DiversionLineType.SelectionConvergence || line.LineType == DiversionLineType.SimultaneousConvergence)
                {
                    drawItemY += drawSourceItem.UIHeight;
                }
                else if (line.LineType == DiversionLineType.SelectionDivergence || line.LineType == DiversionLineType.SimultaneousDivergence)
                {
                    otherY += otherItem.UIHeight;
                }

                double lineY = (otherY + drawItemY) / 2;
                line.SetPosition(new Point(line.Position.X, lineY), true);
            }
        }

        /// <summary>
        /// Removes the connector data.
        /// </summary>
        /// <param name="connectoritem">The connectoritem.</param>
        private void RemoveConnectorData(object connectoritem)
        {
            // Takes object so it matches the InvokeHelper.Invoke callback used for cross-thread
            // calls.
            if (connectoritem is SFCLineSourceData item)
            {
                RemoveSfcLinkLineUseUndoManager(item);
            }
        }

        /// <summary>
        /// Adds the connector data.
        /// </summary>
        /// <param name="connectoritem">The connectoritem.</param>
        private void AddConnectorData(object connectoritem)
        {
            if (connectoritem is SFCLineSourceData item)
            {
                AddSfcLinkLineUseUndoManager(item);
            }
        }

        /// <summary>
        /// Adds the connector data invoke.
        /// </summary>
        /// <param name="connectoritem">The connectoritem.</param>
        private void AddConnectorDataInvoke(SFCLineSourceData connectoritem)
        {
            // Compares managed thread IDs: on the UI thread the add runs directly, and on any
            // other thread it is passed to InvokeHelper.Invoke with the connector.
            int i = Thread.CurrentThread.ManagedThreadId;
            int j = Application.Current.Dispatcher.Thread.ManagedThreadId;
            if (i != j)
            {
                InvokeHelper.Invoke(AddConnectorData, connectoritem, false);
            }
            else
            {
                AddConnectorData(connectoritem);
            }
        }

        /// <summary>
        /// Removes the connector data invoke.
        /// </summary>
        /// <param name="connectoritem">The connectoritem.</param>
        private void RemoveConnectorDataInvoke(SFCLineSourceData connectoritem)
        {
            int i = Thread.CurrentThread.ManagedThreadId;
            int j = Application.Current.Dispatcher.Thread.ManagedThreadId;
            if (i != j)
            {
                InvokeHelper.Invoke(RemoveConnectorData, connectoritem, false);
            }
            else
            {
                RemoveConnectorData(connectoritem);
            }
        }

        /// <summary>
        /// Creates the action adapter item.
        /// </summary>
        /// <param name="sfcAction">The SFC action.</param>
        /// <param name="qualifier">The qualifier.</param>
        /// <param name="time">The time.</param>
        /// <returns>Returns the action adapter item.</returns>
        private ActionAdapterItem CreateActionAdapterItem(PelreLin.DranoVel.Programming.Project.Type.SfcAction sfcAction, ActionQualifier qualifier = ActionQualifier.N, int? time = null)
        {
            // Builds a new action graph object that references the action by name. A null time
            // gives an empty duration, and a time of 500 gives "500".
            ActionGraphObject obj = new ActionGraphObject(0);
            obj.Reference = sfcAction.Name;
            obj.Qualifier = qualifier;
            obj.Duration = time != null ? time.ToString() : string.Empty;

            return CreateActionAdapterItem(obj);
        }

        private ActionAdapterItem CreateActionAdapterItem(ActionGraphObject graphobject)
        {
            return new ActionAdapterItem(graphobject);
        }

        /// <summary>
        /// Returns null when there is no action manager or no action with that ID; a found action
        /// gets qualifier N.
        /// </summary>
        private ActionAdapterItem GetActionAdapterItem(Guid id)
        {
            ActionAdapterItem actionAdapterItem = null;
            if (ActionManager != null)
            {
                PelreLin.DranoVel.Programming.Project.Type.SfcAction action = this.ActionManager.GetSFCActionItem(id);
                if (action != null)
                {
                    actionAdapterItem = this.CreateActionAdapterItem(action, ActionQualifier.N);
                }
            }

            return actionAdapterItem;
        }

        /// <summary>
        /// For a renamed action, the host resolves or creates the action and returns the name and
        /// data type the item should use.
        /// </summary>
        private void SFCGetNewActionSymbolName(object sender, SFCGetNewSymbolNameEventArgs e)
        {
            AddActionEventArgs addActionEvent = new AddActionEventArgs(e.NewName, e.OldName);
            this.AddNewActionEvent?.Invoke(addActionEvent);
            e.SymbolName = addActionEvent.NewActionName;
            e.DataType = addActionEvent.newAction?.ActionVar?.DataType;
        }

        /// <summary>
        /// User edits in this class reach Items and ConnectorItems through these four wrappers,
        /// which record undoable actions on the controller's manager.
        /// </summary>
        private void AddSfcItemUseUndoManager(SFCItemViewModelBase item)
        {
            UndoActionManager.RecordAction(new AddSFCItemUndoableAction(this, item));
        }

        private void RemoveSfcItemUseUndoManager(SFCItemViewModelBase item)
        {
            UndoActionManager.RecordAction(new DelSFCItemUndoableAction(this, item));
        }

        private void AddSfcLinkLineUseUndoManager(SFCLineSourceData item)
        {
            UndoActionManager.RecordAction(new AddSFCLinkLineUndoableAction(this, item));
        }

        private void RemoveSfcLinkLineUseUndoManager(SFCLineSourceData item)
        {
            UndoActionManager.RecordAction(new DelSFCLinkLineUndoableAction(this, item));
        }

        /// <summary>
        /// Creates an item with createFunc at the selection's position, moves it under the
        /// selection on the selection's axis, and connects selection Out to new item In, all in one
        /// transaction. With X=100 and PointOffset 30 the axis is at 130; a new item with
        /// PointOffset 20 lands at X=110, and Y becomes the selection's Y plus its height plus 50.
        /// </summary>
        private void AddlinkSelectItem(Func<string, Point, SFCItemViewModelBase> createFunc)
        {
            Controller.UndoManagerCreateTransaction();

            Point position = SelectItemVM.Position;
            double pointoffset = position.X + SelectItemVM.PointOffset;

            List<SFCItemViewModelBase> list = new List<SFCItemViewModelBase>();

            SFCItemViewModelBase newItem = createFunc.Invoke(null, position);
            newItem.SetPosition(CalculatePosition(newItem, SelectItemVM.UIHeight, pointoffset, SFCAddItemDirection.Under), true);
            list.Add(SelectItemVM);
            list.Add(newItem);

            CreateConnectObjects(list);

            Controller.UndoManagerCommitTransaction();
        }

        private void AddStepAndTrans(SFCAddItemDirection direction)
        {
            Controller.UndoManagerCreateTransaction();

            Point position = SelectItemVM.Position;

            // 获取轴偏移坐标值
            double pointoffset = position.X + SelectItemVM.PointOffset;

            List<SFCItemViewModelBase> list = new List<SFCItemViewModelBase>();

            // Going up: the transition goes first, directly above the selection, and the step goes
            // above it; the list is top to bottom, with the selection added last by AddSFCItems.
            if (direction == SFCAddItemDirection.Above)
            {
                TransitionViewModel trans = AddTransition(null, position);
                trans.SetPosition(CalculatePosition(trans, trans.UIHeight, pointoffset, direction), true);

                StepViewModel step = AddStep(null, trans.Position);
                step.SetPosition(CalculatePosition(step, step.UIHeight, pointoffset, direction), true);

                list.Add(step);
                list.Add(trans);
            }
            else if (direction == SFCAddItemDirection.Under)
            {
                // Going down: the step goes under the selection and the transition under the step,
                // again listed top to bottom.
                StepViewModel step = AddStep(null, position);
                step.SetPosition(CalculatePosition(step, SelectItemVM.UIHeight, pointoffset, direction), true);

                TransitionViewModel trans = AddTransition(null, step.Position);
                trans.SetPosition(CalculatePosition(trans, step.UIHeight, pointoffset, direction), true);

                list.Add(step);
                list.Add(trans);
            }

            AddSFCItems(SelectItemVM, list, direction);
            Controller.UndoManagerCommitTransaction();
        }

        private void AddTSTorSTS(SFCAddItemDirection direction)
        {
            Controller.UndoManagerCreateTransaction();

            Point position = SelectItemVM.Position;

            // 获取轴偏移坐标值
            double pointoffset = position.X + SelectItemVM.PointOffset;

            List<SFCItemViewModelBase> list = new List<SFCItemViewModelBase>();

            if (direction == SFCAddItemDirection.Above)
            {
                StepViewModel step = AddStep(null, position);
                step.SetPosition(CalculatePosition(step, step.UIHeight, pointoffset, direction), true);

                TransitionViewModel trans = AddTransition(null, step.Position);
                trans.SetPosition(CalculatePosition(trans, trans.UIHeight, pointoffset, direction), true);

                list.Add(trans);
                list.Add(step);

                // When the selected transition has no incoming link, a step is put on top, so the
                // inserted chain starts with a step.
                if (!SelectItemVM.CheckPointIsConnected(ConnectPointType.In))
                {
                    StepViewModel step2 = AddStep(null, trans.Position);
                    step2.SetPosition(CalculatePosition(step2, step2.UIHeight, pointoffset, direction), true);

                    list.Insert(0, step2);
                }
            }
            else if (direction == SFCAddItemDirection.Under)
            {
                TransitionViewModel trans = AddTransition(null, position);
                trans.SetPosition(CalculatePosition(trans, SelectItemVM.UIHeight, pointoffset, direction), true);

                StepViewModel step = AddStep(null, trans.Position);
                step.SetPosition(CalculatePosition(step, trans.UIHeight, pointoffset, direction), true);

                list.Add(trans);
                list.Add(step);

                // When the selected step has no outgoing link, a trailing transition is appended,
                // so the chain ends with a transition.
                if (!SelectItemVM.CheckPointIsConnected(ConnectPointType.Out))
                {
                    TransitionViewModel trans2 = AddTransition(null, step.Position);
                    trans2.SetPosition(CalculatePosition(trans2, step.UIHeight, pointoffset, direction), true);

                    list.Add(trans2);
                }
            }

            AddSFCItems(SelectItemVM, list, direction);
            Controller.UndoManagerCommitTransaction();
        }

        /// <summary>
        /// Calculates the position.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="height">The height.</param>
        /// <param name="center">The center.</param>
        /// <param name="direction">The direction.</param>
        /// <returns>Returns the Point.</returns>
        private Point CalculatePosition(SFCItemViewModelBase item, double height, double center, SFCAddItemDirection direction)
        {
            // Moves the item 50 units past height from its own current Y (Y - height - 50 going
            // up, Y + height + 50 going down), with X chosen so its axis lands on center. Callers
            // going up pass the moving item's own height, and callers going down pass the height
            // of the item above it and start the item at that item's position. A Y of 200 with
            // height 60 going down gives 310.
            Point point = item.Position;
            double xPosition = point.X;
            double yPosition = point.Y;

            if (direction == SFCAddItemDirection.Above)
            {
                yPosition = point.Y - height - 50;
            }
            else
            {
                yPosition = point.Y + height + 50;
            }

            return new Point(center - item.PointOffset, yPosition);
        }

        /// <summary>
        /// Target point relative to a reference Y. Going up, the item's top is placed at yPosition
        /// minus its height minus 50; going down, at yPosition plus 50, because callers already
        /// pass the bottom edge. X is unchanged.
        /// </summary>
        private Point CalculateYPosition(SFCItemViewModelBase item, double yPosition, SFCAddItemDirection direction)
        {
            Point point = item.Position;
            double xPosition = point.X;
            double ypos = yPosition;
            if (direction == SFCAddItemDirection.Above)
            {
                ypos -= item.UIHeight + 50;
            }
            else if (direction == SFCAddItemDirection.Under)
            {
                ypos += 50;
            }

            return new Point(xPosition, ypos);
        }

        /// <summary>
        /// Shifts by the item's width plus 50; X=100 with width 80 moved left gives -30.
        /// </summary>
        private Point CalculateXPosition(SFCItemViewModelBase item, SFCAddItemDirection direction)
        {
            Point point = item.Position;
            double xPosition = point.X;
            double yPosition = point.Y;
            double iwidth = item.UIWidth + 50;

            if (direction == SFCAddItemDirection.Left)
            {
                xPosition -= iwidth;
            }
            else if (direction == SFCAddItemDirection.Right)
            {
                xPosition += iwidth;
            }

            return new Point(xPosition, yPosition);
        }

        /// <summary>
        /// Shifts the chain that starts at item so it clears the newly inserted items, using offset
        /// = target Y minus item's current Y. New items ending at 400 with the old item at 350,
        /// going down, give a target of 450 and an offset of +100. If the old item already sits
        /// further away, the offset is negative and the chain moves closer.
        /// </summary>
        private void ChangeLinkYPosition(SFCItemViewModelBase sourceItem, SFCItemViewModelBase item, double yPosition, SFCAddItemDirection direction)
        {
            Point point = CalculateYPosition(item, yPosition, direction);
            double offsetYHeight = point.Y - item.Position.Y;
            var items = GetLinkItemChangeYPosition(sourceItem.Position.Y, item, direction);
            foreach (var item1 in items)
            {
                item1.SetOffsetY(offsetYHeight);
            }
        }

        /// <summary>
        /// Follows links away from the source (In going up, Out going down), collecting items while
        /// they stay beyond sourY and stopping at the first that does not. At a branch line that
        /// fans out in the walk direction, every branch is walked recursively and merged with
        /// Union, so shared items appear once. At a line that merges in the walk direction, the
        /// walk continues through its single in/out item.
        /// </summary>
        private List<SFCItemViewModelBase> GetLinkItemChangeYPosition(double sourY, SFCItemViewModelBase item, SFCAddItemDirection direction)
        {
            List<SFCItemViewModelBase> returnlist = new List<SFCItemViewModelBase>();
            SFCItemViewModelBase curItem = item;

            while (curItem != null)
            {
                bool flag = false;
                if (direction == SFCAddItemDirection.Under)
                {
                    if (curItem.Position.Y > sourY)
                    {
                        flag = true;
                    }
                }
                else if (direction == SFCAddItemDirection.Above)
                {
                    if (curItem.Position.Y < sourY)
                    {
                        flag = true;
                    }
                }

                if (flag)
                {
                    returnlist.Add(curItem);
                }
                else
                {
                    break;
                }


                if (!(curItem is LineViewModel))
                {
                    if (direction == SFCAddItemDirection.Above)
                    {
                        curItem = curItem.GetLinkSFCItem(ConnectPointType.In);
                    }
                    else if (direction == SFCAddItemDirection.Under)
                    {
                        curItem = curItem.GetLinkSFCItem(ConnectPointType.Out);
                    }
                }
                else
                {
                    LineViewModel curline = curItem as LineViewModel;
                    if (curline.LineType == DiversionLineType.SelectionConvergence || curline.LineType == DiversionLineType.SimultaneousConvergence)
                    {
                        if (direction == SFCAddItemDirection.Above)
                        {
                            foreach (var templinkitem in curline.GetLinkSFCItemsWithoutInorOutItem())
                            {
                                returnlist = returnlist.Union(GetLinkItemChangeYPosition(sourY, templinkitem, direction)).ToList();
                            }

                            curItem = null;
                        }
                        else if (direction == SFCAddItemDirection.Under)
                        {
                            curItem = curline.InOrOutItem;
                        }
                    }
                    else if (curline.LineType == DiversionLineType.SelectionDivergence || curline.LineType == DiversionLineType.SimultaneousDivergence)
                    {
                        if (direction == SFCAddItemDirection.Above)
                        {
                            {
                                curItem = curline.InOrOutItem;
                            }
                        }
                        else if (direction == SFCAddItemDirection.Under)
                        {
                            foreach (var templinkitem in curline.GetLinkSFCItemsWithoutInorOutItem())
                            {
                                returnlist = returnlist.Union(GetLinkItemChangeYPosition(sourY, templinkitem, direction)).ToList();
                            }

                            curItem = null;
                        }
                    }
                }
            }
            return returnlist;
        }

        /// <summary>
        /// Shifts one item sideways by xOffset; it assigns Position directly rather than calling
        /// SetPosition.
        /// </summary>
        private void ItemOffsetXPosition(SFCItemViewModelBase sourceItem, double xOffset, SFCAddItemDirection direction)
        {
            Point point = sourceItem.Position;
            double xPosition = point.X;
            double yPosition = point.Y;

            if (direction == SFCAddItemDirection.Left)
            {
                xPosition -= xOffset;
            }
            else if (direction == SFCAddItemDirection.Right)
            {
                xPosition += xOffset;
            }

            sourceItem.Position = new Point(xPosition, yPosition);
        }

        /// <summary>
        /// Adds the step diversion.
        /// </summary>
        /// <param name="direction">The direction.</param>
        private void AddStepDiversion(SFCAddItemDirection direction)
        {
            // The new step is first created at the selection's position so that CalculateXPosition
            // can shift it from there. AddDiversion then joins it at both points and pushes
            // existing branches on that side outward.
            Controller.UndoManagerCreateTransaction();

            Point position = SelectItemVM.Position;

            StepViewModel item = AddStep(null, position);
            item.SetPosition(CalculateXPosition(item, direction), true);
            if (item != null)
            {
                AddDiversion(item, direction);
            }
            Controller.UndoManagerCommitTransaction();
        }

        /// <summary>
        /// Adds the transition diversion.
        /// </summary>
        /// <param name="direction">The direction.</param>
        private void AddTransDiversion(SFCAddItemDirection direction)
        {
            Controller.UndoManagerCreateTransaction();

            Point position = SelectItemVM.Position;

            TransitionViewModel item = AddTransition(null, position);
            item.SetPosition(CalculateXPosition(item, direction), true);
            if (item != null)
            {
                AddDiversion(item, direction);
            }
            Controller.UndoManagerCommitTransaction();
        }

        /// <summary>
        /// Adds the step and trans diversion.
        /// </summary>
        /// <param name="direction">The direction.</param>
        private void AddStepAndTransDiversion(SFCAddItemDirection direction)
        {
            Controller.UndoManagerCreateTransaction();

            // Both new items start at the selection's position; AddSAndTDiversion then places
            // them.
            Point position = SelectItemVM.Position;

            StepViewModel item1 = AddStep(null, position);

            TransitionViewModel item2 = AddTransition(null, position);

            AddSAndTDiversion(item1, item2, direction);
            Controller.UndoManagerCommitTransaction();
        }

        /// <summary>
        /// Adds the trans and step diversion.
        /// </summary>
        /// <param name="direction">The direction.</param>
        private void AddTransAndStepDiversion(SFCAddItemDirection direction)
        {
            Controller.UndoManagerCreateTransaction();

            Point position = SelectItemVM.Position;

            TransitionViewModel item1 = AddTransition(null, position);

            StepViewModel item2 = AddStep(null, position);

            AddSAndTDiversion(item1, item2, direction);
            Controller.UndoManagerCommitTransaction();
        }

        private void AddSAndTDiversion(SFCItemViewModelBase item1, SFCItemViewModelBase item2, SFCAddItemDirection direction)
        {
            // The selection's old Out neighbour is read before any new links change it; the lower
            // branch joins at that neighbour's Out point.
            SFCItemViewModelBase olditem = SelectItemVM.GetLinkSFCItem(ConnectPointType.Out);
            item1.SetPosition(SelectItemVM.Position, false);
            item1.SetPosition(CalculateXPosition(item1, direction), true);
            double item1offset = (item1.Position.X + item1.PointOffset);

            // The second item starts at the first item's position and moves under it on the first
            // item's axis, so the pair forms a vertical column beside the selection.
            item2.SetPosition(item1.Position, false);
            item2.SetPosition(CalculatePosition(item2, item1.UIHeight, item1offset, SFCAddItemDirection.Under), true);
            double xoffset = item1.UIWidth + 50;

            CreateConnectObjects(new List<SFCItemViewModelBase>() { item1, item2 });

            //Create Diversion
            //创建分支
            var list1 = CreateDiversion(SelectItemVM, item1, ConnectPointType.In, direction);
            var list2 = CreateDiversion(olditem, item2, ConnectPointType.Out, direction);
            var List3 = new List<SFCItemViewModelBase>(list1.Union(list2));

            ItemsOffsetXPosition(List3, xoffset, direction);
        }

        /// <summary>
        /// Adds the diversion.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="direction">The direction.</param>
        private void AddDiversion(SFCItemViewModelBase item, SFCAddItemDirection direction)
        {
            // Branches at both of the selection's points; the items returned for either side are
            // merged once and shifted together.
            double xoffset = item.UIWidth + 50;

            //Create Diversion
            //创建分支
            var list1 = CreateDiversion(SelectItemVM, item, ConnectPointType.In, direction);
            var list2 = CreateDiversion(SelectItemVM, item, ConnectPointType.Out, direction);
            var List3 = new List<SFCItemViewModelBase>(list1.Union(list2));

            ItemsOffsetXPosition(List3, xoffset, direction);
        }

        /// <summary>
        /// Checks the step stimu.
        /// </summary>
        /// <returns>Returns a value indicating whether the result is step stimu.</returns>
        private bool CheckStepStimu()
        {
            if (IsOnlineMode)
            {
                return false;
            }

            // Needs a non-initial step whose Out link is a transition, since the lower branch
            // joins after that transition.
            if (SelectItemVM != null && SelectItemVM is StepViewModel)
            {
                var item = SelectItemVM as StepViewModel;
                SFCItemViewModelBase stepLinkItem = item.GetLinkSFCItem(ConnectPointType.Out);
                if (stepLinkItem != null && !item.IsInitalStep && stepLinkItem is TransitionViewModel)
                {
                    return CheckLinkLineState(item);
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the transition stimu.
        /// </summary>
        /// <returns>Returns a value indicating whether the result is transition stimu.</returns>
        private bool CheckTransitionStimu()
        {
            if (IsOnlineMode)
            {
                return false;
            }

            // Needs a transition whose Out link is a step.
            if (SelectItemVM != null && SelectItemVM is TransitionViewModel)
            {
                var item = SelectItemVM as TransitionViewModel;
                SFCItemViewModelBase tranLinkItem = item.GetLinkSFCItem(ConnectPointType.Out);
                if (tranLinkItem != null && tranLinkItem is StepViewModel)
                {
                    return CheckLinkLineState(item);
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the link line state.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Returns a value indicating whether the result is true link line state.</returns>
        private bool CheckLinkLineState(SFCItemViewModelBase item)
        {
            // True unless some branch line attached to the item branches a different item type; a
            // step that already sits on a transition branch line gives false. Lines themselves
            // always give true.
            bool flag = true;
            if (!(item is LineViewModel))
            {
                var linkitems = item.GetAllLinkSFCItem();
                foreach (var linkitem in linkitems)
                {
                    if (linkitem is LineViewModel)
                    {
                        if ((linkitem as LineViewModel).DiversionLineItemType != item.SFCItemType)
                        {
                            flag = false;
                        }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Adds the SFC items.
        /// </summary>
        /// <param name="sourceItem">The source item.</param>
        /// <param name="list">The list.</param>
        /// <param name="direction">The direction.</param>
        private void AddSFCItems(SFCItemViewModelBase sourceItem, IEnumerable<SFCItemViewModelBase> list, SFCAddItemDirection direction)
        {
            // Above links the chain into the selection's In point, Under into its Out point; left
            // and right are not handled here.
            switch (direction)
            {
                case SFCAddItemDirection.Above:
                    AddAndChangePosition(sourceItem, list, direction, ConnectPointType.In);

                    break;
                case SFCAddItemDirection.Under:
                    AddAndChangePosition(sourceItem, list, direction, ConnectPointType.Out);
                    break;
            }
        }

        /// <summary>
        /// Creates the diversion.
        /// </summary>
        /// <param name="targetItem">The target item.</param>
        /// <param name="sourceItem">The source item.</param>
        /// <param name="type">The type.</param>
        /// <param name="direction">The direction.</param>
        /// <returns>Returns the IEnumerable<SFCItemViewModelBase>.</returns>
        private IEnumerable<SFCItemViewModelBase> CreateDiversion(SFCItemViewModelBase targetItem, SFCItemViewModelBase sourceItem, ConnectPointType type, SFCAddItemDirection direction)
        {
            // Joins sourceItem beside targetItem at the same point type on both items. If that
            // point is already linked, the new item joins the existing link
            // (AddDiversionLineAndInOrOutLine); if the link is a branch line, the branches on the
            // chosen side and the chains below them (for In) or above them (for Out) are returned
            // for shifting. A free point gets a new line between the two items.
            int i = (int)type;
            List<SFCItemViewModelBase> list = new List<SFCItemViewModelBase>();
            if (targetItem.CheckPointIsConnected(type))
            {
                SFCItemViewModelBase linkItem = targetItem.GetLinkSFCItem(type);
                int linkindex = targetItem.GetLinkSFCItemIndex((int)i);
                if (linkItem is LineViewModel)
                {
                    LineViewModel line = linkItem as LineViewModel;

                    IEnumerable<SFCItemViewModelBase> listorg = null;

                    if (direction == SFCAddItemDirection.Left)
                    {
                        listorg = line.GetLinkSFCItemsWithoutInorOutItem().Where(item => item.Position.X < targetItem.Position.X);
                    }
                    else if (direction == SFCAddItemDirection.Right)
                    {
                        listorg = line.GetLinkSFCItemsWithoutInorOutItem().Where(item => item.Position.X > targetItem.Position.X);
                    }
                    else
                    {
                        listorg = new List<SFCItemViewModelBase>();
                    }

                    if (listorg.Any())
                    {
                        list.AddRange(listorg);
                        foreach (var templinkitem in listorg)
                        {
                            if (type == ConnectPointType.In)
                            {

                                list.AddRange(SearchXdirectionItem(templinkitem, SFCAddItemDirection.Under));
                            }
                            else if (type == ConnectPointType.Out)
                            {
                                list.AddRange(SearchXdirectionItem(templinkitem, SFCAddItemDirection.Above));
                            }
                        }
                    }
                }
                // 添加分支
                AddDiversionLineAndInOrOutLine(targetItem, linkItem, sourceItem, i, linkindex, i);
            }
            else
            {
                CreatDiversionLine(targetItem, i, sourceItem, i, sourceItem.PointOffset);
            }

            return list;
        }

        /// <summary>
        /// Itemses the offset x position.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="xOffset">The x offset.</param>
        /// <param name="direction">The direction.</param>
        private void ItemsOffsetXPosition(IEnumerable<SFCItemViewModelBase> list, double xOffset, SFCAddItemDirection direction)
        {
            // The controller re-routes the connectors of the moved items afterwards; that call is
            // made even for an empty list.
            if (list.Any())
            {
                foreach (var item in list)
                {
                    ItemOffsetXPosition(item, xOffset, direction);
                }
            }

            Controller.UpdateConnectorLayout(list);
        }

        /// <summary>
        /// Collects the plain items linked in the given direction, one recursion level per item,
        /// stopping at a free point or at a branch line.
        /// </summary>
        private IEnumerable<SFCItemViewModelBase> SearchXdirectionItem(SFCItemViewModelBase item, SFCAddItemDirection direction)
        {
            List<SFCItemViewModelBase> list = new List<SFCItemViewModelBase>();
            {
                bool flag = false;
                SFCItemViewModelBase xitem = null;
                if (direction == SFCAddItemDirection.Above)
                {
                    flag = item.CheckPointIsConnected(ConnectPointType.In);
                    xitem = item.GetLinkSFCItem(ConnectPointType.In);
                }
                else if (direction == SFCAddItemDirection.Under)
                {
                    flag = item.CheckPointIsConnected(ConnectPointType.Out);
                    xitem = item.GetLinkSFCItem(ConnectPointType.Out);
                }

                if (flag && xitem != null && !(xitem is LineViewModel))
                {
                    list.Add(xitem);
                    list.AddRange(SearchXdirectionItem(xitem, direction));
                }
            }
            return list;
        }

        /// <summary>
        /// Connects consecutive pairs Out to In, so n items give n-1 connectors and fewer than two
        /// give none.
        /// </summary>
        private void CreateConnectObjects(List<SFCItemViewModelBase> list)
        {
            for (int i = 0; i < list.Count - 1; i++)
            {
                CreateConnectObject(list[i], list[i + 1], ConnectPointType.Out, ConnectPointType.In);
            }
        }

        /// <summary>
        /// Inserts list between sourceItem and whatever its point (In going up, Out going down) was
        /// linked to. newList is the full chain from top to bottom, with sourceItem at the end
        /// going up or at the start going down, and is connected pairwise at the end.
        /// </summary>
        private void AddAndChangePosition(SFCItemViewModelBase sourceItem, IEnumerable<SFCItemViewModelBase> list, SFCAddItemDirection direction, ConnectPointType type)
        {
            bool flag = sourceItem.CheckPointIsConnected(type);

            List<SFCItemViewModelBase> newList = new List<SFCItemViewModelBase>(list);
            if (type == ConnectPointType.In)
            {
                newList.Add(sourceItem);
            }
            else if (type == ConnectPointType.Out)
            {
                newList.Insert(0, sourceItem);
            }

            // If the point was linked, the old neighbour's chain is moved clear of the new items
            // and the old connector is removed through undo. The neighbour is then re-linked to
            // the far end of the new chain: its top item when going up, its bottom item when going
            // down.
            if (flag)
            {
                SFCItemViewModelBase olditem = sourceItem.GetLinkSFCItem(type);
                int oldidx = sourceItem.GetLinkSFCItemIndex((int)type);

                SFCItemViewModelBase newnextitem = null;
                double itemEndPositionHeight = 0;
                if (type == ConnectPointType.In)
                {
                    newnextitem = list.First();
                    itemEndPositionHeight = newnextitem.Position.Y;
                }
                else if (type == ConnectPointType.Out)
                {
                    newnextitem = list.Last();
                    itemEndPositionHeight = newnextitem.Position.Y + newnextitem.UIHeight;
                }

                if (newnextitem != null)
                {
                    int newnextidx = (int)type;
                    ChangeLinkYPosition(sourceItem, olditem, itemEndPositionHeight, direction);

                    //Remove line insert step and trans
                    SFCLineSourceData linkdata = sourceItem.GetLineSourceData((int)type);
                    RemoveSfcLinkLineUseUndoManager(linkdata);

                    // A branch-line neighbour takes the end item as one more link instead of a
                    // connector.
                    if (olditem is LineViewModel)
                    {
                        (olditem as LineViewModel).AddLinkItem(newnextitem, newnextidx);
                    }
                    else
                    {
                        // 创建连接对象
                        if (type == ConnectPointType.In)
                        {
                            CreateConnectObject(olditem, newnextitem, oldidx, newnextidx);
                        }
                        else if (type == ConnectPointType.Out)
                        {
                            CreateConnectObject(newnextitem, olditem, newnextidx, oldidx);
                        }
                    }
                }
            }

            CreateConnectObjects(newList);
        }

        /// <summary>
        /// Removes the graph object.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void RemoveGraphObject(ISFCObject obj)
        {
            // Keeps the worksheet's code body in step with the canvas; it is skipped once IsClosed
            // is set or when no worksheet is attached.
            if (this.IsClosed == false && this.workSheet != null)
            {
                this.workSheet.RemoveObject(obj);
            }
        }

        /// <summary>
        /// Adds the graph object.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void AddGraphObject(ISFCObject obj)
        {
            if (this.IsClosed == false && this.workSheet != null)
            {
                this.workSheet.AddSfcObject(obj);
            }
        }
        #endregion
        #region 事件处理
        /// <summary>
        /// Called when [drawing mode].
        /// </summary>
        private void OnDrawingMode()
        {
            // Runs when drawing starts or stops; only the start shifts tempsource into
            // previoussource.
            if (IsDrawing)
            {
                previoussource = tempsource;
                tempsource = null;
            }
        }

        private void OnSetPou()
        {
            if (Pou != null)
            {
                if (Pou.ActionManager != null)
                {
                    Pou.ActionManager.ActionList.CollectionChanged += ActionManager_RemoveItemsEvent;
                }

                if (Pou.TransitionManager != null)
                {
                    Pou.TransitionManager.TransitionList.CollectionChanged += TransitionManager_RemoveItemsEvent;
                }
            }
        }

        /// <summary>
        /// Transitions the manager init new list event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The NotifyCollectionChangedEventArgs.</param>
        private void TransitionManager_RemoveItemsEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When transitions are deleted from the POU, every transition item whose name matches
            // one of them ignoring case loses its name. Only Remove actions are handled, not
            // Reset.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // remove transition object
                if (this.items != null)
                {
                    foreach (var item in e.OldItems)
                    {
                        IEnumerable<TransitionViewModel> temp = items.Where(obj => obj is TransitionViewModel).Cast<TransitionViewModel>().Where(obj => obj.Name.EqualsIgnoreCase((item as IEditableObject).Name));
                        if (temp.Any())
                        {
                            foreach (TransitionViewModel childitem in temp)
                            {
                                childitem.Name = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Actions the manager remove items event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The NotifyCollectionChangedEventArgs.</param>
        private void ActionManager_RemoveItemsEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each action deleted from the POU is removed by name from every step; only Remove
            // actions are handled.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                System.Console.WriteLine("ActionManager remove action");
                if (this.items != null)
                {
                    foreach (var item in e.OldItems)
                    {
                        IEnumerable<StepViewModel> temp = items.Where(obj => obj is StepViewModel).Cast<StepViewModel>();

                        if (temp.Any())
                        {
                            foreach (StepViewModel childitem in temp)
                            {
                                childitem.RemoveActionByName((item as IEditableObject).Name);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Connectors the items collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The NotifyCollectionChangedEventArgs.</param>
        private void ConnectorItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Added connectors are linked to their end items and get the canvas color set. Removed
            // ones are unlinked and lose it; a Reset that carries no OldItems unlinks nothing.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    foreach (var item in e.NewItems)
                    {
                        (item as SFCLineSourceData).LinkLineSourceData();
                        (item as SFCLineSourceData).DisplayColor = this.DisplayColor;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                if (e.OldItems != null)
                {
                    foreach (var item in e.OldItems)
                    {
                        (item as SFCLineSourceData).RemoveLineSource();
                        (item as SFCLineSourceData).DisplayColor = null;
                    }
                }
            }

            // 通知对象数量变化
            if (this.Items != null && this.ConnectorItems != null)
            {
                this.UpdateObjNumberEvent?.Invoke((this.Items.Count + this.ConnectorItems.Count).ToString());
            }
        }

        /// <summary>
        /// Items the collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The NotifyCollectionChangedEventArgs.</param>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // For added items, line-specific and step-specific events are hooked first, then the
            // events common to all items. Every subscription made here needs a matching removal
            // below, or a removed item keeps pointing back at the canvas.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (SFCItemViewModelBase item in e.NewItems)
                {
                    if (item is LineViewModel)
                    {
                        LineViewModel line = item as LineViewModel;
                        line.UpdateConnectData += LineVMItem_UpdateConnectData;
                        line.CheckSelectItemIsSelfEvent += LineVMItem_CheckSelectItemIsSelfEvent;
                        line.CheckIsRemovingEvent += LineVMItem_CheckIsRemovingEvent;
                        line.RemoveSelfEvent += LineVMItme_RemoveSelfEvent;
                    }

                    if (item is StepViewModel)
                    {
                        StepViewModel step = item as StepViewModel;
                        step.AddNewActionEvent += OnAddNewAction;
                        step.CheckActionExistEvent += CheckActionExist;
                        step.GetActionAdapterItemEvent += GetActionAdapterItem;
                        step.UpdateActionBlockObject += StepItem_AddorRemoveActionBlockInSheet;
                        step.StepLostFocusEvent += Item_LostFocusEvent;
                        step.UpdateIsFoundItemEvent += StepItem_UpdateIsFoundItemEvent;
                    }

                    item.CheckSymbolNameEvent += Item_CheckSymbolNameEvent;
                    item.CheckNameIsTranEvent += Item_CheckNameIsTranEvent;
                    item.UpdateActiveTool += Item_UpdateActiveTool;
                    item.UpdateIntelliSenseContentEvent += OnUpdateIntelliSenseContentEvent;
                    item.ShowOnlineBooleanEditEvent += ShowOnlineBooleanEditEvent;
                    item.GetNewSymbolNameEvent += Item_GetNewSymbolName;
                    item.IsValidInputNameEvent += Item_IsValidInputNameHandler;
                    item.OpenProgrammingEditor += Item_OpenProgrammingEditor;
                    item.FocusEvent += Item_FoucsEvent;
                    item.UpdateIntelliSenseSelectState += OnUpdateIntelliSenseSelectState;
                    item.UpdateRemoveIntelliSenseListBox += OnRemoveIntelliSenseListBox;
                    item.UndoManagerTransactionEvent += Item_OnUndoManagerTransaction;
                    item.CheckIsShowAddressByNameEvent += Item_CheckIsShowAddressByNameEvent;
                    item.VarNameChangedEvent += Item_VarNameChangeEvent;
                    item.CheckDeviceIsSameEvent += Item_CheckDeviceIsSameHandler;
                    item.OnGoToVariableTableEvent += StepItem_GoToGlobalVariableTableEvent;
                    item.CanGoToVariableTableEvent += StepItem_CanGoToGlobalVariableTableEvent;
                    item.OnFindAllReferenceEvent += StepItem_FindAllReferenceEvent;
                    item.CanFindAllReferenceEvent += StepItem_CanFindAllReferenceEvent;
                    item.OnAddVarToMonitorTableEvent += StepItem_AddVarToMonitorTableEvent;
                    item.CanAddVarToMonitorTableEvent += StepItem_CanAddVarToMonitorTableEvent;
                    item.OnAddVarToDataTracerEvent += StepItem_AddVarToDataTracerEvent;
                    item.CanAddVarToDataTracerEvent += StepItem_CanAddVarToDataTracerEvent;
                    item.OnAddVarToDataLoggerEvent += StepItem_AddVarToDataLoggerEvent;
                    item.CanAddVarToDataLoggerEvent += StepItem_CanAddVarToDataLoggerEvent;
                    item.CanGoToRegisterUsageEvent += StepItem_CanGoToRegisterUsageEventEvent;
                    item.OnGoToDeviceRegisterEvent += StepItem_GoToDeviceRegisterEvent;
                    item.PropertyChanged += Item_PropertyChanged;
                    // New items take the canvas's current color, parent, undo manager and display
                    // modes, and get a default context menu if they have none.
                    item.DisplayColor = this.DisplayColor;
                    item.ParentObject = this;
                    item.undoActionManager = UndoActionManager;
                    item.IsShowVarMode = IsShowVarMode;
                    item.IsShowAddressMode = IsShowAddressMode;
                    if (item.ContextMenuViewModel == null)
                    {
                        item.ContextMenuViewModel = new SFCDiagramItemContextMenuViewModelBase(this, item);
                    }

                    // Every item must implement ISFCCommonProperty. Outside initialization, its
                    // graph object is added to the worksheet; during load the worksheet already
                    // holds it.
                    var graphObject = (item as ISFCCommonProperty).GraphObject;
                    if (graphObject is ISFCObject && !Controller.IsInit)
                    {
                        AddGraphObject(graphObject as ISFCObject);
                    }
                }

                // Focus returns to the diagram control after every batch of additions.
                Controller.FocusDiagramControl();
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removed items are unhooked and their context menu disposed. A step's action
                // block and the item's own graph object leave the worksheet, and
                // RegisterNameChangedEvent is cleared outright.
                foreach (SFCItemViewModelBase item in e.OldItems)
                {
                    if (item is LineViewModel)
                    {
                        LineViewModel line = item as LineViewModel;
                        line.UpdateConnectData -= LineVMItem_UpdateConnectData;
                        line.CheckSelectItemIsSelfEvent -= LineVMItem_CheckSelectItemIsSelfEvent;
                        line.CheckIsRemovingEvent -= LineVMItem_CheckIsRemovingEvent;
                        line.RemoveSelfEvent -= LineVMItme_RemoveSelfEvent;
                    }

                    if (item is StepViewModel)
                    {
                        StepViewModel step = item as StepViewModel;
                        step.AddNewActionEvent -= OnAddNewAction;
                        step.CheckActionExistEvent -= CheckActionExist;
                        step.GetActionAdapterItemEvent -= GetActionAdapterItem;
                        step.UpdateActionBlockObject -= StepItem_AddorRemoveActionBlockInSheet;
                        step.StepLostFocusEvent -= Item_LostFocusEvent;
                        step.UpdateIsFoundItemEvent -= StepItem_UpdateIsFoundItemEvent;
                        if (step.ActionBlock != null)
                        {
                            RemoveGraphObject(step.ActionBlock);
                        }
                    }

                    item.UpdateActiveTool -= Item_UpdateActiveTool;
                    item.CheckSymbolNameEvent -= Item_CheckSymbolNameEvent;
                    item.CheckNameIsTranEvent -= Item_CheckNameIsTranEvent;
                    item.IsValidInputNameEvent -= Item_IsValidInputNameHandler;
                    item.CheckDeviceIsSameEvent -= Item_CheckDeviceIsSameHandler;
                    item.OnGoToVariableTableEvent -= StepItem_GoToGlobalVariableTableEvent;
                    item.CanGoToVariableTableEvent -= StepItem_CanGoToGlobalVariableTableEvent;
                    item.OnFindAllReferenceEvent -= StepItem_FindAllReferenceEvent;
                    item.CanFindAllReferenceEvent -= StepItem_CanFindAllReferenceEvent;
                    item.OnAddVarToMonitorTableEvent -= StepItem_AddVarToMonitorTableEvent;
                    item.CanAddVarToMonitorTableEvent -= StepItem_CanAddVarToMonitorTableEvent;
                    item.OnAddVarToDataTracerEvent -= StepItem_AddVarToDataTracerEvent;
                    item.CanAddVarToDataTracerEvent -= StepItem_CanAddVarToDataTracerEvent;
                    item.OnAddVarToDataLoggerEvent -= StepItem_AddVarToDataLoggerEvent;
                    item.CanAddVarToDataLoggerEvent -= StepItem_CanAddVarToDataLoggerEvent;
                    item.CanGoToRegisterUsageEvent -= StepItem_CanGoToRegisterUsageEventEvent;
                    item.OnGoToDeviceRegisterEvent -= StepItem_GoToDeviceRegisterEvent;
                    item.UpdateIntelliSenseContentEvent -= OnUpdateIntelliSenseContentEvent;
                    item.UpdateIntelliSenseSelectState -= OnUpdateIntelliSenseSelectState;
                    item.UpdateRemoveIntelliSenseListBox -= OnRemoveIntelliSenseListBox;
                    item.ShowOnlineBooleanEditEvent -= ShowOnlineBooleanEditEvent;
                    item.FocusEvent -= Item_FoucsEvent;
                    item.GetNewSymbolNameEvent -= Item_GetNewSymbolName;
                    item.VarNameChangedEvent -= Item_VarNameChangeEvent;
                    item.OpenProgrammingEditor -= Item_OpenProgrammingEditor;
                    if (item.ContextMenuViewModel != null)
                    {
                        ((UIViewModelBase)item.ContextMenuViewModel).Dispose();
                    }

                    item.ContextMenuViewModel = null;
                    item.ParentObject = null;
                    item.PropertyChanged -= Item_PropertyChanged;
                    item.DisplayColor = null;
                    item.undoActionManager = null;
                    item.UndoManagerTransactionEvent -= Item_OnUndoManagerTransaction;
                    item.CheckIsShowAddressByNameEvent -= Item_CheckIsShowAddressByNameEvent;
                    item.RegisterNameChangedEvent = null;

                    var graphObject = (item as ISFCCommonProperty).GraphObject;
                    if (graphObject is ISFCObject)
                    {
                        RemoveGraphObject(graphObject as ISFCObject);
                    }
                }
            }

            // The reading order is rebuilt for every change, including removals made during
            // Closed.
            OnSortSFCItem();

            // 通知对象数量变化
            if (this.Items != null && this.ConnectorItems != null)
            {
                this.UpdateObjNumberEvent?.Invoke((this.Items.Count + this.ConnectorItems.Count).ToString());
            }
        }

        private bool Item_CheckDeviceIsSameHandler(object arg)
        {
            return CheckDeviceIsSameEvent?.Invoke(arg) ?? false;
        }

        private void Item_IsValidInputNameHandler(object sender, SFCItemNameValidEventArgs e)
        {
            IsValidInputNameEvent?.Invoke(sender, e);
        }

        private void Item_OnUndoManagerTransaction(bool state)
        {
            // An item can open (true) or commit (false) a transaction. Opening is skipped while
            // one is already open, and a commit closes whatever transaction is open, including one
            // the canvas itself started.
            if (state)
            {
                if (!Controller.IsUndoManagerCreateTransition)
                {
                    Controller.UndoManagerCreateTransaction();
                }
            }
            else
            {
                if (Controller.IsUndoManagerCreateTransition)
                {
                    Controller.UndoManagerCommitTransaction();
                }
            }
        }

        private bool? Item_CheckNameIsTranEvent(object sender, CheckAddSymbolEventArgs e)
        {
            // Only the new name matters: the result is whether a transition with that name exists.
            return CheckTransitionName(e.Item, e.OldName, e.NewName);
        }

        /// <summary>
        /// Items the check is show address by name event.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void Item_CheckIsShowAddressByNameEvent(CheckIsShowAddressByNameEventArgs obj)
        {
            CheckIsShowAddressByNameEvent?.Invoke(obj);
        }

        /// <summary>
        /// Items the variable name change event.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void Item_VarNameChangeEvent(ISFCCommon obj)
        {
            if (obj == null)
            {
                return;
            }

            // Renames are collected only while a Replace is renaming, and each item is recorded
            // once.
            if (isReplaceChanged)
            {
                if (!recordReplaceItem.Contains(obj))
                {
                    recordReplaceItem.Add(obj);
                }
            }
        }

        /// <summary>
        /// Items the get new symbol name.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">SFCGetNewSymbolNameEventArgs.</param>
        public void Item_GetNewSymbolName(object sender, SFCGetNewSymbolNameEventArgs e)
        {
            // Actions go to the action path. For other items, with auto-declare on, the host
            // chooses or declares the symbol; with it off, the typed name is used unchanged.
            if (sender is ActionAdapterItem)
            {
                SFCGetNewActionSymbolName(sender, e);
            }
            else
            {
                if (VariableOption.IsVariableTableAutoDeclare)
                {
                    GetNewSymbolNameEvent?.Invoke(sender, e);
                }
                else
                {
                    e.SymbolName = e.NewName;
                }
            }
        }

        /// <summary>
        /// Items the check symbol name event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The CheckAddSymbolEventArgs.</param>
        /// <returns>Returns the result of the check symbol name event.</returns>
        private bool? Item_CheckSymbolNameEvent(object sender, CheckAddSymbolEventArgs e)
        {
            // Action names are checked against the action manager here, and other names go to the
            // host; the result is null when no host handler is attached.
            if (sender is ActionAdapterItem)
            {
                return sfcActionCheckName(sender as ISFCCommon, e);
            }

            return CheckSymbolNameEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Items the foucs event.
        /// </summary>
        /// <param name="item">The item.</param>
        private void Item_FoucsEvent(SFCItemViewModelBase item)
        {
            Controller.SetSelectItem(item, false);
        }

        /// <summary>
        /// Items the event.
        /// </summary>
        private void Item_LostFocusEvent()
        {
            ClearSelectItem();
        }

        /// <summary>
        /// Item propertys the changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The PropertyChangedEventArgs.</param>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A width change on a line re-routes its connectors through InvokeHelper. An explicit
            // UpdateConnectorRoute notification re-routes any item directly, and a position change
            // rebuilds the reading order.
            if (e.PropertyName == "UIWidth")
            {
                InvokeHelper.Invoke(o =>
                {
                    if (o is LineViewModel)
                    {
                        var linevm = o as SFCItemViewModelBase;
                        Controller.UpdateConnectorLayout(new List<SFCItemViewModelBase>() { linevm });
                    }
                }, sender, false);
            }

            if (e.PropertyName == "UpdateConnectorRoute")
            {
                var linevm = sender as SFCItemViewModelBase;
                Controller.UpdateConnectorLayout(new List<SFCItemViewModelBase>() { linevm });
            }

            if (e.PropertyName == "Position")
            {
                OnSortSFCItem();
            }
        }

        private void Item_OpenProgrammingEditor(string actionName, System.Type type)
        {
            OpenProgrammingEditor?.Invoke(actionName, type);
        }

        /// <summary>
        /// Items the update active tool.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The ActiveToolEventArgs.</param>
        private void Item_UpdateActiveTool(object sender, ActiveToolEventArgs e)
        {
            // Ignored while the pan tool is active. A connector request switches to the connector
            // tool. "None" returns to the pointer when not drawing, and sets CursorShowNo while
            // drawing. The event is always kept in tempsource.
            if (e != null && activeTool != pantool)
            {
                CursorShowNo = false;
                if (e.Active == DrawActive.Connector)
                {
                    if (activeTool != connectortool)
                    {
                        ActiveTool = connectortool;
                    }
                }
                else if (e.Active == DrawActive.None && !IsDrawing)
                {
                    if (activeTool != pointertool)
                    {
                        ActiveTool = pointertool;
                    }
                }
                else if (e.Active == DrawActive.None)
                {
                    CursorShowNo = true;
                }

                tempsource = e;
            }
        }

        /// <summary>
        /// A step reports the item that should act as the find cursor. For changes not made by the
        /// model, the next search restarts from it and the selected SFC item is cleared.
        /// </summary>
        private void StepItem_UpdateIsFoundItemEvent(ISFCCommon obj, bool isModelSet)
        {
            isFoundItem = obj;
            if (!isModelSet)
            {
                InfoStartFoundItem = obj;
                PreviousInfo = null;
                SelectSFCItem = null;
            }
        }

        /// <summary>
        /// Steps the item add or remove action block in sheet.
        /// </summary>
        /// <param name="item">The item.</param>
        private void StepItem_AddorRemoveActionBlockInSheet(ActionBlock item, SFCItemChangedAction action)
        {
            // Keeps a step's action block in the worksheet in step with the block being attached
            // to or detached from the step.
            switch (action)
            {
                case SFCItemChangedAction.Add:
                    AddGraphObject(item);
                    break;
                case SFCItemChangedAction.Remove:
                    RemoveGraphObject(item);
                    break;
            }
        }

        /// <summary>
        /// Lines the v mitme remove self event.
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void LineVMItme_RemoveSelfEvent(LineViewModel obj)
        {
            // A line asks the controller to remove it as a recorded removal.
            Controller.RecordFromModelRemoveItem(obj);
        }

        /// <summary>
        /// Lines the v mitem check is removing event.
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <returns>Returns a value indicating whether the result is line v mitem check is removing event.</returns>
        private bool LineVMItem_CheckIsRemovingEvent(LineViewModel arg)
        {
            return Controller.CheckLineViewModelIsRemoving(arg);
        }

        /// <summary>
        /// Lines the v mitem check select item is self event.
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <returns>Returns a value indicating whether the result is line v mitem check select item is self event.</returns>
        private bool LineVMItem_CheckSelectItemIsSelfEvent(LineViewModel arg)
        {
            return (this.SelectItemVM != null && this.SelectItemVM.Equals(arg));
        }

        /// <summary>
        /// Lines the v mitem update connect data.
        /// </summary>
        /// <param name="item">The item.</param>
        private void LineVMItem_UpdateConnectData(SFCLineSourceData item)
        {
            // Adds a connector that a line produced, once: connectors already present are skipped,
            // and unnamed ones get a temporary name first.
            if (!ConnectorItems.Contains(item))
            {
                if (string.IsNullOrEmpty(item.UIItemName))
                {
                    item.UIItemName = this.Controller.TempNameController.GetConnectorTempName();
                }

                AddConnectorDataInvoke(item);
            }
        }
        #endregion

        #region Externa l Method
        /// <summary>
        /// Checks the name duplicated.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>Returns a value indicating whether the result is name duplicated.</returns>
        public bool CheckNameDuplicated(string name)
        {
            // Checks UI names across both items and connectors with ordinal, case-sensitive
            // comparison.
            bool flag = false;

            IEnumerable<SFCItemViewModelBase> temp = items.Where(i => i.UIItemName.Equals(name));
            IEnumerable<SFCLineSourceData> temp1 = connectorItems.Where(i => i.UIItemName.Equals(name));

            if (temp.Any() || temp1.Any())
            {
                flag = true;
            }

            return flag;
        }

        /// <summary>
        /// Checks the select item is step.
        /// </summary>
        /// <returns>Returns a value indicating whether the result is select item is step.</returns>
        public bool CheckSelectItemIsStep()
        {
            if (IsOnlineMode)
            {
                return false;
            }

            return (SelectItemVM != null && SelectItemVM is StepViewModel);
        }

        /// <summary>
        /// Checks the select item is inital step.
        /// </summary>
        /// <returns>Returns a value indicating whether the result is select item is inital step.</returns>
        public bool CheckSelectItemIsInitalStep()
        {
            // True when the selected step is not yet the initial one, meaning the set-initial
            // command can apply; always false offline-editing is off or NoNeedInitalStep is set.
            if (IsOnlineMode)
            {
                return false;
            }

            return this.NoNeedInitalStep == false && (SelectItemVM != null && SelectItemVM is StepViewModel) && !((SelectItemVM as StepViewModel).IsInitalStep);
        }

        /// <summary>
        /// Determines whether this instance has step item.
        /// </summary>
        /// <returns>Returns a value indicating whether the result is has step item.</returns>
        public bool HasStepItem()
        {
            return Items.Where(item => item is StepViewModel).Any();
        }
        #endregion
        #region SFC Process

        /// <summary>
        /// The SFC action check name.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="args">The args.</param>
        /// <returns>Returns a value indicating whether the result is sfc action check name.</returns>
        private bool sfcActionCheckName(ISFCCommon item, CheckAddSymbolEventArgs args)
        {
            // True when an action with the new name already exists in the POU.
            string name = args.NewName;
            if (this.ActionManager.IsActionExist(name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the action exist.
        /// </summary>
        /// <param name="actionId">The action id.</param>
        /// <returns>Returns a value indicating whether the result is action exist.</returns>
        private bool CheckActionExist(Guid actionId)
        {
            return this.ActionManager != null && this.ActionManager.IsActionExist(actionId);
        }

        /// <summary>
        /// Gets the transition item.
        /// </summary>
        /// <param name="transId">The trans id.</param>
        /// <returns>Returns the result of the transition item.</returns>
        private Transition GetTransitionItem(Guid transId)
        {
            if (this.TransitionManager != null)
            {
                return this.TransitionManager.GetTransitionItem(transId);
            }

            return null;
        }

        /// <summary>
        /// Checks the transition exist.
        /// </summary>
        /// <param name="transId">The trans id.</param>
        /// <returns>Returns a value indicating whether the result is true transition exist.</returns>
        private bool CheckTransitionExist(Guid transId)
        {
            return this.TransitionManager != null && this.TransitionManager.IsTransitionExist(transId);
        }

        /// <summary>
        /// Checks the transition name.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        /// <returns>Returns a value indicating whether the result is true transition name.</returns>
        private bool CheckTransitionName(ISFCCommon item, string oldName, string newName)
        {
            // Needs Pou with a TransitionManager; the item and old name play no part.
            return this.TransitionManager.IsTransitionExist(newName);
        }
        #endregion

        #region SFC INTELLISENCE

        public bool IsHitIntelliSenceObj { get; set; }

        /// <summary>
        /// On a mouse press while the list is on the edit canvas, records on the edited item
        /// whether the click landed inside a ListBox.
        /// </summary>
        public void CheckHitObject(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (currectEditItem != null && currectCanvas != null &&
                currectCanvas.Children.Contains(this.intelliSenseListBox))
            {
                DependencyObject currObj = e.OriginalSource as DependencyObject;
                ListBox temp = currObj?.GetDependencyObjectParent<ListBox>();
                {
                    if (temp != null)
                    {
                        this.currectEditItem.IsHitIntelliSense = true;
                    }
                    else
                    {
                        this.currectEditItem.IsHitIntelliSense = false;
                    }
                }
            }
        }

        /// <summary>
        /// With autocomplete on, remembers the edited item and its canvas, filters the list by the
        /// typed text, and shows or hides it under the edit area. Nothing is shown while Replace is
        /// renaming.
        /// </summary>
        private void OnUpdateIntelliSenseContentEvent(object sender, UpdateIntelliSenseContentEventArgs e)
        {
            if (VariableOption.IsVariableTableAutocomplete)
            {
                this.currectEditItem = e.Item;
                this.currectCanvas = e.EditCanvas;

                if (this.intelliSenseListBox != null)
                {
                    if (!isReplaceChanged)
                    {
                        bool ishow = false;
                        // Step names are searched with the POU name as prefix and a different
                        // search mode, so typing "S1" in POU Main searches "Main.S1".
                        if (e.Types.Count() == 1 && e.Types.First().ToString() == "STEP")
                        {
                            string temp = this.Pou.Name + "." + e.InputText;
                            ishow = this.intelliSenseListBox.SetString(temp, e.Types,
                                SearchLogicType.C1_Contain_C3_Contain, false);
                        }
                        else
                        {
                            ishow = this.intelliSenseListBox.SetString(e.InputText, e.Types,
                                SearchLogicType.C1_StartWith_C3_Contain, false);
                        }

                        this.ShowIntellisensePopup(this.currectCanvas, e.EditArea, this.intelliSenseListBox,
                            ishow);
                    }
                }
            }
        }

        /// <summary>
        /// Positions the control by margin at a third of the edit width from the left edge and at
        /// the bottom of the edit area, so an area at (120,80) of size 90 by 20 gives (150,100).
        /// The control is added to the canvas once and afterwards only shown or collapsed.
        /// </summary>
        private void ShowIntellisensePopup(Canvas edtCanvas, Rect edtArea, Control control, bool isVisible)
        {
            if (edtCanvas == null || control == null)
            {
                return;
            }

            control.Margin = new Thickness(edtArea.X + edtArea.Width / 3, edtArea.Y + edtArea.Height, 0, 0);

            if (!edtCanvas.Children.Contains(control))
            {
                edtCanvas.Children.Add(control);
            }

            if (isVisible)
            {
                control.Visibility = Visibility.Visible;
            }
            else
            {
                control.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Removes the list from the canvas and returns true only if it had been visible.
        /// </summary>
        private bool HideIntellisense()
        {
            bool flag = false;
            if (this.IntelliSenseListBox != null && this.currectCanvas != null)
            {
                if (this.currectCanvas.Children.Contains(this.IntelliSenseListBox))
                {
                    this.currectCanvas.Children.Remove(this.IntelliSenseListBox);
                }

                if (this.IntelliSenseListBox.Visibility == Visibility.Visible)
                {
                    this.IntelliSenseListBox.Visibility = Visibility.Collapsed;
                    flag = true;
                }
            }

            return flag;
        }

        /// <summary>
        /// Also forgets the shared canvas and the edited item, which means the online popup's
        /// canvas reference is dropped as well.
        /// </summary>
        private bool HideIntellisensePopup()
        {
            bool flag = false;
            if (this.currectCanvas != null)
            {
                flag = this.HideIntellisense();

                this.currectCanvas = null;
                if (this.currectEditItem != null)
                {
                    this.currectEditItem.IsHitIntelliSense = false;
                }

                this.currectEditItem = null;
            }

            return flag;
        }

        private void BindingIntelliSenseEvent(CustomControl.IntelliSenseListBox intelliSenseListBox)
        {
            if (intelliSenseListBox != null)
            {
                intelliSenseListBox.VariableSelected += VariableSelected;
            }
        }

        /// <summary>
        /// The ref parameter lets the caller's field be nulled along with the unsubscription.
        /// </summary>
        private void UnBindingIntelliSenseEvent(ref CustomControl.IntelliSenseListBox intelliSenseListBox)
        {
            if (intelliSenseListBox != null)
            {
                intelliSenseListBox.VariableSelected -= VariableSelected;
                intelliSenseListBox = null;
            }
        }

        /// <summary>
        /// Puts the chosen text into the edited item's name; actions also get UpdateItemName with
        /// whether the list was clicked. The popup is hidden in every case.
        /// </summary>
        private void VariableSelected(string str)
        {
            if (currectEditItem != null)
            {
                currectEditItem.Name = str;

                if (currectEditItem is ActionAdapterItem)
                {
                    currectEditItem.UpdateItemName(this.currectEditItem.IsHitIntelliSense);
                }
            }

            HideIntellisensePopup();
        }

        /// <summary>
        /// Keyboard navigation for the list, active only with autocomplete on. Confirm reports
        /// through args whether the list accepted the choice, and null when there is no list.
        /// </summary>
        private void OnUpdateIntelliSenseSelectState(SFCIntelliSenseEventArgs args)
        {
            if (this.VariableOption.IsVariableTableAutocomplete)
            {
                switch (args.State)
                {
                    case SFCIntelliSenseEnum.Next:
                        this.intelliSenseListBox?.OnNext();
                        break;
                    case SFCIntelliSenseEnum.Previous:
                        this.intelliSenseListBox?.OnPrevious();
                        break;
                    case SFCIntelliSenseEnum.PageUp:
                        this.intelliSenseListBox?.OnPageUp();
                        break;
                    case SFCIntelliSenseEnum.PageDown:
                        this.intelliSenseListBox?.OnPageDown();
                        break;
                    case SFCIntelliSenseEnum.Confirm:
                        args.ConfirmFinish = this.intelliSenseListBox?.OnConfirm();
                        break;
                    case SFCIntelliSenseEnum.Cancel:
                        this.intelliSenseListBox?.OnCancel();
                        break;
                    default:
                        break;
                }
            }
        }

        private bool OnRemoveIntelliSenseListBox()
        {
            return HideIntellisensePopup();
        }
        #endregion

        #region Method
        /// <summary>
        /// Deletes the selected items.
        /// </summary>
        public void DeleteSeleteItems()
        {
            Controller.DeleteSeleteItems();
        }

        /// <summary>
        /// Each Can check in this group returns false in online mode before it asks the controller.
        /// </summary>
        public bool CanDeleteSeleteItems()
        {
            if (IsOnlineMode)
            {
                return false;
            }

            return Controller.CanDeleteSeleteItems();
        }

        /// <summary>
        /// Copies the sele te items.
        /// </summary>
        public void CopySeleteItems()
        {
            Controller.CopySeleteItems();
        }

        public bool CanCopySeleteItems()
        {
            if (IsOnlineMode)
            {
                return false;
            }

            return Controller.CanCopySeleteItems();
        }

        /// <summary>
        /// Pastes this instance.
        /// </summary>
        public void Paste()
        {
            Controller.Paste();
        }

        public bool CanPaste()
        {
            if (IsOnlineMode)
            {
                return false;
            }

            return Controller.CanPaste();
        }

        /// <summary>
        /// Cuts the sele te items.
        /// </summary>
        public void CutSeleteItems()
        {
            Controller.CutSeleteItems();
        }

        public bool CanCutSeleteItems()
        {
            if (IsOnlineMode)
            {
                return false;
            }

            return Controller.CanCutSeleteItems();
        }

        /// <summary>
        /// Reds the o.
        /// </summary>
        public void Redo()
        {
            Controller.Redo();
        }

        public bool CanRedo()
        {
            if (IsOnlineMode)
            {
                return false;
            }

            return Controller.CanRedo();
        }

        /// <summary>
        /// Undoes this instance.
        /// </summary>
        public void Undo()
        {
            Controller.Undo();
        }

        public bool CanUndo()
        {
            if (IsOnlineMode)
            {
                return false;
            }

            return Controller.CanUndo();
        }

        /// <summary>
        /// 创建每个对象
        /// </summary>
        /// <param name="objs">一些表示连线的对象集合</param>
        internal void CreateItemFromSFCObject(IEnumerable<ISFCObject> objs)
        {
            // Exact type matches pick the factory: steps, transitions, jumps, the four branch
            // kinds as lines, and comments. Subclasses and other objects, such as action blocks,
            // are skipped here.
            foreach (var item in objs)
            {
                if (item.GetType().Equals(typeof(Programming.Project.GraphObject.SFC.Step)))
                {
                    this.AddStep(item as Programming.Project.GraphObject.SFC.Step);
                }
                else if (item.GetType().Equals(typeof(Programming.Project.GraphObject.SFC.TransitionGraphObject)))
                {
                    this.AddTransition(item as Programming.Project.GraphObject.SFC.TransitionGraphObject);
                }
                else if (item.GetType().Equals(typeof(Programming.Project.GraphObject.SFC.JumpStep)))
                {
                    this.AddJumpStep(item as Programming.Project.GraphObject.SFC.JumpStep);
                }
                else if (item.GetType().Equals(typeof(Programming.Project.GraphObject.SFC.SelectionConvergence)) ||
                        item.GetType().Equals(typeof(Programming.Project.GraphObject.SFC.SelectionDivergence)) ||
                        item.GetType().Equals(typeof(Programming.Project.GraphObject.SFC.SimultaneousConvergence)) ||
                        item.GetType().Equals(typeof(Programming.Project.GraphObject.SFC.SimultaneousDivergence)))
                {
                    this.CreatDiversionLine(item as BaseGraphObject);
                }
                else if (item.GetType().Equals(typeof(Programming.Project.GraphObject.Common.Comment)))
                {
                    this.AddComment(item as Programming.Project.GraphObject.Common.Comment);
                }
            }
        }

        /// <summary>
        /// 创建每个对象之间的连线
        /// </summary>
        /// <param name="objs">一些表示连线的对象集合</param>
        internal void CreateItemConnectorLine(IEnumerable<ISFCObject> objs)
        {
            // Second pass, run after every item exists: action blocks attach to their steps, and
            // every other object links to its sources.
            foreach (var item in objs)
            {
                if (item is ActionBlock)
                {
                    this.AddActionBlockToStep(item as ActionBlock);
                }
                else
                {
                    this.AddSFCLinkLine(item);
                }
            }
        }

        internal void ResetLayoutFocus()
        {
            // Clears action-grid focus on every step before a new item is focused.
            foreach (SFCItemViewModelBase item in items)
            {
                if (item is StepViewModel)
                {
                    (item as StepViewModel).SetActionGridLostFocus(null);
                }
            }
        }

        /// <summary>
        /// Same ordering as GetSortItems. Returns the object's index, or -1 when it is absent or
        /// was dropped as a duplicate at the same X and Y.
        /// </summary>
        internal int GetSortItemIndex(SFCItemViewModelBase obj)
        {
            Dictionary<double, SortedList<double, SFCItemViewModelBase>> sortdict = new Dictionary<double, SortedList<double, SFCItemViewModelBase>>();

            foreach (SFCItemViewModelBase item in items.OrderBy(item => item.Position.Y))
            {
                var Y = item.Position.Y;
                if (sortdict.ContainsKey(Y))
                {
                    SortedList<double, SFCItemViewModelBase> sublist = sortdict[Y];

                    if (!sublist.ContainsKey(item.Position.X))
                    {
                        sublist.Add(item.Position.X, item);
                    }
                }
                else
                {
                    SortedList<double, SFCItemViewModelBase> newlist = new SortedList<double, SFCItemViewModelBase>();

                    newlist.Add(item.Position.X, item);

                    sortdict.Add(Y, newlist);
                }
            }

            List<SFCItemViewModelBase> newsortitem = new List<SFCItemViewModelBase>();

            foreach (var item in sortdict)
            {
                foreach (KeyValuePair<double, SFCItemViewModelBase> item1 in item.Value)
                {
                    SFCItemViewModelBase addobj = item1.Value;
                    if (!(addobj is LineViewModel))
                    {
                        newsortitem.Add(addobj);
                    }
                }
            }

            return newsortitem.IndexOf(obj);
        }

        /// <summary>
        /// Same ordering, stored in sortItemList for the next, previous and first helpers.
        /// </summary>
        internal void OnSortSFCItem()
        {
            Dictionary<double, SortedList<double, SFCItemViewModelBase>> sortdict = new Dictionary<double, SortedList<double, SFCItemViewModelBase>>();

            foreach (SFCItemViewModelBase item in items.OrderBy(item => item.Position.Y))
            {
                var Y = item.Position.Y;
                if (sortdict.ContainsKey(Y))
                {
                    SortedList<double, SFCItemViewModelBase> sublist = sortdict[Y];

                    if (!sublist.ContainsKey(item.Position.X))
                    {
                        sublist.Add(item.Position.X, item);
                    }
                }
                else
                {
                    SortedList<double, SFCItemViewModelBase> newlist = new SortedList<double, SFCItemViewModelBase>();

                    newlist.Add(item.Position.X, item);

                    sortdict.Add(Y, newlist);
                }
            }

            sortItemList.Clear();
            foreach (var item in sortdict)
            {
                foreach (KeyValuePair<double, SFCItemViewModelBase> item1 in item.Value)
                {
                    SFCItemViewModelBase addobj = item1.Value;
                    if (!(addobj is LineViewModel))
                    {
                        sortItemList.Add(addobj);
                    }
                }
            }
        }

        /// <summary>
        /// Same ordering, with branch lines included.
        /// </summary>
        internal List<SFCItemViewModelBase> OnSortSFCItemXwithLine()
        {
            Dictionary<double, SortedList<double, SFCItemViewModelBase>> sortdict = new Dictionary<double, SortedList<double, SFCItemViewModelBase>>();

            foreach (SFCItemViewModelBase item in items.OrderBy(item => item.Position.Y))
            {
                var Y = item.Position.Y;
                if (sortdict.ContainsKey(Y))
                {
                    SortedList<double, SFCItemViewModelBase> sublist = sortdict[Y];

                    if (!sublist.ContainsKey(item.Position.X))
                    {
                        sublist.Add(item.Position.X, item);
                    }
                }
                else
                {
                    SortedList<double, SFCItemViewModelBase> newlist = new SortedList<double, SFCItemViewModelBase>();

                    newlist.Add(item.Position.X, item);

                    sortdict.Add(Y, newlist);
                }
            }

            List<SFCItemViewModelBase> newsortitem = new List<SFCItemViewModelBase>();

            foreach (var item in sortdict)
            {
                newsortitem.AddRange(item.Value.Values);
            }

            return newsortitem;
        }

        /// <summary>
        /// Wraps to the first item after the last one. An item not in the list gives -1+1=0, so the
        /// first item.
        /// </summary>
        internal SFCItemViewModelBase GetSortItemNextItem(SFCItemViewModelBase obj)
        {
            if (sortItemList.Any())
            {
                int index = sortItemList.IndexOf(obj);
                index += 1;
                if (index >= sortItemList.Count)
                {
                    index = 0;
                }
                return sortItemList[index];
            }

            return null;
        }

        /// <summary>
        /// Wraps to the last item before the first one. An item not in the list gives -1-1=-2,
        /// which is below 0, so the last item.
        /// </summary>
        internal SFCItemViewModelBase GetSortItemPreiousItem(SFCItemViewModelBase obj)
        {
            if (sortItemList.Any())
            {
                int index = sortItemList.IndexOf(obj);
                index -= 1;
                if (index < 0)
                {
                    index = sortItemList.Count - 1;
                }
                return sortItemList[index];
            }

            return null;
        }

        internal SFCItemViewModelBase GetFirstItem()
        {
            if (sortItemList.Any())
            {
                return sortItemList.First();
            }

            return null;
        }

        private void onTest()
        {

        }

        public void ontest2()
        {

        }

        /// <summary>
        /// 根据 Find 信息搜索字符串，并获取查找结果信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            // Lists every name match among items and step actions in reading order, without moving
            // the find cursor. Each result focuses its item when chosen, with the quoted name and
            // its position as label. Comments are matched by Name here, not by their text.
            List<IFindResultInfo> findResultInfoList = new List<IFindResultInfo>();
            {
                if (!string.IsNullOrEmpty(info?.FindEditorValue))
                {
                    if (!this.items.Any())
                    {
                        return Enumerable.Empty<IFindResultInfo>();
                    }

                    var reg = StringMatch.GetRegEx(info, true);
                    {
                        if (reg != null)
                        {
                            foreach (var item in this.GetSortItemsHasActionItem())
                            {
                                if (item.Name != null)
                                {
                                    if (((Regex)reg).Match(item.Name).Success)
                                    {
                                        if (item is SFCItemViewModelBase)
                                        {
                                            string name = string.Format("\"{0}\" ({1})", item.Name, (item as SFCItemViewModelBase).Position.ToString());
                                            findResultInfoList.Add(new FindResultInfo(name, null, null, () =>
                                            {
                                                this.ResetLayoutFocus();
                                                item.ModelSetFocus(info.FindEditorValue);
                                                ActivateEvent?.Invoke();
                                            }));
                                        }
                                        else
                                        {
                                            string name = string.Format("\"{0}\" ({1})", item.Name, (item as ActionAdapterItem).GetPosition().ToString());
                                            findResultInfoList.Add(new FindResultInfo(name, null, null, () =>
                                            {
                                                this.ResetLayoutFocus();
                                                item.ModelSetFocus(info.FindEditorValue);
                                                ActivateEvent?.Invoke();
                                            }));
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }

            return findResultInfoList;
        }

        /// <summary>
        /// 查找下一个结果
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool FindNext(IFindReplaceInfo info)
        {
            // Moves the find cursor to the next match, wrapping once to where the pass began. A
            // new search, or one with changed settings, starts its pass at the current match and
            // includes that match.
            if (string.IsNullOrEmpty(info.FindEditorValue))
            {
                return false;
            }

            if (PreviousInfo != null)
            {
                if (!PreviousInfo.InfoEquals(info))
                {
                    InfoStartFoundItem = isFoundItem;
                    isFoundItem = null;
                    PreviousInfo = null;
                }
            }
            else
            {
                InfoStartFoundItem = isFoundItem;
                isFoundItem = null;
            }

            var reg = StringMatch.GetRegEx(info);
            {
                if (reg != null)
                {
                    // Comments are matched on their text; all other items are matched on their
                    // names.
                    foreach (var item in GetSearchItems(info))
                    {
                        var name = item.Name;

                        if (item is CommentViewModel) //Comment单独查看字符串
                        {
                            name = (item as CommentViewModel).CommentStr;
                        }

                        if (!string.IsNullOrEmpty(name) && ((Regex)reg).Match(name).Success)
                        {
                            // On a match, the previous match loses focus, the cursor and the pass
                            // start are recorded, and the host is asked to activate the editor.
                            this.isFoundItem?.ModelSetLostFocus();
                            item.ModelSetFocus(info.FindEditorValue);
                            isFoundItem = item;
                            this.ActivateEvent?.Invoke();
                            if (this.InfoStartFoundItem == null)
                            {
                                this.InfoStartFoundItem = item;
                            }

                            if (this.PreviousInfo == null)
                            {
                                this.PreviousInfo = info;
                            }

                            return true;
                        }
                    }
                }

            }

            // An exhausted pass resets its state, so the next call starts a new pass from the last
            // match.
            InfoStartFoundItem = null;
            PreviousInfo = null;
            return false;
        }

        /// <summary>
        /// 查找需要替换的值
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool Replace(IFindReplaceInfo info)
        {
            // Two steps. With no pending match, FindNext runs and a success arms isReplaceFirst.
            // The next call replaces every occurrence of the find text in the match's name with
            // string.Replace (case-sensitive, not the regex). Canvas items are renamed directly,
            // and actions through an undoable action-manager rename. An empty replace text returns
            // false and keeps the match pending.
            if (isReplaceFirst && PreviousInfo != null && isFoundItem?.Name != null)
            {
                if (string.IsNullOrEmpty(info.ReplaceEditorValue))
                {
                    return false;
                }

                string oldname = isFoundItem.Name;

                string newname = oldname.Replace(info.FindEditorValue, info.ReplaceEditorValue);

                isReplaceChanged = true;

                if (isFoundItem is SFCItemViewModelBase)
                {
                    isFoundItem.SetName(newname);
                }
                else if (isFoundItem is ActionAdapterItem)
                {
                    ModelChangeActionNameUseUndoManager(oldname, newname);
                }

                isReplaceChanged = false;
                isReplaceFirst = false;

                return true;
            }
            else
            {
                if (FindNext(info))
                {
                    isReplaceFirst = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 替换所以的结果信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // Renames every matching item and action inside one undo transaction. Batch mode
            // builds both the regex and the new names from BatchRegisterPairs; otherwise both
            // texts must be non-empty and the regex replacement is used. A new name that differs
            // only in case is not applied. Results are returned only for steps, transitions and
            // jumps.
            List<IFindResultInfo> findResults = new List<IFindResultInfo>();
            if (info?.BatchRegisterPairs?.Any() != true)
            {
                if (string.IsNullOrEmpty(info?.FindEditorValue))
                {
                    return Enumerable.Empty<IFindResultInfo>();
                }

                if (string.IsNullOrEmpty(info?.ReplaceEditorValue))
                {
                    return Enumerable.Empty<IFindResultInfo>();
                }
            }

            if (!this.items.Any())
            {
                return Enumerable.Empty<IFindResultInfo>();
            }

            var reg = (info?.BatchRegisterPairs?.Any() == true) ? StringMatch.GetBatchRegEx(info, true, false) : StringMatch.GetRegEx(info);
            {
                if (reg != null)
                {
                    List<ISFCCommon> tempitems = this.GetSortItemsHasActionItem().ToList();
                    Object[] searchItems = new Object[tempitems.Count()];
                    UndoActionManager.CreateTransaction(false);

                    foreach (var item in tempitems)
                    {
                        if (item.Name != null)
                        {
                            if (((Regex)reg).Match(item.Name).Success)
                            {
                                {
                                    string name = item.Name;
                                    string newName = name;
                                    if (info?.BatchRegisterPairs?.Any() == true)
                                    {
                                        newName = BatchReplaceUtility.GetBatchReplaceNewExpression(name, info);
                                    }
                                    else
                                    {
                                        newName = reg.Replace(name, info.ReplaceEditorValue);
                                    }

                                    if (!newName.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        if (item is SFCItemViewModelBase)
                                        {
                                            item.SetName(newName);
                                        }
                                        else
                                        {
                                            ModelChangeActionNameUseUndoManager(name, newName);
                                        }
                                    }
                                }

                                int idx = tempitems.IndexOf(item);
                                searchItems[idx] = item;
                                if (this.TryGetProgrammingFindResultInfo(info, item,
                                    $"{info.CurrentDevice} {DataSourceUtility.GetDataSourceDisplayName(this.SFCWorkSheet.DataSource)}",
                                    out ProgrammingFindResultInfo findResultInfo))
                                {
                                    findResults.Add(findResultInfo);
                                }
                            }
                        }
                    }

                    UndoActionManager.CommitTransaction();

                }
            }

            return findResults;
        }

        /// <summary>
        /// Builds a result only for named steps, transitions and jumps whose graph object has a
        /// non-blank name: the step name, the condition reference or the jump target. The location
        /// carries the POU's GlobalId and the object's GlobalId.
        /// </summary>
        private bool TryGetProgrammingFindResultInfo(IFindReplaceInfo info, object sfcObject, string displayName, out ProgrammingFindResultInfo findResultInfo)
        {
            findResultInfo = null;
            ISFCObject graphObject = null;
            string blockName = "";
            string elementName = "";
            if (sfcObject is SFCItemViewModelBase)
            {
                if ((sfcObject as SFCItemViewModelBase).Name != null)
                {
                    if (sfcObject is StepViewModel)
                    {
                        graphObject = (sfcObject as StepViewModel)?.GraphObject as ISFCObject;
                        blockName = (graphObject as Step)?.Name;
                        elementName = UIFrameworkManager.LanguageManager.GetString("PRG_Step");
                    }
                    else if (sfcObject is TransitionViewModel)
                    {
                        graphObject = (sfcObject as TransitionViewModel)?.GraphObject as ISFCObject;
                        blockName = (graphObject as TransitionGraphObject)?.Condition?.Reference;
                        elementName = UIFrameworkManager.LanguageManager.GetString("PRG_Transitions");
                    }
                    else if (sfcObject is JumpViewModel)
                    {
                        graphObject = (sfcObject as JumpViewModel)?.GraphObject as ISFCObject;
                        blockName = (graphObject as JumpStep)?.TargetName;
                        elementName = UIFrameworkManager.LanguageManager.GetString("PRG_Jump");
                    }

                    if (sfcObject != null && !string.IsNullOrWhiteSpace(blockName))
                    {
                        findResultInfo = new ProgrammingFindResultInfo(displayName, blockName, null, null);
                        var programLocation = new ProgramLocation(this.GetPouEvent?.Invoke()?.GlobalId, string.Empty, -1, graphObject.GlobalId);
                        findResultInfo.ProgrammingViewManagerType = ProgrammingViewManagerType.SFC;
                        findResultInfo.ProgramLocation = programLocation;
                        findResultInfo.BlockName = elementName;
                        // The target text is the display name followed by a localized label with
                        // the element kind and the item's position.
                        string attribute = $"{UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement")} ({findResultInfo.BlockName}) ({(sfcObject as SFCItemViewModelBase).Position.ToString()})";
                        findResultInfo.TargetPosition = displayName + " " + attribute;
                    }
                }
            }
            return findResultInfo != null;
        }

        #endregion

        #region 内部使用的方法

        /// <summary>
        /// Builds the order FindNext searches, reversed for upward searches. With a match and a
        /// pass start it continues after the match and stops just before the start: for the order
        /// A,B,C,D with start B, match C gives D,A and match A gives nothing, which ends the pass.
        /// With a match but no start, the list is rotated to begin at the match itself; with only a
        /// start, it begins at the start. A match or start that is no longer in the list is
        /// forgotten.
        /// </summary>
        private IEnumerable<ISFCCommon> GetSearchItems(IFindReplaceInfo info)
        {
            IEnumerable<ISFCCommon> sortItem = this.GetSortItemsHasActionItem();
            if (info.SearchDirection == SearchDirection.Up)
            {
                sortItem = sortItem.Reverse();
            }

            IEnumerable<ISFCCommon> returnItem = new List<ISFCCommon>(sortItem);
            if (isFoundItem != null)
            {
                List<ISFCCommon> list = new List<ISFCCommon>(sortItem);
                int index = list.IndexOf(isFoundItem);
                int startindex = list.IndexOf(this.InfoStartFoundItem);

                if (index > -1)
                {
                    List<ISFCCommon> templist = new List<ISFCCommon>();

                    if (startindex > -1)
                    {
                        if (index >= startindex)
                        {
                            for (int i = index + 1; i < list.Count; i++)
                            {
                                templist.Add(list[i]);
                            }

                            for (int i = 0; i < startindex; i++)
                            {
                                templist.Add(list[i]);
                            }
                        }
                        else
                        {
                            for (int i = index + 1; i < startindex; i++)
                            {
                                templist.Add(list[i]);
                            }
                        }
                    }
                    else
                    {
                        for (int i = index; i < list.Count; i++)
                        {
                            templist.Add(list[i]);
                        }

                        for (int i = 0; i < index; i++)
                        {
                            templist.Add(list[i]);
                        }
                    }

                    returnItem = templist;
                }
                else
                {
                    isFoundItem = null;
                }
            }
            else if (this.InfoStartFoundItem != null)
            {
                List<ISFCCommon> list = new List<ISFCCommon>(sortItem);
                int startindex = list.IndexOf(this.InfoStartFoundItem);

                if (startindex > -1)
                {
                    List<ISFCCommon> templist = new List<ISFCCommon>();

                    for (int i = startindex; i < list.Count; i++)
                    {
                        templist.Add(list[i]);
                    }

                    for (int i = 0; i < startindex; i++)
                    {
                        templist.Add(list[i]);
                    }

                    returnItem = templist;
                }
                else
                {
                    this.InfoStartFoundItem = null;
                }
            }

            return returnItem;
        }

        private void ModelChangeActionNameUseUndoManager(string oldname, string newname)
        {
            // Identical names record nothing, so a replace that changes nothing adds no undo step.
            if (oldname == newname)
            {
                return;
            }

            UndoActionManager.RecordAction(new SFCSetActionNameByActionManagerUndoableAction(this, oldname, newname));
        }

        /// <summary>
        /// Renames the action in the POU's action manager; unknown names are ignored.
        /// </summary>
        public void ModelChangeActionName(string oldname, string newname)
        {
            if (this.ActionManager.IsActionExist(oldname))
            {
                SfcAction actionitem = null;
                this.ActionManager.TryGetActionByName(oldname, out actionitem);
                if (actionitem != null)
                {
                    actionitem.Name = newname;
                }
            }
        }

        #endregion
        #region Sort And Step Item Events
        /// <summary>
        /// The reading order of non-line items, with each step's actions placed right after their
        /// step. Find, replace and navigation use it, so actions are visited at their step's
        /// position.
        /// </summary>
        private IEnumerable<ISFCCommon> GetSortItemsHasActionItem()
        {
            Dictionary<double, SortedList<double, SFCItemViewModelBase>> sortdict = new Dictionary<double, SortedList<double, SFCItemViewModelBase>>();

            foreach (SFCItemViewModelBase item in items.OrderBy(item => item.Position.Y))
            {
                var Y = item.Position.Y;
                if (sortdict.ContainsKey(Y))
                {
                    SortedList<double, SFCItemViewModelBase> sublist = sortdict[Y];

                    if (!sublist.ContainsKey(item.Position.X))
                    {
                        sublist.Add(item.Position.X, item);
                    }
                }
                else
                {
                    SortedList<double, SFCItemViewModelBase> newlist = new SortedList<double, SFCItemViewModelBase>();

                    newlist.Add(item.Position.X, item);

                    sortdict.Add(Y, newlist);
                }
            }

            List<ISFCCommon> newsortitem = new List<ISFCCommon>();

            foreach (var item in sortdict)
            {
                foreach (KeyValuePair<double, SFCItemViewModelBase> item1 in item.Value)
                {
                    SFCItemViewModelBase addobj = item1.Value;
                    if (!(addobj is LineViewModel))
                    {
                        newsortitem.Add(addobj);
                        if (addobj is StepViewModel)
                        {
                            newsortitem.AddRange((addobj as StepViewModel).ActionItems);
                        }
                    }
                }
            }

            return newsortitem;
        }

        /// <summary>
        /// Forwarders from items to the canvas's host events. The Can ones answer false when no
        /// host handler is attached.
        /// </summary>
        private bool StepItem_CanGoToGlobalVariableTableEvent(string varName)
        {
            return this.CanGoToVariableTableEvent?.Invoke(varName) ?? false;
        }

        private void StepItem_GoToGlobalVariableTableEvent(string varName)
        {
            this.OnGoToVariableTableEvent?.Invoke(varName);
        }

        private bool StepItem_CanGoToRegisterUsageEventEvent(string varName)
        {
            return this.CanGoToRegisterUsageEvent?.Invoke(varName) ?? false;
        }

        private void StepItem_GoToDeviceRegisterEvent(string varName)
        {
            this.OnGoToDeviceRegisterEvent?.Invoke(varName);
        }

        private bool StepItem_CanFindAllReferenceEvent(string varName)
        {
            return this.CanFindAllReferenceEvent?.Invoke(varName) ?? false;
        }

        private void StepItem_FindAllReferenceEvent(string varName)
        {
            this.OnFindAllReferenceEvent?.Invoke(varName);
        }

        private bool StepItem_CanAddVarToMonitorTableEvent(string varName)
        {
            return this.CanAddVarToMonitorTableEvent?.Invoke(varName) ?? false;
        }

        private void StepItem_AddVarToMonitorTableEvent(string varName)
        {
            this.OnAddVarToMonitorTableEvent?.Invoke(varName);
        }

        private bool StepItem_CanAddVarToDataTracerEvent(string varName)
        {
            return this.CanAddVarToDataTracerEvent?.Invoke(varName) ?? false;
        }

        private void StepItem_AddVarToDataTracerEvent(string varName)
        {
            this.OnAddVarToDataTracerEvent?.Invoke(varName);
        }

        private bool StepItem_CanAddVarToDataLoggerEvent(string varName)
        {
            return this.CanAddVarToDataLoggerEvent?.Invoke(varName) ?? false;
        }


        private void StepItem_AddVarToDataLoggerEvent(string varName)
        {
            this.OnAddVarToDataLoggerEvent?.Invoke(varName);
        }

        #endregion

        #region
        /// <summary>
        /// Switches between the pan tool and the pointer tool; while panning, Item_UpdateActiveTool
        /// ignores item requests.
        /// </summary>
        public void ActivePanTool(bool state)
        {
            if (state)
            {
                ActiveTool = pantool;
            }
            else
            {
                ActiveTool = pointertool;
            }
        }

        public bool Print(Object source)
        {
            Controller.Print(source);
            return true;
        }

        /// <summary>
        /// Gathers the graph objects of items that are SFC objects, in Items order; step action
        /// blocks are not items, so they are not included.
        /// </summary>
        private IEnumerable<ISFCObject> GetCodeBody()
        {
            List<ISFCObject> codeBody = new List<ISFCObject>();
            foreach (SFCItemViewModelBase item in this.Items)
            {
                var obj = item.GraphObject;
                if (obj is ISFCObject)
                {
                    codeBody.Add(obj as ISFCObject);
                }
            }

            return codeBody;
        }

        #endregion

        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
