using System.Collections.ObjectModel;
using System.Windows;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.Annotations;
using PelreLin.DranoVel.SignalIO;

namespace PelreLin.DIAStudio.SignalIO.Oscilloscope.XyViewSModifier
{
    /// <summary>Mouse-wheel zoom of XyViewS.</summary>
    public class XyViewSWheelZoomModifier : ChartModifierBase
    {
    }

    /// <summary>Zoom to fit (double click) of XyViewS.</summary>
    public class XyViewSZoomFitModifier : ChartModifierBase
    {
    }

    /// <summary>Dragging of a data point of XyViewS, on axes of the given types.</summary>
    public class XyViewSDragPointModifier : ChartModifierBase
    {
        public XyViewSDragPointModifier(AxisType xAxisType, AxisType yAxisType)
        {
            XAxisType = xAxisType;
            YAxisType = yAxisType;
        }

        public AxisType XAxisType { get; }

        public AxisType YAxisType { get; }
    }

    /// <summary>Panning of XyViewS.</summary>
    public class XyViewSPanModifier : ChartModifierBase
    {
    }

    /// <summary>Dragging of the X axis of XyViewS.</summary>
    public class XyViewSXDragModifier : ChartModifierBase
    {
    }

    /// <summary>Dragging of the Y axes of XyViewS.</summary>
    public class XyViewSYDragModifier : ChartModifierBase
    {
    }

    /// <summary>Rubber-band zoom of XyViewS.</summary>
    public class XyViewSZoomBoxModifier : ChartModifierBase
    {
    }

    /// <summary>The measure lines of XyViewS.</summary>
    public class XyViewSVerticalSliceModifier : ChartModifierBase
    {
        public ObservableCollection<VerticalLineAnnotation> VerticalLines { get; } = new ObservableCollection<VerticalLineAnnotation>();
    }

    /// <summary>Selecting a series of XyViewS by clicking it.</summary>
    public class XyViewSSeriesSelectionModifier : ChartModifierBase
    {
        public Style SelectedSeriesStyle { get; set; }
    }
}
