// Stand-in for DevExpress XtraCharts: the enumerations the chart settings use.
namespace DevExpress.XtraCharts
{
    public enum ViewType { Line, Point }

    public enum DashStyle { Empty, Solid, Dash, Dot, DashDot, DashDotDot }

    public enum MarkerKind { Circle, Square, Diamond, Triangle, Cross }

    public enum ChartTitleDockStyle { Top, Bottom, Left, Right }

    public enum PaneAutoLayoutMode { Linear, Grid }

    public enum ScaleMode { Automatic, Manual, Continuous }

    public enum NumericGridAlignment { Ones, Tens, Hundreds, Thousands, Millions, Billions, Custom }

    public enum ProcessEmptyPointsMode { Skip, Zero, Connect, Interpolate }
}
