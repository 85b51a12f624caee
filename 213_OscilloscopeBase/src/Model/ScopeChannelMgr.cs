/*
 * Owns the channels drawn on one ChartPlotter: the pool always starts with the root channel at
 * index 0, made in the constructor and again by Reset, and child channels follow in the order they
 * were added. Children can be added and found by number or by name, and removing one also detaches
 * its InjectedPlotter. The horizontal-axis setter swaps the plotter's main axis for the whole
 * pool. The auto separate and merge methods compute each child's ShiftDivs from its value range,
 * store it in the child's Y scale and return it in a Hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;

using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;


namespace OscilloscopeBase.Model
{
    public class ScopeChannelMgr
    {
        /// <summary>
        /// Number given to the root channel, kept apart from the child numbers that name-based
        /// adding counts up from 1.
        /// </summary>
        public const int ParentChannelNo = 0x7fffffff;
        public delegate void SetDisplayRect(double yMin, double yMax);

        public event SetDisplayRect SetDisplayViewport;

        private AvailableHorizAxis usingHorizAxis = AvailableHorizAxis.IntegerAxis;
        private ChartPlotter plotter = null;
        private List<ScopeChannel> pool = null;
        private ScopeChannel parentChannel = null;

        public ScopeChannelMgr(ChartPlotter plotter, AvailableHorizAxis _usingHorizAxis = AvailableHorizAxis.IntegerAxis)
        {
            this.plotter = plotter;
            pool = new List<ScopeChannel>();

            UsingHorizAxis = _usingHorizAxis;
            // The axis is set while the pool is still empty, so the setter only replaces the
            // plotter's axis; the root channel then goes to index 0.
            parentChannel = new ScopeChannel(this.plotter, null, ScopeChannel.ScopeChannelType.ScopeChannelNumeric, ParentChannelNo, usingHorizAxis, Colors.YellowGreen);
            pool.Add(parentChannel); 
        }

        public AvailableHorizAxis UsingHorizAxis
        {
            set 
            { 
                usingHorizAxis = value;
                if (usingHorizAxis == AvailableHorizAxis.IntegerAxis)
                {
                    plotter.MainHorizontalAxis = new HorizontalIntegerAxis();
                    foreach (var v in pool)
                    {
                        // Every channel creates its line graph's source as
                        // EnumerableDataSource<Point>, which is what makes this cast hold.
                        EnumerableDataSource<Point> dataSource = (EnumerableDataSource<Point>)v.LG.DataSource;
                        dataSource.SetXMapping(x => x.X);
                    }
                }
                else if (usingHorizAxis == AvailableHorizAxis.DateTimeAxis)
                {
                    var dateAxis = new HorizontalDateTimeAxis();
                    plotter.MainHorizontalAxis = dateAxis;
                    foreach (var v in pool)
                    {
                        EnumerableDataSource<Point> dataSource = (EnumerableDataSource<Point>)v.LG.DataSource;
                        dataSource.SetXMapping(x => x.X);
                    }
                }
            }
            get
            {
                return usingHorizAxis;
            }
        }

        public ChartPlotter Plotter
        {
            get { return plotter; }
        }

        public List<ScopeChannel> Pool
        {
            get{ return pool;}
        }

        public ScopeChannel AddOneChannel(ScopeChannel.ScopeChannelType channelType, int channelNo, Color lineColor)
        {
            ScopeChannel tmp = new ScopeChannel(plotter, parentChannel, channelType, channelNo, usingHorizAxis, lineColor);
            pool.Add(tmp);
            return tmp;
        }

        /// <summary>
        /// Names of the channels in the name-based calls.
        /// </summary>
        public static class ChannelNames
        {
            public const string ParentChannel = "ParentChannel";
        }

        private int lastChannelNo = 0;

        /// <summary>
        /// Adds a channel found by its name; it takes the next channel number.
        /// </summary>
        public ScopeChannel AddOneChannel(ScopeChannel.ScopeChannelType channelType, string channelName, Color lineColor)
        {
            // Names map onto numbers here: the first named channel gets number 1, the next 2, and
            // so on.
            ScopeChannel channel = AddOneChannel(channelType, ++lastChannelNo, lineColor);
            channel.Name = channelName;
            return channel;
        }

        public ScopeChannel FindChannel(string channelName)
        {
            // The reserved name returns the root channel, which has no Name of its own; for other
            // names, duplicates resolve to the first match in pool order.
            return channelName == ChannelNames.ParentChannel ? parentChannel : pool.Find(c => c.Name == channelName);
        }

        public void RemoveChannel(string channelName)
        {
            ScopeChannel channel = FindChannel(channelName);
            if (channel != null)
                RemoveChannel(channel.ChannelNo);
        }

        public ScopeChannel FindChannel(int channelNo)
        {
            for (int i = 0; i < pool.Count; i++)
            {
                var chnl = pool[i];
                if (chnl.ChannelNo == channelNo)
                    return chnl;
            }
            return null;
        }

        /// <summary>
        /// Returns the first child channel, pool index 1, or null when only the root channel
        /// exists.
        /// </summary>
        public ScopeChannel FindEachChannel()
        {
            if(pool.Count > 1)
            {
                return pool[1];
            }
            else
            {
                return null;
            }
        }

        public void RemoveChannel(int channelNo)
        {
            ScopeChannel rv = FindChannel(channelNo);
            if (rv != null)
            {
                // The child's InjectedPlotter is cleared and detached before the channel leaves
                // the pool, so its trace disappears from the chart.
                rv.ScopePlotter.RemoveUserElements();
                plotter.Children.Remove(rv.ScopePlotter);
                pool.Remove(rv);
            }
        }

        public void UpdateAllScopeChannelConfig()
        {
            if (pool != null)
            {
                foreach (var v in pool)
                {
                    v.UpdateChannelConfig();
                }
            }
        }

        public void SetXDivSpan(double divSpan)
        {
            // These setters write static fields of the tick and label providers, so they affect
            // every plotter in the process, not only this manager's.
            GenericLabelProvider<int>.ScopeSpan = divSpan;
        }

        public int GetXDivSpan()
        {
            return IntegerTicksProvider.ScopeStep;
        }

        public void SetYDivSpan(double divSpan, bool usingBoolYAxis = false)
        {
            ExponentialLabelProvider.ScopeSpan = divSpan;
			ExponentialLabelProvider.UsingBoolAxis = usingBoolYAxis;
        }

        public List<Point>[] GetOriginChannelPoints()
        {
            // The array index matches the pool index, so element 0 always holds the root channel's
            // points.
            List<Point>[] lp = new List<Point>[pool.Count];
            for (int i = 0; i < pool.Count; i++)
            {
                var v = pool[i];
                lp[i] = v.GetOriginalPoints();
            }
            return lp;
        }

        public void RedrawChart()
        {
            var originPoints = GetOriginChannelPoints();

            // Nothing is redrawn until at least one child exists and the first child holds points.
            if (originPoints.Length <= 1 || originPoints[1].Count == 0)
                return;

            for (int i = 0; i < pool.Count; i++)
            {
                var v = pool[i];
                if (!v.IsParent)
                    v.Redraw(originPoints[i]);
            }
        }

        public Hashtable AutoSeparateChannels()
        {
            var span = NumericTicksProvider.ScopeSpan;
            // A zero tick span would divide by zero in the shift computation, so 1.0 is used
            // instead.
            if (span == 0.0) span = 1.0;
            double sumOfMaximum = 0.0;
            for (int i = 0; i < pool.Count; i ++)
            {
                var v = pool[i];
                if (v != parentChannel)
                {
                    // Each child reserves its value range, in parent units, plus one parent
                    // division of gap.
                    sumOfMaximum += v.ToParentYAxisScale(v.MaxValue - v.MinValue);
                    sumOfMaximum += 1.0 * parentChannel.GetYScale().Div * span;
                }
            }
            var retHash = new Hashtable();
            
            // Stacking applies only with two or more children; with fewer the Hashtable comes back
            // empty.
            if (pool.Count > 2)
            {
                for (int j = 0; j < pool.Count; j++)
                {
                    var v = pool[j];
                    if (v != parentChannel)
                    {
                        var chkVal = v.ToChildYAxisScale(sumOfMaximum);
                        var minVal = v.MaxValue;
                        // Pool order decides stacking: the remaining reserved height sets each
                        // child's shift, then its own share is subtracted. For example, two
                        // children with range 0..10, scale ratio 1 and Div, span and parent Div
                        // all 1 give a total of 22: the first gets ceil((22 - 10) / 1) = 12, then
                        // the total drops to 11 and the second gets 1.
                        var shiftDivs = (int)Math.Ceiling((chkVal - minVal) / (v.GetYScale().Div * span));
                        retHash.Add(v, shiftDivs);
                        // Only the scale is updated here, so the new offset is drawn on the next
                        // vertical transform update, such as Redraw or SetYDiv.
                        v.GetYScale().ShiftDivs = shiftDivs;
                        sumOfMaximum -= v.ToParentYAxisScale(v.MaxValue - v.MinValue);
                        sumOfMaximum -= 1.0 * parentChannel.GetYScale().Div * span;
                    }
                }
            }
            return retHash;
        }

        public Hashtable AutoMergeChannels()
        {
            var span = NumericTicksProvider.ScopeSpan;
            if (span == 0.0) span = 1.0;
            var retHash = new Hashtable();
            if (pool.Count > 2)
            {
                for (int j = 0; j < pool.Count; j++)
                {
                    var v = pool[j];
                    if (v != parentChannel)
                    {
                        var midTransformedCenter = (v.MaxValue - v.MinValue) / 2.0;
                        var minVal = v.MaxValue;
                        // For example, a child with max 10, min 0, Div 1 and span 1 gets ceil((5 -
                        // 10) / 1) = -5 divisions.
                        var shiftDivs = (int)Math.Ceiling((midTransformedCenter - minVal) / (v.GetYScale().Div * span));

                        retHash.Add(v, shiftDivs);
                        v.GetYScale().ShiftDivs = shiftDivs;
                    }
                }
            }
            return retHash;
        }

        public void ClearAllChannels()
        {
            foreach (var ele in pool)
            {
                ele.ClearDots();
            }
        }

        public void Reset()
        {
            ClearAllChannels();
            pool.Clear();
            // Removes every InjectedPlotter, including the root's, before a new root channel is
            // built and placed back at index 0.
            plotter.Children.RemoveAll(typeof(InjectedPlotter));
            parentChannel = new ScopeChannel(plotter, null, ScopeChannel.ScopeChannelType.ScopeChannelNumeric, ParentChannelNo, usingHorizAxis, Colors.YellowGreen);
            pool.Add(parentChannel);

        }
    }
}
