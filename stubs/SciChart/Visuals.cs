// Stand-in for SciChart WPF: the chart surface, its axes, series, point markers and annotations.
// The surface holds what it is given and raises the events the code uses; it draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.HistoryManagers;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Numerics.CoordinateCalculators;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using SciChart.Drawing.Common;

namespace SciChart.Charting.Visuals
{
    public enum RenderPriority
    {
        Immediate,
        Normal,
        Low,
        Manual,
    }

    public interface ISciChartSurface
    {
        ObservableCollection<IRenderableSeries> RenderableSeries { get; }

        AxisBase XAxis { get; set; }

        AxisBase YAxis { get; }

        Canvas ModifierSurface { get; }
    }

    public class SciChartSurface : Control, ISciChartSurface
    {
        private IChartModifier chartModifier;

        public ObservableCollection<IRenderableSeries> RenderableSeries { get; set; } = new ObservableCollection<IRenderableSeries>();

        public AxisCollection YAxes { get; } = new AxisCollection();

        public AxisBase XAxis { get; set; }

        public AxisBase YAxis => YAxes.FirstOrDefault();

        public AnnotationCollection Annotations { get; } = new AnnotationCollection();

        public Canvas ModifierSurface { get; } = new Canvas();

        public ZoomHistoryManager ZoomHistoryManager { get; set; } = new ZoomHistoryManager();

        public RenderPriority RenderPriority { get; set; }

        public ItemsPanelTemplate CenterXAxesPanelTemplate { get; set; }

        public ItemsPanelTemplate CenterYAxesPanelTemplate { get; set; }

        /// <summary>The key the program gives for the library's licence; the stand-in only keeps it.</summary>
        public static string RuntimeLicenseKey { get; private set; }

        public static void SetRuntimeLicenseKey(string key)
        {
            RuntimeLicenseKey = key;
        }

        public IChartModifier ChartModifier
        {
            get => chartModifier;
            set
            {
                chartModifier?.Detach();
                chartModifier = value;
                chartModifier?.Attach(this);
            }
        }

        /// <summary>
        /// Tells the surface and its modifiers that a render pass finished.
        /// </summary>
        public void OnSciChartRendered()
        {
            chartModifier?.OnParentSurfaceRendered(new SciChartRenderedMessage());
        }

        /// <summary>Fits every axis to the data of the series on it.</summary>
        public void ZoomExtents()
        {
            XAxis?.ZoomToData(RenderableSeries.Select(s => s.DataSeries?.XValues));
            ZoomExtentsY();
        }

        public void ZoomExtentsY()
        {
            foreach (var axis in YAxes)
                axis.ZoomToData(RenderableSeries.Where(s => (s.YAxisId ?? AxisBase.DefaultAxisId) == axis.Id).Select(s => s.DataSeries?.YValues));
        }

        /// <summary>The stand-in draws nothing, so the exported image is an empty picture of the surface's size.</summary>
        public void ExportToFile(string fileName, ExportType exportType, bool useXamlRenderSurface)
        {
            int width = Math.Max(1, (int)ActualWidth), height = Math.Max(1, (int)ActualHeight);
            var bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            System.Windows.Media.Imaging.BitmapEncoder encoder;
            switch (exportType)
            {
                case ExportType.Jpeg: encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder(); break;
                case ExportType.Bmp: encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder(); break;
                default: encoder = new System.Windows.Media.Imaging.PngBitmapEncoder(); break;
            }
            encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmap));
            using (var stream = System.IO.File.Create(fileName))
                encoder.Save(stream);
        }
    }

    public enum ExportType
    {
        Png,
        Jpeg,
        Bmp,
    }

    public class SciChartRenderedMessage : EventArgs
    {
    }
}

namespace SciChart.Charting.Visuals.Axes
{
    public enum AutoRange
    {
        Once,
        Always,
        Never,
    }

    public class AxisBase : Control, System.ComponentModel.INotifyPropertyChanged
    {
        private IRange dataRange;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public const string DefaultAxisId = "DefaultAxisId";

        public string Id { get; set; } = DefaultAxisId;

        public string AxisTitle { get; set; }

        public AutoRange AutoRange { get; set; }

        public bool IsCenterAxis { get; set; }

        public string TextFormatting { get; set; }

        public string CursorTextFormatting { get; set; }

        public bool DrawLabels { get; set; } = true;

        public bool DrawMajorTicks { get; set; } = true;

        public IRange VisibleRange { get; set; }

        public IRange GrowBy { get; set; }

        public IRange VisibleRangeLimit { get; set; }

        public IRange DataRange
        {
            get => dataRange;
            protected set
            {
                dataRange = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("DataRange"));
            }
        }

        public ILabelProvider LabelProvider { get; set; }

        /// <summary>Maps data values to pixels over the axis's current size and visible range.</summary>
        public ICoordinateCalculator<double> GetCurrentCoordinateCalculator()
        {
            var range = VisibleRange;
            double min = range == null ? 0 : ToDouble(range.Min), max = range == null ? 1 : ToDouble(range.Max);
            return new LinearCoordinateCalculator(min, max, ActualWidth > 0 ? ActualWidth : ActualHeight);
        }

        internal void ZoomToData(IEnumerable<System.Collections.IList> values)
        {
            var all = values.Where(v => v != null).SelectMany(v => v.Cast<IComparable>()).ToList();
            if (all.Count == 0)
                return;
            double min = all.Min(ToDouble), max = all.Max(ToDouble);
            double below = GrowBy == null ? 0 : ToDouble(GrowBy.Min), above = GrowBy == null ? 0 : ToDouble(GrowBy.Max);
            double diff = max - min;
            DataRange = MakeRange(min, max);
            VisibleRange = MakeRange(min - diff * below, max + diff * above);
        }

        protected virtual IRange MakeRange(double min, double max) => new DoubleRange(min, max);

        internal static double ToDouble(IComparable value)
        {
            switch (value)
            {
                case TimeSpan t: return t.Ticks;
                case DateTime d: return d.Ticks;
                default: return Convert.ToDouble(value);
            }
        }
    }

    public class NumericAxis : AxisBase
    {
    }

    public class TimeSpanAxis : AxisBase
    {
        protected override IRange MakeRange(double min, double max) => new TimeSpanRange(new TimeSpan((long)min), new TimeSpan((long)max));
    }

    public class DateTimeAxis : AxisBase
    {
        protected override IRange MakeRange(double min, double max) => new DateRange(new DateTime((long)min), new DateTime((long)max));
    }

    public class AxisCollection : ObservableCollection<AxisBase>
    {
        public AxisBase GetAxisById(string id, bool assertAxisExists = false)
        {
            var axis = this.FirstOrDefault(a => a.Id == id);
            if (axis == null && assertAxisExists)
                throw new InvalidOperationException("No axis with the id " + id);
            return axis;
        }
    }
}

namespace SciChart.Charting.Visuals.Axes.LabelProviders
{
    /// <summary>Formats axis labels; the stand-in draws none.</summary>
    public interface ILabelProvider
    {
    }

    public class NumericLabelProvider : ILabelProvider
    {
    }
}

namespace SciChart.Charting.Numerics.CoordinateCalculators
{
    public interface ICoordinateCalculator<T>
    {
        double GetCoordinate(T dataValue);

        T GetDataValue(double pixelCoordinate);
    }

    /// <summary>Linear map of [min, max] onto [0, size] pixels.</summary>
    public class LinearCoordinateCalculator : ICoordinateCalculator<double>
    {
        private readonly double min, max, size;

        public LinearCoordinateCalculator(double min, double max, double size)
        {
            this.min = min;
            this.max = max;
            this.size = size;
        }

        public double GetCoordinate(double dataValue) => max == min ? 0 : (dataValue - min) / (max - min) * size;

        public double GetDataValue(double pixelCoordinate) => size == 0 ? min : min + pixelCoordinate / size * (max - min);
    }
}

namespace SciChart.Charting.Visuals.PointMarkers
{
    public abstract class BasePointMarker : Control
    {
        public Color Fill { get; set; }

        public Color Stroke { get; set; }

        public double StrokeThickness { get; set; } = 1;

        public bool AntiAliasing { get; set; } = true;

        public abstract void Draw(IRenderContext2D context, IEnumerable<Point> centers);
    }

    public class EllipsePointMarker : BasePointMarker
    {
        public override void Draw(IRenderContext2D context, IEnumerable<Point> centers)
        {
        }
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries
{
    public interface IPointSeries
    {
        int Count { get; }

        IList<double> XValues { get; }

        IList<double> YValues { get; }
    }

    public interface IRenderPassData
    {
        IPointSeries PointSeries { get; }

        ICoordinateCalculator<double> XCoordinateCalculator { get; }

        ICoordinateCalculator<double> YCoordinateCalculator { get; }
    }

    public class HitTestInfo
    {
        public bool IsHit { get; set; }

        public bool IsWithinDataBounds { get; set; }

        public int DataSeriesIndex { get; set; } = -1;

        public string DataSeriesName { get; set; }

        public IComparable XValue { get; set; }

        public IComparable YValue { get; set; }

        public Point HitTestPoint { get; set; }
    }

    public interface IHitTestProvider
    {
        HitTestInfo HitTest(Point rawPoint);

        HitTestInfo VerticalSliceHitTest(Point rawPoint, bool interpolate);
    }

    public interface IRenderableSeries
    {
        IDataSeries DataSeries { get; set; }

        string YAxisId { get; set; }

        bool IsVisible { get; set; }

        bool IsSelected { get; set; }

        Color Stroke { get; set; }

        int StrokeThickness { get; set; }

        IRenderPassData CurrentRenderPassData { get; }

        IHitTestProvider HitTestProvider { get; }
    }

    public abstract class BaseRenderableSeries : ContentControl, IRenderableSeries, IHitTestProvider
    {
        public IDataSeries DataSeries { get; set; }

        public string YAxisId { get; set; } = SciChart.Charting.Visuals.Axes.AxisBase.DefaultAxisId;

        public new bool IsVisible { get; set; } = true;

        public bool IsSelected { get; set; }

        public Color Stroke { get; set; }

        public int StrokeThickness { get; set; } = 1;

        public bool AntiAliasing { get; set; } = true;

        public BasePointMarker PointMarker { get; set; }

        public BasePointMarker SelectedPointMarker { get; set; }

        public object PaletteProvider { get; set; }

        /// <summary>Null until the series has been drawn, which the stand-in never does.</summary>
        public IRenderPassData CurrentRenderPassData { get; protected set; }

        public IHitTestProvider HitTestProvider => this;

        public BasePointMarker GetPointMarker() => PointMarker;

        protected virtual void Draw(IRenderContext2D renderContext, IRenderPassData renderPassData)
        {
        }

        public HitTestInfo HitTest(Point rawPoint) => new HitTestInfo();

        public HitTestInfo VerticalSliceHitTest(Point rawPoint, bool interpolate) => new HitTestInfo();
    }

    public class FastLineRenderableSeries : BaseRenderableSeries
    {
        public bool IsDigitalLine { get; set; }
    }

    public abstract class CustomRenderableSeries : BaseRenderableSeries
    {
    }
}

namespace SciChart.Charting.Visuals.Annotations
{
    public abstract class AnnotationBase : Control
    {
        public static readonly DependencyProperty X1Property = DependencyProperty.Register("X1", typeof(IComparable), typeof(AnnotationBase));

        public static readonly DependencyProperty Y1Property = DependencyProperty.Register("Y1", typeof(IComparable), typeof(AnnotationBase));

        public IComparable X1 { get => (IComparable)GetValue(X1Property); set => SetValue(X1Property, value); }

        public IComparable Y1 { get => (IComparable)GetValue(Y1Property); set => SetValue(Y1Property, value); }

        public bool IsHidden { get; set; }

        public string YAxisId { get; set; }
    }

    public abstract class LineAnnotationWithLabelsBase : AnnotationBase
    {
        public string LabelTextFormatting { get; set; }
    }

    public class HorizontalLineAnnotation : LineAnnotationWithLabelsBase
    {
    }

    public class VerticalLineAnnotation : LineAnnotationWithLabelsBase
    {
    }

    public class AnnotationCollection : ObservableCollection<AnnotationBase>
    {
    }
}

namespace SciChart.Charting.HistoryManagers
{
    public class HistoryChangedEventArgs : EventArgs
    {
    }

    /// <summary>Zoom history of the surface. The stand-in surface never zooms, so there is nothing to undo or redo.</summary>
    public class ZoomHistoryManager
    {
        public event EventHandler<HistoryChangedEventArgs> RangeHistoryChanged
        {
            add { }
            remove { }
        }

        public bool CanUndo() => false;

        public bool CanRedo() => false;

        public void Undo()
        {
        }

        public void Redo()
        {
        }
    }
}
