/*
 * Code-behind for the initial-value editing dialog. It focuses the OK button on load and blocks
 * cell editing on some rows that have children. It also handles the Tab key so that focus moves
 * between the grid and the surrounding buttons instead of getting stuck.
 */
namespace PelreLin.DranoVel.VariableTable
{
    using PelreLin.DranoVel.DevExpressExtension.Grid;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.Type;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// InitialValueView.xaml 的交互逻辑
    /// </summary>
    public partial class InitialValueView : UserControl
    {
        public InitialValueView()
        {
            this.InitializeComponent();
            this.Loaded += InitialValueView_Loaded;
        }

        private void InitialValueView_Loaded(object sender, RoutedEventArgs e)
        {
            this.OKButton.Focus();
        }

        /// <summary>
        /// Editing is cancelled only for VariableModel rows that have children, and only when
        /// LockInitialValueCell agrees. Rows without children are never blocked here.
        /// </summary>
        private void TreeListView_ShowingEditor(object sender, DevExpress.Xpf.Grid.TreeList.TreeListShowingEditorEventArgs e)
        {
            var selectedRow = e.Source.DataControl.GetRow(e.RowHandle);
            if (selectedRow is VariableModel && (selectedRow as VariableModel).ChildItems.Count() > 0 && this.LockInitialValueCell(selectedRow, e))
            {
                e.Cancel = true;
            }
        }

        private bool LockInitialValueCell(object dataRow, DevExpress.Xpf.Grid.TreeList.TreeListShowingEditorEventArgs e)
        {
            bool isEnumDerivedType = false;
            if ((dataRow as VariableModel).Variable.DataType is DerivedType)
            {
                VariableModel variable = dataRow as VariableModel;
                if (variable.Variable.DataType is PelreLin.DranoVel.Tag.Type.DerivedType)
                {
                    DataType dataType = variable.ReturnDataType(variable.Variable.DataType as PelreLin.DranoVel.Tag.Type.DerivedType);
                    if (dataType != null && dataType.BaseType is EnumType)
                    {
                        isEnumDerivedType = true;
                    }

                }
            }
            // A cell is locked in three cases: the column is named InitialValue, the type is an
            // array, or the type is derived and its resolved base is not an enum. A parent row of
            // an enum-derived type therefore stays editable in every column except InitialValue.
            return (e.Column as GridColumn).Name == "InitialValue" || (dataRow as VariableModel).Variable.DataType is ArrayType || ((dataRow as VariableModel).Variable.DataType is DerivedType && !isEnumDerivedType);
        }

        private void CancelButton_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                // Tab from the Cancel button makes the first column of the first row the grid's
                // current cell. This sends focus back into the grid from the start.
                this.gridControl.CurrentColumn = (ColumnBase)this.gridControl.Columns.First();
                this.gridControl.CurrentItem = (this.gridControl.ItemsSource as System.Collections.ObjectModel.ObservableCollection<VariableModel>).First();
            }
        }

        private void gridControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab on the last column of the last row moves focus out of the grid through
            // MoveFocusHelper, instead of wrapping inside the grid.
            if (e.Key == Key.Tab && this.gridControl.CurrentColumn == this.gridControl.Columns.Last()
                && this.gridControl.CurrentItem == (this.gridControl.ItemsSource as System.Collections.ObjectModel.ObservableCollection<VariableModel>).Last())
            {
                MoveFocusHelper.MoveFocus(this.gridControl, false);
            }
        }
    }
}
