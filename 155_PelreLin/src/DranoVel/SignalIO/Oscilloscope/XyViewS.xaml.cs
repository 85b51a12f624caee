/*
 * Hosts a SciChart surface that plots the series of an XY oscilloscope, with bindable flags that
 * turn zoom, pan, drag, cursor, selection and measuring behaviour on or off. An XyOscilloscope,
 * usually arriving through the Oscilloscope binding, is wrapped in an XyOscilloscopeS whose
 * renderable series are handed to the surface. The axis-type setters build the X axis and one or
 * more Y axes with ids "0", "1", …, and AdjustYAxisId matches series to those ids by index. Each
 * flag adds or removes a lazily created modifier in one shared ModifierGroup. Measuring lines are
 * annotations bound two-way to X1/X2 and Y1/Y2, whose setters compute absolute differences and
 * raise XDiminishChanged or YDiminishChanged on a background task. Series mapping and line
 * placement read whatever axes exist when they run, so the order of YAxisType, YAxisNumber,
 * IsMultiYAxis and the oscilloscope assignment matters.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interactivity;
using System.Windows.Media;
using Obledex.ChartControl.CustomModifier;
using PelreLin.DranoVel.SignalIO.Channel;
using PelreLin.DIAStudio.SignalIO.DataSeriesControl;
using PelreLin.DranoVel.SignalIO.Oscilloscope.Axis;
using PelreLin.DIAStudio.SignalIO.Oscilloscope.Axis;
using PelreLin.DIAStudio.SignalIO.Oscilloscope.Behavior;
using PelreLin.DIAStudio.SignalIO.Oscilloscope.XyViewSModifier;
using PelreLin.DranoVel.SignalIO.RenderableSeries;
using PelreLin.DranoVel.UIFramework;
using SciChart.Charting;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core;
using SciChart.Data.Model;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.HistoryManagers;
using System.Threading.Tasks;
using SciChart.Charting.ChartModifiers;


namespace PelreLin.DranoVel.SignalIO.Oscilloscope
{
    /// <summary>
    /// XyViewS.xaml 的交互逻辑
    /// </summary>
    public partial class XyViewS : UserControl, ICanvasControl, IDisposable
    {
        /// <summary>
        /// Size of the ellipse markers that InitPositionPlanTable puts on every series when the
        /// position plan table mode is on.
        /// </summary>
        public const double POINTMARKER_WIDTH = 7.0;
        public const double POINTMARKER_HEIGHT = 7.0;
        public const double POINTMARKER_STROKETHICKNESS = 1.0;
        /// <summary>
        /// Stroke thickness InitPositionPlanTable gives to series 0, which is drawn as the
        /// reference line.
        /// </summary>
        public const int CHANNEL_STROKETHICKNESS = 5;

        public const int YSLICES_NUMMBER = 2;
        /// <summary>
        /// Number of measuring vertical lines that DisplayXDiminish adds and ReplaceVerSlice
        /// positions. They sit after the indicator line, so a count above this value means the
        /// measuring pair is present.
        /// </summary>
        public const int XSLICES_NUMMBER = 2;

        /// <summary>
        /// Binding this property to the DataContext (see SetBinding) is the usual way an
        /// oscilloscope reaches the view. OnOscilloscopePropertyChanged then builds the chart data
        /// only if none is loaded yet.
        /// </summary>
        public static readonly DependencyProperty OscilloscopeProperty = DependencyProperty.Register("Oscilloscope", typeof(XyOscilloscope), typeof(XyViewS), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnOscilloscopePropertyChanged)));
        public static readonly DependencyProperty CenterAxesPanelProperty = DependencyProperty.Register("CenterAxesPanel", typeof(Enum), typeof(XyViewS), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnOscilloscopePropertyChanged)));
        public static readonly DependencyProperty IsAutoTrackingProperty = DependencyProperty.Register("IsAutoTracking", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnOscilloscopePropertyChanged)));
        public static readonly DependencyProperty OperatingStatusProperty = DependencyProperty.Register("OperatingStatus", typeof(Enum), typeof(XyViewS), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnOscilloscopePropertyChanged)));
        /// <summary>
        /// Every flag from here to IsEnableVerticalSlice uses OnChartModifierPropertyChanged, which
        /// switches on the property name to add or remove the matching modifier.
        /// </summary>
        public static readonly DependencyProperty IsEnableWheelZoomProperty = DependencyProperty.Register("IsEnableWheelZoom", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        public static readonly DependencyProperty IsEnableZoomFitProperty = DependencyProperty.Register("IsEnableZoomFit", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        public static readonly DependencyProperty IsEnableRolloverLineProperty = DependencyProperty.Register("IsEnableRolloverLine", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        public static readonly DependencyProperty IsEnableContextMenuProperty = DependencyProperty.Register("IsEnableContextMenu", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        public static readonly DependencyProperty IsEnablePointMarkerProperty = DependencyProperty.Register("IsEnablePointMarker", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        public static readonly DependencyProperty IsEnablePanProperty = DependencyProperty.Register("IsEnablePan", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        public static readonly DependencyProperty IsEnableXDragProperty = DependencyProperty.Register("IsEnableXDrag", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        public static readonly DependencyProperty IsEnableYDragProperty = DependencyProperty.Register("IsEnableYDrag", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        public static readonly DependencyProperty IsEnableSeriesSelectProperty = DependencyProperty.Register("IsEnableSeriesSelect", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        public static readonly DependencyProperty IsEnableCursorLineProperty = DependencyProperty.Register("IsEnableCursorLine", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        public static readonly DependencyProperty IsEnableZoomBoxProperty = DependencyProperty.Register("IsEnableZoomBox", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        public static readonly DependencyProperty IsEnableVerticalSliceProperty = DependencyProperty.Register("IsEnableVerticalSlice", typeof(bool), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnChartModifierPropertyChanged)));
        /// <summary>
        /// A new value is handed to OnCanvasPropertyChanged, which moves the first line of the
        /// vertical slice modifier to it. The value must be of the X axis's data type.
        /// </summary>
        public static readonly DependencyProperty VerticalSlicePosProperty = DependencyProperty.Register("VerticalSlicePos", typeof(object), typeof(XyViewS), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnCanvasPropertyChanged)));

        /// <summary>
        /// Wrapper around the current oscilloscope that owns its data series and renderable series.
        /// It is null until IniOscilloscope runs and is set back to null by SetOscilloscope
        /// teardown and by Dispose.
        /// </summary>
        private XyOscilloscopeS oscilloscopeS;

        #region interaction attributes
        /// <summary>
        /// The modifier fields are created on first enable and kept. Later enables add the same
        /// instance back, so any settings applied at creation persist across toggles.
        /// </summary>
        private XyViewSWheelZoomModifier xyViewSWheelZoomModifier;
        private XyViewSZoomFitModifier xyViewSZoomFitModifier;
        private SimpleRolloverModifier simpleRolloverModifier;
        private XyViewSDragPointModifier xyViewSDragPointModifier;
        private XyViewSPanModifier xyViewSPanModifier;
        private XyViewSXDragModifier xyViewSXDragModifier;
        private XyViewSYDragModifier xyViewSYDragModifier;
        private XyViewSZoomBoxModifier xyViewSZoomBoxModifier;
        private XyViewSVerticalSliceModifier xyViewSVerticalSliceModifier;
        private XyViewSSeriesSelectionModifier xyViewSSeriesSelectionModifier;
        private XyViewSCursorModifier xyViewSCursorModifier;

        /// <summary>
        /// Inner group whose ChildModifiers the flags edit. It is wrapped in the group assigned to
        /// the surface, so modifiers can be added and removed without replacing the surface's
        /// ChartModifier.
        /// </summary>
        private ModifierGroup modifierGroup;

        #endregion
        /// <summary>
        /// Raised with null arguments both when the zoom history changes and after Undo or Redo.
        /// </summary>
        public event EventHandler VisibleRangeChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Backing field for the XAxis setter, which also pushes the axis onto the surface and
        /// rewraps it in XAxisControl.
        /// </summary>
        private AxisBase xAxis;
        /// <summary>
        /// Entry i wraps the Y axis whose Id is i.ToString(), because YAxisType and YAxisNumber add
        /// axes and wrappers in the same order. ShowYAxis, ReplaceHorSlice and OnLoaded depend on
        /// that alignment.
        /// </summary>
        private ObservableCollection<IAxisControl> yAxesControl = new ObservableCollection<IAxisControl>();

        /// <summary>
        /// Chooses how AdjustYAxisId maps series to Y axes: one axis per series up to yAxisNumber,
        /// or all series on axis "0".
        /// </summary>
        private bool isMultiYAxis;

        /// <summary>
        /// Id of the Y axis whose pixel scale turns Y1/Y2 values into a screen position. That
        /// position is then read back on every Y axis.
        /// </summary>
        private string currentMLineYId = "0";

        //标尺线读数（保留原始类型，当MultiYAxis打开时，多个Y轴，只有一个标尺）
        //标尺线1读数
        public List<IComparable> y1MLineCoords = new List<IComparable>();
        //标尺线2读数
        public List<IComparable> y2MLineCoords = new List<IComparable>();

        //只辅助计算不获取Line座标类型问题
        private IComparable _x1;//标尺线1
        /// <summary>
        /// _x1/_x2 back the two measuring vertical lines and _y1/_y2 the two horizontal lines,
        /// through the two-way bindings made in DisplayXDiminish and ReplaceHorSlice.
        /// </summary>
        private IComparable _x2;//标尺线2
        private IComparable _y1;//标尺线1
        private IComparable _y2;//标尺线2

        //是否显示轴差值
        private bool isXDiminish;//X轴
        /// <summary>
        /// While true, AxisBase_PropertyChanged recomputes the per-axis Y readings whenever an axis
        /// DataRange changes.
        /// </summary>
        private bool isYDiminish;//Y轴

        /// <summary>
        /// Holds the last label provider created in OnLoaded. Each Y axis present at load gets its
        /// own new instance.
        /// </summary>
        private MaxValueLabelProvider mLabelProvider = null;

        /// <summary>
        /// Passed to the XyOscilloscopeS constructor and to InitPositionPlanTable. It must be set
        /// before the oscilloscope is initialised to affect how series are built.
        /// </summary>
        private bool isInitPositionPlanTable = false;

        /// <summary>
        /// Count of Y axes built by YAxisType (reset to 1) and YAxisNumber. AdjustYAxisId uses it
        /// to cap the axis index given to series.
        /// </summary>
        private int yAxisNumber;

        private AxisType xAxisType;
        private AxisType yAxisType;

        /// <summary>
        /// Read by AxisBase_PropertyChanged and by SetCenterAxesPanelMode. None suppresses Y
        /// reading updates and swaps in the "template" panel.
        /// </summary>
        private CenterAxesPanelMode centerAxesPanelMode = CenterAxesPanelMode.Defalut;

        private bool isAutoTracking;

        //操作模式状态（移动，旋转，缩放）
        private CanvasOPState operatingStatus;

        private CurveMode curveMode;

        /// <summary>
        /// The payload is a double for numeric axes and an absolute TimeSpan for DateTime and
        /// TimeSpan axes. Handlers are called on a task, not on the setter's thread.
        /// </summary>
        public event Action<IComparable> XDiminishChanged;
        /// <summary>
        /// One entry per Y axis, in axis id order. An entry is missing for an axis whose other line
        /// has no reading yet.
        /// </summary>
        public event Action<List<IComparable>> YDiminishChanged;

        /// <summary>
        /// Becomes the series name of series 0 in InitPositionPlanTable, so it must be set before
        /// the oscilloscope is initialised to appear there.
        /// </summary>
        private string distanceData;


        /// <summary>
        /// Sets up the license, the XAML tree, the modifier groups, an attached behaviour and the
        /// DataContext bindings, in that order. The zoom history is only created later, in
        /// OnLoaded.
        /// </summary>
        public XyViewS()
        {
            DateTimeAxis dtAxis = new DateTimeAxis();
            //初始化一个十天的时间缩放范围
            dtAxis.VisibleRange = new DateRange(DateTime.Now, DateTime.Now.AddDays(10));
            // Called before InitializeComponent so the key is registered before the surface
            // declared in XAML is created.
            SetRuntimeVersion();
            InitializeComponent();

            #region chart modifiers
            // Must exist before SetBinding: bound flags can fire OnChartModifierPropertyChanged as
            // soon as a DataContext supplies values, and that handler uses modifierGroup directly.
            modifierGroup = new ModifierGroup();
            //映射到虚拟画布里
            sciChartSurface.ChartModifier = new ModifierGroup(new IChartModifier[] { modifierGroup });
            #endregion

            #region initialize child control
            // Behaviour attached to this control with zero X and Y positions in absolute shifting
            // mode.
            RenderedBehavior instance = new RenderedBehavior
            {
                XAxisPosition = 0,
                YAxisPosition = 0,
                XMode = ShiftingMode.Absolute,
                YMode = ShiftingMode.Absolute
            };
            System.Windows.Interactivity.Interaction.GetBehaviors(this).Add(instance);
            #endregion

            // Binds Oscilloscope and most flags to same-named DataContext properties, so a
            // DataContext carrying an oscilloscope triggers IniOscilloscope through the property
            // callback.
            SetBinding();

            DataContextChanged += XyOscilloscopeViewS_DataContextChanged;
            // The zoom history manager is created here, so Undo, Redo, CanUndo and CanRedo depend
            // on the control having loaded.
            Loaded += OnLoaded;
        }

        #region depency property
        public XyOscilloscope Oscilloscope
        {
            get { return (XyOscilloscope)GetValue(OscilloscopeProperty); }
            set { SetValue(OscilloscopeProperty, value); }
        }
        #endregion
        
        /// <summary>
        /// Replaces the loaded oscilloscope: a null argument is ignored, otherwise the old wrapper
        /// and surface series data are released before IniOscilloscope builds the new one.
        /// </summary>
        public void SetOscilloscope(XyOscilloscope oscilloscope)
        {
            if (oscilloscope == null) return;

            // Teardown only runs when an oscilloscope was loaded before. The sequence matches the
            // one in Dispose(true).
            if (this.oscilloscopeS != null)//dispose current oscilloscope
            {
                if (this.oscilloscopeS != null)
                {
                    // Unsubscribe first so the old wrapper cannot call back into this view while
                    // its series are being cleared.
                    oscilloscopeS.SequenceChanged -= OscilloscopeSequenceChanged;
                    oscilloscopeS.ChannelPropertyChanged -= OscilloscopeChannelPropertyChanged;

                    //release dataseries
                    if (oscilloscopeS.dataSeriesControl != null)
                    {
                        for (int i = 0; i < oscilloscopeS.dataSeriesControl.Count; i++)
                        {
                            oscilloscopeS.dataSeriesControl[i].Clear(false);
                            oscilloscopeS.dataSeriesControl[i] = null;
                        }
                        oscilloscopeS.dataSeriesControl.Clear();
                        oscilloscopeS.dataSeriesControl = null;
                    }
                    //release renderableseries
                    if (oscilloscopeS.RenderableSeries != null)
                    {
                        for (int i = 0; i < oscilloscopeS.RenderableSeries.Count; i++)
                        {
                            // Dereferences DataSeries on every renderable series without a null
                            // check, so each series of the wrapper must still carry one at this
                            // point.
                            oscilloscopeS.RenderableSeries[i].DataSeries.Clear(false);
                            oscilloscopeS.RenderableSeries[i].DataSeries = null;
                        }
                    }

                    // Setting the field to null lets IniOscilloscope, and
                    // OnOscilloscopePropertyChanged's null test, treat the view as empty.
                    oscilloscopeS.Dispose();
                    oscilloscopeS = null;
                }

                //clear surface
                if (sciChartSurface != null && sciChartSurface.RenderableSeries != null)
                {
                    //释放数据集引用
                    for (int i = 0; i < sciChartSurface.RenderableSeries.Count; i++)
                    {
                        // The surface may hold the same series objects whose data was just
                        // detached above, hence the null check before clearing.
                        if (sciChartSurface.RenderableSeries[i].DataSeries != null)
                        {
                            sciChartSurface.RenderableSeries[i].DataSeries.Clear(false);
                            sciChartSurface.RenderableSeries[i].DataSeries = null;
                        }
                    }
                    // Asks the surface to process a render after its series lost their data.
                    sciChartSurface.OnSciChartRendered();
                }
            }

            //initialize for new oscilloscope
            IniOscilloscope(oscilloscope);

            // Forces a layout pass so axes and annotations reflect the new series immediately.
            sciChartSurface.UpdateLayout();
        }

        /// <summary>
        /// Builds the wrapper from the oscilloscope and wires it to the surface. It has no teardown
        /// of its own, so calling it directly while another oscilloscope is loaded leaves the old
        /// wrapper's subscriptions in place.
        /// </summary>
        public void IniOscilloscope(XyOscilloscope oscilloscope)
        {
            //set data source object
            oscilloscopeS = new XyOscilloscopeS(oscilloscope, isInitPositionPlanTable);
            // Must come before AdjustYAxisId and InitPositionPlanTable, which both iterate
            // sciChartSurface.RenderableSeries.
            sciChartSurface.RenderableSeries = oscilloscopeS.RenderableSeries;
            AdjustYAxisId(isMultiYAxis);
            //display specify number Y axis
            if (isMultiYAxis)
            {
                // Loops over the oscilloscope's channel capacity. ShowYAxis ignores indices at or
                // beyond the number of Y axes, so extra channels are skipped.
                for (int i = 0; i < oscilloscopeS.Oscilloscope.MaxChannelNumber; i++)
                {
                    ShowYAxis(i, oscilloscopeS.Oscilloscope.GetChannel(i).IsShowYAxis);
                }
            }

            // Uses the field value captured here, the same one passed to the wrapper constructor.
            InitPositionPlanTable(isInitPositionPlanTable);
            SetCenterAxesPanelMode(CenterAxesPanel);

            oscilloscopeS.SequenceChanged += OscilloscopeSequenceChanged;
            oscilloscopeS.ChannelPropertyChanged += OscilloscopeChannelPropertyChanged;

            // Makes the surface redraw immediately instead of at a deferred priority.
            sciChartSurface.RenderPriority = RenderPriority.Immediate;
        }

        /// <summary>
        /// Returns without change when the surface has no series. Otherwise it detaches all series
        /// from the surface and then switches the X axis type, so the caller must reassign series
        /// afterwards, for example through SetOscilloscope.
        /// </summary>
        public void SetXAxisType(AxisType type)
        {
            if (sciChartSurface.RenderableSeries == null || sciChartSurface.RenderableSeries.Count() < 1) return;

            // If type equals the current XAxisType, the setter below does nothing and only this
            // detachment takes effect.
            sciChartSurface.RenderableSeries = null;

            XAxisType = type;
        }

        /// <summary>
        /// Setting this is the only path that replaces the surface's X axis, and it always creates
        /// a fresh XAxisControl wrapper.
        /// </summary>
        private AxisBase XAxis
        {
            get
            {
                return xAxis;
            }
            set
            {
                xAxis = value;
                sciChartSurface.XAxis = xAxis;
                // Callers holding the previous XAxisControl keep a wrapper around the old axis.
                XAxisControl = new AxisControlS(this.xAxis);
            }
        }

        public IAxisControl XAxisControl
        {
            get;
            private set;
        }

        public ObservableCollection<IAxisControl> YAxesControl
        {
            get
            {
                return yAxesControl;
            }
            set
            {
                this.yAxesControl = value;
            }
        }
        
        /// <summary>
        /// Bound two-way to the first measuring vertical line. Each set recomputes |X2 − X1| and
        /// raises XDiminishChanged, or raises nothing while X2 is still null.
        /// </summary>
        public IComparable X1
        {
            get
            {
                return this._x1;
            }
            set
            {
                _x1 = value;
                // X1 and X2 use the shorter overload of CalculateDiminish, which raises the event
                // itself.
                CalculateDiminish(XAxisType, _x1, _x2, XDiminishChanged);
                OnPropertyChanged("X1");
            }
        }

        public IComparable X2
        {
            get
            {
                return this._x2;
            }
            set
            {
                _x2 = value;
                CalculateDiminish(XAxisType, _x1, _x2, XDiminishChanged);
                OnPropertyChanged("X2");
            }
        }

        /// <summary>
        /// Bound two-way to the first horizontal line. Its value is in units of axis
        /// currentMLineYId; it is turned into a pixel position and read back on each Y axis so
        /// every axis gets its own reading at the same height.
        /// </summary>
        public IComparable Y1
        {
            get
            {
                return this._y1;
            }
            set
            {
                _y1 = value;
                OnPropertyChanged("Y1");

                // A null value still raises PropertyChanged but leaves y1MLineCoords and the
                // difference event untouched.
                if (_y1 == null) return;
                // Without axis "0" there is no scale to convert through, so nothing else is
                // updated.
                AxisBase axisBase = (AxisBase)sciChartSurface.YAxes.GetAxisById(currentMLineYId, false);
                if (axisBase == null) return;

                var coordinateCalculator = axisBase.GetCurrentCoordinateCalculator();

                double doubleValue = 0.0;
                //将点的位置对应到具体坐标系位置上
                switch (YAxisType)
                {
                    case AxisType.Numerical:
                        // Numeric axes take the double directly, while DateTime and TimeSpan axes
                        // are measured in ticks, so those values are passed as Ticks.
                        doubleValue = coordinateCalculator.GetCoordinate((double)_y1);
                        break;
                    case AxisType.DateTime:
                        doubleValue = coordinateCalculator.GetCoordinate(((DateTime)_y1).Ticks);
                        break;
                    case AxisType.TimeSpan:
                        // Goes through whole milliseconds before taking Ticks. The result is the
                        // pixel coordinate of the line on axis "0".
                        var totalMillseconds = ((TimeSpan)_y1).TotalMilliseconds;
                        doubleValue = coordinateCalculator.GetCoordinate(TimeSpan.FromMilliseconds(totalMillseconds).Ticks);
                        break;
                }

                // Rebuilt from scratch on every set, so y1MLineCoords[i] always belongs to the
                // axis with Id i.ToString().
                y1MLineCoords.Clear();
                var diminishList = new List<IComparable>();
                //每个坐标轴都计算一圈坐标偏移，求坐标轴差值
                for (int i = 0; i < sciChartSurface.YAxes.Count; i++)
                {
                    // Looks up axes by id "0".."n-1", which assumes ids follow that pattern as
                    // YAxisType and YAxisNumber create them.
                    axisBase = (AxisBase)sciChartSurface.YAxes.GetAxisById(i.ToString(), false);
                    // Any missing id stops the loop and returns before the event, leaving
                    // y1MLineCoords holding only the axes already read.
                    if (axisBase == null) return;

                    // Example: Y1 = 5 on axis "0" with range 0–10 puts the line at mid-height;
                    // axis "1" with range 0–100 then reads 50 here.
                    var y1 = axisBase.GetCurrentCoordinateCalculator().GetDataValue(doubleValue);
                    //将坐标对应到各个轴上的值保存,两者差值同时保存
                    switch (YAxisType)
                    {
                        case AxisType.Numerical:
                            y1MLineCoords.Add((double)y1);
                            // Before Y2 has been read on this axis there is nothing to subtract,
                            // so only the reading is stored and the difference list stays shorter.
                            if (i >= y2MLineCoords.Count) continue;
                            diminishList.Add(CalculateDiminish(YAxisType, (double)y1, y2MLineCoords[i]));
                            break;
                        case AxisType.DateTime:
                            var data = new DateTime((long)y1);
                            y1MLineCoords.Add(data);
                            if (i >= y2MLineCoords.Count) continue;
                            diminishList.Add(CalculateDiminish(YAxisType, data, y2MLineCoords[i]));
                            break;
                        case AxisType.TimeSpan:
                            var time = new TimeSpan((long)y1);
                            y1MLineCoords.Add(time);
                            if (i >= y2MLineCoords.Count) continue;
                            diminishList.Add(CalculateDiminish(YAxisType, time, y2MLineCoords[i]));
                            break;
                    }

                }
                // Raised on a task, so subscribers run after this setter has returned.
                InvokeAsyncEvent(this.YDiminishChanged, diminishList);
            }
        }

        /// <summary>
        /// Mirror of Y1 for the second horizontal line: it fills y2MLineCoords and pairs each entry
        /// with y1MLineCoords at the same index.
        /// </summary>
        public IComparable Y2
        {
            get
            {
                return this._y2;
            }
            set
            {
                _y2 = value;
                OnPropertyChanged("Y2");

                if (_y2 == null) return;
                AxisBase axisBase = (AxisBase)sciChartSurface.YAxes.GetAxisById(currentMLineYId, false);
                if (axisBase == null) return;

                var coordinateCalculator = axisBase.GetCurrentCoordinateCalculator();

                double doubleValue = 0.0;
                switch (YAxisType)
                {
                    case AxisType.Numerical:
                        doubleValue = coordinateCalculator.GetCoordinate((double)_y2);
                        break;
                    case AxisType.DateTime:
                        doubleValue = coordinateCalculator.GetCoordinate(((DateTime)_y2).Ticks);
                        break;
                    case AxisType.TimeSpan:
                        var totalMillseconds = ((TimeSpan)_y2).TotalMilliseconds;
                        doubleValue = coordinateCalculator.GetCoordinate(TimeSpan.FromMilliseconds(totalMillseconds).Ticks);
                        break;
                }

                y2MLineCoords.Clear();
                var diminishList = new List<IComparable>();
                for (int i = 0; i < sciChartSurface.YAxes.Count; i++)
                {
                    axisBase = (AxisBase)sciChartSurface.YAxes.GetAxisById(i.ToString(), false);
                    if (axisBase == null) return;

                    var y2 = axisBase.GetCurrentCoordinateCalculator().GetDataValue(doubleValue);
                    switch (YAxisType)
                    {
                        case AxisType.Numerical:
                            y2MLineCoords.Add((double)y2);
                            if (i >= y1MLineCoords.Count) continue;
                            // The argument order is y1 then y2, but every branch of
                            // CalculateDiminish takes the absolute value, so the order does not
                            // change the result.
                            diminishList.Add(CalculateDiminish(YAxisType, y1MLineCoords[i], (double)y2));
                            break;
                        case AxisType.DateTime:
                            var data = new DateTime((long)y2);
                            y2MLineCoords.Add(data);
                            if (i >= y1MLineCoords.Count) continue;
                            diminishList.Add(CalculateDiminish(YAxisType, y1MLineCoords[i], data));
                            break;
                        case AxisType.TimeSpan:
                            var time = new TimeSpan((long)y2);
                            y2MLineCoords.Add(time);
                            if (i >= y1MLineCoords.Count) continue;
                            diminishList.Add(CalculateDiminish(YAxisType, y1MLineCoords[i], time));
                            break;
                    }
                }
                InvokeAsyncEvent(this.YDiminishChanged, diminishList);
            }
        }

        /// <summary>
        /// DisplayXDiminish runs before the field changes, so IsXDiminish still reports the old
        /// value while lines are being added or removed.
        /// </summary>
        public bool IsXDiminish
        {
            get
            {
                return this.isXDiminish;
            }
            set
            {
                DisplayXDiminish(value);
                this.isXDiminish = value;
            }
        }

        /// <summary>
        /// Same ordering as IsXDiminish: horizontal lines are created or removed before the flag
        /// flips.
        /// </summary>
        public bool IsYDiminish
        {
            get
            {
                return this.isYDiminish;
            }
            set
            {
                DisplayYDiminish(value);
                this.isYDiminish = value;
            }
        }

        /// <summary>
        /// Remaps series to axes right away using the new value. Setting it before any series is on
        /// the surface reaches AdjustYAxisId with RenderableSeries possibly null.
        /// </summary>
        public bool IsMultiYAxis
        {
            get
            {
                return isMultiYAxis;
            }
            set
            {
                AdjustYAxisId(value);
                isMultiYAxis = value;
            }
        }

        /// <summary>
        /// Applies point markers to the current series at once and stores the value for the next
        /// IniOscilloscope.
        /// </summary>
        public bool IsInitPositionPlanTable
        {
            get
            {
                return isInitPositionPlanTable;
            }
            set
            {
                InitPositionPlanTable(value);
                isInitPositionPlanTable = value;
            }
        }

        public string DistanceData
        {
            set
            {
                this.distanceData = value;
            }

            get
            {
                return distanceData;
            }
        }

        /// <summary>
        /// Index i addresses the axis wrapper at position i. Indices past the wrapper count return
        /// without effect, which lets callers loop over series or channel counts freely.
        /// </summary>
        private void ShowYAxis(int index, bool isShow)
        {
            if (YAxesControl == null || index >= YAxesControl.Count) return;

            var axisControl = YAxesControl[index];
            if (axisControl != null)
                axisControl.SetVisible(isShow);

            sciChartSurface?.UpdateLayout();
        }

        /// <summary>
        /// Assigns each series a YAxisId, then repositions the measuring lines on the new axes.
        /// </summary>
        private void AdjustYAxisId(bool isMultiYAxis)
        {
            if (isMultiYAxis)
            {
                for (int i = 0; i < sciChartSurface.RenderableSeries.Count(); i++)
                {
                    if (i < yAxisNumber)
                    {
                        // Example: with yAxisNumber = 2 and four series, the ids become "0", "1",
                        // "1", "1": series past the last axis all share it.
                        sciChartSurface.RenderableSeries[i].YAxisId = Convert.ToString(i);
                    }
                    else
                    {
                        sciChartSurface.RenderableSeries[i].YAxisId = Convert.ToString(yAxisNumber - 1);
                    }
                }
            }
            else
            {
                // Single-axis mode puts every series on axis "0" and hides the other axes by
                // index.
                for (int i = 0; i < sciChartSurface.RenderableSeries.Count(); i++)
                {
                    sciChartSurface.RenderableSeries[i].YAxisId = "0";
                    if (i == 0)
                    {
                        ShowYAxis(0, true);
                    }
                    else
                    {
                        // Hides the axis whose index matches the series index, so axes past the
                        // series count keep their current visibility.
                        ShowYAxis(i, false);//other axis hide
                    }
                }
            }

            sciChartSurface.UpdateLayout();

            //当显示多Y轴时，如果标尺大于2根，替换原来的水平线，修改读数点，X、Y轴
            if (sciChartSurface.Annotations.OfType<VerticalLineAnnotation>().ToList().Count > XSLICES_NUMMBER)
            {
                // More than two vertical lines means the indicator plus the measuring pair exist,
                // so the pair is re-centred on the X axis.
                ReplaceVerSlice();
            }

            if (sciChartSurface.Annotations.OfType<HorizontalLineAnnotation>().ToList().Count > 0)
            {
                // Existing horizontal lines are removed and rebuilt by ReplaceHorSlice on the
                // first available Y axis.
                ReplaceHorSlice();
            }
        }

        /// <summary>
        /// Adds or removes the measuring vertical pair. Adding requires exactly one vertical line
        /// already present; removing clears every vertical line except the one named Indicator and
        /// publishes a zero difference.
        /// </summary>
        private void DisplayXDiminish(bool isShow)
        {
            var annoList = sciChartSurface.Annotations.OfType<VerticalLineAnnotation>().ToList();
            // When showing, any count other than one vertical line returns at once, which also
            // keeps the pair from being added twice.
            if (isShow)
            {
                //标尺必须有数量
                if (annoList.Count != 1) return;
                for (int i = 0; i < XSLICES_NUMMBER; i++)
                {
                    var line = new VerticalLineAnnotation()
                    {
                        Name = "Measure_" + (i + 1).ToString(),
                        Style = (Style)this.Resources["sliceStyle_1"],
                        YAxisId = "0",
                    };

                    if (i == 0)
                    {
                        // The two-way bindings make dragging a line write X1 or X2, which
                        // recomputes the difference.
                        line.SetBinding(VerticalLineAnnotation.X1Property, new Binding("X1") { Source = this, Mode = BindingMode.TwoWay });
                    }
                    else if (i == 1)
                    {
                        line.SetBinding(VerticalLineAnnotation.X1Property, new Binding("X2") { Source = this, Mode = BindingMode.TwoWay });
                    }

                    sciChartSurface.Annotations.Add(line);
                    // Layout after each add, before ReplaceVerSlice reads the visible range of the
                    // X axis.
                    sciChartSurface.UpdateLayout();
                }

                // After the pair is added there are three vertical lines, which meets
                // ReplaceVerSlice's requirement of at least XSLICES_NUMMBER + 1.
                ReplaceVerSlice();
            }
            else
            {
                // Only lines named Indicator survive, so the fixed measure line of the vertical
                // slice modifier stays.
                for (int i = 0; i < annoList.Count; i++)
                {
                    if (annoList[i].Name != "Indicator")
                        sciChartSurface.Annotations.Remove(annoList[i]);
                }

                // The reset payload matches each axis type: 0.0 for numeric, a zero TimeSpan for
                // DateTime and TimeSpan. No event is raised for DefaultSetting.
                switch (XAxisType)
                {
                    case AxisType.Numerical:
                        InvokeAsyncEvent(this.XDiminishChanged, 0.0);
                        break;
                    case AxisType.DateTime:
                        InvokeAsyncEvent(this.XDiminishChanged, new TimeSpan());
                        break;
                    case AxisType.TimeSpan:
                        InvokeAsyncEvent(this.XDiminishChanged, new TimeSpan());
                        break;
                }
            }
        }

        /// <summary>
        /// Shows or removes the horizontal measuring pair. Showing only happens when no horizontal
        /// line exists yet.
        /// </summary>
        private void DisplayYDiminish(bool isShow)
        {
            var annoList = sciChartSurface.Annotations.OfType<HorizontalLineAnnotation>().ToList();
            if (isShow)
            {
                // Returns when lines already exist, so repeated shows do not stack extra pairs.
                if (annoList.Count != 0) return;

                ReplaceHorSlice();
            }
            else
            {
                // Every horizontal line is removed, since all of them are measuring lines.
                for (int i = 0; i < annoList.Count; i++)
                {
                    sciChartSurface.Annotations.Remove(annoList[i]);
                }

                // One zero entry per Y axis so the subscriber's list length matches the axis
                // count.
                var diminishList = new List<IComparable>();
                for (int i = 0; i < sciChartSurface.YAxes.Count; i++)
                {
                    switch (YAxisType)
                    {
                        case AxisType.Numerical:
                            diminishList.Add(0.0);
                            break;
                        case AxisType.DateTime:
                            diminishList.Add(new TimeSpan());
                            break;
                        case AxisType.TimeSpan:
                            diminishList.Add(new TimeSpan());
                            break;
                    }
                }
                InvokeAsyncEvent(this.YDiminishChanged, diminishList);
            }

        }

        /// <summary>
        /// Places the two measuring vertical lines symmetrically around the middle of the X axis's
        /// visible range, one twentieth of its width away on each side. Index 0 of the annotation
        /// list, the indicator, is left alone.
        /// </summary>
        private void ReplaceVerSlice()
        {
            if (XAxisControl == null || (XAxisControl as AxisControlS).AxisInstance == null) return;

            var annList = sciChartSurface.Annotations.OfType<VerticalLineAnnotation>().ToList();
            if (annList == null || (annList.Count - 1) < XSLICES_NUMMBER) return;

            var axis = (XAxisControl as AxisControlS).AxisInstance;

            // The range width goes into one double: raw units for numeric axes, milliseconds for
            // DateTime and TimeSpan axes.
            double diffValue = 0;
            switch (XAxisType)
            {
                case AxisType.Numerical:
                case AxisType.DefaultSetting:
                    diffValue = (double)axis.VisibleRange.Diff;
                    break;
                case AxisType.DateTime:
                    var tempDiminshTime = (TimeSpan)axis.VisibleRange.Diff;
                    diffValue = tempDiminshTime.TotalMilliseconds;
                    break;
                case AxisType.TimeSpan:
                    diffValue = ((TimeSpan)axis.VisibleRange.Diff).TotalMilliseconds;
                    break;
            }

            for (int i = 0; i < XSLICES_NUMMBER; i++)
            {
                switch (XAxisType)
                {
                    case AxisType.Numerical:
                    case AxisType.DefaultSetting:
                        double distance = diffValue / 20;
                        if(0 == distance)
                        {
                            // A zero-width range would place both lines on the middle, so a fixed
                            // 0.05 step keeps them apart.
                            distance = 0.05;
                        }
                        double middleValue = (double)axis.VisibleRange.Min + diffValue / 2;
                        if (i % 2 == 0)
                        {
                            int num = i / 2 + 1;
                            annList[i + 1].X1 = middleValue + num * distance;
                        }
                        else
                        {
                            int num = (i - 1) / 2 + 1;
                            annList[i + 1].X1 = (middleValue - num * distance);
                        }
                        break;
                    case AxisType.DateTime:
                        // For time axes the fallback step is 50 ms when the range has no width.
                        double distanceTime = diffValue / 20;
                        if (0 == (double)distanceTime)
                        {
                            distanceTime = 50;
                        }

                        var lowerValue = (DateTime)axis.VisibleRange.Min;
                        // The middle is the range minimum plus half the width in milliseconds.
                        var middleTime = lowerValue.AddMilliseconds(diffValue / 2);

                        //设置时间显示格式
                        ((LineAnnotationWithLabelsBase)annList[i + 1]).LabelTextFormatting = @"mm\:ss\.fff";
                        if (i % 2 == 0)
                        {
                            // i = 0 gives +1 step and i = 1 gives −1 step, the same pattern as the
                            // numeric case.
                            TimeSpan newSpan = TimeSpan.FromMilliseconds((i / 2 + 1) * distanceTime);
                            annList[i + 1].X1 = middleTime + newSpan;
                        }
                        else
                        {
                            TimeSpan newSpan = TimeSpan.FromMilliseconds(((i - 1) / 2 + 1) * distanceTime);
                            annList[i + 1].X1 = middleTime - newSpan;
                        }
                        break;
                    case AxisType.TimeSpan:
                        double distanceSpan = diffValue / 20;
                        if (0 == (double)distanceSpan)
                        {
                            distanceSpan = 50;
                        }

                        // TimeSpan axes compute the middle by adding to a TimeSpan minimum instead
                        // of a DateTime.
                        TimeSpan lowerSpan = (TimeSpan)axis.VisibleRange.Min;
                        var totalMilliseconds = diffValue / 2;

                        var middleSpan = lowerSpan + TimeSpan.FromMilliseconds(totalMilliseconds);

                        //设置时间显示格式
                        ((LineAnnotationWithLabelsBase)annList[i + 1]).LabelTextFormatting = @"mm\:ss\.fff";
                        if (i % 2 == 0)
                        {
                            TimeSpan newSpan = TimeSpan.FromMilliseconds((i / 2 + 1) * distanceSpan);
                            annList[i + 1].X1 = middleSpan + newSpan;
                        }
                        else
                        {
                            TimeSpan newSpan = TimeSpan.FromMilliseconds(((i - 1) / 2 + 1) * distanceSpan);
                            annList[i + 1].X1 = middleSpan - newSpan;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the two horizontal measuring lines on the first Y axis that has an instance, at
        /// the middle of its visible range plus and minus one twentieth of the range width. Their
        /// two-way bindings then push the new positions through the Y1 and Y2 setters.
        /// </summary>
        private void ReplaceHorSlice()
        {
            if (YAxesControl == null || YAxesControl.Count < 1) return;

            AxisBase axis = null;
            // Scans in axis order and stops at the first wrapper with an instance. It is normally
            // axis "0".
            for (int i = 0; i < YAxesControl.Count; i++)
            {
                if ((YAxesControl[i] as AxisControlS).AxisInstance != null)
                {
                    axis = (YAxesControl[i] as AxisControlS).AxisInstance;
                    break;
                }
            }
            if (axis == null) return;

            var annList = sciChartSurface.Annotations.OfType<HorizontalLineAnnotation>().ToList();
            // The bound is always annList.Count, since the filtered list cannot be longer than the
            // annotation collection.
            for (int i = 0; i < ((annList.Count < sciChartSurface.Annotations.Count) ? annList.Count : sciChartSurface.Annotations.Count); i++)
            {
                sciChartSurface.Annotations.Remove(annList[i]);
            }

            double diffValue = 0;
            switch (YAxisType)
            {
                case AxisType.Numerical:
                case AxisType.DefaultSetting:
                    diffValue = (double)axis.VisibleRange.Diff;
                    break;
                case AxisType.DateTime:
                    var tempDiminshTime = (TimeSpan)axis.VisibleRange.Diff;
                    diffValue = tempDiminshTime.TotalMilliseconds;
                    break;
                case AxisType.TimeSpan:
                    diffValue = ((TimeSpan)axis.VisibleRange.Diff).TotalMilliseconds;
                    break;
            }

            // i = 0 is bound to Y1 and placed above the middle; i = 1 is bound to Y2 and placed
            // below it.
            for (int i = 0; i < 2; i++)
            {
                // YAxisId ties the line to the chosen axis, so its value is in that axis's units.
                HorizontalLineAnnotation line = new HorizontalLineAnnotation()
                {
                    Style = (Style)this.Resources["sliceStyle_2"],
                    YAxisId = axis.Id
                };
                if (i == 0)
                {
                    line.SetBinding(HorizontalLineAnnotation.Y1Property, new Binding("Y1") { Source = this, Mode = BindingMode.TwoWay });
                }
                else if (i == 1)
                {
                    line.SetBinding(HorizontalLineAnnotation.Y1Property, new Binding("Y2") { Source = this, Mode = BindingMode.TwoWay });
                }

                switch (YAxisType)
                {
                    case AxisType.Numerical:
                    case AxisType.DefaultSetting:
                        double distance = diffValue / 20;
                        if(0 == (double)distance)
                        {
                            distance = 0.05;
                        }
                        // Example: a Y range of −10 to 10 gives width 20, step 1 and middle 0, so
                        // the Y1 line goes to 1 and the Y2 line to −1.
                        double middleValue = (double)axis.VisibleRange.Min + diffValue / 2;
                        if (i % 2 == 0)
                        {
                            int num = i / 2 + 1;
                            line.Y1 = middleValue + num * distance;
                        }
                        else
                        {
                            int num = (i - 1) / 2 + 1;
                            line.Y1 = middleValue - num * distance;
                        }
                        break;
                    case AxisType.DateTime:
                        double distanceTime = diffValue / 20;
                        if (0 == (double)distanceTime)
                        {
                            distanceTime = 50;
                        }

                        var lowerTime = (DateTime)axis.VisibleRange.Min;
                        var middleTime = lowerTime.AddMilliseconds(diffValue / 2);

                        //设置时间显示格式
                        ((LineAnnotationWithLabelsBase)line).LabelTextFormatting = @"mm\:ss\.fff";
                        if (i % 2 == 0)
                        {
                            TimeSpan newSpan = TimeSpan.FromMilliseconds((i / 2 + 1) * distanceTime);
                            line.Y1 = middleTime + newSpan;
                        }
                        else
                        {
                            TimeSpan newSpan = TimeSpan.FromMilliseconds(((i - 1) / 2 + 1) * distanceTime);
                            line.Y1 = middleTime - newSpan;
                        }
                        break;
                    case AxisType.TimeSpan:
                        double distanceSpan = diffValue / 20;
                        if (0 == (double)distanceSpan)
                        {
                            distanceSpan = 50;
                        }

                        TimeSpan lowerSpan = (TimeSpan)axis.VisibleRange.Min;
                        var totalMilliseconds = diffValue / 2;

                        var middleSpan = lowerSpan + TimeSpan.FromMilliseconds(totalMilliseconds);

                        //设置时间显示格式
                        ((LineAnnotationWithLabelsBase)line).LabelTextFormatting = @"mm\:ss\.fff";
                        if (i % 2 == 0)
                        {
                            TimeSpan newSpan = TimeSpan.FromMilliseconds((i / 2 + 1) * distanceSpan);
                            line.Y1 = middleSpan + newSpan;
                        }
                        else
                        {
                            TimeSpan newSpan = TimeSpan.FromMilliseconds(((i - 1) / 2 + 1) * distanceSpan);
                            line.Y1 = middleSpan - newSpan;
                        }

                        break;
                }

                sciChartSurface.Annotations.Add(line);
                sciChartSurface.UpdateLayout();
            }
        }

        /// <summary>
        /// Creates a new X axis of the chosen type and installs it through XAxis. Setting the
        /// current value returns early, and DefaultSetting creates no axis.
        /// </summary>
        public AxisType XAxisType
        {
            get { return xAxisType; }
            set
            {
                if (xAxisType == value) return;

                xAxisType = value;
                switch (xAxisType)
                {
                    case AxisType.Numerical:
                        this.XAxis = new NumericAxis();
                        break;
                    case AxisType.DateTime:
                        this.XAxis = new DateTimeAxis();
                        break;
                    case AxisType.TimeSpan:
                        this.XAxis = new TimeSpanAxis();
                        break;
                }
            }
        }

        /// <summary>
        /// Always rebuilds from scratch, even for an unchanged value: it detaches the old axes'
        /// handlers, clears axes and wrappers, and leaves exactly one axis "0" with yAxisNumber =
        /// 1.
        /// </summary>
        public AxisType YAxisType
        {
            get { return yAxisType; }
            set
            {
                // DefaultSetting, or any value outside the three cases, leaves the surface with no
                // Y axis and yAxisNumber unchanged.
                yAxisType = value;

                AxisBase axisMod = null;
                // Handlers are removed before Clear so discarded axes keep no reference back to
                // this view.
                foreach (var item in sciChartSurface.YAxes)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged -= AxisBase_PropertyChanged;
                }
                sciChartSurface.YAxes.Clear();
                YAxesControl.Clear();

                switch (yAxisType)
                {
                    case AxisType.Numerical:
                        axisMod = new NumericAxis();
                        axisMod.Id = "0";
                        sciChartSurface.YAxes.Add(axisMod);
                        YAxesControl.Add(new AxisControlS(axisMod));
                        yAxisNumber = 1;
                        break;
                    case AxisType.DateTime:
                        axisMod = new DateTimeAxis();
                        axisMod.Id = "0";
                        sciChartSurface.YAxes.Add(axisMod);
                        YAxesControl.Add(new AxisControlS(axisMod));
                        yAxisNumber = 1;
                        break;
                    case AxisType.TimeSpan:
                        axisMod = new TimeSpanAxis();
                        axisMod.Id = "0";
                        sciChartSurface.YAxes.Add(axisMod);
                        YAxesControl.Add(new AxisControlS(axisMod));
                        yAxisNumber = 1;
                        break;
                }

                // Each new axis reports DataRange changes to AxisBase_PropertyChanged, which
                // refreshes Y readings.
                if (axisMod != null)
                {
                    axisMod.PropertyChanged += AxisBase_PropertyChanged;
                }

                sciChartSurface.UpdateLayout();
            }

        }

        /// <summary>
        /// Rebuilds the Y axes so that ids "0" to value−1 exist. Nothing happens until at least one
        /// axis exists, so YAxisType must be set first.
        /// </summary>
        public int YAxisNumber
        {
            get
            {
                return yAxisNumber;
            }
            set
            {
                if (YAxesControl.Count() > 0)
                {
                    //reset Y axis type
                    YAxisType = yAxisType;
                    // Example: value 3 keeps "0" and adds "1" and "2". A value of 0 or 1 leaves
                    // only "0", but yAxisNumber still stores the value.
                    for (int i = 1; i < value; i++)
                    {
                        AxisBase axisMod = null;
                        switch (yAxisType)
                        {
                            case AxisType.Numerical:
                                axisMod = new NumericAxis();
                                axisMod.Id = Convert.ToString(i);
                                sciChartSurface.YAxes.Add(axisMod);
                                YAxesControl.Add(new AxisControlS(axisMod));
                                break;
                            case AxisType.DateTime:
                                axisMod = new DateTimeAxis();
                                axisMod.Id = Convert.ToString(i);
                                sciChartSurface.YAxes.Add(axisMod);
                                YAxesControl.Add(new AxisControlS(axisMod));
                                break;
                            case AxisType.TimeSpan:
                                axisMod = new TimeSpanAxis();
                                axisMod.Id = Convert.ToString(i);
                                sciChartSurface.YAxes.Add(axisMod);
                                YAxesControl.Add(new AxisControlS(axisMod));
                                break;
                        }
                        if (axisMod != null)
                        {
                            axisMod.PropertyChanged += AxisBase_PropertyChanged;
                        }
                    }
                    // Series are not remapped here; AdjustYAxisId, through IsMultiYAxis or
                    // IniOscilloscope, must run to move series onto the new axes.
                    yAxisNumber = value;
                    sciChartSurface.UpdateLayout();
                }

            }
        }

        /// <summary>
        /// Keeps the Y readings in step with each axis's scale. After a DataRange change,
        /// re-assigning Y1 and Y2 to themselves reruns their setters against the new ranges.
        /// </summary>
        private void AxisBase_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // In None mode the readings are not refreshed.
            if (CenterAxesPanel == CenterAxesPanelMode.None)
            {
                return;
            }

            //当视图更新时
            if (IsYDiminish && e.PropertyName == "DataRange")
            {
                var axis = sender as AxisBase;
                if (axis != null && axis.DataRange != null)
                {
                    // Y1 is refreshed before Y2, so Y2's pass pairs with the just-refreshed Y1
                    // readings.
                    this.Y1 = this._y1;
                    this.Y2 = this._y2;
                }
            }
        }

        /// <summary>
        /// Reads the history manager created in OnLoaded.
        /// </summary>
        public bool CanRedo
        {
            get
            {
                return sciChartSurface.ZoomHistoryManager.CanRedo();
            }
        }

        public bool CanUndo
        {
            get
            {
                return sciChartSurface.ZoomHistoryManager.CanUndo();
            }
        }

        /// <summary>
        /// Each flag wrapper stores into its dependency property, so setting it from code goes
        /// through the same callback as a binding update.
        /// </summary>
        public bool IsEnableWheelZoom
        {
            get { return (bool)GetValue(IsEnableWheelZoomProperty); }
            set { SetValue(IsEnableWheelZoomProperty, value); }
        }

        public bool IsEnableZoomFit
        {
            get { return (bool)GetValue(IsEnableZoomFitProperty); }
            set { SetValue(IsEnableZoomFitProperty, value); }
        }

        public bool IsEnableRolloverLine
        {
            get { return (bool)GetValue(IsEnableRolloverLineProperty); }
            set { SetValue(IsEnableRolloverLineProperty, value); }
        }

        public bool IsEnableContextMenu
        {
            get { return (bool)GetValue(IsEnableContextMenuProperty); }
            set { SetValue(IsEnableContextMenuProperty, value); }
        }

        public bool IsEnablePointMarker
        {
            get { return (bool)GetValue(IsEnablePointMarkerProperty); }
            set { SetValue(IsEnablePointMarkerProperty, value); }
        }

        public bool IsEnablePan
        {
            get { return (bool)GetValue(IsEnablePanProperty); }
            set { SetValue(IsEnablePanProperty, value); }
        }

        public bool IsEnableXDrag
        {
            get { return (bool)GetValue(IsEnableXDragProperty); }
            set { SetValue(IsEnableXDragProperty, value); }
        }

        public bool IsEnableSeriesSelect
        {
            get { return (bool)GetValue(IsEnableSeriesSelectProperty); }
            set { SetValue(IsEnableSeriesSelectProperty, value); }
        }

        public bool IsEnableCursorLine
        {
            get { return (bool)GetValue(IsEnableCursorLineProperty); }
            set { SetValue(IsEnableCursorLineProperty, value); }
        }

        public bool IsEnableYDrag
        {
            get { return (bool)GetValue(IsEnableYDragProperty); }
            set { SetValue(IsEnableYDragProperty, value); }
        }

        public bool IsEnableZoomBox
        {
            get { return (bool)GetValue(IsEnableZoomBoxProperty); }
            set { SetValue(IsEnableZoomBoxProperty, value); }
        }

        public bool IsEnableVerticalSlice
        {
            get { return (bool)GetValue(IsEnableVerticalSliceProperty); }
            set { SetValue(IsEnableVerticalSliceProperty, value); }
        }

        public object VerticalSlicePos
        {
            get { return (object)GetValue(VerticalSlicePosProperty); }
            set { SetValue(VerticalSlicePosProperty, value); }
        }

        /// <summary>
        /// Plain field, read by AxisBase_PropertyChanged and by IniOscilloscope when applying the
        /// axes panel template.
        /// </summary>
        public CenterAxesPanelMode CenterAxesPanel
        {
            get { return centerAxesPanelMode; }
            set { centerAxesPanelMode = value; }
        }

        /// <summary>
        /// Plain field with no callback here.
        /// </summary>
        public bool IsAutoTracking
        {
            get { return isAutoTracking; }
            set { isAutoTracking = value; }
        }

        /// <summary>
        /// Plain field with no callback here.
        /// </summary>
        public CanvasOPState OperatingStatus
        {
            get { return operatingStatus; }
            set { operatingStatus = value; }
        }

        /// <summary>
        /// Initialises the view only when the new value is an XyOscilloscope and no wrapper exists
        /// yet. Replacing a loaded oscilloscope needs SetOscilloscope, which tears the old one
        /// down.
        /// </summary>
        static void OnOscilloscopePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var xyPointS = e.NewValue as XyOscilloscope;
            var scope = d as XyViewS;
            if (xyPointS == null || scope == null)
                return;

            // With a wrapper already present, a new bound oscilloscope is ignored.
            if (scope.oscilloscopeS == null && xyPointS != null)
            {
                scope.IniOscilloscope(xyPointS);
            }
        }

        /// <summary>
        /// Fits both axes to the data: the X axis gets no padding, and each Y axis is padded by 10%
        /// of its range on each side, so Y data spanning 0–100 is shown as −10 to 110.
        /// </summary>
        public void ZoomExtents()
        {
            if (XAxisControl == null || YAxesControl == null)
                return;

            // GrowBy is set on the axes before the surface computes the extents, so the padding
            // applies to this fit.
            if ((XAxisControl as AxisControlS).AxisInstance != null)
                (XAxisControl as AxisControlS).AxisInstance.GrowBy = new DoubleRange(0, 0);

            // Every Y axis, hidden ones included, gets the same 10% padding.
            for (int i = 0; i < YAxesControl.Count; i++)
            {
                if ((YAxesControl[i] as AxisControlS).AxisInstance != null)
                    (YAxesControl[i] as AxisControlS).AxisInstance.GrowBy = new DoubleRange(0.1, 0.1);
            }
            // Fits both axes using the padding just set.
            sciChartSurface.ZoomExtents();
        }

        /// <summary>
        /// Same padding as ZoomExtents, but only the Y range is refitted; the X padding is still
        /// reset to zero.
        /// </summary>
        public void ZoomExtentsY()
        {
            if (XAxisControl == null || YAxesControl == null)
                return;

            if ((XAxisControl as AxisControlS).AxisInstance != null)
                (XAxisControl as AxisControlS).AxisInstance.GrowBy = new DoubleRange(0, 0);

            for (int i = 0; i < YAxesControl.Count; i++)
            {
                if ((YAxesControl[i] as AxisControlS).AxisInstance != null)
                    (YAxesControl[i] as AxisControlS).AxisInstance.GrowBy = new DoubleRange(0.1, 0.1);
            }
            sciChartSurface.ZoomExtentsY();
        }

        /// <summary>
        /// Builds the fixed measuring line named Indicator, which DisplayXDiminish never removes.
        /// Its start position depends on the X axis type: 5 for numeric and DefaultSetting, now
        /// plus 500 ms for DateTime, 500 ms for TimeSpan.
        /// </summary>
        VerticalLineAnnotation GetNewMeasureLine(AxisType type)
        {
            var line = new VerticalLineAnnotation
            {
                Name = "Indicator",
                Style = (Style)this.Resources["sliceStyle"],
                YAxisId = "0"
            };
            switch (type)
            {
                // DefaultSetting gets a double, like Numerical.
                case AxisType.DefaultSetting:
                    line.X1 = 5;
                    break;
                case AxisType.Numerical:
                    line.X1 = 5;
                    break;
                case AxisType.DateTime:
                    ((LineAnnotationWithLabelsBase)line).LabelTextFormatting = @"mm\:ss\.fff";
                    var time = DateTime.Now;
                    // A DateTime X1 only fits a DateTime axis, so the type passed in must match
                    // the current X axis.
                    line.X1 = time.AddMilliseconds(500);
                    break;
                case AxisType.TimeSpan:
                    ((LineAnnotationWithLabelsBase)line).LabelTextFormatting = @"mm\:ss\.fff";
                    var timeSpan = new TimeSpan(0, 0, 0, 0, 500);
                    line.X1 = timeSpan;
                    break;
                default:
                    line.X1 = 5;
                    break;
            }
            return line;
        }

        /// <summary>
        /// Puts the vertical slice modifier back to one fresh indicator line. It does nothing until
        /// the modifier exists and holds at least one line.
        /// </summary>
        public void ResetMeasureLine()
        {
            //初始化标尺值为初始值
            if (xyViewSVerticalSliceModifier == null || xyViewSVerticalSliceModifier.VerticalLines == null
                || xyViewSVerticalSliceModifier.VerticalLines.Count() < 1) return;

            // Clearing removes every line of the modifier before the single new one is added.
            xyViewSVerticalSliceModifier.VerticalLines.Clear();
            xyViewSVerticalSliceModifier.VerticalLines.Add(GetNewMeasureLine(this.XAxisType));
        }

        /// <summary>
        /// Moves the first vertical slice line to the middle of the X axis's visible range. It
        /// needs an X axis instance and at least one line.
        /// </summary>
        public void CenterMeasureLine()
        {
            if (XAxisControl == null || (XAxisControl as AxisControlS).AxisInstance == null || xyViewSVerticalSliceModifier == null) return;

            var verLines = xyViewSVerticalSliceModifier.VerticalLines;
            if (verLines.Count() < 1) return;

            var axis = (XAxisControl as AxisControlS).AxisInstance;
            switch (XAxisType)
            {
                case AxisType.DefaultSetting:
                case AxisType.Numerical:
                    // Example: a visible range of 20–60 gives a width of 40, so the line goes to
                    // 20 + 20 = 40.
                    double interVal = (double)axis.VisibleRange.Diff;
                    var middleVal = (double)axis.VisibleRange.Min + interVal / 2;
                    verLines[0].X1 = middleVal;
                    break;
                case AxisType.DateTime:
                    double diminishValue = ((TimeSpan)axis.VisibleRange.Diff).TotalMilliseconds;
                    var lowerValue = (DateTime)axis.VisibleRange.Min;
                    var middleTime = lowerValue.AddMilliseconds(diminishValue / 2);

                    verLines[0].X1 = middleTime;
                    break;
                case AxisType.TimeSpan:
                    var diminishSpend = ((TimeSpan)axis.VisibleRange.Diff).TotalMilliseconds;
                    var time = (TimeSpan)axis.VisibleRange.Min + TimeSpan.FromMilliseconds(diminishSpend / 2);

                    verLines[0].X1 = time;
                    break;
            }
        }

        /// <summary>
        /// Redo does not raise the history change event on its own here, so VisibleRangeChanged is
        /// raised explicitly after it.
        /// </summary>
        public void Redo()
        {
            this.sciChartSurface.ZoomHistoryManager.Redo();
            OnVisibleRangeChanged(null, null);
        }

        /// <summary>
        /// Raises VisibleRangeChanged after stepping back, like Redo.
        /// </summary>
        public void Undo()
        {
            this.sciChartSurface.ZoomHistoryManager.Undo();
            OnVisibleRangeChanged(null, null);
        }

        //save
        public void ExportPicture(ImageType imageType, string filePath)
        {
            // ExportType is found by the ImageType member's name. A name with no matching
            // ExportType member makes Enum.Parse throw ArgumentException.
            var exportType = (ExportType)Enum.Parse(typeof(ExportType), imageType.ToString());
            this.sciChartSurface.ExportToFile(filePath, exportType, false);
        }

        #region control event
        /// <summary>
        /// Toggles the rollover line by flipping the flag, so the modifier is added or removed
        /// through OnChartModifierPropertyChanged.
        /// </summary>
        private void TrackingItem_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem)) return;

            if (IsEnableRolloverLine)
            {
                IsEnableRolloverLine = false;
            }
            else
            {
                IsEnableRolloverLine = true;
            }
        }

        /// <summary>
        /// Shows or hides the first vertical slice line. It does nothing when the modifier is
        /// missing or empty.
        /// </summary>
        private void MeasuringItem_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem) || xyViewSVerticalSliceModifier == null) return;

            var verLines = xyViewSVerticalSliceModifier.VerticalLines;

            if (verLines.Count() < 1) return;

            // Flipping IsHidden keeps the line and its position and only changes its visibility.
            if (verLines[0].IsHidden == true)
            {
                verLines[0].IsHidden = false;
            }
            else
            {
                verLines[0].IsHidden = true;
            }
        }

        /// <summary>
        /// Sets the menu headers just before the menu opens so they show the action a click will
        /// take next.
        /// </summary>
        private void Canvas_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (!(e.Source is FrameworkElement)) return;

            var frameworkElem = e.Source as FrameworkElement;
            if (frameworkElem.ContextMenu == null) return;
            foreach (var item in frameworkElem.ContextMenu.Items)
            {
                var menuItem = item as MenuItem;
                // The tracking item reads "off" while the rollover line is on and "on" while it is
                // off.
                if ((menuItem.Name == "muiTrackingLine"))
                {
                    if (IsEnableRolloverLine == true)
                    {
                        menuItem.Header = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_TRACKING_LINE_OFF");

                    }
                    else
                    {
                        menuItem.Header = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_TRACKING_LINE_ON");
                    }

                    continue;
                }

                // The measuring item's header follows IsHidden of the first slice line; it stays
                // unchanged when the modifier has no lines.
                if ((menuItem.Name == "muiMeasuringLine"))
                {
                    if (xyViewSVerticalSliceModifier == null) continue;
                    var verLines = xyViewSVerticalSliceModifier.VerticalLines;
                    if (verLines.Count() < 1) continue;

                    if (verLines[0].IsHidden == true)
                    {
                        menuItem.Header = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MEASURING_LINE_ON");
                    }
                    else
                    {
                        menuItem.Header = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MEASURING_LINE_OFF");
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to VerticalSlicePos. A non-null value moves the first slice line, provided
        /// the modifier exists and has a line.
        /// </summary>
        static void OnCanvasPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewS = d as XyViewS;
            if (e.Property.Name == "VerticalSlicePos")
            {
                object obj = e.NewValue;
                //移动固定标尺
                if (obj != null && viewS.xyViewSVerticalSliceModifier != null && viewS.xyViewSVerticalSliceModifier.VerticalLines.Count > 0)
                {
                    // The cast requires the bound value to implement IComparable and match the X
                    // axis type.
                    viewS.xyViewSVerticalSliceModifier.VerticalLines[0].X1 = (IComparable)obj;
                }
            }
        }

        /// <summary>
        /// 属性改变时候生效事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void OnChartModifierPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Each flag case follows one rule: enabling adds the stored modifier, or creates and
            // stores one, unless a modifier of that type is already in the group; disabling
            // removes it only if present.
            var value = (bool)e.NewValue;
            var xyViewS = d as XyViewS;

            switch (e.Property.Name)
            {
                case "IsEnableWheelZoom":
                    {
                        if (value)
                        {
                            // Returns when the type is already present, so repeated enables do not
                            // add duplicates.
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSWheelZoomModifier)))
                                return;

                            // The ?? assignment creates the modifier on the first enable and
                            // reuses it afterwards.
                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.xyViewSWheelZoomModifier ?? (xyViewS.xyViewSWheelZoomModifier = new XyViewSWheelZoomModifier()));
                        }
                        else
                        {
                            if (!xyViewS.modifierGroup.HasModifier(typeof(XyViewSWheelZoomModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.xyViewSWheelZoomModifier);
                        }
                    }
                    break;
                case "IsEnableZoomFit":
                    {
                        if (value)
                        {
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSZoomFitModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.xyViewSZoomFitModifier ?? (xyViewS.xyViewSZoomFitModifier = new XyViewSZoomFitModifier()));
                        }
                        else
                        {
                            if (!xyViewS.modifierGroup.HasModifier(typeof(XyViewSZoomFitModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.xyViewSZoomFitModifier);
                        }
                    }
                    break;
                case "IsEnableRolloverLine":
                    {
                        if (value)
                        {
                            if (xyViewS.modifierGroup.HasModifier(typeof(SimpleRolloverModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.simpleRolloverModifier ?? (xyViewS.simpleRolloverModifier = new SimpleRolloverModifier()));
                            // Runs on every enable, including when a stored modifier is re-added,
                            // and sets the X cursor text to a minutes:seconds.milliseconds format.
                            xyViewS.simpleRolloverModifier.XAxis.CursorTextFormatting = @"mm\:ss\.fff";
                        }
                        else
                        {
                            if (!xyViewS.modifierGroup.HasModifier(typeof(SimpleRolloverModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.simpleRolloverModifier);
                        }
                    }
                    break;
                case "IsEnableContextMenu":
                    {
                        if (value)
                        {
                            // If a menu is already present, enabling returns here.
                            if (xyViewS.sciChartSurface.ContextMenu != null)
                                return;

                            //正在操作的时候右击出现菜单
                            MenuItem trackingItem = new MenuItem();
                            // Headers are left empty here; Canvas_ContextMenuOpening fills them
                            // from the language manager each time the menu opens.
                            trackingItem.Name = "muiTrackingLine";
                            trackingItem.Click += xyViewS.TrackingItem_Click;

                            MenuItem measuringItem = new MenuItem();
                            measuringItem.Name = "muiMeasuringLine";
                            measuringItem.Click += xyViewS.MeasuringItem_Click;

                            // Enabling returns early if any context menu is already set on the
                            // surface, so one built elsewhere is kept.
                            xyViewS.sciChartSurface.ContextMenu = new ContextMenu();

                            xyViewS.sciChartSurface.ContextMenu.Items.Add(trackingItem);
                            xyViewS.sciChartSurface.ContextMenu.Items.Add(measuringItem);

                            // Subscribed once per menu creation and removed again when the menu is
                            // disabled, so repeated toggles do not stack handlers.
                            xyViewS.sciChartSurface.ContextMenuOpening += xyViewS.Canvas_ContextMenuOpening;

                        }
                        else
                        {
                            if (xyViewS.sciChartSurface.ContextMenu == null)
                                return;

                            // Items are cleared and the handler detached before the menu is
                            // dropped.
                            xyViewS.sciChartSurface.ContextMenu.Items.Clear();
                            xyViewS.sciChartSurface.ContextMenuOpening -= xyViewS.Canvas_ContextMenuOpening;
                            xyViewS.sciChartSurface.ContextMenu = null;
                        }
                    }
                    break;
                case "IsEnablePointMarker":
                    {
                        if (value)
                        {
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSDragPointModifier)))
                                return;

                            // The zoom box is removed here so it can be added again after the
                            // drag-point modifier, putting it later in ChildModifiers.
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSZoomBoxModifier)))
                            {
                                xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.xyViewSZoomBoxModifier);
                            }

                            // The drag-point modifier gets the axis types current at its first
                            // creation. Later enables reuse it, so later axis type changes are not
                            // passed to it.
                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.xyViewSDragPointModifier ?? (xyViewS.xyViewSDragPointModifier = new XyViewSDragPointModifier(xyViewS.XAxisType, xyViewS.YAxisType)));

                            // After the removal above this test fails, so the zoom box is always
                            // added, even if IsEnableZoomBox was false.
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSZoomBoxModifier)))
                                break;

                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.xyViewSZoomBoxModifier ?? (xyViewS.xyViewSZoomBoxModifier = new XyViewSZoomBoxModifier()));
                        }
                        else
                        {
                            if (!xyViewS.modifierGroup.HasModifier(typeof(XyViewSDragPointModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.xyViewSDragPointModifier);
                        }
                    }
                    break;
                case "IsEnableSeriesSelect":
                    {
                        if (value)
                        {
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSSeriesSelectionModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.xyViewSSeriesSelectionModifier ?? (xyViewS.xyViewSSeriesSelectionModifier = new XyViewSSeriesSelectionModifier()));
                            // The selection style comes from the "series" resource and is
                            // re-applied on every enable.
                            xyViewS.xyViewSSeriesSelectionModifier.SelectedSeriesStyle = xyViewS.Resources["series"] as Style;
                        }
                        else
                        {
                            if (!xyViewS.modifierGroup.HasModifier(typeof(XyViewSSeriesSelectionModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.xyViewSSeriesSelectionModifier);
                        }
                    }
                    break;
                case "IsEnableCursorLine":
                    {
                        if (value)
                        {
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSCursorModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.xyViewSCursorModifier ?? (xyViewS.xyViewSCursorModifier = new XyViewSCursorModifier()));

                            // Re-applied on every enable, so the reused modifier always points at
                            // this view's surface with tooltips on hover for the selected series,
                            // without axis labels or interpolation.
                            xyViewS.xyViewSCursorModifier.SciChartSurface = xyViewS.sciChartSurface;
                            xyViewS.xyViewSCursorModifier.LineOverlayStyle = xyViewS.Resources["CursorLineStyle"] as Style;
                            xyViewS.xyViewSCursorModifier.ShowAxisLabels = false;
                            xyViewS.xyViewSCursorModifier.ShowTooltip = true;
                            xyViewS.xyViewSCursorModifier.ShowTooltipOn = ShowTooltipOptions.MouseHover;
                            xyViewS.xyViewSCursorModifier.SourceMode = SourceMode.SelectedSeries;
                            xyViewS.xyViewSCursorModifier.TooltipContainerStyle = xyViewS.Resources["CursorTooltipStyle"] as Style;
                            xyViewS.xyViewSCursorModifier.UseInterpolation = false;
                        }
                        else
                        {
                            if (!xyViewS.modifierGroup.HasModifier(typeof(XyViewSCursorModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.xyViewSCursorModifier);
                        }
                    }
                    break;
                case "IsEnablePan":
                    {
                        if (value)
                        {
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSPanModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.xyViewSPanModifier ?? (xyViewS.xyViewSPanModifier = new XyViewSPanModifier()));
                        }
                        else
                        {
                            if (!xyViewS.modifierGroup.HasModifier(typeof(XyViewSPanModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.xyViewSPanModifier);
                        }
                    }
                    break;
                case "IsEnableXDrag":
                    {
                        if (value)
                        {
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSXDragModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.xyViewSXDragModifier ?? (xyViewS.xyViewSXDragModifier = new XyViewSXDragModifier()));
                        }
                        else
                        {
                            if (!xyViewS.modifierGroup.HasModifier(typeof(XyViewSXDragModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.xyViewSXDragModifier);
                        }
                    }
                    break;
                case "IsEnableYDrag":
                    {
                        if (value)
                        {
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSYDragModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.xyViewSYDragModifier ?? (xyViewS.xyViewSYDragModifier = new XyViewSYDragModifier()));
                        }
                        else
                        {
                            if (!xyViewS.modifierGroup.HasModifier(typeof(XyViewSYDragModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.xyViewSYDragModifier);
                        }
                    }
                    break;
                case "IsEnableZoomBox":
                    {
                        if (value)
                        {
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSZoomBoxModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.xyViewSZoomBoxModifier ?? (xyViewS.xyViewSZoomBoxModifier = new XyViewSZoomBoxModifier()));
                        }
                        else
                        {
                            if (!xyViewS.modifierGroup.HasModifier(typeof(XyViewSZoomBoxModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.xyViewSZoomBoxModifier);
                        }
                    }
                    break;
                case "IsEnableVerticalSlice":
                    {
                        if (value)
                        {
                            if (xyViewS.modifierGroup.HasModifier(typeof(XyViewSVerticalSliceModifier)))
                                return;

                            // The modifier is created once and seeded with one indicator line for
                            // the current X axis type; later enables keep whatever lines it then
                            // holds.
                            if (xyViewS.xyViewSVerticalSliceModifier == null)
                            {
                                xyViewS.xyViewSVerticalSliceModifier = new XyViewSVerticalSliceModifier();
                                // ResetMeasureLine, CenterMeasureLine, VerticalSlicePos and the
                                // context menu all act on this first line.
                                xyViewS.xyViewSVerticalSliceModifier.VerticalLines.Add(xyViewS.GetNewMeasureLine(xyViewS.XAxisType));
                            }

                            xyViewS.modifierGroup.ChildModifiers.Add(xyViewS.xyViewSVerticalSliceModifier);
                        }
                        else
                        {
                            if (!xyViewS.modifierGroup.HasModifier(typeof(XyViewSVerticalSliceModifier)))
                                return;

                            xyViewS.modifierGroup.ChildModifiers.Remove(xyViewS.xyViewSVerticalSliceModifier);
                        }
                    }
                    break;
            }
        }
        #endregion

        private void OscilloscopeSequenceChanged(object sender, SequenceChangedEventArgs sequenceChangedEventArgs)
        {
        }

        /// <summary>
        /// Maps a channel back to its Y axis through its position in ChannelsName, and shows or
        /// hides that axis when IsShowYAxis changes.
        /// </summary>
        private void OscilloscopeChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var channel = (XyChannel)sender;
            // The channel is found by name, so two channels sharing a name resolve to the first. A
            // name not in the list throws.
            var index = oscilloscopeS.ChannelsName.IndexOf(channel.Name);
            if (index == -1)
                throw new Exception("Can't find the channel");

            if (e.PropertyName == "IsShowYAxis")
            {
                ShowYAxis(index, channel.IsShowYAxis);
            }
        }

        /// <summary>
        /// Raised by X1, X2, Y1 and Y2 so the two-way annotation bindings see value changes made in
        /// code.
        /// </summary>
        private void OnPropertyChanged(string prop)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(prop));
        }

        private void XyOscilloscopeViewS_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext == null) return;
        }

        /// <summary>
        /// Also called directly by Undo and Redo with null arguments; subscribers receive null
        /// event args either way.
        /// </summary>
        private void OnVisibleRangeChanged(object sender, HistoryChangedEventArgs e)
        {
            this.VisibleRangeChanged?.Invoke(this, null);
        }

        #region private methord
        /// <summary>
        /// Runs on each Loaded event: installs a new zoom history manager and gives each Y axis
        /// present at that moment its own MaxValueLabelProvider.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Each Loaded replaces the manager, so earlier zoom history is dropped and the handler
            // is attached to the new one.
            this.sciChartSurface.ZoomHistoryManager = new ZoomHistoryManager();
            this.sciChartSurface.ZoomHistoryManager.RangeHistoryChanged += OnVisibleRangeChanged;

            if (YAxesControl != null)
            {
                for (int i = 0; i < YAxesControl.Count; i++)
                {
                    if ((YAxesControl[i] as AxisControlS).AxisInstance != null)
                    {
                        // A separate provider per axis. Axes added later by YAxisNumber or
                        // YAxisType do not get one.
                        mLabelProvider = new MaxValueLabelProvider();
                        (YAxesControl[i] as AxisControlS).AxisInstance.LabelProvider = mLabelProvider;
                    }
                }
            }

        }

        /// <summary>
        /// Runs the handler through Task.Factory.StartNew, so the difference reaches subscribers
        /// after the setter returns and possibly off the calling thread. Subscribers that touch UI
        /// elements must marshal back themselves.
        /// </summary>
        protected void InvokeAsyncEvent(Action<IComparable> triggeredEvent, IComparable diminish)
        {
            if (triggeredEvent != null)
            {
                // The delegate is captured when the task is created, so a handler removed
                // afterwards may still be invoked once.
                Task.Factory.StartNew(
                    () =>
                    {
                        triggeredEvent?.Invoke(diminish);
                    });
            }
        }

        /// <summary>
        /// List form of the same call. The list object is passed as is, so the setters build a new
        /// list for each call.
        /// </summary>
        protected void InvokeAsyncEvent(Action<List<IComparable>> triggeredEvent, List<IComparable> list)
        {
            if (triggeredEvent != null)
            {
                Task.Factory.StartNew(
                    () =>
                    {
                        triggeredEvent?.Invoke(list);
                    });
            }
        }

        /// <summary>
        /// Returns the absolute difference between two readings: a double for numeric axes, a
        /// non-negative TimeSpan for DateTime and TimeSpan axes. DefaultSetting falls through and
        /// returns int 0.
        /// </summary>
        private IComparable CalculateDiminish(AxisType axisType, IComparable x, IComparable y)
        {
            IComparable diminish = 0;

            switch (axisType)
            {
                case AxisType.Numerical:
                    // Parsing both values through ToString lets any numeric IComparable, such as
                    // an int or a double, be subtracted as double. Example: x = 3, y = 7.5 gives
                    // 4.5.
                    diminish = Math.Abs(double.Parse(y.ToString()) - double.Parse(x.ToString()));
                    break;
                case AxisType.DateTime:
                    // Subtracting two DateTimes gives a TimeSpan, and Duration drops the sign, so
                    // the result never depends on which line is left.
                    var tempDiminSpend = (DateTime)y - (DateTime)x;
                    diminish = tempDiminSpend.Duration();
                    break;
                case AxisType.TimeSpan:
                    diminish = ((TimeSpan)y - (TimeSpan)x).Duration();
                    break;
            }
            return diminish;
        }

        /// <summary>
        /// Event-raising form used by X1 and X2. It does nothing while either line has no value, so
        /// the first line set alone produces no event.
        /// </summary>
        private void CalculateDiminish(AxisType axisType, IComparable x, IComparable y, Action<IComparable> changedEvent)
        {
            // Null check before any cast, because X1 and X2 start as null until both lines are
            // placed.
            if (x == null || y == null)
            {
                return;
            }

            switch (axisType)
            {
                case AxisType.Numerical:
                    var diffD = Math.Abs(double.Parse(y.ToString()) - double.Parse(x.ToString()));
                    InvokeAsyncEvent(changedEvent, diffD);
                    break;
                case AxisType.DateTime:
                    var diff = (DateTime)y - (DateTime)x;
                    diff = diff.Duration();

                    InvokeAsyncEvent(changedEvent, diff);
                    break;
                case AxisType.TimeSpan:
                    var diffT = (TimeSpan)y - (TimeSpan)x;
                    diffT = diffT.Duration();

                    InvokeAsyncEvent(changedEvent, diffT);
                    break;
            }
        }

        /// <summary>
        /// Returns |x − y| rounded to a whole number with midpoint values rounded away from zero.
        /// Example: Sub(3, 5.5) gives −2.5, which rounds to −3, so the result is 3. The value is
        /// boxed as a double.
        /// </summary>
        public object Sub(object x, object y)
        {
            var diminish = Math.Abs(Math.Round(double.Parse(x.ToString()) - double.Parse(y.ToString()), MidpointRounding.AwayFromZero));
            return Convert.ChangeType(diminish, typeof(object));
        }

        /// <summary>
        /// When true, gives every series an ellipse marker and copies each channel's selection
        /// state. Series 0 then becomes the highlighted reference line named by DistanceData.
        /// </summary>
        private void InitPositionPlanTable(bool isInitPositionPlanTable)
        {
            if (true == isInitPositionPlanTable)
            {
                for (int i = 0; i < sciChartSurface.RenderableSeries.Count(); i++)
                {
                    (sciChartSurface.RenderableSeries[i] as BaseRenderableSeries).PointMarker = new EllipsePointMarker()
                    {
                        Fill = Colors.LightSteelBlue,
                        Stroke = Colors.White,
                        StrokeThickness = 1.0,
                        Width = POINTMARKER_WIDTH,
                        Height = POINTMARKER_HEIGHT,
                    };
                    // Series i is read from channel i, so the wrapper must build series in channel
                    // order.
                    sciChartSurface.RenderableSeries[i].IsSelected = oscilloscopeS.Oscilloscope.GetChannel(i).IsSelected;

                    //only set selected channel series name
                    if (sciChartSurface.RenderableSeries[i].IsSelected)
                    {
                        sciChartSurface.RenderableSeries[i].DataSeries.SeriesName = oscilloscopeS.Oscilloscope.GetChannel(i).Description;
                    }
                }

                // Series 0 is forced selected and thickened after the loop, overriding its
                // channel's selection state.
                if (sciChartSurface.RenderableSeries.Count() != 0)
                {
                    //设置基准的实线
                    (sciChartSurface.RenderableSeries[0] as BaseRenderableSeries).IsSelected = true;
                    (sciChartSurface.RenderableSeries[0] as BaseRenderableSeries).StrokeThickness = CHANNEL_STROKETHICKNESS;
                    (sciChartSurface.RenderableSeries[0] as BaseRenderableSeries).DataSeries.SeriesName = DistanceData;
                    if (sciChartSurface.RenderableSeries[0] is CustomLinesRenderableSeries)
                    {
                        (sciChartSurface.RenderableSeries[0] as CustomLinesRenderableSeries).IsShowArrow = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only None changes the panels: both centre axes panels use the "template" resource. Other
        /// modes leave the current templates in place.
        /// </summary>
        private void SetCenterAxesPanelMode(CenterAxesPanelMode mode)
        {
            if (mode == CenterAxesPanelMode.None)
            {
                sciChartSurface.CenterXAxesPanelTemplate = Resources["template"] as ItemsPanelTemplate;
                sciChartSurface.CenterYAxesPanelTemplate = Resources["template"] as ItemsPanelTemplate;
            }
        }

        /// <summary>
        /// Called first in the constructor so the charting library is licensed before the XAML
        /// surface is built.
        /// </summary>
        private void SetRuntimeVersion()
        {
            SciChartSurface.SetRuntimeLicenseKey("YOUR-SCICHART-LICENSE-KEY");
        }

        /// <summary>
        /// SetBinding
        /// </summary>
        private void SetBinding()
        {
            //add for binding
            Binding bindingLineWidth = new Binding("Oscilloscope");
            // Each binding has no Source, so its path is resolved against the DataContext.
            this.SetBinding(OscilloscopeProperty, bindingLineWidth);

            Binding bindingIsEnableWheelZoom = new Binding("IsEnableWheelZoom");
            this.SetBinding(IsEnableWheelZoomProperty, bindingIsEnableWheelZoom);

            Binding bindingIsEnableZoomFit = new Binding("IsEnableZoomFit");
            this.SetBinding(IsEnableZoomFitProperty, bindingIsEnableZoomFit);

            Binding bindingIsEnableRolloverLine = new Binding("IsEnableRolloverLine");
            this.SetBinding(IsEnableRolloverLineProperty, bindingIsEnableRolloverLine);

            Binding bindingIsEnableContextMenu = new Binding("IsEnableContextMenu");
            this.SetBinding(IsEnableContextMenuProperty, bindingIsEnableContextMenu);

            Binding bindingIsEnablePointMarker = new Binding("IsEnablePointMarker");
            this.SetBinding(IsEnablePointMarkerProperty, bindingIsEnablePointMarker);

            Binding bindingIsEnablePan = new Binding("IsEnablePan");
            this.SetBinding(IsEnablePanProperty, bindingIsEnablePan);

            Binding bindingIsEnableXDrag = new Binding("IsEnableXDrag");
            this.SetBinding(IsEnableXDragProperty, bindingIsEnableXDrag);

            Binding bindingIsEnableYDrag = new Binding("IsEnableYDrag");
            this.SetBinding(IsEnableYDragProperty, bindingIsEnableYDrag);

            Binding bindingIsEnableZoomBox = new Binding("IsEnableZoomBox");
            this.SetBinding(IsEnableZoomBoxProperty, bindingIsEnableZoomBox);

            Binding bindingIsEnableVerticalSlice = new Binding("IsEnableVerticalSlice");
            this.SetBinding(IsEnableVerticalSliceProperty, bindingIsEnableVerticalSlice);

            Binding bindingVerticalSlicePos = new Binding("VerticalSlicePos");
            this.SetBinding(VerticalSlicePosProperty, bindingVerticalSlicePos);
        }
        #endregion

        /// <summary>
        /// The finalizer path passes false, and Dispose(bool) does all its work under disposing, so
        /// nothing is released from the finalizer.
        /// </summary>
        ~XyViewS()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches every handler this view added to the axes, the zoom history and its own
        /// DataContextChanged event, then releases the oscilloscope wrapper and surface series data
        /// the same way SetOscilloscope does.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.sciChartSurface != null)
                {
                    // Only axes still on the surface are detached; axes already removed by
                    // YAxisType were detached when they were removed.
                    if (this.sciChartSurface.YAxes != null)
                    {
                        for (int i = 0; i < this.sciChartSurface.YAxes.Count; i++)
                        {
                            this.sciChartSurface.YAxes[i].PropertyChanged -= AxisBase_PropertyChanged;
                        }
                    }
                    if (this.sciChartSurface.ZoomHistoryManager != null)
                    {
                        this.sciChartSurface.ZoomHistoryManager.RangeHistoryChanged -= OnVisibleRangeChanged;
                    }
                }

                this.DataContextChanged -= XyOscilloscopeViewS_DataContextChanged;

                // Unsubscribes before clearing, so the wrapper raises nothing into a half-disposed
                // view.
                if (this.oscilloscopeS != null)//dispose current oscilloscope
                {
                    oscilloscopeS.SequenceChanged -= OscilloscopeSequenceChanged;
                    oscilloscopeS.ChannelPropertyChanged -= OscilloscopeChannelPropertyChanged;

                    //release dataseries
                    if(oscilloscopeS.dataSeriesControl!=null)
                    {
                        for (int i = 0; i < oscilloscopeS.dataSeriesControl.Count; i++)
                        {
                            oscilloscopeS.dataSeriesControl[i].Clear(false);
                            oscilloscopeS.dataSeriesControl[i] = null;
                        }
                        oscilloscopeS.dataSeriesControl.Clear();
                        oscilloscopeS.dataSeriesControl = null;
                    }
                    //release renderableseries
                    if (oscilloscopeS.RenderableSeries != null)
                    {
                        for (int i = 0; i < oscilloscopeS.RenderableSeries.Count; i++)
                        {
                            oscilloscopeS.RenderableSeries[i].DataSeries.Clear(false);
                            oscilloscopeS.RenderableSeries[i].DataSeries = null;
                        }
                    }

                    oscilloscopeS.Dispose();
                    oscilloscopeS = null;
                }

                //clear surface
                if (sciChartSurface != null && sciChartSurface.RenderableSeries != null)
                {
                    //释放数据集引用
                    for (int i = 0; i < sciChartSurface.RenderableSeries.Count; i++)
                    {
                        // Series whose data was already detached through the wrapper have a null
                        // DataSeries and are skipped.
                        if (sciChartSurface.RenderableSeries[i].DataSeries != null)
                        {
                            sciChartSurface.RenderableSeries[i].DataSeries.Clear(false);
                            sciChartSurface.RenderableSeries[i].DataSeries = null;
                        }
                    }
                    sciChartSurface.OnSciChartRendered();
                }
            }
        }
    }
}
