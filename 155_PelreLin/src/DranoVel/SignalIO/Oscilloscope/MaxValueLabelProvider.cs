using SciChart.Charting.Visuals.Axes.LabelProviders;

namespace PelreLin.DranoVel.SignalIO.Oscilloscope
{
    /// <summary>
    /// Label provider that XyViewS gives each Y axis.
    /// </summary>
    public class MaxValueLabelProvider : NumericLabelProvider
    {
    }
}
