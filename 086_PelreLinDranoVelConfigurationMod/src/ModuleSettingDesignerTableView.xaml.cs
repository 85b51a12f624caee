/*
 * Code-behind for a tree-list table of rack modules, plus a converter that drives module
 * visibility from the module type. The constructor builds a view model from the shared module
 * setting manager and makes it the DataContext of both the control and the tree list. The
 * tree-list handlers then act on that manager. Pressing on empty space clears the rack's selected
 * module, Escape cancels the pending edit action, and the node filter hides dummy modules other
 * than the rack's last one. Dummy rows also get transparent text, and a newly selected item is
 * scrolled into view.
 */
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    /// <summary>
    /// Interaction logic for ModuleSettingDesignerTableView.xaml
    /// </summary>
    public partial class ModuleSettingDesignerTableView : UserControl, IDisposable
    {
        #region 屬性
        /// <summary>
        /// Shared with the view model. The handlers read SelectRack and ModuleEdit from it, and the
        /// view model dereferences it at once, so a null manager throws during construction.
        /// </summary>
        private ModuleSettingManager moduleSettingManager;
        private ModuleSettingDesignerTableViewModel vm;
        #endregion

        public ModuleSettingDesignerTableView(ModuleSettingManager moduleManager)
        {
            this.InitializeComponent();

            this.moduleSettingManager = moduleManager;
            this.vm = new ModuleSettingDesignerTableViewModel(moduleManager);
            this.DataContext = this.vm;

            // The tree list gets the same view model instance explicitly, so its handlers can read
            // it back from DataContext.
            this.treeListControl.DataContext = this.vm;

        }

        private void treeListView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // GetRowElementByMouseEventArgs returns null when the press lands outside any row, for
            // example below the last row. Only that case clears the selection, and because this is
            // a preview event it runs before the grid handles the press.
            if (sender is TreeListView && (sender as TreeListView).GetRowElementByMouseEventArgs(e) == null)
            {
                ClearSelection(e.Source);
            }
        }

        private void treeListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape goes straight to ModuleEdit.CancelAction, so any pending edit action held
                // there is abandoned.
                this.moduleSettingManager.ModuleEdit.CancelAction();
            }

        }

        private void treeListView_CustomNodeFilter(object sender, TreeListNodeFilterEventArgs e)
        {
            TreeListView tv = sender as TreeListView;
            // Reads the view model from the sender's DataContext, which the constructor set to the
            // same instance.
            vm = tv.DataContext as ModuleSettingDesignerTableViewModel;

            if (e.Node.Content is GeneralModule)
            {
                GeneralModule generalModule = e.Node.Content as GeneralModule;

                // A dummy module stays visible only when it is the last entry of the selected
                // rack's ModuleList. For a list [A, D1, B, D2], D1 is hidden and D2 is shown,
                // while non-dummy nodes keep the default visibility.
                if (generalModule.IsDummyModule && vm.ModuleSettingManager.SelectRack.ModuleList.LastOrDefault() != generalModule)
                {
                    e.Visible = false;
                }

            }
            // Marked handled for every node, so the visibility decided here replaces the built-in
            // filtering.
            e.Handled = true;
        }

        private void treeListView_CustomCellAppearance(object sender, CustomCellAppearanceEventArgs e)
        {
            // Only the Foreground of rows whose item is a DummyModule changes. Transparent text
            // hides their cell values while the row itself stays in place.
            if (e.Property.Name == "Foreground" && (treeListControl.GetRow(e.RowHandle) is GeneralModule) && ((treeListControl.GetRow(e.RowHandle) as GeneralModule) as DummyModule) != null)
            {
                e.Result = System.Windows.Media.Brushes.Transparent;
            }
            e.Handled = true;
        }

        private void treeListControl_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender is TreeListControl)
            {
                (sender as TreeListControl).View.ScrollIntoView(e.NewItem);
            }

        }

        /// <summary>
        /// Does nothing when there is no selected rack. Setting SelectModule to null reaches the
        /// view model through its rack subscription, which then re-raises SelectedTreeListItem.
        /// </summary>
        private void ClearSelection(object source)
        {
            if (this.moduleSettingManager.SelectRack != null)
            {
                this.moduleSettingManager.SelectRack.SelectModule = null;
            }
        }


        #region IDisposable
        #region fields
        private bool disposedValue = false;
        #endregion

        /// <summary>
        /// Only records that disposal happened, and a repeated call finds the flag already set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }


        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion IDisposable
    }


    /// <summary>
    /// 模組可見性(IModule.ModuleType)
    /// </summary>
    public class ModuleVisibilityConverter : IValueConverter
    {

        /// <summary>
        /// Compares by ToString, so the value may be the enum or its name as text. Null or Virtual
        /// yields Hidden, which keeps the element's layout space, and any other value yields
        /// Visible.
        /// </summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if (value.ToString() != ModuleType.Virtual.ToString())
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Hidden;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding is one-way only, and converting back throws.
            throw new NotSupportedException();
        }
    }
}
