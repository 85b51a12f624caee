/*
 * Code-behind for a WPF user control that shows a grid of parameters and a lookup editor. A static
 * factory builds the view and sets a new view model as its DataContext, which the ViewModel
 * property then reads back. The grid's cell-appearance handler greys out the No. column, and any
 * Name or Value cell that the row's Parameter does not allow editing. When the grid loads, the
 * view subscribes to the view model's popup events. Between those events the lookup popup is held
 * open, and when it closes the popup's grid gets focus.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using PelreLin.DranoVel.Configuration.DataExchangeTable.EIP;
using DevExpress.Xpf.Editors;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// Parameter View
    /// </summary>
    public partial class ParameterTableView : UserControl
    {
        /// <summary>
        /// Returns null when DataContext is unset or of another type, so the handlers below rely on
        /// Create or XAML having supplied the model.
        /// </summary>
        public ParameterTableViewModel ViewModel
        {
            get
            {
                return DataContext as ParameterTableViewModel;
            }
        }

        public ParameterTableView()
        {
            this.InitializeComponent();
        }

        public static ParameterTableView Create(ObservableCollection<Parameter> paraDataList, string slaveEdsName, bool isDisplayCfgValue, bool isDisplayedOKCanel, bool isDisplayedDownloadParas, bool isEnableDownloadParas = false)
        {
            ParameterTableView view = new ParameterTableView();
            ParameterTableViewModel viewModel = new ParameterTableViewModel(paraDataList, slaveEdsName, isDisplayCfgValue, isDisplayedOKCanel, isDisplayedDownloadParas, isEnableDownloadParas);
            view.DataContext = viewModel;
            return view;
        }

        private void paraGrid_CustomCellAppearance(object sender, CustomCellAppearanceEventArgs e)
        {
            // GetRow can return null for handles without a data row, and the background rules
            // below run only when a row exists.
            var row = (sender as TableView).Grid.GetRow(e.RowHandle);
            if (e.Column != null)
            {
                // A fresh brush is made on each call, and each matched column sets its colour and
                // marks the event handled so the grid uses this brush instead of its default.
                SolidColorBrush colorBrush = new SolidColorBrush();
                if (e.Property == TextElement.BackgroundProperty)
                {
                    if (row != null)
                    {
                        if (e.Column.FieldName.Equals("No."))
                        {
                            colorBrush.Color = Colors.DarkGray;
                            e.Result = colorBrush;
                            e.Handled = true;
                        }
                        if (e.Column.FieldName.Equals("Name"))
                        {
                            // A transparent background lets the default show through on editable
                            // cells, while read-only cells turn dark grey.
                            if ((row as Parameter).CanEditCfgName) { colorBrush.Color = Colors.Transparent; }
                            else { colorBrush.Color = Colors.DarkGray; }
                            e.Result = colorBrush;
                            e.Handled = true;
                        }
                        if (e.Column.FieldName.Equals("Value"))
                        {
                            if ((row as Parameter).CanEditCfgValue) { colorBrush.Color = Colors.Transparent; }
                            else { colorBrush.Color = Colors.DarkGray; }
                            e.Result = colorBrush;
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        private void paraGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription to each event even if Loaded
            // fires again when the control is reloaded.
            ViewModel.ParaListPopupOpened -= ViewModel_ParaListPopupOpened;
            ViewModel.ParaListPopupClosed -= ViewModel_ParaListPopupClosed;
            ViewModel.ParaListPopupOpened += ViewModel_ParaListPopupOpened;
            ViewModel.ParaListPopupClosed += ViewModel_ParaListPopupClosed;
        }

        private void ViewModel_ParaListPopupOpened(object sender, EventArgs e)
        {
            this.paraLookUpEdit.StaysPopupOpen = true;
        }

        private void ViewModel_ParaListPopupClosed(object sender, EventArgs e)
        {
            // BeginInvoke runs this later on the UI thread, after the current event finishes, and
            // StaysPopupOpen is cleared only once the inner grid has focus.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                paraLookUpEdit.Focus();
                GridControl gridControl = paraLookUpEdit.GetGridControl();
                gridControl.Focus();
                paraLookUpEdit.StaysPopupOpen = false;
            }));
        }        
    }
}
