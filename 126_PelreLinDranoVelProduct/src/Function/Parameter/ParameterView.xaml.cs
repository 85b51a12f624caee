/*
 * Code-behind for a WPF view holding a parameter tree and two parameter tables, plus two binding
 * converters. Tree items accept drags of RecordDragDropData only onto UserCustomerGroup nodes
 * other than "Selected List", and dropped records are passed one by one to the ParameterViewModel
 * held in DataContext. When the DataContext becomes a ParameterViewModel, the view hands itself to
 * that model, which can then call SetLoadingPanel and reach the tables. Handlers catch every
 * exception and log it under "[ParameterSetting]" instead of letting it reach the dispatcher.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Extension;
using PelreLin.DIAStudio.UIFramework.Extension;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.Localization;
using System.Globalization;
using System.Windows.Media.Effects;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Bars;
using PelreLin.DranoVel.Product;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    public partial class ParameterView : UserControl, IParameterView, IDisposable
    {
        /// <summary>
        /// Set once cleanup has run, so repeated Dispose calls or a later finalizer run do nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Returns the tree element named in XAML; it is null after Dispose clears it.
        /// </summary>
        public System.Windows.Controls.TreeView ParameterTree
        {
            get
            {
                return this.TreeView;
            }
        }

        /// <summary>
        /// Null after Dispose, which also disposes the table.
        /// </summary>
        public ParameterTable ParameterTable
        {
            get { return this.parameterTable; }
        }

        public OtherParameterTable OtherParameterTable
        {
            get { return this.otherParameterTable; }
        }

        public ParameterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the same cleanup whatever the disposing flag is: detaches the DataContext handler,
        /// drops the tree reference and disposes the parameter table.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this.DataContextChanged -= ParameterView_DataContextChanged;

                if (this.TreeView != null)
                {
                    this.TreeView = null;
                }

                if (this.parameterTable != null)
                {
                    this.parameterTable.Dispose();
                    this.parameterTable = null;
                }

                disposedValue = true;
            }
        }

        ~ParameterView()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Decides, per hovered tree item, whether a record drag may be dropped there.
        /// </summary>
        private void TreeViewItem_DragOver(Object sender, DragEventArgs e)
        {
            try
            {
                if (sender is TreeViewItem && e != null && e.Data != null)
                {                    
                    var treeItem = (sender as TreeViewItem).DataContext as ParameterGroup;
                    // A null or non-group DataContext fails the type test, so it falls to the
                    // refusing branch; the named "Selected List" group is excluded even though it
                    // is a customer group.
                    if ((treeItem is UserCustomerGroup) && (e.Data.GetDataPresent(typeof(RecordDragDropData)) && treeItem.Name != "Selected List"))
                    {
                        // Flags the group as an active drop target; DragLeave and Drop clear the
                        // flag again.
                        treeItem.EnableAddChild = true;
                        e.Effects = DragDropEffects.Copy;
                        e.Handled = true;
                    }
                    else
                    {
                        // Marking the event handled keeps the refusal from being replaced further
                        // up the route.
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Adds every dragged record to the group under the pointer through the view model, one
        /// AddCustomerGroupItem call per record in their order.
        /// </summary>
        private void TreeViewItem_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (e != null && e.Data != null && e.Data.GetDataPresent(typeof(RecordDragDropData)) && sender is TreeViewItem)
                {
                    var treeItem = (sender as TreeViewItem).DataContext as ParameterGroup;
                    // Each record is later cast to IParameterItem; a record of another type
                    // throws, and the catch logs it.
                    var drag = (RecordDragDropData)e.Data.GetData(typeof(RecordDragDropData));
                    if (drag != null)
                    {
                        // Cleared before the records are added, so the drop-target flag does not
                        // stay set after the drop.
                        treeItem.EnableAddChild = false;

                        var records = drag.Records;
                        if (records != null && records.Count() > 0)
                        {
                            if (this.DataContext is ParameterViewModel)
                            {
                                foreach (var item in records)
                                {
                                    (this.DataContext as ParameterViewModel).AddCustomerGroupItem(treeItem, (IParameterItem)item);
                                }
                            }
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Gives the view model a reference back to this view; a DataContext of any other type is
        /// ignored.
        /// </summary>
        private void ParameterView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var viewModel = this.DataContext as ParameterViewModel;
                if (viewModel != null)
                {
                    viewModel.ParameterView = this;
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Preview events tunnel from the outer items inward, so each ancestor TreeViewItem also
        /// sees the click. Comparing the sender with the nearest TreeViewItem above the clicked
        /// element lets only the item actually clicked react.
        /// </summary>
        private void TreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e != null && e.OriginalSource is FrameworkElement)
                {
                    TreeViewItem originalItem = DependencyObjectExtension.GetDependencyObjectParent<TreeViewItem>(e.OriginalSource as FrameworkElement);
                    TreeViewItem treeViewItem = sender as TreeViewItem;
                    if (treeViewItem != null && originalItem != null && treeViewItem.Equals(originalItem))
                    {
                        (DataContext as ParameterViewModel).PreSettingBeforeSelectedGroupChanged();
                        treeViewItem.IsSelected = true;
                        treeViewItem.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Clears the drop-target flag under the same conditions DragOver used to set it, and
        /// always reports no drop effect.
        /// </summary>
        private void TreeViewItem_DragLeave(object sender, DragEventArgs e)
        {
            try
            {
                if (sender is TreeViewItem && e != null && e.Data != null)
                {
                    var treeItem = (sender as TreeViewItem).DataContext as ParameterGroup;
                    if ((treeItem is UserCustomerGroup) && (e.Data.GetDataPresent(typeof(RecordDragDropData)) && treeItem.Name != "Selected List"))
                    {
                        treeItem.EnableAddChild = false;
                    }
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void TreeView_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Drops onto the tree itself, outside an item that accepts them, are refused.
        /// </summary>
        private void TreeView_DragOver(Object sender, DragEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// When the tree selection changes, scrolls the table back to its first row; GetRow(0)
        /// returning null skips the scroll for an empty table.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (this.ParameterTable != null && this.ParameterTable.gridView != null && this.ParameterTable.gridView.DataControl != null && this.ParameterTable.gridView.DataControl.GetRow(0) != null)
                {
                    this.ParameterTable.gridView.ScrollIntoView(0);
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Shows or hides the grid's loading panel; if the table or its grid is missing, logs which
        /// one instead of throwing.
        /// </summary>
        public void SetLoadingPanel(bool isShowLoadingPanel)
        {
            if (this.parameterTable != null && this.parameterTable.parameterTableGrid != null)
            {
                this.parameterTable.parameterTableGrid.ShowLoadingPanel = isShowLoadingPanel;
            }
            else
            {
                if (this.parameterTable == null)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterTable is null", null);
                }
                else if (this.parameterTable.parameterTableGrid == null)
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterTable.parameterTableGrid is null", null);
                }
            }
        }

        /// <summary>
        /// Ctrl+F is marked handled, so elements further along the key-down route do not get it.
        /// </summary>
        private void parameterTable_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F && (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// One-way converter that turns any value into the text "True" or "False".
    /// </summary>
    class BooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
        object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Compares the value's string form with bool.TrueString case-sensitively: true or
                // the string "True" gives "True", while "true", "yes" or 1 give "False".
                if (value.ToString() == bool.TrueString)
                {
                    return "True";
                }
                else if (value.ToString() == bool.FalseString)
                {
                    return "False";
                }
                else
                {
                    return "False";
                }
            }
            else
            {
                // Null also maps to "False".
                return "False";
            }
        }

        public object ConvertBack(object value, Type targetType,
        object parameter, CultureInfo culture)
        {
            // Throws, so bindings using this converter can only flow from source to target.
            throw new NotImplementedException();
        }
        #endregion
    }

    /// <summary>
    /// Ignores the bound value and always yields the same system brush.
    /// </summary>
    class BooleanBackgroundConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
        object parameter, CultureInfo culture)
        {
            return System.Windows.SystemColors.GradientActiveCaptionBrush;
        }

        public object ConvertBack(object value, Type targetType,
        object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
