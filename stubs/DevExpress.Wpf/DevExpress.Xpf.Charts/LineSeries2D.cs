// Stand-in for DevExpress Xpf.Charts: a line series whose points take their argument and value from the named fields of the chart's rows.
using System.Windows;

namespace DevExpress.Xpf.Charts
{
    public class LineSeries2D : FrameworkContentElement
    {
        public string ArgumentDataMember { get; set; }
        public string ValueDataMember { get; set; }
        public bool MarkerVisible { get; set; }
    }
}
