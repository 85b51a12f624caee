// Stand-in for DevExpress Xpf.Grid: the element that shows one row of a grid; its DataContext is the row's RowData.
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class RowControl : ContentControl
    {
    }
}
