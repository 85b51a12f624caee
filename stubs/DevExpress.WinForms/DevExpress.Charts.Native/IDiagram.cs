// Stand-in for DevExpress Charts: the bounds of a chart's diagram as its custom-paint code reads them.
using System.Drawing;

namespace DevExpress.Charts.Native
{
    public interface IDiagram
    {
        Rectangle ChartBounds { get; }
    }
}
