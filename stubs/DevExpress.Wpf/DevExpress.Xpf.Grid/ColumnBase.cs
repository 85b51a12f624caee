// Stand-in for DevExpress Xpf.Grid: a column of a grid or tree list, bound to a field of the rows.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    // The stand-in puts GridColumnBase beneath ColumnBase (the library has it the other way
    // round), so that a grid's current column, typed GridColumnBase, takes any column and gives
    // one to code that holds it as GridColumnBase.
    public class GridColumnBase : BaseColumn
    {
        public string FieldName { get; set; }
        public object Header { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public System.Windows.Controls.DataTemplateSelector CellTemplateSelector { get; set; }
        public bool ReadOnly { get; set; }
        public bool Visible { get; set; } = true;
        public double Width { get; set; }
        public DevExpress.Xpf.Editors.Settings.BaseEditSettings EditSettings { get; set; }
        public System.Windows.Data.BindingBase Binding { get; set; }
        public DevExpress.XtraGrid.ColumnSortMode SortMode { get; set; }
        public DevExpress.Data.ColumnSortOrder SortOrder { get; set; }

        /// <summary>Raised when an edited cell value of the column is committed.</summary>
        public event GridCellValidationEventHandler Validate;
    }

    public class ColumnBase : GridColumnBase
    {
    }

    public class GridColumn : ColumnBase
    {
        public DevExpress.Utils.DefaultBoolean AllowEditing { get; set; }
    }

    public class TreeListColumn : ColumnBase
    {
    }
}
