// Stand-in for DevExpress XtraCharts: the X and Y axes of an XY diagram, their ranges, grid and constant lines.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    public class Range
    {
        object minValue, maxValue;

        public bool Auto { get; set; } = true;
        public bool AutoSideMargins { get; set; } = true;
        public double SideMarginsValue { get; set; }
        public double StartSideMargin { get; set; }
        public double EndSideMargin { get; set; }
        public bool AlwaysShowZeroLevel { get; set; }

        /// <summary>The range's limits: set ones, or else those worked out at the last drawing.</summary>
        public object MinValue => minValue;
        public object MaxValue => maxValue;

        public string MinValueSerializable
        {
            get { return Convert.ToString(minValue, System.Globalization.CultureInfo.InvariantCulture); }
            set { minValue = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }
        }

        public string MaxValueSerializable
        {
            get { return Convert.ToString(maxValue, System.Globalization.CultureInfo.InvariantCulture); }
            set { maxValue = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }
        }

        public void SetMinMaxValues(object min, object max)
        {
            minValue = min;
            maxValue = max;
            Auto = false;
        }

        internal void SetAutoValues(double min, double max)
        {
            minValue = min;
            maxValue = max;
        }
    }

    public class NumericScaleOptions
    {
        public bool AutoGrid { get; set; } = true;
        public double GridSpacing { get; set; } = 1;
        public double GridOffset { get; set; }
        public double CustomGridAlignment { get; set; }
        public NumericGridAlignment GridAlignment { get; set; } = NumericGridAlignment.Ones;
        public ScaleMode ScaleMode { get; set; } = ScaleMode.Automatic;
    }

    public class DateTimeScaleOptions
    {
        public ScaleMode ScaleMode { get; set; } = ScaleMode.Automatic;
    }

    public class GridLines
    {
        public bool Visible { get; set; }
        public LineStyle LineStyle { get; } = new LineStyle();
    }

    public class ResolveOverlappingOptions
    {
        public bool AllowRotate { get; set; } = true;
        public bool AllowStagger { get; set; } = true;
    }

    public class AxisLabel
    {
        public int MaxLineCount { get; set; }
        /// <summary>As "{V:0.000}": the value formatted with the format after "V:".</summary>
        public string TextPattern { get; set; } = string.Empty;
        public ResolveOverlappingOptions ResolveOverlappingOptions { get; } = new ResolveOverlappingOptions();

        internal string Format(double value)
        {
            int start = TextPattern.IndexOf("{V:", StringComparison.Ordinal);
            int end = start < 0 ? -1 : TextPattern.IndexOf('}', start);
            if (end < 0) return value.ToString("G6");
            return TextPattern.Substring(0, start) + value.ToString(TextPattern.Substring(start + 3, end - start - 3)) + TextPattern.Substring(end + 1);
        }
    }

    public class Tickmarks
    {
        public int Length { get; set; } = 5;
    }

    public class ConstantLine
    {
        public ConstantLine() : this(string.Empty, 0.0) { }

        public ConstantLine(string name, object axisValue)
        {
            Name = name;
            AxisValue = axisValue;
        }

        public string Name { get; set; }
        public object AxisValue { get; set; }
        public Color Color { get; set; } = Color.Black;
        public bool Visible { get; set; } = true;
        public LineStyle LineStyle { get; } = new LineStyle();
    }

    public class ConstantLineCollection : Collection<ConstantLine>
    {
        public void AddRange(ConstantLine[] lines)
        {
            foreach (ConstantLine line in lines) Add(line);
        }
    }

    public abstract class Axis
    {
        public Range WholeRange { get; } = new Range();
        public Range VisualRange { get; } = new Range();
        public NumericScaleOptions NumericScaleOptions { get; } = new NumericScaleOptions();
        public DateTimeScaleOptions DateTimeScaleOptions { get; } = new DateTimeScaleOptions();
        public GridLines GridLines { get; } = new GridLines();
        public AxisLabel Label { get; } = new AxisLabel();
        public Tickmarks Tickmarks { get; } = new Tickmarks();
        public ConstantLineCollection ConstantLines { get; } = new ConstantLineCollection();
        public int MinorCount { get; set; } = 2;
        public DefaultBoolean Visibility { get; set; } = DefaultBoolean.Default;
        public string VisibleInPanesSerializable { get; set; } = string.Empty;

        internal double Min { get; private set; }
        internal double Max { get; private set; } = 1;

        /// <summary>Works out the shown range: the set limits, or the data's, with the side margins.</summary>
        internal void Fit(double dataMin, double dataMax)
        {
            double min, max;
            if (WholeRange.Auto || WholeRange.MinValue == null || WholeRange.MaxValue == null)
            {
                min = double.IsInfinity(dataMin) ? 0 : dataMin;
                max = double.IsInfinity(dataMax) ? 1 : dataMax;
                if (WholeRange.AlwaysShowZeroLevel) { min = Math.Min(min, 0); max = Math.Max(max, 0); }
                WholeRange.SetAutoValues(min, max);
            }
            else
            {
                min = Convert.ToDouble(WholeRange.MinValue);
                max = Convert.ToDouble(WholeRange.MaxValue);
            }
            if (max <= min) { min -= 0.5; max += 0.5; }
            double margin = WholeRange.AutoSideMargins ? (max - min) / 20 : WholeRange.SideMarginsValue;
            Min = min - margin;
            Max = max + margin;
        }

        /// <summary>The grid step: the custom alignment when set, else a round step giving about eight lines.</summary>
        internal double GridStep()
        {
            var options = NumericScaleOptions;
            if (!options.AutoGrid && options.GridAlignment == NumericGridAlignment.Custom && options.CustomGridAlignment > 0)
                return options.CustomGridAlignment;
            double raw = (Max - Min) / 8;
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double step = power;
            foreach (double factor in new[] { 1.0, 2.0, 5.0, 10.0 })
            {
                step = factor * power;
                if (step >= raw) break;
            }
            return step;
        }
    }

    public class AxisX : Axis
    {
    }

    public class AxisY : Axis
    {
    }
}
