// Stand-in for DevExpress Xpf.Grid: the columns of a grid, also found by their field name.
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.Xpf.Grid
{
    public class GridColumnCollection : ObservableCollection<ColumnBase>
    {
        /// <summary>The grid column bound to the field; null when none is.</summary>
        public GridColumn this[string fieldName] => this.OfType<GridColumn>().FirstOrDefault(c => c.FieldName == fieldName);
    }
}
