// Stand-in for DevExpress Xpf.Grid: a band, a header over a group of columns.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public class GridControlBand : FrameworkContentElement
    {
        public object HeaderCaption { get; set; }
        public int VisibleIndex { get; set; }
    }
}
