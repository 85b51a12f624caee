// Stand-in for DevExpress XtraCharts: the enumerations the chart settings use.
namespace DevExpress.XtraCharts
{
    public enum ViewType { Line, Point }

    public enum DashStyle { Empty, Solid, Dash, Dot, DashDot, DashDotDot }

    public enum MarkerKind { Circle, Square, Cross }

    public enum ChartTitleDockStyle { Top, Bottom, Left, Right }

    public enum PaneAutoLayoutMode { Linear, Grid }

    public enum ScaleMode { Automatic, Manual, Continuous }

    public enum NumericGridAlignment { Ones, Custom }

    public enum ProcessEmptyPointsMode { Skip, Zero, Connect }
}
