/*
 * Keeps one plotted trace of an oscilloscope view: each sample is stored twice in fixed-size ring
 * buffers, raw in rawPoints and, after reinterpretation through the selected display type, in
 * points, which feeds the line graph. The first channel built with no parent draws on the main
 * plotter and owns the base X and Y scales. Every later channel draws on its own InjectedPlotter
 * and maps the parent's scale range onto its own, offset by a number of divisions. Statistics and
 * cursor lookups read rawPoints and convert each value at read time, so changing DWordDisplayType
 * affects them at once but leaves already plotted points unchanged.
 */
using ScopeIPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.Common;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;

namespace OscilloscopeBase.Model
{
    public class ScopeChannel
    {
        public enum ScopeChannelType { ScopeChannelBool, ScopeChannelNumeric, digital = ScopeChannelBool, analog = ScopeChannelNumeric, BoolType = ScopeChannelBool, DoubleType = ScopeChannelNumeric }
        public enum DisplaySelectableDataTypes { DefaultSelfType, BOOL, WORD, DWORD, LWORD, INT, DINT, LINT, REAL, LREAL }
        /// <summary>
        /// Capacity of both ring buffers, and the dot count at which MaxCapacityIsFull turns true.
        /// </summary>
        public static int MONITOR_DOT_COUNT = 202;

        /// <summary>
        /// Null for the root channel; IsParent and every scale or transform method branch on it.
        /// </summary>
        private ScopeChannel parent = null;
        private InjectedPlotter scopePlotter = null;
        private DisplaySelectableDataTypes dWordDisplayType = DisplaySelectableDataTypes.DefaultSelfType;

        private ScopeChannelType channelType = ScopeChannelType.ScopeChannelBool;

        /// <summary>
        /// Plotted values, already converted by ConvertToSelectedDataType when added; the line
        /// graph's data source enumerates this buffer.
        /// </summary>
        private RingArray<Point> points = null;
        private RingArray<Point> rawPoints = null;                // raw points ...
        private ScopeAxisScale yScale = null;
        private ScopeAxisScale xScale = null;
        private AvailableHorizAxis usingHorizAxis = AvailableHorizAxis.IntegerAxis;
        private LineGraph lG = null;
        /// <summary>
        /// Static, so the counter is shared by all channels; each GetNewChannelName call yields the
        /// next name, such as "Ch1" then "Ch2".
        /// </summary>
        private static short channelIdx = 1;
        /// <summary>
        /// Counts added dots, goes down on PopOnePoint and goes back to 0 on ClearDots; it is
        /// separate from the buffer counts.
        /// </summary>
        private int dotCounter = 0;

        private static string GetNewChannelName()
        {
            return "Ch" + channelIdx++;
        }

        public DisplaySelectableDataTypes DWordDisplayType
        {
            set { dWordDisplayType = value; }
            get { return dWordDisplayType; }
        }

        public ScopeChannelType ChannelType
        {
            get { return channelType; }
        }

        public double MaxValue
        {
            get
            {
                // Without this check Max would throw on an empty sequence; an empty channel
                // reports 0.0 instead.
                if (HasPoints)
                    return rawPoints.Max(p => ConvertToSelectedDataType(dWordDisplayType, p.Y));
                else
                    return 0.0;
            }
        }

        public double MinValue
        {
            get
            {
                if (HasPoints)
                    return rawPoints.Min(p => ConvertToSelectedDataType(dWordDisplayType, p.Y));
                else
                    return 0.0;
            }
        }

        public double SumValue
        {
            get
            {
                if (HasPoints)
                    return rawPoints.Sum(p => ConvertToSelectedDataType(dWordDisplayType, p.Y));
                else
                    return 0.0;
            }
        }

        public double AvgValue
        {
            get
            {
                // Average of the converted raw values; for example, raw 1, 2 and 6 with
                // DefaultSelfType give 9 / 3 = 3.
                if (HasPoints)
                    return rawPoints.Sum(p => ConvertToSelectedDataType(dWordDisplayType, p.Y)) / rawPoints.Count;
                else
                    return 0.0;
            }
        }

        public bool HasPoints
        {
            get { return rawPoints.Count > 0; }
        }

        public int ChannelNo { set; get; }

        /// <summary>
        /// The name a channel is found by in ScopeChannelMgr's name-based calls.
        /// </summary>
        public string Name { set; get; }

        public bool IsParent
        {
            get { return (parent == null); }
        }

        public bool MaxCapacityIsFull
        {
            get { return dotCounter >= MONITOR_DOT_COUNT; }
        }

        public ScopeChannel(ChartPlotter plotter, 
                            ScopeChannel parent, 
                            ScopeChannelType channelType, 
                            int channelNo, 
                            AvailableHorizAxis horizontalAxisType, 
                            Color lineGraphColor)
        {
            // Both buffers share the same capacity and receive the same X values, so the raw and
            // the plotted sequences stay aligned.
            points = new RingArray<Point>(MONITOR_DOT_COUNT);
            rawPoints = new RingArray<Point>(MONITOR_DOT_COUNT);
            var dataSource = new EnumerableDataSource<Point>(points);
            dataSource.SetXYMapping(p => p);

            this.usingHorizAxis = horizontalAxisType;
            this.parent = parent;
            this.ChannelNo = channelNo;

            scopePlotter = new InjectedPlotter();
            plotter.Children.Add(scopePlotter);
            
            // A root channel gets scales with no base and draws a fixed green line marked as a
            // virtual reference, ignoring lineGraphColor.
            if (this.IsParent)
            {
                // the first line graph is the root (parent) ...
                yScale = new ScopeAxisScale(null);
                xScale = new ScopeAxisScale(null);
                var tmpLineGraph = plotter.AddLineGraph(dataSource, Colors.Green, 2, "Channel_" + ChannelNo);    
                tmpLineGraph.IsVirtualReference = true;
                LG = tmpLineGraph;
            }
            else
            {
                // Child scales are built on the parent's scales, and the vertical transform is
                // applied at once so the trace starts at its own offset.
                yScale = new ScopeAxisScale(this.parent.GetYScale());
                xScale = new ScopeAxisScale(this.parent.GetXScale());
                LG = scopePlotter.AddLineGraph(dataSource, lineGraphColor, 2, "Channel_" + ChannelNo);
                UpdVerticalTransform();
            }
            this.channelType = channelType;
            dotCounter = 0;
        }

        public LineGraph LG
        {
            set { lG = value; }
            get { return lG; }
        }

        public void UpdateChannelConfig()
        {
            // Replaces both buffers and rebinds the line graph, which drops every stored dot;
            // dotCounter keeps its value.
            points = new RingArray<Point>(MONITOR_DOT_COUNT);
            rawPoints = new RingArray<Point>(MONITOR_DOT_COUNT);
            var dataSource = new EnumerableDataSource<Point>(points);
            dataSource.SetXYMapping(p => p);
            LG.DataSource = dataSource;
        }

        public InjectedPlotter ScopePlotter
        {
            get { return scopePlotter; }
        }

        public int GetDotCnt()
        {
            return rawPoints.Count;
        }

        /// <summary>
        /// Truncates the value to a long, takes its little-endian bytes and reinterprets the low
        /// bytes as the chosen type; for example, 65535 with INT or WORD gives bytes FF FF, read as
        /// Int16 -1. REAL and LREAL reinterpret the bits as float or double. DefaultSelfType and
        /// BOOL return the value unchanged, fraction included.
        /// </summary>
        public static double ConvertToSelectedDataType(DisplaySelectableDataTypes dataType, double originYValue)
        {
            if (dataType != DisplaySelectableDataTypes.DefaultSelfType &&
                dataType != DisplaySelectableDataTypes.BOOL)
            {
                byte[] bytes = BitConverter.GetBytes((long)originYValue);
                if (dataType == DisplaySelectableDataTypes.INT ||
                    dataType == DisplaySelectableDataTypes.WORD)
                    originYValue = BitConverter.ToInt16(bytes, 0);
                else if (dataType == DisplaySelectableDataTypes.DINT ||
                         dataType == DisplaySelectableDataTypes.DWORD)
                    originYValue = BitConverter.ToInt32(bytes, 0);
                else if (dataType == DisplaySelectableDataTypes.LINT ||
                         dataType == DisplaySelectableDataTypes.LWORD)
                    originYValue = BitConverter.ToInt64(bytes, 0);
                else if (dataType == DisplaySelectableDataTypes.REAL)
                    originYValue = BitConverter.ToSingle(bytes, 0);
                else if (dataType == DisplaySelectableDataTypes.LREAL)
                    originYValue = BitConverter.ToDouble(bytes, 0);
            }
            return originYValue;
        }

        /// <summary>
        /// Returns the converted Y of the first raw point whose X lies within 0.5 of x, so on an
        /// integer axis x = 3.4 picks the dot at X = 3. It throws when no dot matches.
        /// </summary>
        public double GetYValueByHorizIntAxis(double x)
        {
            var found = from p in rawPoints
                        select p into tp                        
                        where Math.Abs(tp.X - x) < 0.5
                        select tp;
            foreach (var point in found)
            {
                return ConvertToSelectedDataType(dWordDisplayType, point.Y);
            }
            throw new Exception("not matched ...");
        }

        /// <summary>
        /// Converts both the cursor and each stored X to DateTime, keeps dots within one second of
        /// the cursor, and returns the closest one; it throws when none is that close.
        /// </summary>
        public double GetYValueByHorizTimeAxis(double xTimeFromTimeAxis)
        {
            var dateAxis = new HorizontalDateTimeAxis();
            var tmpDateTime = dateAxis.ConvertFromDouble(xTimeFromTimeAxis);
            var found = from p in rawPoints
                        select p into tp
                        where Math.Abs((dateAxis.ConvertFromDouble(tp.X) - tmpDateTime).TotalMilliseconds) < 1000.0
                        orderby Math.Abs((dateAxis.ConvertFromDouble(tp.X) - tmpDateTime).TotalMilliseconds)
                        select tp;

            foreach (var point in found)
            {
                return ConvertToSelectedDataType(dWordDisplayType, point.Y);
            }
            throw new Exception("not matched ...");
        }

        public void AddOneDot(bool withTimeXAxisValue, double timeXAxisValue, double y)
        {
            double x = 0.0;
            if (this.usingHorizAxis == AvailableHorizAxis.IntegerAxis)
            {
                // On the integer axis, numbering continues from the last stored X, so X = 7 gives
                // 8; an empty buffer after ClearDots gives dotCounter + 1 = 1.
                x = rawPoints.Count > 0 ? rawPoints.Last().X + 1 : dotCounter + 1;
            }
            else if (this.usingHorizAxis == AvailableHorizAxis.DateTimeAxis)
            {
                var dateAxis = new HorizontalDateTimeAxis();
                x = dateAxis.ConvertToDouble(System.DateTime.Now);
                x = timeXAxisValue;
            }
            // When the axis is neither integer nor date-time, x stays 0.0.
            this.AddOneDot(x, y);
        }
        /// <summary>
        /// Adds one dot after the last one, at the next dot number or the current time.
        /// </summary>
        public void AddOneDot(double y)
        {
            this.AddOneDot(false, new HorizontalDateTimeAxis().ConvertToDouble(System.DateTime.Now), y);
        }

        /// <summary>
        /// The raw point keeps the unconverted Y for later display-type changes and statistics,
        /// while only the converted Y is plotted. The counter wraps at int.MaxValue instead of
        /// overflowing.
        /// </summary>
        public void AddOneDot(double x, double y)
        {
            this.rawPoints.Add(new Point(x, y));

            y = ConvertToSelectedDataType(dWordDisplayType, y);
            points.Add(new Point(x, y));

            dotCounter = (dotCounter + 1) % int.MaxValue;
        }


        /// <summary>
        /// Point is a value type, so setting p.Y changes only the local copy and leaves ptList
        /// untouched for the raw buffer.
        /// </summary>
        public void AddDots(List<Point> ptList)
        {
            this.rawPoints.AddPart(ptList);

            List<Point> newPointList = new List<Point>();
            for (int i = 0; i < ptList.Count; i++)
            {
                Point p = ptList[i];
                p.Y = ConvertToSelectedDataType(dWordDisplayType, p.Y);
                newPointList.Add(p);
                dotCounter = (dotCounter + 1) % int.MaxValue;
            }
            points.AddPart(newPointList);
        }

        /// <summary>
        /// Drops the oldest dot from both buffers so they stay aligned; the returned point is a
        /// default Point, not the removed one.
        /// </summary>
        public Point PopOnePoint()
        {
            points.RemoveAt(0);
            rawPoints.RemoveAt(0);
            this.dotCounter--;
            return new Point();
        }

        public List<Point> GetOriginalPoints()
        {
            List<Point> retPoint = new List<Point>();
            foreach (var v in rawPoints)
            {
                retPoint.Add(new Point(v.X, v.Y));
            }
            return retPoint;
        }

        /// <summary>
        /// Only re-applies the vertical transform; the given points are not read.
        /// </summary>
        public void Redraw(List<Point> originPoints)
        {
            UpdVerticalTransform();
        }

        public void ClearDots()
        {
            points.Clear();
            rawPoints.Clear();
            dotCounter = 0;
        }

        /// <summary>
        /// Stores the ratio of the two inputs, for example div 10 with tickSize 2 gives 5; the root
        /// channel ignores these setters because it keeps the base scale.
        /// </summary>
        public void SetYDiv(double div, double tickSize)
        {
            if (!IsParent)
            {
                yScale.Div = div / tickSize;
                UpdVerticalTransform();
            }
        }

        public void SetYShiftDivs(int shiftDivs)
        {
            if (!IsParent)
            {
                yScale.ShiftDivs = shiftDivs;
                UpdVerticalTransform();
            }
        }

        public void SetXDiv(int div, int tickSize)
        {
            if (!IsParent)
            {
                xScale.Div = (double)div / (double)tickSize;
                UpdHorizontalTransform();
            }
        }

        private void UpdVerticalTransform()
        {
            if (!IsParent)
            {
                // Offset in Y units equals shift divisions times division size times the global
                // tick span; for example, ShiftDivs 2, Div 5 and span 1 give 10. The child's range
                // is moved by that amount against the parent's fixed range.
                double delta = (this.yScale.ShiftDivs) * (this.yScale.Div) * NumericTicksProvider.ScopeSpan;
                this.scopePlotter.SetVerticalTransform(parent.GetYScale().TransformMin,
                                                        this.yScale.TransformMin - delta,
                                                        parent.GetYScale().TransformMax,
                                                        this.yScale.TransformMax - delta);
            }
        }

        private void UpdHorizontalTransform()
        {
            if (!IsParent)
            {
                scopePlotter.SetHorizontalTransform(parent.GetXScale().TransformMin,
                                                    xScale.TransformMin,
                                                    parent.GetXScale().TransformMax,
                                                    xScale.TransformMax);
            }
        }

        public ScopeAxisScale GetYScale()
        {
            return yScale;
        }

        public ScopeAxisScale GetXScale()
        {
            return xScale;
        }

        /// <summary>
        /// Scales by the ratio of the parent's TransformMax to this channel's; for example, parent
        /// 100 and child 10 turn a child range of 2 into 20. A root channel uses its own maximum,
        /// so the ratio is 1.
        /// </summary>
        public double ToParentYAxisScale(double childValue)
        {
            double parentTransformMax = this.parent == null ? yScale.TransformMax : parent.GetYScale().TransformMax;
            return (parentTransformMax / yScale.TransformMax) * childValue;
        }

        /// <summary>
        /// Inverse of ToParentYAxisScale; with the same numbers, a parent value of 20 becomes 2.
        /// </summary>
        public double ToChildYAxisScale(double parentValue)
        {
            double parentTransformMax = this.parent == null ? yScale.TransformMax : parent.GetYScale().TransformMax;
            return (yScale.TransformMax / parentTransformMax) * parentValue;
        }

        public double ToTransformedXValue(double xValue)
        {
            double ret = xScale.Div * xValue;
            return ret;
        }
    }
}
