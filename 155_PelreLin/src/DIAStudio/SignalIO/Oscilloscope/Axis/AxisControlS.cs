/*
 * Wraps one SciChart axis passed to the constructor and exposes its title, auto-range mode,
 * centring, label format, border, visibility and visible ranges through IAxisControl. The
 * constructor reads the axis's runtime type once and stores it as AxisType. Every range method
 * then branches on that value to turn its IComparable arguments into a DoubleRange, TimeSpanRange
 * or DateRange. Axes of any other kind get DefaultSetting, and for those the range methods throw.
 * Title, format, border and centring write straight through to the wrapped axis.
 */
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Oscilloscope.Axis;
using PelreLin.DranoVel.SignalIO.ValueConverter;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using System;
using System.Windows;

namespace PelreLin.DIAStudio.SignalIO.Oscilloscope.Axis
{
    public class AxisControlS : IAxisControl
    {
        /// <summary>
        /// Created on first use of AxisAutoRangeType, then reused by both its getter and its
        /// setter.
        /// </summary>
        private AutoRangeTypeToAutoRangeConverter cvt;
        private AxisBase axisBase;

        public string Title
        {
            get
            {
                return this.AxisInstance.AxisTitle;
            }
            set
            {
                this.AxisInstance.AxisTitle = value;
            }
        }

        /// <summary>
        /// Set only in the constructor; it picks the branch in SetLastVisible, SetVisibleRange and
        /// SetVisibleRangeLimit.
        /// </summary>
        public AxisType AxisType { get; private set; }

        public AutoRangeType AxisAutoRangeType
        {
            get
            {
                if (this.cvt == null)
                {
                    this.cvt = new AutoRangeTypeToAutoRangeConverter();
                }
                // ConvertBack maps SciChart's AutoRange value back into the AutoRangeType enum
                // used by callers.
                return (AutoRangeType)this.cvt.ConvertBack(AxisInstance.AutoRange, null, null, null);
            }
            set
            {
                if (this.cvt == null)
                {
                    this.cvt = new AutoRangeTypeToAutoRangeConverter();
                }
                this.AxisInstance.AutoRange = (AutoRange)this.cvt.Convert(value, null, null, null);

            }
        }

        public bool IsCenter
        {
            get
            {
                return this.axisBase.IsCenterAxis;
            }
            set
            {
                this.axisBase.IsCenterAxis = value;
            }
        }
        public string TextFormatting
        {
            get { return this.AxisInstance.TextFormatting; }
            set { this.AxisInstance.TextFormatting = value; }
        }

        public Thickness AxisBorderThickness
        {
            get
            {
                return this.AxisInstance.BorderThickness;
            }
            set
            {
                this.AxisInstance.BorderThickness = value;
            }
        }

        public AxisBase AxisInstance
        {
            get
            {
                return this.axisBase;
            }
        }

        public AxisControlS(AxisBase axisBase)
        {
            this.axisBase = axisBase;
            // The first matching type test wins; an axis matching none of these three falls to
            // DefaultSetting.
            if (axisBase is NumericAxis)
            {
                this.AxisType = AxisType.Numerical;
            }
            else if (axisBase is TimeSpanAxis)
            {
                this.AxisType = AxisType.TimeSpan;
            }
            else if (axisBase is DateTimeAxis)
            {
                this.AxisType = AxisType.DateTime;
            }
            else this.AxisType = AxisType.DefaultSetting;
        }

        public void SetVisible(bool isShow)
        {
            // Does nothing when the constructor was given no axis.
            if (this.AxisInstance == null) return;
            // Labels and major ticks follow isShow together with the axis visibility.
            this.AxisInstance.DrawLabels = isShow;
            this.AxisInstance.DrawMajorTicks = isShow;
            this.AxisInstance.DrawMajorTicks = isShow;
            if (isShow)
            {
                this.AxisInstance.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.AxisInstance.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Runs a layout pass so the new visibility takes effect at once.
            this.AxisInstance.UpdateLayout();
        }
        /// <summary>
        /// 設定X 軸顯示之最後一筆值 , 及最後一筆值要顯示在坐標軸上的最右邊，所在最小值=最後一筆值- 目前坐標的範圍(ex: 0.5~10秒範圍 , )
        /// </summary>
        /// <param name="lastValue">最後一筆值</param>
        public void SetLastVisible(System.IComparable lastValue)
        {
            // Keeps the current visible width and slides the window so lastValue sits at the right
            // edge; for a range of 0.5 to 10 (width 9.5) and a double lastValue of 20, the result
            // is 10.5 to 20.
            switch (AxisType)
            {
                case AxisType.Numerical:
                    double last = 0, diff = 0;
                    // A numeric lastValue that is neither double nor Int32 leaves both last and
                    // diff at 0, giving a range of 0 to 0.
                    if (lastValue is double)
                    {
                        double v = (double)lastValue;
                        last = v;
                        diff = (double)this.AxisInstance.VisibleRange.Diff;
                    }
                    if (lastValue is Int32)
                    {
                        Int32 v = (Int32)lastValue;
                        last = v;
                        // The width is cut to a whole number here: a width of 9.5 becomes 9, so an
                        // Int32 lastValue of 20 gives 11 to 20.
                        diff = (Int32)(double)this.AxisInstance.VisibleRange.Diff;
                    }
                    this.AxisInstance.VisibleRange = new DoubleRange(last - diff, last);
                    break;
                case AxisType.TimeSpan:
                    // lastValue must be a TimeSpan; any other type makes the cast throw.
                    this.AxisInstance.VisibleRange = new TimeSpanRange((TimeSpan)lastValue - (TimeSpan)this.AxisInstance.VisibleRange.Diff, (TimeSpan)lastValue);
                    break;
                case AxisType.DateTime:
                    // A DateTime axis measures its width as a TimeSpan, which is subtracted from
                    // the DateTime lastValue.
                    this.AxisInstance.VisibleRange = new DateRange((DateTime)lastValue - (TimeSpan)this.AxisInstance.VisibleRange.Diff, (DateTime)lastValue);
                    break;
                default:
                    // Reached for DefaultSetting axes.
                    throw new Exception("");
            }
        }

        public void SetVisibleRange(System.IComparable min, System.IComparable max)
        {
            if (this.AxisType == AxisType.Numerical)
            {
                // Only double and Int32 arguments are read; an argument of any other type leaves
                // its endpoint at 0.
                double d2 = 0, d1 = 0;
                if (min is double)
                {
                    double v = (double)min;
                    d1 = v;
                }
                if (max is double)
                {
                    double v = (double)max;
                    d2 = v;
                }
                if (min is Int32)
                {
                    Int32 v = (Int32)min;
                    d1 = v;
                }
                if (max is Int32)
                {
                    Int32 v = (Int32)max;
                    d2 = v;
                }
                // min and max are used in the order given and are not swapped.
                this.AxisInstance.VisibleRange = new DoubleRange(d1, d2);
            }
            else if (this.AxisType == AxisType.TimeSpan)
            {
                // A null or wrongly typed argument makes these casts throw.
                this.AxisInstance.VisibleRange = new TimeSpanRange((TimeSpan)min, (TimeSpan)max);
            }
            else if (this.AxisType == AxisType.DateTime)
            {
                this.AxisInstance.VisibleRange = new DateRange((DateTime)min, (DateTime)max);
            }
            else
            {
                throw new Exception("");
            }
        }

        /// <summary>
        /// 放大縮小的 X 軸Range 需要先將axisBase.AutoRange = AutoRange.Never; 設定成Never 否則，下列Code 執行完會變成在min , max 範圍中
        /// </summary>
        public void SetVisibleRangeLimit(System.IComparable min, System.IComparable max)
        {
            if (this.AxisType == AxisType.Numerical)
            {
                double d2 = 0, d1 = 0;
                if (min is double)
                {
                    double v = (double)min;
                    d1 = v;
                }
                if (max is double)
                {
                    double v = (double)max;
                    d2 = v;
                }
                if (min is Int32)
                {
                    Int32 v = (Int32)min;
                    d1 = v;
                }
                if (max is Int32)
                {
                    Int32 v = (Int32)max;
                    d2 = v;
                }
                // If either bound is null, the limit is cleared and the values in d1 and d2 are
                // not used.
                this.axisBase.VisibleRangeLimit = (min != null && max != null) ? new DoubleRange(d1, d2) : null;
            }
            else if (this.AxisType == AxisType.TimeSpan)
            {
                // The null test runs before the casts, so null bounds clear the limit without
                // throwing.
                this.axisBase.VisibleRangeLimit = (min != null && max != null) ? new TimeSpanRange((TimeSpan)min, (TimeSpan)max) : null;
            }
            else if (this.AxisType == AxisType.DateTime)
            {
                this.axisBase.VisibleRangeLimit = (min != null && max != null) ? new DateRange((DateTime)min, (DateTime)max) : null;
            }
            else
            {
                // Reached for DefaultSetting axes.
                throw new Exception("");
            }
        }

    }
}
