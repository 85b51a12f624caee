// Stand-in for DevExpress Xpf.Charts: the two-axis diagram of a chart, holding its series.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;

namespace DevExpress.Xpf.Charts
{
    [ContentProperty(nameof(Series))]
    public class XYDiagram2D : FrameworkContentElement
    {
        public ObservableCollection<LineSeries2D> Series { get; } = new ObservableCollection<LineSeries2D>();
    }
}
