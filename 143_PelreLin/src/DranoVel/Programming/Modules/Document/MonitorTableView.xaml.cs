/*
 * Code-behind for the monitor table grid, a DevExpress tree list bound to the
 * MonitorTableViewModel held in DataContext. It turns grid events into view-model calls: variables
 * dragged from the same device become DropVariables, typed letters and digits start new rows
 * through AddMonitorExecute, clipboard and Delete keys go to the copy, cut, paste and delete
 * commands, and double clicks toggle boolean set values, expand nodes or open the edit dialog.
 * Edit state is kept in step through MonitorItem.IsEditing and IsInputTextValid, the view model's
 * IsEditing and ActiveEditor, and the local isEdit flag that the key handlers check. Cell colours
 * are chosen per cell, and VisibleList is rebuilt whenever the view scrolls or the focused row
 * changes.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Core.DragDrop;
using PelreLin.DranoVel.DevExpressExtension.Grid;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Workbench = PelreLin.DranoVel.UIFramework.UIFrameworkManager;

namespace PelreLin.DranoVel.Programming.Modules.Document
{
    public partial class MonitorTableView : UserControl
    {
        /// <summary>
        /// Out targets for the address lookup in treeListView_CustomCellAppearance; each Address
        /// cell overwrites them, so they hold only the result for the last cell checked.
        /// </summary>
        private PelreLin.DranoVel.Programming.Address.Addressing addressing;
        private AddressInfo addressInfo;

        /// <summary>
        /// Rows currently on screen, rebuilt by GetVisibleRowsOnScreen on every scroll and
        /// focused-row change; the property always returns the same list instance, which is cleared
        /// and refilled.
        /// </summary>
        public List<MonitorItem> VisibleList { get; } = new List<MonitorItem>();

        #region SelectColor
        /// <summary>
        /// Shared brushes handed to SetColor: blue or black backgrounds for True or False BIN
        /// values with white text, gray for N/A values while online, and transparent for addresses
        /// the user may not use.
        /// </summary>
        System.Windows.Media.SolidColorBrush WhiteBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
        System.Windows.Media.SolidColorBrush BlueBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue);
        System.Windows.Media.SolidColorBrush BlackBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        System.Windows.Media.SolidColorBrush GrayBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
        System.Windows.Media.SolidColorBrush TransparentBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
        #endregion

        /// <summary>
        /// 建構子
        /// </summary>
        public MonitorTableView()
        {
            // Must run first so the named elements (gridControl, treeListView) exist before any
            // handler can touch them.
            this.InitializeComponent();
            // Hooks the DataContext change so the view model's ItemAdded and SetFocusCell events
            // are attached to this view.
            this.DataContextChanged += this.MonitorTableView_DataContextChanged;
            // This subscription is on a shared manager and keeps the view reachable until
            // DisposeMethod removes it.
            UIFrameworkManager.LayoutManager.CurrentDocumentChanged += this.Layout_CurrentDocumentChanged;
            isEdit = false;
            // Queued at Background priority, so it runs after construction and the initial
            // binding, when the DataContext can already hold the view model; the null-conditional
            // call makes it do nothing if the view model is not set yet.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => (this.DataContext as MonitorTableViewModel)?.CheckSelectRowCanForce()));
        }

        /// <summary>
        /// DisposeMethod.
        /// </summary>
        public void DisposeMethod()
        {
            // Undoes both subscriptions made in the constructor; handlers attached to the view
            // model itself are removed only when the DataContext changes.
            this.DataContextChanged -= this.MonitorTableView_DataContextChanged;
            UIFrameworkManager.LayoutManager.CurrentDocumentChanged -= this.Layout_CurrentDocumentChanged;
        }

        /// <summary>
        /// 選擇要輸入的Cell.
        /// </summary>
        /// <param name="monitorItem">選擇的MonitorItem</param>
        public void SelectLastCellForInput(MonitorItem monitorItem)
        {
            // Called from MonitorTableView_ItemAdded when the view model reports a new row; does
            // nothing without a view model.
            MonitorTableViewModel monitorTableViewModel = this.DataContext as MonitorTableViewModel;
            if (monitorTableViewModel == null)
            {
                return;
            }

            // The list index in MonitorTable is turned into a grid row handle below, because
            // handles and list positions differ once rows are sorted or nested.
            int monitorIndex = monitorTableViewModel.MonitorTable.IndexOf(monitorItem);
            // Column index 1 is the second column of the grid; the new row's editor opens there.
            this.gridControl.CurrentColumn = this.gridControl.Columns[1];
            TreeListView treeListView = this.gridControl.View as TreeListView;
            
            if (treeListView == null)
            {
                return;
            }
          
            // Focusing the row first makes ShowEditor below act on that row and column.
            treeListView.FocusedRowHandle = this.gridControl.GetRowHandleByListIndex(monitorIndex);
            // Deferred to Background priority so the focus and current-column changes are applied
            // before the editor opens.
            this.Dispatcher.BeginInvoke(new Action(() => treeListView.ShowEditor()), System.Windows.Threading.DispatcherPriority.Background, null);
        }

        /// <summary>
        /// 取得目前GridView在螢幕上看到的可見值
        /// </summary>
        public void GetVisibleRowsOnScreen()
        {
            // Rebuilds VisibleList from the tree list's top row index and the scroll viewport;
            // does nothing if there is no scroll info.
            if (this.VisibleList != null && this.GetScrollInfo() != null)
            {
                TreeListView treeListView = this.gridControl.View as TreeListView;
                if (treeListView != null)
                {
                    // Visible index of the first row shown.
                    int firstVisibleRowHandle = treeListView.TopRowIndex;
                    // End index taken as viewport height plus vertical offset; for example an
                    // offset of 10 and a viewport height of 20 give 30.
                    int lastVisibleRowHandle = Convert.ToInt32(this.GetScrollInfo().ViewportHeight + this.GetScrollInfo().VerticalOffset);

                    // Clamped to the number of visible rows, so with 25 rows the 30 from the
                    // example above becomes 25.
                    lastVisibleRowHandle = lastVisibleRowHandle > this.gridControl.VisibleRowCount ? this.gridControl.VisibleRowCount : lastVisibleRowHandle;

                    // Cleared only after the bounds are known, so the list is never appended to
                    // across calls.
                    this.VisibleList.Clear();

                    // When the clamped end is not a valid handle (the end of the list is in view),
                    // the else branch walks up to VisibleRowCount instead.
                    if (this.gridControl.IsValidRowHandle(lastVisibleRowHandle))
                    {
                        // End is exclusive: with top index 10 and end 30, visible indexes 10 to 29
                        // are added.
                        for (int i = firstVisibleRowHandle; i < lastVisibleRowHandle; i++)
                        {
                            // Visible indexes are converted to row handles before the row object
                            // is read.
                            int handle = this.gridControl.GetRowHandleByVisibleIndex(i);
                            
                            // Rows that are not MonitorItem are added as null entries.
                            MonitorItem rowData = this.gridControl.GetRow(handle) as MonitorItem;
                            this.VisibleList.Add(rowData);
                        }
                    }
                    else
                    {
                        // Walks from the top index to the last visible row.
                        for (int i = firstVisibleRowHandle; i < this.gridControl.VisibleRowCount; i++)
                        {
                            MonitorItem rowData = this.gridControl.GetRow(this.gridControl.GetRowHandleByVisibleIndex(i)) as MonitorItem;
                            this.VisibleList.Add(rowData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 計算所有顯示的節點
        /// </summary>
        /// <param name="nodes"> 群集節點</param>
        /// <param name="visibleNodeCount"> 可見節點</param>
        private void CountVisibleNodes(TreeListNodeCollection nodes, ref int visibleNodeCount)
        {
            // Adds up visible nodes in depth-first order through the ref counter; the caller
            // passes in the starting count.
            foreach (TreeListNode node in nodes)
            {
                if (node.IsVisible)
                {
                    visibleNodeCount++;
                }

                // Only expanded parents are descended into, so children of a collapsed node are
                // never counted even if they are marked visible.
                if (node.HasChildren && node.IsExpanded)
                {
                    this.CountVisibleNodes(node.Nodes, ref visibleNodeCount);
                }
            }
        }

        /// <summary>
        /// 拖曳列之上
        /// </summary>
        /// <param name="sender">來源</param>
        /// <param name="e">拖曳列事件參數</param>
        private void treeListView_DragRecordOver(object sender, DragRecordOverEventArgs e)
        {
            // Starts from None so every early exit, including the missing view-model case, refuses
            // the drop.
            e.Effects = DragDropEffects.None;
            try
            {
                // Only drag data stored under the "Variable" format can be dropped; any other
                // format is refused.
                if (e.Data.GetDataPresent("Variable"))
                {
                    // Reads the source device from the DeviceInfo entry of the payload dictionary;
                    // a missing key or wrong type throws and is caught below, refusing the drop.
                    DeviceInfoObject deviceInfoObject = (((e.Data.GetData("Variable") as DragDropObject).Data as Dictionary<string, object>)["DeviceInfo"]) as DeviceInfoObject;

                    MonitorTableViewModel viewModel = (this.DataContext as MonitorTableViewModel);
                    if (viewModel == null)
                    {
                        // Returns without setting Handled, leaving Effects at None.
                        return;
                    }

                    // Devices are compared by the string form of their IDs, so variables dragged
                    // from another device are refused.
                    if (deviceInfoObject.ID.ToString() != viewModel.DeviceInfoObject.ID.ToString())
                    {
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                        return;
                    }

                    // Copy is allowed for a same-device drop except at the positions rejected just
                    // below.
                    e.Effects = DragDropEffects.Copy;

                    // Dropping between rows (Before or After) is refused.
                    if (e.DropPosition == DropPosition.Before || e.DropPosition == DropPosition.After)
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }

                e.Handled = true;
            }
            catch
            {
                // Any exception while reading the payload ends in a refused but handled drag.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// 拖曳列
        /// </summary>
        /// <param name="sender">來源物件<see cref="Object"/></param>
        /// <param name="e">拖曳列的事件<see cref="DropRecordEventArgs"/></param>
        private void treeListView_DropRecord(object sender, DropRecordEventArgs e)
        {
            // Hands the dropped variables to the view model; the grid itself inserts nothing.
            if (e.Data.GetDataPresent("Variable"))
            {
                Object data = e.Data.GetData("Variable");
                List<Variable> vars = new List<Variable>();

                MonitorTableViewModel viewModel = (this.DataContext as MonitorTableViewModel);
                if (viewModel == null)
                {
                    return;
                }

                // Any payload that is not a DragDropObject, or that has no data dictionary, is
                // ignored, and these returns skip setting Handled.
                DragDropObject dropObject = data as DragDropObject;
                if (dropObject == null)
                {
                    return;
                }

                Dictionary<string, object> dropData = dropObject.Data;
                if (dropData == null)
                {
                    return;
                }

                // The list is read from the "Variable" key of the payload dictionary; the device
                // ID was checked earlier in treeListView_DragRecordOver.
                vars = dropData["Variable"] as List<Variable>;
                // Drop position and target handle are set before DropVariables, which is assigned
                // last; the target handle is always 0 here.
                viewModel.DropPosition = e.DropPosition;
                viewModel.TargetRowHandle = 0;
                viewModel.DropVariables = vars;
            }

            // Reached both after a Variable drop and when the data has no Variable format.
            e.Handled = true;
        }

        /// <summary>
        /// 完全記錄拖曳事件
        /// </summary>
        /// <param name="sender">來源 <see cref="object"/></param>
        /// <param name="e"><see cref="CompleteRecordDragDropEventArgs"/></param>
        private void treeListView_CompleteRecordDragDrop(object sender, CompleteRecordDragDropEventArgs e)
        {
            // Marks every finished record drag as handled; rows are added only through DropRecord
            // and the view model.
            e.Handled = true;
        }

        /// <summary>
        /// 開始記錄拖曳事件
        /// </summary>
        /// <param name="sender">來源物件 <see cref="object"/></param>
        /// <param name="e"><see cref="StartRecordDragEventArgs"/></param>
        private void treeListView_StartRecordDrag(object sender, StartRecordDragEventArgs e)
        {
            // A row drag cannot start while a cell editor is open.
            if (this.treeListView.ActiveEditor != null)
            {
                e.AllowDrag = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// 開啟檢視表Editor
        /// </summary>
        /// <param name="sender"><see cref="object"/></param>
        /// <param name="e"><see cref="TreeListShowingEditorEventHandler"/></param>
        private void treeListView_ShowingEditor(object sender, TreeListShowingEditorEventArgs e)
        {
            // The SetValue column checks run in order and each can overwrite the previous result;
            // for example a derived type whose DUT has an EnumType base with SizeUnit "X" is
            // cancelled at the X check, then re-enabled by the enum check.
            if (e != null)
            {
                // The node content is assumed to be a MonitorItem.
                MonitorItem monitorItem = (e.Node as TreeListNode).Content as MonitorItem;

                // Only the SetValue column is restricted; other columns open their editors as
                // usual.
                if (e.Column.Name == "SetValue")
                {
                    // Plain bit units ("X") are never typed into; their values are toggled by
                    // double click in treeListView_RowDoubleClick.
                    if (monitorItem.SizeUnit == "X")
                    {
                        e.Cancel = true;
                    }

                    // Word units shown as BOOL and double-word units shown in BIN are also blocked
                    // from text entry.
                    if (monitorItem.SizeUnit == "XW" && monitorItem.DisplayBit.ToString() == "BOOL")
                    {
                        e.Cancel = true;
                    }

                    if (monitorItem.SizeUnit == "XD" && monitorItem.DisplayBit == DisplayBit.BIN)
                    {
                        e.Cancel = true;
                    }

                    MonitorTableViewModel monitorTableViewModel = this.DataContext as MonitorTableViewModel;

                    // Derived types known as DUTs are blocked unless the DUT's base type is an
                    // enum; those stay editable, with their values chosen from a list.
                    if (monitorItem.DataType is DerivedType && monitorTableViewModel.IsDutExist(monitorItem.DataType))
                    {
                        e.Cancel = true;
                        if (monitorTableViewModel != null && monitorTableViewModel.ProgrammingProject.TryGetDut(monitorItem.DataType.ToString(), out DataType findType) && findType.BaseType is EnumType)
                        {
                            e.Cancel = false;
                        }
                    }

                    // Array and BOOL types can never be typed into, whatever the enum rule above
                    // decided.
                    if (monitorItem.DataType is ArrayType)
                    {
                        e.Cancel = true;
                    }

                    if (monitorItem.DataType?.ToString() == "BOOL")
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// 顯示出來表格編輯器
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="TreeListEditorEventArgs"/></param>
        private void treeListView_ShownEditor(object sender, TreeListEditorEventArgs e)
        {
            (this.DataContext as MonitorTableViewModel).IsEditing = true;
            (this.DataContext as MonitorTableViewModel).ActiveEditor = this.treeListView.ActiveEditor;
        }

        /// <summary>
        /// 設定表格編輯器隱藏
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="TreeListEditorEventArgs"/></param>
        private void treeListView_HiddenEditor(object sender, TreeListEditorEventArgs e)
        {
            (this.DataContext as MonitorTableViewModel).IsEditing = false;
            (this.DataContext as MonitorTableViewModel).ActiveEditor = null;
        }

        /// <summary>
        /// TreeLisView雙擊運行
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="RowDoubleClickEventArgs"/></param>
        private void treeListView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // int.MinValue is the handle the grid reports when the click hit no row.
            if (e.HitInfo.RowHandle == System.Int32.MinValue)
            {
                return;
            }

            // Group rows only show a message box and are not edited.
            if (this.gridControl.IsGroupRowHandle(e.HitInfo.RowHandle))
            {
                MessageBox.Show("A group row has been double clicked.", "Info");
                return;
            }

            if (e.HitInfo.Column != null)
            {
                MonitorTableViewModel viewModel = this.DataContext as MonitorTableViewModel;

                // Double click on SetValue toggles boolean text for BIN rows; DUT parent rows are
                // skipped.
                if (e.HitInfo.Column.Name == "SetValue")
                {
                    MonitorItem selectedItem = (this.DataContext as MonitorTableViewModel).SelectedRow;

                    if (selectedItem.IsDutParent)
                    {
                        return;
                    }

                    // IsEditing is raised before SetValue changes and cleared below once the input
                    // is valid.
                    selectedItem.IsEditing = true;
                    // Only rows shown in BIN with SizeUnit X, XW or XD are toggled.
                    if (selectedItem.DisplayBit == DisplayBit.BIN && selectedItem.SizeUnit == "X" || (selectedItem.DisplayBit == DisplayBit.BIN && selectedItem.SizeUnit == "XW" || selectedItem.DisplayBit == DisplayBit.BIN && selectedItem.SizeUnit == "XD"))
                    {
                        // With no pending set value the new one is the opposite of the live Value:
                        // "True" becomes "False"; a Value that is neither leaves SetValue empty.
                        if (selectedItem.SetValue == string.Empty)
                        {
                            if (selectedItem.Value == "True")
                            {
                                selectedItem.SetValue = "False";
                            }
                            else if (selectedItem.Value == "False")
                            {
                                selectedItem.SetValue = "True";
                            }
                        }
                        else if (selectedItem.SetValue != "True" && selectedItem.SetValue != "False")
                        {
                            selectedItem.SetValue = "False";
                        }
                        else if (selectedItem.SetValue == "True")
                        {
                            selectedItem.SetValue = "False";
                        }
                        else if (selectedItem.SetValue == "False")
                        {
                            selectedItem.SetValue = "True";
                        }
                    }

                    // Ends the edit only when the row reports valid input; otherwise the row stays
                    // in edit mode.
                    if (selectedItem.IsEditing && selectedItem.IsInputTextValid)
                    {
                        selectedItem.IsEditing = false;
                    }
                }
                else if (e.HitInfo.Column.Name == "DataType")
                {
                    // Double click on DataType opens the edit dialog through EditMonitorExecute.
                    object rowData = this.gridControl.GetRow(e.HitInfo.RowHandle);
                    if (((rowData as MonitorItem)?.Name != string.Empty || (rowData as MonitorItem).SizeUnit == ("X")) && viewModel != null)
                    {
                        viewModel.EditMonitorExecute();
                    }
                }
                else
                {
                    // Any other column: array rows and named derived-type rows expand or collapse,
                    // and plain rows open the edit dialog.
                    MonitorItem rowData = this.gridControl.GetRow(e.HitInfo.RowHandle) as MonitorItem;

                    if (rowData == null)
                    {
                        return;
                    }

                    BaseType baseType = rowData.DataType;

                    // Toggles expansion of the focused node and returns, so these rows never open
                    // the edit dialog.
                    if (baseType is ArrayType || baseType is DerivedType && (baseType as DerivedType).Name != "")
                    {
                        (sender as TreeListView).FocusedNode.IsExpanded = !(sender as TreeListView).FocusedNode.IsExpanded;
                        return;
                    }

                    // Child rows, which have a parent node, do not open the dialog.
                    if (!rowData.HasParentNode)
                    {
                        viewModel?.EditMonitorExecute();
                    }
                }
            }
        }

        /// <summary>
        /// MonitorTableView DataContextChanged
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="DependencyPropertyChangedEventArgs"/></param>
        private void MonitorTableView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Events are moved from the old view model to the new one, so a view model that is
            // replaced no longer focuses cells in this view.
            object oldData = e.OldValue;
            object newData = e.NewValue;

            if (oldData is MonitorTableViewModel)
            {
                (oldData as MonitorTableViewModel).ItemAdded -= this.MonitorTableView_ItemAdded;
                (oldData as MonitorTableViewModel).SetFocusCell -= this.MonitorTableView_SetFocusCell;
            }

            if (newData is MonitorTableViewModel)
            {
                (newData as MonitorTableViewModel).ItemAdded += this.MonitorTableView_ItemAdded;
                (newData as MonitorTableViewModel).SetFocusCell += this.MonitorTableView_SetFocusCell;
            }

        }

        /// <summary>
        /// MonitorTableViewModel Item 增加時觸發
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="ItemChangedEventArgs"/></param>
        private void MonitorTableView_ItemAdded(object sender, ItemChangedEventArgs e)
        {
            // A newly added item receives focus with its editor open in the second column.
            this.SelectLastCellForInput(e.Item as MonitorItem);
        }

        /// <summary>
        /// ViewModel滑動時觸發
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="RoutedEventArgs"/></param>
        private void treeListView_ScrollChanged(object sender, RoutedEventArgs e)
        {
            // Keeps VisibleList in step with scrolling.
            this.GetVisibleRowsOnScreen();
        }

        /// <summary>
        /// 選擇到Tree列表指定欄位
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="ItemChangedEventArgs"/></param>
        private void MonitorTableView_SetFocusCell(object sender, ItemChangedEventArgs e)
        {
            // Handles the view model's SetFocusCell request; e.Item carries the column name as a
            // string.
            if (this.gridControl.VisibleRowCount == 0)
            {
                return;
            }

            // A non-string item makes this cast throw.
            string focusColumnName = (string)e.Item;

            MonitorTableViewModel monitorTableViewModel = this.DataContext as MonitorTableViewModel;

            if (monitorTableViewModel == null)
            {
                return;
            }

            // If no column has the requested name, FirstOrDefault gives null and CurrentColumn is
            // set to null.
            this.gridControl.CurrentColumn = this.gridControl.Columns.FirstOrDefault(columns => columns.Name == focusColumnName);
            // The view model's SelectedRow becomes both the current and the selected grid item.
            this.gridControl.CurrentItem = monitorTableViewModel.SelectedRow;
            this.gridControl.SelectedItem = monitorTableViewModel.SelectedRow;
        }

        /// <summary>
        /// 自訂表格欄位外觀
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="CustomCellAppearanceEventArgs"/></param>
        private void treeListView_CustomCellAppearance(object sender, CustomCellAppearanceEventArgs e)
        {
            // Called for each cell and each appearance property; SetColor settles the brush for
            // that property, and when no rule matches the default is kept.
            MonitorItem rowData = this.gridControl.GetRow(e.RowHandle) as MonitorItem;

            if (e.Column != null && rowData != null)
            {
                #region SetValue
                // SetValue cells in BIN: "True" gets a blue background and "False" a black one,
                // both with white text.
                if (e.Column.Name == "SetValue" && rowData != null)
                {
                    if (e.Property == TextElement.BackgroundProperty)
                    {
                        if (rowData.DisplayBit == DisplayBit.BIN && rowData.SetValue == "True")
                        {
                            this.SetColor(this.BlueBrush, e);
                        }

                        if (rowData.DisplayBit == DisplayBit.BIN && rowData.SetValue == "False")
                        {
                            this.SetColor(this.BlackBrush, e);
                        }
                    }

                    if (e.Property == TextElement.ForegroundProperty)
                    {
                        if (rowData.DisplayBit == DisplayBit.BIN && rowData.SetValue == "True")
                        {
                            this.SetColor(this.WhiteBrush, e);
                        }

                        if (rowData.DisplayBit == DisplayBit.BIN && rowData.SetValue == "False")
                        {
                            this.SetColor(this.WhiteBrush, e);
                        }
                    }
                }
                #endregion
                #region value
                // Value cells follow the same colours, except that white text is applied to "True"
                // or "False" whatever the display format.
                if (e.Column.Name == "Value" && rowData != null)
                {
                    if (e.Property == TextElement.BackgroundProperty)
                    {
                        if (rowData.DisplayBit == DisplayBit.BIN && rowData.Value == "True")
                        {
                            this.SetColor(this.BlueBrush, e);
                        }

                        if (rowData.DisplayBit == DisplayBit.BIN && rowData.Value == "False")
                        {
                            this.SetColor(this.BlackBrush, e);
                        }
                    }

                    if (e.Property == TextElement.ForegroundProperty)
                    {
                        if (rowData.Value == "True")
                        {
                            this.SetColor(this.WhiteBrush, e);
                        }

                        if (rowData.Value == "False")
                        {
                            this.SetColor(this.WhiteBrush, e);
                        }
                    }

                    // While online, an "N/A" value gets a gray background with white text.
                    if (this.DataContext != null)
                    {
                        if (e.Property == TextElement.BackgroundProperty && (this.DataContext as MonitorTableViewModel).IsOnline && rowData.Value == "N/A")
                        {
                            this.SetColor(this.GrayBrush, e);
                        }

                        if (e.Property == TextElement.ForegroundProperty && (this.DataContext as MonitorTableViewModel).IsOnline && rowData.Value == "N/A")
                        {
                            this.SetColor(this.WhiteBrush, e);
                        }
                    }
                }
                #endregion
                #region Address
                // Address cells are checked only when the address is not empty: it is parsed, its
                // location looked up, and a location marked not UserAvailable gets a transparent
                // brush.
                if (e.Column.Name == "Address" && rowData.Address != string.Empty)
                {
                    MonitorTableViewModel viewModel = this.DataContext as MonitorTableViewModel;
                    if (viewModel != null)
                    {
                        // The parse result goes into the addressing field, and that field decides
                        // whether the lookup runs.
                        viewModel.AddressManager?.ValidateAddressFormat(rowData.Address, out this.addressing);
                        if (this.addressing != null)
                        {
                            viewModel.AddressManager.TryGetAddressInfo(this.addressing.Location, out this.addressInfo);
                            if (this.addressInfo != null && !this.addressInfo.UserAvailable)
                            {
                                this.SetColor(this.TransparentBrush, e);
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// set表格外觀顏色
        /// </summary>
        /// <param name="brush"> 外觀顏色 </param>
        /// <param name="e"> 表格外觀設定格式事件參數 </param>
        private void SetColor(SolidColorBrush brush, CustomCellAppearanceEventArgs e)
        {
            // Setting Handled makes the grid use the supplied brush for this cell property.
            e.Result = brush;
            e.Handled = true;
        }
        /// <summary>
        /// Letters and digits typed while no editor is open or focused start a new row through
        /// AddMonitorExecute; unlike gridControl_KeyDown, modifier keys are not checked.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // isEdit covers a TextEdit that has keyboard focus even when the grid reports no
            // ActiveEditor.
            if (this.treeListView.ActiveEditor == null && !isEdit)
            {
                var viewModel = this.DataContext as MonitorTableViewModel;
                if (e.Key >= Key.A && e.Key <= Key.Z)
                {
                    // With the WPF Key values Key.A is 44, and 44 + 21 = 65 gives 'A'; Z maps to
                    // 'Z' in the same way.
                    char keyValue = Convert.ToChar(e.Key + 21);
                    viewModel.AddMonitorExecute(keyValue);
                }
                if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                {
                    // Key.NumPad0 is 74, and 74 - 26 = 48 gives '0'.
                    char keyValue = Convert.ToChar(e.Key - 26);
                    viewModel.AddMonitorExecute(keyValue);
                }
                if (e.Key >= Key.D0 && e.Key <= Key.D9)
                {
                    // Key.D0 is 34, and 34 + 14 = 48 gives '0'.
                    char keyValue = Convert.ToChar(e.Key + 14);
                    viewModel.AddMonitorExecute(keyValue);
                }
            }
        }

        /// <summary>
        /// True while a TextEdit holds keyboard focus; set by
        /// PART_Editor_IsKeyboardFocusWithinChanged and read by both key handlers.
        /// </summary>
        bool isEdit;
        private void PART_Editor_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any sender that is not a TextEdit counts as not editing.
            TextEdit editor = sender as TextEdit;

            if (editor != null && editor.IsKeyboardFocusWithin)
            {
                this.isEdit = true;
            }
            else
            {
                this.isEdit = false;
            }
        }

        /// <summary>
        /// gridControl的某鍵被按下時
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="KeyEventArgs"/></param>
        private void gridControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Same letter and digit mapping as UserControl_KeyDown, but only when no modifier key
            // is held, so shortcuts such as Ctrl+C do not add rows.
            if (this.treeListView.ActiveEditor == null && !isEdit)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    var viewModel = this.DataContext as MonitorTableViewModel;

                    if (e.Key >= Key.A && e.Key <= Key.Z)
                    {
                        char keyValue = Convert.ToChar(e.Key + 21);
                        viewModel.AddMonitorExecute(keyValue);
                    }

                    if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                    {
                        char keyValue = Convert.ToChar(e.Key - 26);
                        viewModel.AddMonitorExecute(keyValue);
                    }

                    if (e.Key >= Key.D0 && e.Key <= Key.D9)
                    {
                        char keyValue = Convert.ToChar(e.Key + 14);
                        viewModel.AddMonitorExecute(keyValue);
                    }

                    if (e.Key == Key.Return)
                    {
                        if (this.gridControl.CurrentColumn.Name == "SetValue")
                        {
                            if (this.treeListView.ActiveEditor != null && this.treeListView.ActiveEditor is TextEdit)
                            {
                                (this.gridControl.SelectedItem as MonitorItem).IsEditing = true;
                                (this.gridControl.SelectedItem as MonitorItem).SetValue = (this.treeListView.ActiveEditor as TextEdit).EditValue.ToString();
                                (this.gridControl.SelectedItem as MonitorItem).IsEditing = false;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// KeyDown前的事件
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="KeyEventArgs"/></param>
        private void gridControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // On the Set Value column with no editor open, keys go to the add-row logic, and the
            // grid does not open an editor for letters and digits.
            if (this.gridControl.CurrentColumn.Name == "SetValue" && this.treeListView.ActiveEditor == null)
            {
                // On the SetValue column with no editor open, keys go straight to the add-row
                // logic here.
                this.gridControl_KeyDown(sender, e);
                // Marking letters and digits handled stops the grid from opening an editor for
                // them.
                if ((e.Key >= Key.A && e.Key <= Key.Z) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9))
                {
                    e.Handled = true;
                }
            }

            // Modifiers must be exactly Control, so Ctrl+Shift+V and similar keys are not caught.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.V)
            {
                (this.DataContext as MonitorTableViewModel)?.PasteExecute();
                e.Handled = true;
            }

            // Copy and paste call the view model directly and are always marked handled.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.C)
            {
                (this.DataContext as MonitorTableViewModel).CopyExecute();
                e.Handled = true;
            }

            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.X)
            {
                MonitorTableViewModel viewModel = this.DataContext as MonitorTableViewModel;
                // Cut and Delete run only when the view model's IsContainTheFirstOrderParentNode
                // check passes, but the key is marked handled either way, so the grid's own action
                // for it does not run.
                if (viewModel.IsContainTheFirstOrderParentNode())
                {
                    viewModel.CutExecute();
                }

                e.Handled = true;
            }

            // Delete is caught with any modifiers.
            if (e.Key == Key.Delete)
            {
                MonitorTableViewModel viewModel = this.DataContext as MonitorTableViewModel;
                if (viewModel.IsContainTheFirstOrderParentNode())
                {
                    viewModel.DelExecute();
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// 選擇改變時觸發
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        private void ComboBoxEdit_SelectedIndexChanged_1(object sender, RoutedEventArgs e)
        {
            // A new enum choice is written straight into the selected row only while immediate
            // download is on and the device is online.
            MonitorTableViewModel vm = this.DataContext as MonitorTableViewModel;

            if (vm is not null)
            {
                MonitorItem selectedRow = vm.SelectedRow;

                if ((vm.IsImmediateDownload && vm.IsOnline) && selectedRow is not null)
                {
                    var editVAlue = (sender as ComboBoxEdit)?.SelectedItem;
                    if (editVAlue is not null)
                    {
                        // IsEditing wraps the assignment to EnumTypeString, the same pattern used
                        // when SetValue is set.
                        selectedRow.IsEditing = true;
                        string selectedEnumString = editVAlue.ToString();
                        selectedRow.EnumTypeString = selectedEnumString;

                        selectedRow.IsEditing = false;
                    }
                }
            }
        }

        /// <summary>
        /// 設定表格編輯器<see cref="TextEdit"/>
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="ValidationEventArgs"/></param>
        private void Editor_Validate(object sender, ValidationEventArgs e)
        {
            // Empty input passes; otherwise the number must lie from 0 to 12, so 13 or -1 is
            // rejected with the range shown in the message.
            if (e.Value != null && e.Value.ToString() != string.Empty)
            {
                var floatCount = Convert.ToInt32(e.Value);
                if (floatCount > 12 || floatCount < 0)
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE") + " (0~12)";
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 焦點列改變時觸發
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="FocusedRowChangedEventArgs"/></param>
        private void treeListView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Keeps VisibleList in step when focus moves to another row.
            this.GetVisibleRowsOnScreen();
        }

        /// <summary>
        /// 下拉式列表被關閉時觸發
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="ClosePopupEventArgs"/></param>
        private void ComboBoxEdit_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            MonitorTableViewModel monitorTableViewModel = this.DataContext as MonitorTableViewModel;
            // Acts only when the view model has a SelectedRows collection, then works on the
            // single SelectedRow.
            if (monitorTableViewModel?.SelectedRows != null)
            {
                MonitorItem selectedItem = monitorTableViewModel.SelectedRow;

                if (sender is ComboBoxEdit)
                {
                    string comboBoxEditName = (sender as ComboBoxEdit).Name;
                    // Closing either bit-type list (word or double word) clears the pending set
                    // value with SettingValue(string.Empty, true) for every chosen format.
                    if (comboBoxEditName == "BitDwordTypeList_ComboBoxEdit" || comboBoxEditName == "BitWordTypeList_ComboBoxEdit")
                    {
                        if (e.EditValue.ToString() != DisplayBit.BIN.ToString())
                        {
                            selectedItem.SettingValue(string.Empty, true);
                        }
                        else
                        {
                            selectedItem.SettingValue(string.Empty, true);
                        }
                    }
                }
            }

            // Focus goes back to the tree list after the popup has finished closing, so the
            // keyboard handlers see later keys.
            Dispatcher.BeginInvoke(new Action(() => this.treeListView.Focus()));
        }

        /// <summary>
        /// SetValue套入的驗證
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="GridCellValidationEventArgs"/></param>
        private void SetValue_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Only string-typed rows are checked here.
            MonitorItem monitorItem = this.gridControl.CurrentItem as MonitorItem;
            if (e.Value != null && monitorItem != null && monitorItem.DataType is StringType)
            {
                // Length is measured in bytes under Encoding.Default, so a character can count as
                // more than one byte.
                byte[] currentByte = System.Text.Encoding.Default.GetBytes(e.Value.ToString());
                StringType selectDataType = monitorItem.DataType as StringType;

                // At most Length - 1 bytes are accepted: with Length 10, nine bytes pass and ten
                // are rejected.
                if ((selectDataType != null) && (selectDataType.Length - 1 < currentByte.Length))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE");
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 驗證輸入字串
        /// </summary>
        /// <param name="sender">自訂字串<see cref="object"/></param>
        /// <param name="e">驗證字串<see cref="ValidationEventArgs"/></param>
        private void Editor_Validate_Test(object sender, ValidationEventArgs e)
        {
            // Runs only while the device is online and a row is selected; the result is stored in
            // IsInputTextValid, which gates the commits in RowDoubleClick, PART_Editor_LostFocus
            // and Layout_CurrentDocumentChanged.
            if (this.DataContext != null && this.DataContext is MonitorTableViewModel && (this.DataContext as MonitorTableViewModel).DeviceInfoObject.IsOnline && (this.DataContext as MonitorTableViewModel).SelectedRow != null)
            {
                MonitorItem selectedItem = (this.DataContext as MonitorTableViewModel).SelectedRow;
                string errorMessage = string.Empty;
                // Empty input is not validated and leaves IsInputTextValid unchanged.
                if (e.Value != null && e.Value.ToString() != string.Empty)
                {
                    // The editor's Tag holds the row it edits; when it matches the selected row,
                    // that row is validated with the view model's FloatCount.
                    if ((sender as TextEdit).Tag == selectedItem)
                    {
                        if (selectedItem.IsEditing)
                        {
                            if (!selectedItem.IsValidInputText(e.Value.ToString(), (this.DataContext as MonitorTableViewModel).FloatCount, out errorMessage))
                            {
                                selectedItem.IsInputTextValid = false;
                                e.IsValid = false;
                                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                            }
                            else
                            {
                                selectedItem.IsInputTextValid = true;
                            }
                        }
                        else if (!selectedItem.IsValidInputText(e.Value.ToString(), (this.DataContext as MonitorTableViewModel).FloatCount, out errorMessage))
                        {
                            selectedItem.IsInputTextValid = false;
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                        }
                        else
                        {
                            selectedItem.IsInputTextValid = true;
                        }
                    }
                    else
                    {
                        // The editor belongs to another row, so that row becomes the selected item
                        // before its text is checked.
                        this.gridControl.SelectedItem = (sender as TextEdit).Tag;
                        MonitorItem tempMonitorItem = (sender as TextEdit).Tag as MonitorItem;

                        if (!tempMonitorItem.IsValidInputText(e.Value.ToString(), (this.DataContext as MonitorTableViewModel).FloatCount, out errorMessage))
                        {
                            tempMonitorItem.IsInputTextValid = false;
                            e.IsValid = false;
                            e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("CMS_MONITORTABLE_INPUT_IS_INVALID");
                        }
                        else
                        {
                            tempMonitorItem.IsInputTextValid = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 程式當前的文件已被改變時
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="EventArgs"/></param>
        public void Layout_CurrentDocumentChanged(object sender, EventArgs e)
        {
            // Runs for every document switch; when the new current document is not a monitor
            // table, a pending edit on the selected row is ended, provided its input is valid.
            if (!((sender as LayoutManager).CurrentDocument is MonitorTableViewModel) && this.gridControl != null && this.gridControl.SelectedItem != null)
            {
                var selectRow = (this.gridControl)?.SelectedItem as MonitorItem;
                if (selectRow is not null && selectRow.IsEditing && selectRow.IsInputTextValid)
                {
                    selectRow.IsEditing = false;
                }
            }
        }

        /// <summary>
        /// 編輯框失去焦點
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="RoutedEventArgs"/></param>
        private void PART_Editor_LostFocus(object sender, RoutedEventArgs e)
        {
            // Commits editor text to SetValue only for the row this editor is tagged with, and
            // only while that row is editing with valid input.
            MonitorItem selectedRow = this.gridControl.SelectedItem as MonitorItem;
            if (selectedRow is not null && (sender as TextEdit).Tag == selectedRow && selectedRow.IsEditing && selectedRow.IsInputTextValid)
            {
                selectedRow.SetValue = (sender as TextEdit).Text;
            }

            // The condition is checked again after the assignment, so IsEditing is cleared only if
            // the row still qualifies after SetValue is set.
            if (selectedRow is not null && (sender as TextEdit).Tag == selectedRow && selectedRow.IsEditing && selectedRow.IsInputTextValid)
            {
                selectedRow.IsEditing = false;
            }
        }

        /// <summary>
        /// Marks the selected row as editing when its editor activates, matching the IsEditing
        /// checks in the commit paths.
        /// </summary>
        private void PART_Editor_EditorActivated(object sender, RoutedEventArgs e)
        {
            MonitorItem selectedRow = this.gridControl.SelectedItem as MonitorItem;

            if (selectedRow.IsEditing == false)
            {
                selectedRow.IsEditing = true;
            }
        }

        /// <summary>
        /// 增加模式
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="ItemClickEventArgs"/></param>
        private void AddMode_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Runs only when the item becomes checked; unchecking the add-mode item does nothing.
            MonitorTableViewModel viewModel = this.DataContext as MonitorTableViewModel;
            if (viewModel != null)
            {
                if ((sender as BarCheckItem).IsChecked == true)
                {
                    viewModel.AddModeExecute();
                }
            }
        }

        /// <summary>
        /// 插入模式
        /// </summary>
        /// <param name="sender">來源物件<see cref="object"/></param>
        /// <param name="e">事件參數<see cref="ItemClickEventArgs"/></param>
        private void InsertMode_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // Runs only when the item becomes checked; unchecking the insert-mode item does
            // nothing.
            MonitorTableViewModel viewModel = this.DataContext as MonitorTableViewModel;
            if (viewModel != null)
            {
                if ((sender as BarCheckItem).IsChecked == true)
                {
                    viewModel.InsertModeExecute();
                }
            }
        }

        /// <summary>
        /// After a click changes the selection, the view model rechecks whether the selected rows
        /// can be forced.
        /// </summary>
        private void gridControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as MonitorTableViewModel)?.CheckSelectRowCanForce();
        }

        /// <summary>
        /// Right clicks also change the selection, so the same check runs.
        /// </summary>
        private void gridControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as MonitorTableViewModel)?.CheckSelectRowCanForce();
        }

        /// <summary>
        /// Sets IsExcuteRedoUndo on the selected row as the display-format list closes; without a
        /// selected row nothing is changed.
        /// </summary>
        private void MonitorTable_DisplayFormat_ComboBoxEdit_PopupClosing(object sender, ClosePopupEventArgs e)
        {
            MonitorItem selectedRow = (this.DataContext as MonitorTableViewModel).SelectedRow;
            if (selectedRow is not null)
            {
                selectedRow.IsExcuteRedoUndo = true;
            }
        }

        /// <summary>
        /// 滑鼠雙擊
        /// </summary>
        /// <param name="sender">來源物件 <see cref="object"/></param>
        /// <param name="e">事件參數 <see cref="System.Windows.Input.MouseEventArgs"/></param>
        private void gridControl_MouseDBClick(object sender, MouseButtonEventArgs e)
        {
            // The hit test uses the current mouse position rather than the event's own
            // coordinates.
            TreeListView treeListView = this.gridControl.View as TreeListView;
            var hitInfo = treeListView.CalcHitInfo(Mouse.GetPosition(treeListView));
            // A new row is added only when the double click falls in the data area; headers and
            // other parts are ignored.
            if (hitInfo.HitTest == TreeListViewHitTest.DataArea)
            {
                (this.DataContext as MonitorTableViewModel).AddMonitorExecute();
            }
        }
    }
}
