// Stand-in for DevExpress Xpf.Grid: the element that shows a column or band header.
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public class BaseGridHeader : ContentControl
    {
    }
}
