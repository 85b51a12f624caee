/*
 * Code-behind for the POU grid. It creates its own PouListViewModel as DataContext and routes the
 * grid's clipboard copy and paste gestures into that view model's command forwarding. Columns are
 * sorted with an alphanumeric comparer, and a header click on a descending column returns it to
 * unsorted.
 */
using PelreLin.DranoVel.Programming.Utility.SortingMethod;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using GalaSoft.MvvmLight.Command;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
    public partial class PouListView : UserControl
    {
        public PouListView()
        {
            this.InitializeComponent();
            DataContext = new PouListViewModel();
        }

        public PouListViewModel ViewModel => DataContext as PouListViewModel;

        private void GridView_CopyingToClipboard(object sender, CopyingToClipboardEventArgs e)
        {
            ViewModel.CommandExecuted(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            // Marking the event handled keeps the grid from doing its own clipboard copy, so only
            // the forwarded copy command acts.
            e.Handled = true;
        }

        private void GridView_PastingFromClipboard(object sender, PastingFromClipboardEventArgs e)
        {
            ViewModel.CommandExecuted(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            e.Handled = true;
        }
        private void GridControl_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // The comparer orders embedded numbers by numeric value rather than character by
            // character.
            e.Result = AlphanumComparatorFast.Compare(e.Value1, e.Value2);
            e.Handled = true;
        }

        private void TableView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var info = ((TableView)grid.View).CalcHitInfo(e.OriginalSource as DependencyObject);
            // The hit test is matched by its enum name.
            if (info.HitTest.ToString().Equals("ColumnHeader"))
            {
                if (grid.Columns[info.Column.FieldName].SortOrder == DevExpress.Data.ColumnSortOrder.Descending)
                {
                    // The click is still being processed here. Posting the change to the
                    // dispatcher lets it run after the grid has handled the header click, so the
                    // grid does not override it.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() => {  // Asynchronous execution on the MainUI thread
                        grid.Columns[info.Column.FieldName].SortOrder = DevExpress.Data.ColumnSortOrder.None;
                    }));
                }

            } 
        }
    }
}
