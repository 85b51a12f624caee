namespace Obledex.ChartControl.CustomModifier
{
    /// <summary>
    /// What the rollover line follows: one entry per series of the chart.
    /// </summary>
    public class ChartDataFollowInfo
    {
        public SeriesDataFollowInfo[] SeriesInfos { get; set; }
    }

    public class SeriesDataFollowInfo
    {
    }
}
