/*
 * Runs a tabbed register-comment editor in WPF. Each tab holds a DevExpress GridControl with a
 * TreeListView bound to an AddressCommentGridViewModel, and the control's own DataContext is the
 * AddressCommentViewModel built in the constructor. That view model gets three of this view's
 * methods as delegates, so it can read the current selection and rows without touching the grid.
 * Most handlers first find the active tab's grid by matching AddressInfo between the selected
 * tab's view model and each grid's DataContext. They then pass editing, clipboard, printing and
 * expand/collapse on to that grid or to the view models. Keyboard steps that depend on the grid
 * having updated are queued through the Dispatcher.
 */
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Project.Function;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.UIFramework;
using System.Reflection;
using PelreLin.DranoVel.Localization;
using Microsoft.Win32;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using DevExpress.Utils;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.Utility;
using DevExpress.Xpf.Grid.TreeList;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// Interaction logic for AddressCommentView.xaml
    /// </summary>
    public partial class AddressCommentView : UserControl, IDisposable
    {
        /// <summary>
        /// Used to validate typed addresses and to look up AddressInfo for rows.
        /// </summary>
        private AddressManager addressManager;
        /// <summary>
        /// Set to the sender in ShownEditor and cleared in HiddenEditor, so CloseEditor acts only
        /// on the view whose editor is open; null means no editor is open.
        /// </summary>
        private object activeTreeListView;
        public AddressCommentView(AddressManager addressManager, AddressCommentManager addressCommentManager, IRegCmtImportManager regCmtImportManager, IRegCmtCopyManager regCmtCopyManager)
        {
            // The wait cursor covers InitializeComponent and view-model construction; setting it
            // back to null afterwards restores normal cursor handling.
            Mouse.OverrideCursor = Cursors.Wait;
            InitializeComponent();
            // The three method groups let the view model ask this view for the active tab's
            // selection state and rows.
            DataContext = new AddressCommentViewModel(addressManager, addressCommentManager,
                                                        regCmtImportManager, regCmtCopyManager,
                                                        ChkSelCellsInSameCol,
                                                        GetSelCellRowHandle,
                                                        GetItemByRowHandle
                                                        );
            this.addressManager = addressManager;
            Mouse.OverrideCursor = null;
            // Handlers are attached to the view model created just above; Dispose detaches the two
            // print handlers.
            AddressCommentViewModel vm = this.DataContext as AddressCommentViewModel;
            vm.PrintPreviewEvent += OnPrintPreview;
            vm.PrintEvent += OnPrint;
            vm.BeginUpdateEvent += BeginUpdateHandler;
            vm.EndUpdateEvent += EndUpdateHandler;
        }

        /// <summary>
        /// 檢查選取範圍是否位於同一欄位中
        /// </summary>
        /// <param name="filedName">欄位名稱</param>
        /// <returns>是否位於同一欄位中</returns>
        public bool ChkSelCellsInSameCol(string filedName)
        {
            // Stays false when no grid matches the selected tab or its view is not a TreeListView.
            bool isInSameCol = false;
            var grid = GetSelectedGridControl();
            if (grid != null)
            {
                var treeListView = grid.View as TreeListView;
                if (treeListView != null)
                {
                    IList<TreeListCell> cellList = treeListView.GetSelectedCells();
                    // True only when every selected cell belongs to the given field, e.g. three
                    // selected cells all in "Comment" give 3 == 3; with no cells selected both
                    // counts are 0, so the result is true.
                    isInSameCol = cellList.Where(x => x.Column.FieldName == filedName).Count() == cellList.Count();
                }
            }

            return isInSameCol;
        }

        /// <summary>
        /// 取得目前已選儲存格的選取列
        /// </summary>
        public int GetSelCellRowHandle()
        {
            // Takes the first selected cell's row handle; when nothing is selected, or no grid is
            // found (GetSelectedCells then returns an empty list), the result is -1.
            return GetSelectedCells().FirstOrDefault()?.RowHandle ?? -1;
        }

        /// <summary>
        /// 取得要新增的目標資料(以傳入的RowHandle)
        /// </summary>
        public object GetItemByRowHandle(int rowHandle)
        {
            // Returns null when no grid matches the selected tab; otherwise returns whatever
            // GetRow yields for the handle.
            var grid = GetSelectedGridControl();
            if (grid != null)
            {
                return grid.GetRow(rowHandle);
            }
            return null;
        }

        /// <summary>
        /// BeginUpdateHandler and EndUpdateHandler bracket batch changes from the view model so the
        /// grid defers refreshing; both resolve the grid of the tab selected at call time, so the
        /// calls pair up only if the tab does not change in between.
        /// </summary>
        public void BeginUpdateHandler(object sender, EventArgs e)
        {
            GetSelectedGridControl().BeginDataUpdate();
        }

        public void EndUpdateHandler(object sender, EventArgs e)
        {
            GetSelectedGridControl().EndDataUpdate();
        }


        /// <summary>
        /// Removes the print handlers added in the constructor.
        /// </summary>
        public void Dispose()
        {
            AddressCommentViewModel vm = this.DataContext as AddressCommentViewModel;
            vm.PrintPreviewEvent -= OnPrintPreview;
            vm.PrintEvent -= OnPrint;
        }

        /// <summary>
        /// A number is taken as an offset within the current tab's location, and any other text is
        /// taken as a full address in upper case.
        /// </summary>
        private void Address_TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            bool IsInvalidExist = false;
            // Null or empty input skips the check and leaves IsSearchTextInvalid false.
            if (e.Value is string && (e.Value as string) != string.Empty)
            {
                double num;
                AddressInfo info = GetSelectedViewModel().AddressInfo;
                var range = info.RangeCollection[0];
                // With Location "D", input "100" parses and becomes "D100", while input "d100"
                // does not parse and becomes "D100" via ToUpper; the parsed double is reformatted,
                // so "100.0" also yields "D100".
                var inputAddress = double.TryParse(e.Value as string, out num) ? info.Location + num.ToString() : (e.Value as string).ToUpper();
                // On success SearchText receives the raw input, not the composed address; on
                // failure the editor shows the localized critical error.
                if (!addressManager.IsValidUserKeyinVarAddressInTag(inputAddress, false))
                {
                    e.IsValid = false;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");
                    e.Handled = true;
                    IsInvalidExist = true;
                }
                else
                {
                    (this.DataContext as AddressCommentViewModel).SearchText = e.Value as string;
                }
            }
            // The flag is rewritten on every validation, so a later valid or empty entry clears an
            // earlier error.
            if (this.DataContext != null)
            {
                (this.DataContext as AddressCommentViewModel).IsSearchTextInvalid = IsInvalidExist;
            }
        }

        /// <summary>
        /// Records which view owns the open editor and tells the tab view model which editor is
        /// active; HiddenEditor reverses all three assignments.
        /// </summary>
        private void TreeListView_ShownEditor(object sender, TreeListEditorEventArgs e)
        {
            activeTreeListView = sender;
            if ((e.Editor as TextEdit) != null)
            {
                // 進入Comment Cell的編輯模式時執行全選，以Dispatcher延後執行
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    (e.Editor as TextEdit).SelectAll();
                }));
            }
            GetSelectedViewModel().ActiveEditor = e.Editor;
            GetSelectedViewModel().IsEditing = true;
        }

        private void TreeListView_HiddenEditor(object sender, TreeListEditorEventArgs e)
        {
            activeTreeListView = null;
            GetSelectedViewModel().ActiveEditor = null;
            GetSelectedViewModel().IsEditing = false;
        }

        /// <summary>
        /// Editing is cancelled for the AddressName field, for the column named IsUsed, and for any
        /// row whose CanEditComment is false.
        /// </summary>
        private void TreeListView_ShowingEditor(object sender, TreeListShowingEditorEventArgs e)
        {
            var addresscomment = (e.Source.DataControl.GetRow(e.RowHandle) as AddressComment);
            AddressInfo info;
            addressManager.TryGetAddressInfoInTag(addresscomment.AddressName, out info);
            if (e.Column.FieldName == "AddressName" || e.Column.Name == "IsUsed" || !addresscomment.CanEditComment)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Reads the tab view model from the DataContext of the selected DXTabItem, so it needs a
        /// selected tab.
        /// </summary>
        private AddressCommentGridViewModel GetSelectedViewModel()
        {
            return (((this.DataContext as AddressCommentViewModel).SelectedContainer as DXTabItem).DataContext as AddressCommentGridViewModel);
        }

        private GridControl GetSelectedGridControl()
        {
            // Walks the visual tree under TabControl and returns the first grid whose view model
            // has the same AddressInfo as the selected tab, or null when none matches.
            return TabControl.GetVisualChildren().OfType<GridControl>().ToList()
                                .Where(x => (x.DataContext as AddressCommentGridViewModel)?.AddressInfo == GetSelectedViewModel()?.AddressInfo)
                                .FirstOrDefault();
        }

        /// <summary>
        /// In edit mode, Enter commits and moves down a row; outside edit mode, digit keys start a
        /// new comment.
        /// </summary>
        private void GridControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            GridControl gridcontrol = (sender as GridControl);
            if (gridcontrol.View.ActiveEditor != null)
            {
                // Only Enter without modifiers runs this sequence.
                if (e.Key == Key.Return && e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    // 提交編輯狀態
                    gridcontrol.View.CommitEditing();
                    // 移動焦點至下一儲存格
                    gridcontrol.View.MoveNextRow();
                    // Syncing SelectedItem to the newly focused row also scrolls it into view
                    // through GridControl_SelectedItemChanged.
                    gridcontrol.SelectedItem = gridcontrol.GetRow(gridcontrol.View.FocusedRowHandle);

                    // 選取下一列後以Dispatcher非同步開啟編輯模式
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Loaded priority runs after the row move has been processed, so the
                        // editor opens on the new row.
                        gridcontrol.View.ShowEditor(true);
                    }), System.Windows.Threading.DispatcherPriority.Loaded);
                }
            }
            // Cell非編輯狀態時，使用者若輸入數字0~9，會開始新增Comment
            else
            {
                // Requires no open editor, a current column other than Comment, and a current row;
                // the key name's last character is passed as UserInputKey, e.g. D7 gives "7" and
                // NumPad3 gives "3".
                if (gridcontrol.View.ActiveEditor == null && gridcontrol.CurrentColumn.FieldName != "Comment" && gridcontrol.CurrentItem != null)
                {
                    // keyboard 0~9 和Numpad 0~9 和 Numpad decimal
                    if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal)
                    {
                        (this.DataContext as AddressCommentViewModel).UserInputKey = e.Key.ToString()[e.Key.ToString().Length - 1].ToString();
                        (this.DataContext as AddressCommentViewModel).AddCommentKeyboardCommand?.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Deferred so SelectAll runs after the focus change has been processed.
        /// </summary>
        private void Address_TextEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            var edit = (sender as TextEdit);

            // 非同步執行
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                edit.SelectAll();
            }));
        }

        private void Address_TextEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs GoToCommentCommand; validation runs separately in
            // Address_TextEdit_Validate.
            if (e.Key == Key.Return)
            {
                (this.DataContext as AddressCommentViewModel).GoToCommentCommand.Execute(null);
            }
        }

        // 關閉Editor
        private void BarButtonItem_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            CloseEditor();
        }

        private void treeListView_CustomColumnSort(object sender, TreeListCustomColumnSortEventArgs e)
        {
        }

        private void ExpandButton_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ExpandNodes();
        }

        private void CollapseButton_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            CollapseNode();
        }

        private void CollapseMenu_Click(object sender, RoutedEventArgs e)
        {
            CollapseNode();
        }

        private void ExpandMenu_Click(object sender, RoutedEventArgs e)
        {
            ExpandNodes();
        }

        /// <summary>
        /// Any open editor is closed before all nodes of the selected tab's tree are expanded;
        /// CollapseNode follows the same order.
        /// </summary>
        private void ExpandNodes()
        {
            CloseEditor();
            var grid = GetSelectedGridControl();
            var treeView = grid?.View as TreeListView;
            treeView.ExpandAllNodes();
        }

        private void CollapseNode()
        {
            CloseEditor();
            var grid = GetSelectedGridControl();
            var treeView = grid?.View as TreeListView;
            treeView.CollapseAllNodes();
        }

        // 關閉Editor
        private void CloseEditor()
        {
            (activeTreeListView as TreeListView)?.CloseEditor();
        }

        /// <summary>
        /// Parses the address, then returns DecimalPlaceValue as a long when it is non-empty,
        /// otherwise Length as a long.
        /// </summary>
        private long GetAddressIndex(string address)
        {
            long addressindex = 0;
            Addressing addressing;
            addressManager.ValidateAddressFormat(address, out addressing);
            AddressInfo addressinfo;
            addressManager.TryGetAddressInfo(addressing.Location, out addressinfo);
            if (addressing.DecimalPlaceValue != null && addressing.DecimalPlaceValue != string.Empty)
            {
                addressindex = Convert.ToInt64(addressing.DecimalPlaceValue);
            }
            else
            {
                addressindex = Convert.ToInt64(addressing.Length);
            }

            return addressindex;
        }

        // 切換分頁時將焦點移至該分頁的Grid
        private void TabControl_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            // Indexing by NewSelectedIndex relies on the grids being found in the same order as
            // the tabs, one per tab.
            List<GridControl> gridList = TabControl.GetVisualChildren().OfType<GridControl>().ToList();
            // With text in the search box, the new tab's grid gets focus only if the text is a
            // valid address; the toolbar toggle is synced only when the box is empty.
            if (SearchTextEdit.EditValue != null)
            {
                if (addressManager.ValidateAddressFormat(SearchTextEdit.EditValue.ToString().ToUpper(), out _))
                {
                    gridList[e.NewSelectedIndex].Focus();
                }
            }
            // 輸入框為空時也切換BarCheckItem邏輯
            else if (SearchTextEdit.EditValue == null && gridList.Count > 0)
            {
                gridList[e.NewSelectedIndex].Focus();
                // 統一選取邏輯
                UpdateBarCheckItem();
            }
        }

        /// <summary>
        /// Keeps the newly selected row visible.
        /// </summary>
        private void GridControl_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            (sender as GridControl).View.ScrollIntoView(e.NewItem);
        }

        // 焦點離開此treelistview時提交編輯
        private void treeListView_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Commits pending edits as soon as keyboard focus leaves the view, for example when a
            // toolbar button or another tab is clicked.
            if ((bool)e.NewValue == false)
            {
                (sender as TreeListView).CommitEditing();
            }
        }

        /// <summary>
        /// Expanding all nodes first makes collapsed child rows appear in the preview; OnPrint does
        /// the same before printing.
        /// </summary>
        private void OnPrintPreview()
        {
            String _sHeader = UIFrameworkManager.LanguageManager.GetString("PRG_Register_Comment");
            // 預覽前先展開
            Gridview.ExpandAllNodes();
            Gridview.ShowPrintPreviewDialog(Application.Current.MainWindow, _sHeader, _sHeader);
        }

        private void OnPrint()
        {
            Gridview.ExpandAllNodes();
            Gridview.Print();
        }

        #region Grid Data Process

        // Copy Function 的複製程式碼邏輯，Call ViewModel 的 Copy Func.
        private void GridControl_CopyingToClipboard(object sender, CopyingToClipboardEventArgs e)
        {
            // Forwards to the selected tab's CopyCommand; e.Handled is set even when CanExecute is
            // false, so the grid's built-in copy never runs.
            AddressCommentViewModel vm = this.DataContext as AddressCommentViewModel;
            if (vm.AddressCommentGridViewModelList[vm.SelectedIndex].CopyCommand.CanExecute(null))
            {
                vm.AddressCommentGridViewModelList[vm.SelectedIndex].CopyCommand.Execute(null);
            }
            e.Handled = true;
        }

        // Paste Function 的複製程式碼邏輯，Call ViewModel 的 Paste Func.
        private void GridControl_PastingFromClipboard(object sender, PastingFromClipboardEventArgs e)
        {
            // Same routing as copy: the selected tab's PasteCommand runs when allowed, and the
            // built-in paste is always suppressed.
            AddressCommentViewModel vm = this.DataContext as AddressCommentViewModel;
            if (vm.AddressCommentGridViewModelList[vm.SelectedIndex].PasteCommand.CanExecute(null))
            {
                vm.AddressCommentGridViewModelList[vm.SelectedIndex].PasteCommand.Execute(null);
            }
            e.Handled = true;
        }

        #region MouseDoubleClick Event
        /// <summary>
        /// Double-clicking an AddressName cell or empty space adds a comment; double-clicks on
        /// other cells or parts of the grid do nothing here.
        /// </summary>
        private void gridControl_MouseDBClick(object sender, MouseButtonEventArgs e)
        {
            AddressCommentViewModel vm = this.DataContext as AddressCommentViewModel;
            var gridControl = GetSelectedGridControl();
            var hitInfo = (gridControl?.View as TreeListView).CalcHitInfo(Mouse.GetPosition(gridControl));

            if (hitInfo != null && hitInfo.HitTest == TreeListViewHitTest.Cell)
            {
                if (hitInfo.Column.FieldName.Equals(nameof(AddressComment.AddressName)))
                {
                    vm.AddCommentCommand.Execute(null);
                    return;
                }
            }
            else if (hitInfo != null && hitInfo.HitTest == TreeListViewHitTest.EmptySpace)
            {
                vm.AddCommentCommand.Execute(null);
            }
        }
        #endregion

        #endregion Grid Data Process

        #region combin selectmode to one check bar

        /// <summary>
        /// Reads IsRowCellSel from the tab view model: true sets the tab's selection mode to Cell,
        /// false sets it to Row.
        /// </summary>
        private void BarCheckItem_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            var item = sender as DevExpress.Xpf.Bars.BarButtonItem;
            var vm = GetSelectedViewModel();

            if (item.Name == SwitchRowCellSel.Name)
            {
                if (vm.IsRowCellSel)
                {
                    vm.SelectionMode = MultiSelectMode.Cell;
                }
                else
                {
                    vm.SelectionMode = MultiSelectMode.Row;
                }
            }
        }

        /// <summary>
        /// Inverse mapping onto the outer view model: Cell gives true, while Row and any other mode
        /// give false, so the toggle reflects the tab just selected.
        /// </summary>
        private void UpdateBarCheckItem()
        {
            var vm = this.DataContext as AddressCommentViewModel;
            var viewmdel = GetSelectedViewModel();

            switch (viewmdel.SelectionMode)
            {
                case MultiSelectMode.Row:
                    vm.IsRowCellSel = false;
                    break;
                case MultiSelectMode.Cell:
                    vm.IsRowCellSel = true;
                    break;
                default:
                    vm.IsRowCellSel = false;
                    break;
            }
        }

        #endregion combin selectmode to one check bar

        /// <summary>
        /// Returns an empty list instead of null when there is no grid or view, which lets
        /// GetSelCellRowHandle fall back to -1.
        /// </summary>
        private IList<TreeListCell> GetSelectedCells()
        {
            var gridControl = GetSelectedGridControl();
            if (gridControl == null || gridControl.View == null)
            {
                return new List<TreeListCell>();
            }

            var treeListView = gridControl.View as TreeListView;
            return treeListView.GetSelectedCells();
        }
    }
}
