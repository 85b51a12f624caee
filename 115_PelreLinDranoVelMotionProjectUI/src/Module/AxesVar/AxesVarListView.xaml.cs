/*
 * Code-behind for the axes-variable grid, which creates its own AxesVarListViewModel as
 * DataContext. It turns the grid's clipboard copy and paste into the view model's CommandExecuted
 * calls. It orders custom-sorted columns with AlphanumComparatorFast and makes a header click on a
 * descending column clear the sort.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Programming.Utility.SortingMethod;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.DevExpressExtension.Grid;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Data;

namespace PelreLin.DranoVel.Motion.Project.UI.Module.AxesVar
{
    public partial class AxesVarListView : UserControl
    {
        public AxesVarListView()
        {
            InitializeComponent();
            DataContext = new AxesVarListViewModel();
        }

        public AxesVarListViewModel ViewModel
        {
            get { return DataContext as AxesVarListViewModel; }
        }

        private void GridView_CopyingToClipboard(object sender, CopyingToClipboardEventArgs e)
        {
            ViewModel.CommandExecuted(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            // Setting Handled keeps the grid's built-in clipboard copy from running, so only the
            // routed CopyCommand acts.
            e.Handled = true;
        }

        private void GridView_PastingFromClipboard(object sender, PastingFromClipboardEventArgs e)
        {
            ViewModel.CommandExecuted(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            e.Handled = true;
        }

        private void GridControl_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Handled tells the grid to use this comparison result instead of its own ordering.
            e.Result = AlphanumComparatorFast.Compare(e.Value1, e.Value2);
            e.Handled = true;
        }

        private void TableView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var info = ((TableView)this.grid.View).CalcHitInfo(e.OriginalSource as DependencyObject);
            if (info.HitTest.ToString().Equals("ColumnHeader"))
            {
                GridColumn column = this.grid.Columns[info.Column.FieldName];
                // SortOrder is read before the grid handles this click, so Descending here means
                // the click would move on from descending. BeginInvoke defers the reset until the
                // grid has finished with the click, so the column ends up unsorted.
                if (column.SortOrder == ColumnSortOrder.Descending)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { this.grid.Columns[info.Column.FieldName].SortOrder = ColumnSortOrder.None; }));
                }
            }
        }
    }
}
