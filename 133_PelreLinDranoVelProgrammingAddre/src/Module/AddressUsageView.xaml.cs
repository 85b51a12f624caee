/*
 * A tabbed address-usage view that puts one DevExpress grid per tab, each backed by an
 * AddressUsageGridViewModel from the shared AddressUsageViewModel in DataContext. Typing in the
 * search box is validated against AddressManager, and Return runs the view model's go-to command
 * and then moves focus to the matching grid. Grid focus, selection and column changes copy the
 * grid's columns into the tab's view model, rebind the detail table to CurrentCellUsingInfo and
 * write the last chosen address into AddressUsageManager.LastSelectedUsage. Cells are coloured by
 * usage count, and print requests raised by the view model are handled here.
 */
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.UI.Utility;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Editors.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// AddressUsageView.xaml 的互動邏輯
    /// </summary>
    public partial class AddressUsageView :
        UserControl, IDisposable
    {
        AddressUsageManager addressUsageManager;
        AddressManager addressManager;
        /// <summary>
        /// Cache of the grids found under TabControl; entry i is paired with
        /// AddressUsageGridViewModelList[i], so both must be in the same order.
        /// </summary>
        List<GridControl> gridControlList;
        /// <summary>
        /// Result of the last validation pass; PreviewKeyDown only acts on Return while this is
        /// true.
        /// </summary>
        bool textEditIsValid;

        /// <summary>
        /// The view model gets the same two managers kept in the fields, so both sides share one
        /// AddressManager and one AddressUsageManager; Dispose removes only the two print handlers.
        /// </summary>
        public AddressUsageView(AddressManager addressManager, AddressUsageManager addressUsageManager)
        {
            InitializeComponent();
            DataContext = new AddressUsageViewModel(addressManager, addressUsageManager);
            this.addressManager = addressManager;
            this.addressUsageManager = addressUsageManager;

            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;

            var viewModel = (DataContext as AddressUsageViewModel);
            viewModel.PrintPreviewEvent += OnPrintPreview;
            viewModel.PrintEvent += OnPrint;
        }

        /// <summary>
        /// Re-labels the AddressName column in every grid; SingleOrDefault throws if a grid holds
        /// two columns with that field name.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            foreach (var element in TabControl.GetVisualChildren().OfType<GridControl>())
            {
                var child = element.Columns.Where(x => x.FieldName == nameof(AddressUsage.AddressName)).SingleOrDefault();
                if (child != null)
                {
                    child.Header = UIFrameworkManager.LanguageManager.GetString("PRG_Register");
                    continue;
                }
            }
        }

        /// <summary>
        /// The raw text is tried first and only it is copied into SearchText. If that fails and the
        /// text parses as a number, the tab's Location is prefixed, e.g. "12.50" on a tab with
        /// Location L is retried as "L12.5". Non-numeric text is retried upper-cased.
        /// IsSearchTextValid ends up true only when the error is actually reported, and empty or
        /// non-string input just disables Return without showing an error.
        /// </summary>
        private void Address_TextEdit_Validate(object sender, ValidationEventArgs e)
        {
            bool showSearchTextValidError = false;
            if (e.Value is string && e.Value as string != string.Empty)
            {
                if (!addressManager.IsValidUserKeyinVarAddressInTag(e.Value as string, false))
                {
                    double result;
                    var currentViewModelAddressInfo = GetSelectedViewModel().AddressInfo;
                    var addressRange = currentViewModelAddressInfo.RangeCollection[0];
                    var searchText = double.TryParse(e.Value as string, out result) ?
                    currentViewModelAddressInfo.Location + result.ToString() :
                    (e.Value as string).ToUpper();

                    if (!addressManager.IsValidUserKeyinVarAddressInTag(searchText, false))
                    {
                        e.IsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_INVALID_INPUT");

                        e.Handled = true;
                        textEditIsValid = false;

                        showSearchTextValidError = true;
                    }
                    else
                    {
                        textEditIsValid = true;
                    }
                }
                else
                {
                    (DataContext as AddressUsageViewModel).SearchText = e.Value as string;
                    textEditIsValid = true;
                }
            }
            else
            {
                textEditIsValid = false;
            }

            if (DataContext != null)
            {
                (DataContext as AddressUsageViewModel).IsSearchTextValid = showSearchTextValidError;
            }
        }

        /// <summary>
        /// Assumes SelectedContainer is a DXTabItem whose DataContext is a grid view model; any
        /// other shape ends in a null dereference.
        /// </summary>
        private AddressUsageGridViewModel GetSelectedViewModel()
        {
            return (((DataContext as AddressUsageViewModel).SelectedContainer as DXTabItem).DataContext as AddressUsageGridViewModel);
        }

        /// <summary>
        /// The select-all call is queued on the dispatcher so it runs after the current focus event
        /// has finished.
        /// </summary>
        private void Address_TextEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            SetupGridColumn();

            var edit = sender as TextEdit;
            this.Dispatcher.BeginInvoke(new Action(() => edit.SelectAll()));
        }

        /// <summary>
        /// Return is ignored until the last validation succeeded.
        /// </summary>
        private void Address_TextEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && textEditIsValid)
            {
                ExecuteGotoCommand();
            }
        }

        private void GridControl_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Looks up the row's status entry whose FieldName matches the column. A matching cell with
        /// UsedCount above zero gets a cyan background and dim gray text; a match with zero gets a
        /// fresh brush left at its default colour. Handled is set so the grid's own styling is
        /// replaced.
        /// </summary>
        private void TableView_CustomCellAppearance(object sender, CustomCellAppearanceEventArgs e)
        {
            var gridCell_RowData = (sender as TableView).Grid.GetRow(e.RowHandle);
            if (e.Column != null)
            {
                // 設置 背景色
                if (e.Property == TextElement.BackgroundProperty && gridCell_RowData != null)
                {
                    var currentCell = (gridCell_RowData as AddressUsage).CellUsingStatusList?.SingleOrDefault(x => x.FieldName == e.Column.FieldName);
                    if (currentCell != null)
                    {
                        var brushesColor = new SolidColorBrush();

                        if (currentCell.UsedCount > 0)
                        {
                            brushesColor.Color = Colors.Cyan;
                        }
                        e.Result = brushesColor;
                        e.Handled = true;
                    }

                }

                if (e.Property == TextElement.ForegroundProperty && gridCell_RowData != null)
                {
                    var currentCell = (gridCell_RowData as AddressUsage).CellUsingStatusList?.SingleOrDefault(x => x.FieldName == e.Column.FieldName);
                    if (currentCell != null)
                    {
                        var brushesColor = new SolidColorBrush();

                        if (currentCell.UsedCount > 0)
                        {
                            brushesColor.Color = Colors.DimGray;
                        }
                        e.Result = brushesColor;
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only clicks that land in a row cell update the tab's columns, rebind the detail table
        /// and record the address; clicks on headers or empty space do nothing.
        /// </summary>
        private void TableView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var gridControl = sender as GridControl;

            var tableView = gridControl.View as TableView;
            DependencyObject originalSource = e.OriginalSource as DependencyObject;
            var hitInfo = tableView.CalcHitInfo(originalSource);

            if (hitInfo.InRowCell)
            {
                var viewModel = this.DataContext as AddressUsageViewModel;
                viewModel.AddressUsageGridViewModelList[viewModel.SelectedIndex].GridColumns = gridControl.Columns;
                ResetTableViewDataContext();
                RecordLastFocusAddress(gridControl);
            }
        }

        private void GridControl_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // 選中Cell反藍避免視覺誤解
            if (!e.Column.FieldName.Contains("Name"))
            {
                // Every column whose field name lacks "Name" shows no text, so usage is conveyed
                // by the cell colours alone.
                e.DisplayText = null;
            }
        }

        /// <summary>
        /// Rebuilds the cache whenever its count differs from the view-model list, which includes
        /// the first call when the cache is still null; grids are matched to view models purely by
        /// position.
        /// </summary>
        private void SetupGridColumn()
        {
            if (gridControlList?.Count != (DataContext as AddressUsageViewModel).AddressUsageGridViewModelList.Count)
            {
                gridControlList = TabControl.GetVisualChildren().OfType<GridControl>().ToList();
                for (int i = 0; i < gridControlList.Count(); i++)
                {
                    (this.DataContext as AddressUsageViewModel).AddressUsageGridViewModelList[i].GridColumns = gridControlList[i].Columns;
                }
            }
        }

        /// <summary>
        /// After the command runs, focus follows the input. A full address focuses the grid whose
        /// Location equals the parsed one, and Single throws unless exactly one grid matches. A
        /// bare number focuses the currently selected tab's grid.
        /// </summary>
        private void ExecuteGotoCommand()
        {
            SetupGridColumn();

            (DataContext as AddressUsageViewModel).GoToCommentCommand.Execute(null);

            // 如果輸入的是內部位址
            if (addressManager.ValidateAddressFormat(SearchTextEdit.EditValue.ToString().ToUpper(), out Addressing tempAddressing))
            {
                var currenTabItem = TabControl
                .GetVisualChildren().OfType<GridControl>().Single(x => (x.DataContext as AddressUsageGridViewModel).AddressInfo.Location == tempAddressing.Location);

                currenTabItem.Focus();
            }
            // 如果輸入的是地位位址
            else if (double.TryParse(SearchTextEdit.EditValue.ToString(), out double rowCountdouble))
            {
                var currenTabItem = TabControl
                .GetVisualChildren().OfType<GridControl>().Single(x => (x.DataContext as AddressUsageGridViewModel).AddressInfo.Location == GetSelectedViewModel().AddressInfo.Location);

                currenTabItem.Focus();
            }
        }

        /// <summary>
        /// Clearing ItemsSource first makes the grid reload even when CurrentCellUsingInfo is the
        /// same collection instance as before.
        /// </summary>
        private void ResetTableViewDataContext()
        {
            TableGridControl.ItemsSource = null;
            TableGridControl.ItemsSource = (DataContext as AddressUsageViewModel).CurrentCellUsingInfo;
        }

        /// <summary>
        /// The AddressName column sorts by the numeric index from GetAddressIndex instead of by
        /// text, so an index of 9 sorts before 10 even though "10" precedes "9" as a string.
        /// </summary>
        private void GridControl_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            if (e.Column.FieldName == nameof(AddressUsage.AddressName))
            {
                var firstIndex = GetAddressIndex((string)e.Value1);
                var secondIndex = GetAddressIndex((string)e.Value2);
                e.Result = firstIndex.CompareTo(secondIndex);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The index is DecimalPlaceValue when that is non-empty, otherwise Length. The success
        /// flag of ValidateAddressFormat is not checked, and Convert.ToInt64 throws on text that is
        /// not a whole number.
        /// </summary>
        private long GetAddressIndex(string address)
        {
            long currntIndex = 0;
            addressManager.ValidateAddressFormat(address, out Addressing tempAddressing);
            addressManager.TryGetAddressInfo(tempAddressing.Location, out var currentAddressInfo);

            if (tempAddressing.DecimalPlaceValue != null && tempAddressing.DecimalPlaceValue != string.Empty)
            {
                currntIndex = Convert.ToInt64(tempAddressing.DecimalPlaceValue);
            }
            else
            {
                currntIndex = Convert.ToInt64(tempAddressing.Length);
            }

            return currntIndex;
        }

        /// <summary>
        /// When the search box holds a valid full address, the grid at the new index is focused and
        /// the detail table is rebound. The new tab's Location becomes LastSelectedUsage unless the
        /// view model reports IsNeedRefresh.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            SetupGridColumn();

            // Search Text當中有值且合法 
            if(SearchTextEdit.EditValue != null && addressManager.ValidateAddressFormat(SearchTextEdit.EditValue.ToString().ToUpper(), out Addressing tempAddressing))
            {
                TabControl.GetVisualChildren().OfType<GridControl>().ToList()[e.NewSelectedIndex].Focus();
                ResetTableViewDataContext();
            }

            if(e.NewSelectedItem is AddressUsageGridViewModel && !(DataContext as AddressUsageViewModel).IsNeedRefresh)
            {
                addressUsageManager.LastSelectedUsage = (e.NewSelectedItem as AddressUsageGridViewModel).AddressInfo.Location;
            }
        }

        /// <summary>
        /// The grid is focused and scrolled to the new row first. Columns and the detail table are
        /// refreshed only for a non-null row, while recording always runs because
        /// RecordLastFocusAddress does its own null checks.
        /// </summary>
        private void GridControl_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            (sender as GridControl).Focus();
            (((sender as GridControl).View as TableView)).ScrollIntoView(e.NewItem);

            var gridControl = sender as GridControl;

            if (e.NewItem != null)
            {
                var viewModel = this.DataContext as AddressUsageViewModel;
                viewModel.AddressUsageGridViewModelList[viewModel.SelectedIndex].GridColumns = gridControl.Columns;
                ResetTableViewDataContext();
            }

            RecordLastFocusAddress(gridControl);
        }

        /// <summary>
        /// Keeps columns and the detail table in step with the current row, but unlike the
        /// selection and column handlers it records no address.
        /// </summary>
        private void GridControl_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            var gridControl = sender as GridControl;
            var viewModel = this.DataContext as AddressUsageViewModel;
            viewModel.AddressUsageGridViewModelList[viewModel.SelectedIndex].GridColumns = gridControl.Columns;
            ResetTableViewDataContext();
        }

        /// <summary>
        /// Column moves refresh the detail table and record the address, because the selected cell
        /// changes even when the row stays the same.
        /// </summary>
        private void GridControl_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            var gridControl = sender as GridControl;
            var viewModel = this.DataContext as AddressUsageViewModel;

            viewModel.AddressUsageGridViewModelList[viewModel.SelectedIndex].GridColumns = gridControl.Columns;

            ResetTableViewDataContext();
            RecordLastFocusAddress(gridControl);
        }

        /// <summary>
        /// Record last focus selected address in usageView.
        /// </summary>
        /// <param name="gridControl"></param>
        private void RecordLastFocusAddress(GridControl gridControl)
        {
            // Nothing is recorded without both a selected row and a current column, and the
            // AddressName column itself is skipped.
            if ((gridControl.SelectedItem != null) && (gridControl.CurrentColumn != null))
            {
                if ((gridControl?.CurrentColumn as GridColumn)?.FieldName != nameof(AddressUsage.AddressName))
                {
                    // Column 0 is taken to be AddressName, so column i maps to status entry i-1;
                    // for example, the column at index 3 records
                    // CellUsingStatusList[2].AddressName.
                    addressUsageManager.LastSelectedUsage = (gridControl.SelectedItem as AddressUsage).CellUsingStatusList[(gridControl.Columns).IndexOf(gridControl.CurrentColumn as GridColumn) - 1].AddressName;
                }
            }
        }

        /// <summary>
        /// Cancelling every editor keeps all grids read-only.
        /// </summary>
        private void TableView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            e.Cancel = true;
        }

        #region 列印

        private void OnPrintPreview()
        {
            // Nodes are expanded first so collapsed rows also appear in the preview; the same
            // localized text is passed for both string arguments.
            Gridview.ExpandAllNodes();

            var title = UIFrameworkManager.LanguageManager.GetString("PRG_RegisterUsage");
            Gridview.ShowPrintPreviewDialog(Application.Current.MainWindow, title, title);
        }

        private void OnPrint()
        {
            // Expands all nodes so the printed output includes rows that were collapsed on screen.
            Gridview.ExpandAllNodes();

            Gridview.Print();
        }
        #endregion

        /// <summary>
        /// Detaches the print handlers from the view model's events.
        /// </summary>
        public void Dispose()
        {
            (DataContext as AddressUsageViewModel).PrintPreviewEvent -= OnPrintPreview;
            (DataContext as AddressUsageViewModel).PrintEvent -= OnPrint;
        }
    }

    /// <summary>
    /// Attached property that turns a string path into a Binding on a GridColumn. Setting it on
    /// anything that is not a GridColumn, or setting it to null, is ignored, and clearing it leaves
    /// any binding already created in place.
    /// </summary>
    public class ColumnBindingHelper
    {
        public static readonly DependencyProperty BindingPathProperty =
        DependencyProperty.RegisterAttached
        (
            "BindingPath", typeof(String), typeof(ColumnBindingHelper),
            new PropertyMetadata(null, OnBindingPathChanged)
        );

        public static string GetBindingPath(DependencyObject obj)
        {
            return (string)obj.GetValue(BindingPathProperty);
        }

        public static void SetBindingPath(DependencyObject obj, string value)
        {
            obj.SetValue(BindingPathProperty, value);
        }
        private static void OnBindingPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = d as GridColumn;
            if (column == null || e.NewValue == null)
                return;
            column.Binding = new Binding(e.NewValue.ToString());
        }
    }
}
