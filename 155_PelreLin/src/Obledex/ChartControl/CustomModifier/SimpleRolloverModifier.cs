/*
 * Extends the chart's rollover modifier to draw its own dots and value labels on the modifier
 * overlay, but only for line series flagged through their ToolTip. In free mode, each mouse move
 * hit-tests every series at the cursor's X position and draws a marker at each hit. It stores the
 * hit's data index in TrackingMarkerIndex and publishes a ChartDataFollowInfo. When nothing is
 * hit, the index becomes -1 and the overlay is cleared. In lock mode, mouse moves, mouse leave and
 * every surface render redraw markers at TrackingMarkerLockIndex, converting data values to pixels
 * through the series' current render pass. Each drawn element is tagged with the modifier's type,
 * so ClearModifierSurface can remove exactly those before each redraw.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Numerics.CoordinateCalculators;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Utility.Mouse;
using SciChart.Drawing;

namespace Obledex.ChartControl.CustomModifier
{
    using PelreLin.DranoVel.SignalIO;
    using PelreLin.DranoVel.UIFramework;

    /// <summary>
    /// A rollover modifier which marks the hovered points of the selected line series and paints their values next to them.
    /// </summary>
    public class SimpleRolloverModifier : RolloverModifier
    {
        /// <summary>
        /// Fills the label background. Its change callback is empty, so a new brush only affects
        /// labels built after the change.
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty =
            DependencyProperty.Register(
                "LineBrush", 
                typeof (Brush), 
                typeof (SimpleRolloverModifier), 
                new PropertyMetadata(new SolidColorBrush(Colors.LimeGreen), OnLineBrushChanged));

        /// <summary>
        /// Used for both the label text and the label border.
        /// </summary>
        public static readonly DependencyProperty TextForegroundProperty =
            DependencyProperty.Register(
                "TextForeground",
                typeof(Brush),
                typeof(SimpleRolloverModifier),
                new PropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Every change of this value runs OnTrackingMarkerIndexChanged. The value -1 clears the
        /// overlay.
        /// </summary>
        public static readonly DependencyProperty TrackingMarkerIndexProperty =
            DependencyProperty.Register(
                "TrackingMarkerIndex",
                typeof(int),
                typeof(SimpleRolloverModifier),
                new FrameworkPropertyMetadata(0, OnTrackingMarkerIndexChanged)
                );

        /// <summary>
        /// When true, mouse move, mouse leave and render all draw at TrackingMarkerLockIndex
        /// instead of following the cursor.
        /// </summary>
        public static readonly DependencyProperty TrackingMarkerLockProperty =
            DependencyProperty.Register(
                "TrackingMarkerLock",
                typeof(bool),
                typeof(SimpleRolloverModifier),
                new PropertyMetadata(false)
                );

        public static readonly DependencyProperty TrackingMarkerLockIndexProperty =
            DependencyProperty.Register(
                "TrackingMarkerLockIndex",
                typeof(int),
                typeof(SimpleRolloverModifier),
                new PropertyMetadata(0)
                );

        /// <summary>
        /// Index of the last free-mode hit. OnTrackingMarkerIndexChanged compares against it to
        /// skip a redraw when the index is unchanged.
        /// </summary>
        private int _oldTrackingMarkerIndex;
        private ChartDataFollowInfo _chartDataFollowInfo;

        public ChartDataFollowInfo ChartDataFollowInfo
        {
            get
            {
                return _chartDataFollowInfo;
            }
            set
            {
                _chartDataFollowInfo = value;
                // Raises a change notification so bindings pick up each new snapshot.
                OnPropertyChanged("ChartDataFollowInfo");
            }
        }

        public Brush TextForeground //for title and value
        {
            get { return (Brush)GetValue(TextForegroundProperty); }
            set { SetValue(TextForegroundProperty, value); }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleRolloverModifier" /> class.
        /// </summary>
        public SimpleRolloverModifier()
        {
            // Base rollover options. The base class still draws its vertical line alongside the
            // custom markers.
            ShowTooltipOn = ShowTooltipOptions.MouseOver;
            SourceMode = SourceMode.AllVisibleSeries;
            IsEnabled = true;
            DrawVerticalLine = true;
        }

        public Brush LineBrush //for indicator line
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        public int TrackingMarkerIndex //for MouseOver mode
        {
            get { return (int)GetValue(TrackingMarkerIndexProperty); }
            set { SetValue(TrackingMarkerIndexProperty, value); }
        }

        public bool TrackingMarkerLock //for Lock mode
        {
            get { return (bool)GetValue(TrackingMarkerLockProperty); }
            set { SetValue(TrackingMarkerLockProperty, value); }
        }

        public int TrackingMarkerLockIndex //for Lock mode
        {
            get { return (int)GetValue(TrackingMarkerLockIndexProperty); }
            set { SetValue(TrackingMarkerLockIndexProperty, value); }
        }

        /// <summary>
        /// Overridden to redraw the locked markers after each render
        /// </summary>
        public override void OnParentSurfaceRendered(SciChartRenderedMessage e)
        {
            base.OnParentSurfaceRendered(e);

            // Locked marker positions come from the current render pass, so after a render that
            // changes the axes (such as a zoom or pan) they must be recomputed or they would stay
            // at stale pixels.
            if (TrackingMarkerLock)
            {
                OnTrackingMarkerIndexChanged(TrackingMarkerLockIndex, true);
            }
        }

        /// <summary>
        /// Overridden to handle the OnMouseMove event
        /// </summary>
        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            base.OnModifierMouseMove(e);

            if (TrackingMarkerLock)
            {
                OnTrackingMarkerIndexChanged(TrackingMarkerLockIndex, true);
            }
            else
            {
                var seriesList = ParentSurface.RenderableSeries;
                // Hit testing uses modifier-surface coordinates, which are the same coordinates
                // the Canvas positions below are set in.
                var mousePoint = GetPointRelativeTo(e.MousePoint, ModifierSurface);

                // Clearing before the loop keeps markers from the previous cursor position from
                // piling up.
                ClearModifierSurface();
                var chartFollowInfo = new ChartDataFollowInfo();

                // One slot per renderable series of the parent surface.
                chartFollowInfo.SeriesInfos = new SeriesDataFollowInfo[seriesList.Count];

                bool isHit = false;

                for (var i = 0; i < seriesList.Count; i++)
                {
                    // A vertical slice test matches the data point at the cursor's X position,
                    // however far the cursor is from it vertically.
                    HitTestInfo hti = seriesList[i].HitTestProvider.VerticalSliceHitTest(mousePoint, false);

                    if (hti.IsWithinDataBounds)
                    {
                        isHit = true;
                        // Storing the index before setting TrackingMarkerIndex makes the change
                        // callback see an equal old value and return early, so it does not clear
                        // what this loop draws. When several series are hit, the last one's index
                        // wins.
                        _oldTrackingMarkerIndex = hti.DataSeriesIndex;

                        //set the new tracking marker index
                        TrackingMarkerIndex = hti.DataSeriesIndex;

                        // Every series in bounds counts as a hit, but only visible, flagged ones
                        // get markers. compareProperty also guarantees the
                        // FastLineRenderableSeries casts below.
                        if (seriesList[i].IsVisible && compareProperty(seriesList[i]))
                        {
                            var marker = new Ellipse
                            {
                                Width = 7d,
                                Height = 7d,
                                IsHitTestVisible = false,
                                Tag = typeof(SimpleRolloverModifier)
                            };

                            // Subtracting half the 7-pixel size centres the dot, e.g. a hit at
                            // (100, 40) puts its top-left corner at (96.5, 36.5).
                            marker.SetValue(Canvas.LeftProperty, hti.HitTestPoint.X - 3.5);
                            marker.SetValue(Canvas.TopProperty, hti.HitTestPoint.Y - 3.5);

                            ModifierSurface.Children.Add(marker);

                            string tooltip = "";

                            // When Content is set, it adds a third line to the label. The Y value
                            // is shown with seven decimals, e.g. 1.5 becomes "1.5000000".
                            if (((FastLineRenderableSeries)seriesList[i]).Content != null)
                            {
                                tooltip = string.Format("{0}: {1}\r\n{2}",
                                    hti.DataSeriesName,
                                    ((double)hti.YValue).ToString("F7"),
                                    ((FastLineRenderableSeries)seriesList[i]).Content.ToString());
                            }
                            else
                            {
                                tooltip = string.Format("{0}: {1}",
                                    hti.DataSeriesName,
                                    ((double)hti.YValue).ToString("F7"));
                            }

                            var border = new Border
                            {
                                IsHitTestVisible = false,
                                BorderBrush = TextForeground,
                                BorderThickness = new Thickness(1d),
                                Background = LineBrush,
                                CornerRadius = new CornerRadius(2d, 2d, 2d, 2d),
                                //The SimpleRolloverModifier creates these elements and will delete them later. 
                                //So it need a way to distinguish these elements from others.
                                //The most conveniennt method is using Tag. 
                                //The value type of Tag can be changed as required.
                                Tag = typeof(SimpleRolloverModifier),
                                Child = new TextBlock
                                {
                                    Text = tooltip,
                                    FontSize = 10d,
                                    Margin = new Thickness(2d),
                                    Foreground = TextForeground
                                },
                            };

                            // Places the label 5 pixels right of and above the hit point, e.g. at
                            // (105, 35) for a hit at (100, 40).
                            border.SetValue(Canvas.LeftProperty, hti.HitTestPoint.X + 5d);
                            border.SetValue(Canvas.TopProperty, hti.HitTestPoint.Y - 5d);

                            ModifierSurface.Children.Add(border);
                        }
                    }
                }

                if (!isHit)
                {
                    ClearModifierSurface();
                    // Setting -1 also clears the overlay through the change callback.
                    // ChartDataFollowInfo keeps its last value on a miss.
                    TrackingMarkerIndex = -1;
                }
                else
                {
                    ChartDataFollowInfo = chartFollowInfo;
                }
            }
        }

        private void ClearModifierSurface()
        {
            if (ParentSurface == null) return;

            // Iterating backwards lets RemoveAt run without shifting children not yet visited.
            // Each child is read as a FrameworkElement to compare its Tag.
            for (int i = ParentSurface.ModifierSurface.Children.Count - 1; i >= 0; i--)
            {
                if (((FrameworkElement)ParentSurface.ModifierSurface.Children[i]).Tag == typeof(SimpleRolloverModifier))
                {
                    ParentSurface.ModifierSurface.Children.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Overridden to handle the OnMouseLeave event
        /// </summary>
        public override void OnMasterMouseLeave(ModifierMouseArgs e)
        {
            base.OnMasterMouseLeave(e);

            // Locked markers stay after the cursor leaves, while free-mode markers are removed.
            if (TrackingMarkerLock)
            {
                OnTrackingMarkerIndexChanged(TrackingMarkerLockIndex, true);
            }
            else
            {
                ClearModifierSurface();
            }
        }

        private static void OnLineBrushChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Dependency property callbacks are static, so this forwards to the instance with byPass
        /// false, which makes the call subject to the equal-index check.
        /// </summary>
        private static void OnTrackingMarkerIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SimpleRolloverModifier)d).OnTrackingMarkerIndexChanged((int)e.NewValue);
        }

        /// <summary>
        /// The lock paths pass byPass true to force a redraw even when the index has not changed.
        /// </summary>
        protected virtual void OnTrackingMarkerIndexChanged(int newValue, bool byPass = false)
        {
            //-1表示关闭显示
            if (newValue == -1)
            {
                ClearModifierSurface();

                return;
            }

            if (!byPass)
            {
                // In free mode, this early return keeps the markers drawn by OnModifierMouseMove.
                // _oldTrackingMarkerIndex is only updated there.
                if (_oldTrackingMarkerIndex == newValue)
                {
                    return;
                }
            }

            if (ParentSurface == null) return;

            if (byPass)
            {
                // When the value differs, this assignment re-enters through the property callback
                // with byPass false. The code below then reads TrackingMarkerIndex, which now
                // equals newValue.
                TrackingMarkerIndex = newValue;
            }

            var seriesList = ParentSurface.RenderableSeries;

            ClearModifierSurface();

            bool isHit = false;

            for (int i = 0; i < seriesList.Count; i++)
            {
                // The hit-test info is built before the range check below.
                HitTestInfo hti = seriesList[i].DataSeries.ToHitTestInfo(TrackingMarkerIndex);
                // Example: index 5 on a 3-point series fails (5 < 3 is false) and draws nothing
                // for that series, while a 10-point series passes.
                if (TrackingMarkerIndex < seriesList[i].DataSeries.Count && TrackingMarkerIndex != -1)
                {
                    isHit = true;
                    // DrawCustomCross reads coordinate calculators from CurrentRenderPassData, so
                    // series with no render pass are skipped.
                    if (seriesList[i].IsVisible && compareProperty(seriesList[i]) && seriesList[i].CurrentRenderPassData != null)
                    {
                        DrawCustomCross(seriesList, seriesList[i], hti);
                    }
                }
            }

            if (!isHit)
            {
                ClearModifierSurface();
            }
        }

        /// <summary>
        /// ToolTip acts as a flag here: only FastLineRenderableSeries whose ToolTip is the string
        /// "1" qualify.
        /// </summary>
        private static bool compareProperty(IRenderableSeries renderableSeries) => renderableSeries is FastLineRenderableSeries && (string)((FastLineRenderableSeries)renderableSeries).ToolTip == "1";

        private void DrawCustomCross(ObservableCollection<IRenderableSeries> seriesList, IRenderableSeries renderableSeries, HitTestInfo hti)
        {
            // In lock mode the dot is 9 pixels and filled with the series' stroke colour, unlike
            // the unfilled 7-pixel free-mode dot.
            var marker = new Ellipse
            {
                Width = 9d,
                Height = 9d,
                Fill = new SolidColorBrush(renderableSeries.Stroke),
                IsHitTestVisible = false,
                Tag = typeof(SimpleRolloverModifier)
            };

            var xc = renderableSeries.CurrentRenderPassData.XCoordinateCalculator;
            var yc = renderableSeries.CurrentRenderPassData.YCoordinateCalculator;

            // Converts the hit's data values to pixel positions using the calculators of the
            // current render pass.
            var x1 = xc.GetCoordinate(Convert.ToDouble(hti.XValue));
            var y1 = yc.GetCoordinate(Convert.ToDouble(hti.YValue));

            // Subtracting half of 9 centres the dot on the data point.
            marker.SetValue(Canvas.LeftProperty, x1 - 4.5);
            marker.SetValue(Canvas.TopProperty, y1 - 4.5);

            ModifierSurface.Children.Add(marker);

            string tooltip = "";

            if (((FastLineRenderableSeries)renderableSeries).Content != null)
            {
                tooltip = string.Format("{0}: {1}\r\n{2}",
                    hti.DataSeriesName,
                    ((double)hti.YValue).ToString("F7"),
                    ((FastLineRenderableSeries)renderableSeries).Content.ToString());
            }
            else
            {
                tooltip = string.Format("{0}: {1}",
                    hti.DataSeriesName,
                    ((double)hti.YValue).ToString("F7"));
            }

            var border = new Border
            {
                IsHitTestVisible = false,
                BorderBrush = TextForeground,
                BorderThickness = new Thickness(1d),
                Background = LineBrush,
                CornerRadius = new CornerRadius(2d, 2d, 2d, 2d),
                //Use Tag to distinguish nodes
                Tag = typeof(SimpleRolloverModifier),
                Child = new TextBlock
                {
                    Text = tooltip,
                    FontSize = 10d,
                    Margin = new Thickness(2d),
                    Foreground = TextForeground
                },
            };

            // Uses the same 5-pixel right and up label offset as free mode.
            border.SetValue(Canvas.LeftProperty, x1 + 5d);
            border.SetValue(Canvas.TopProperty, y1 - 5d);

            ModifierSurface.Children.Add(border);
        }

        /// <summary>
        /// Sets the data index shown while the tracking marker is locked.
        /// </summary>
        public void SetLockTrackingMarkerIndex(int index)
        {
            // Only stores the index. Nothing is redrawn until the next render, mouse move or mouse
            // leave while TrackingMarkerLock is true.
            TrackingMarkerLockIndex = index;
        }
    }
}
