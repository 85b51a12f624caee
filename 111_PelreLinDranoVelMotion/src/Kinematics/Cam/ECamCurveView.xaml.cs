/*
 * Shows the curve of the bound IECam as four stacked plots against the master axis: slave
 * position, velocity, acceleration and jerk. The constructor fills one XySequence per PointsType
 * and then builds each plot through ViewService.CreateView. It wires channel 0 of a one-channel
 * XyOscilloscope to the matching sequence, so the sequences must exist before any plot is built.
 * Setting ECam subscribes to the cam's table and to each of its rows. Adding, removing or
 * replacing rows, or changing a row's MasterAxis, SlaveAxis or CurveSetting, calls RefreshCurve,
 * which clears all four sequences and refills them from ECam.GetDigitalAllCurvePoints. These
 * handlers are WeakEventHandlers that compare ECam with the cam they were created for, and they do
 * nothing once another cam is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.ComponentModel;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Service;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Motion.Kinematics.Curve;




namespace PelreLin.DranoVel.Motion.Kinematics.Cam
{
    /// <summary>
    /// ECamCurveView.xaml 的交互逻辑
    /// </summary>
    public partial class ECamCurveView : UserControl
    {
        #region Properties

        /// <summary>
        /// Setting this property, including through a binding, calls OnECamPropertyChanged through
        /// the metadata below. The default is null, and with null no subscriptions are made and
        /// nothing is drawn.
        /// </summary>
        public IECam ECam
        {
            get { return (IECam)GetValue(ECamProperty); }
            set { SetValue(ECamProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ECam.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ECamProperty =
            DependencyProperty.Register("ECam", typeof(IECam),
                typeof(ECamCurveView), new FrameworkPropertyMetadata(null, OnECamPropertyChanged));

        #endregion

        #region Private

        /// <summary>
        /// A canvas field stays null if ViewService.CreateView returns null, and that plot is then
        /// never configured or added to stackPanel.
        /// </summary>
        private ICanvasControl posCanvasControl;
        private ICanvasControl velCanvasControl;
        private ICanvasControl accCanvasControl;
        private ICanvasControl jerkCanvasControl;

        /// <summary>
        /// Used as the channel count of every XyOscilloscope and as the Y axis count in multi-axis
        /// mode. With 1, each plot has only channel 0.
        /// </summary>
        int channelNumber = 1;

        /// <summary>
        /// Each plot's channel 0 is given one of these sequence objects at construction.
        /// RefreshCurve therefore clears and appends to them in place; putting a new sequence into
        /// the dictionary would not reach the plots.
        /// </summary>
        Dictionary<PointsType, XySequence<double, double>> eCamSequences = new Dictionary<PointsType, XySequence<double, double>>();

        /// <summary>
        /// Static, so every instance of this view shares it. Button_Click uses it as the next Y
        /// value and adds 10 after each click.
        /// </summary>
        static int tempValue = 10;

        #endregion

        #region Constructor

        public ECamCurveView()
        {
            // InitializeComponent must run first because the canvas init methods add to
            // stackPanel, which comes from the XAML. InitSequences must run before them because
            // each one looks up its sequence by PointsType.
            InitializeComponent();
            InitSequences();
            InitPosCanvas();
            InitVelCanvas();
            InitAccCanvas();
            InitJerkCanvas();
        }

        protected void InitSequences()
        {
            // Dictionary.Add throws on a duplicate key, so this must run only once per instance.
            // The second argument, 1000000, is passed unchanged to each sequence.
            eCamSequences.Add(PointsType.Axis, new XySequence<double, double>("Axis", 1000000));
            eCamSequences.Add(PointsType.Velocity, new XySequence<double, double>("Velocity", 1000000));
            eCamSequences.Add(PointsType.Acceleration, new XySequence<double, double>("Acceleration", 1000000));
            eCamSequences.Add(PointsType.Jerk, new XySequence<double, double>("Jerk", 1000000));
        }

        protected void InitPosCanvas()
        {
            // A null view skips this plot entirely. A view that is not a FrameworkElement is kept
            // in the field but is never configured or shown.
            posCanvasControl = ViewService.CreateView();
            if (posCanvasControl == null )
            {
                return;
            }
            if (posCanvasControl is FrameworkElement)
            {      
                posCanvasControl.XAxisType = PelreLin.DranoVel.SignalIO.AxisType.LinearAxis;
                posCanvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.AutoMaximum;
                posCanvasControl.XAxisControl.Title = "Master";
                // Titles the single Y axis "Slave" with an auto-maximum range.
                iniYAxis(false, posCanvasControl, "Slave");

                (posCanvasControl as FrameworkElement).Height = 250;
                // Plots stack top to bottom in the order the constructor calls the init methods:
                // position, velocity, acceleration, jerk.
                stackPanel.Children.Add(posCanvasControl as FrameworkElement);
                XyOscilloscope xyOscilloscope = new XyOscilloscope("ECam Position", channelNumber, false);
                posCanvasControl.Oscilloscope = xyOscilloscope;

                // channelNumber is 1, so index 0 is the only channel. It is enabled and fed the
                // position sequence.
                xyOscilloscope.GetChannel(0).IsEnable = true;
                xyOscilloscope.GetChannel(0).Sequence = eCamSequences[PointsType.Axis];
            }
        }

        protected void InitVelCanvas()
        {
            // Follows the same steps as InitPosCanvas, with the Y axis titled Velocity and channel
            // 0 fed the velocity sequence.
            velCanvasControl = ViewService.CreateView();
            if (velCanvasControl == null)
            {
                return;
            }
            if (velCanvasControl is FrameworkElement)
            {
                velCanvasControl.XAxisType = PelreLin.DranoVel.SignalIO.AxisType.LinearAxis;
                velCanvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.AutoMaximum;
                velCanvasControl.XAxisControl.Title = "Master";
                iniYAxis(false, velCanvasControl, "Velocity");

                (velCanvasControl as FrameworkElement).Height = 250;

                stackPanel.Children.Add(velCanvasControl as FrameworkElement);

                XyOscilloscope xyOscilloscope = new XyOscilloscope("ECam Velocity", channelNumber, false);
                velCanvasControl.Oscilloscope = xyOscilloscope;

                xyOscilloscope.GetChannel(0).IsEnable = true;
                xyOscilloscope.GetChannel(0).Sequence = eCamSequences[PointsType.Velocity];
            }
        }

        protected void InitAccCanvas()
        {
            // Follows the same steps as InitPosCanvas, with the Y axis titled Acceleration and the
            // acceleration sequence.
            accCanvasControl = ViewService.CreateView();
            if (accCanvasControl == null)
            {
                return;
            }
            if (accCanvasControl is FrameworkElement)
            {
                accCanvasControl.XAxisType = PelreLin.DranoVel.SignalIO.AxisType.LinearAxis;
                accCanvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.AutoMaximum;
                accCanvasControl.XAxisControl.Title = "Master";
                iniYAxis(false, accCanvasControl, "Acceleration");

                (accCanvasControl as FrameworkElement).Height = 250;

                stackPanel.Children.Add(accCanvasControl as FrameworkElement);

                XyOscilloscope xyOscilloscope = new XyOscilloscope("ECam Acceleration", channelNumber, false);
                accCanvasControl.Oscilloscope = xyOscilloscope;

                xyOscilloscope.GetChannel(0).IsEnable = true;
                xyOscilloscope.GetChannel(0).Sequence = eCamSequences[PointsType.Acceleration];
            }
        }

        protected void InitJerkCanvas()
        {
            // Follows the same steps as InitPosCanvas, with the Y axis titled Jerk and the jerk
            // sequence.
            jerkCanvasControl = ViewService.CreateView();
            if (jerkCanvasControl == null)
            {
                return;
            }
            if (jerkCanvasControl is FrameworkElement)
            {
                jerkCanvasControl.XAxisType = PelreLin.DranoVel.SignalIO.AxisType.LinearAxis;
                jerkCanvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.AutoMaximum;
                jerkCanvasControl.XAxisControl.Title = "Master";
                iniYAxis(false, jerkCanvasControl, "Jerk");

                (jerkCanvasControl as FrameworkElement).Height = 250;

                stackPanel.Children.Add(jerkCanvasControl as FrameworkElement);

                XyOscilloscope xyOscilloscope = new XyOscilloscope("ECam Jerk", channelNumber, false);
                jerkCanvasControl.Oscilloscope = xyOscilloscope;

                xyOscilloscope.GetChannel(0).IsEnable = true;
                xyOscilloscope.GetChannel(0).Sequence = eCamSequences[PointsType.Jerk];
            }
        }
        #endregion

        #region Methods

        public void RefreshCurve(ECamData ecamData)
        {
            // Reads the full point set of ECam, so ECam must be non-null here. A non-null result
            // is indexed by PointsType and must hold all four keys.
            var points = ECam.GetDigitalAllCurvePoints();
            // The sequences are cleared before the null check, so a null point set leaves all four
            // plots empty instead of showing the previous curve.
            eCamSequences[PointsType.Axis].Clear();
            eCamSequences[PointsType.Velocity].Clear();
            eCamSequences[PointsType.Acceleration].Clear();
            eCamSequences[PointsType.Jerk].Clear();
            if (points == null)
            {
                return;
            }
            eCamSequences[PointsType.Axis].Append(points[PointsType.Axis]);
            eCamSequences[PointsType.Velocity].Append(points[PointsType.Velocity]);
            eCamSequences[PointsType.Acceleration].Append(points[PointsType.Acceleration]);
            eCamSequences[PointsType.Jerk].Append(points[PointsType.Jerk]);
        }

        /// <summary>
        /// Draws the current cam from scratch. OnECamPropertyChanged calls it when a different cam
        /// is set, and by then ECam already returns the new cam.
        /// </summary>
        public void InitialECamCurve()
        {
            RefreshCurve(null);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Configures one plot's Y axis; the four cases differ only in the title, which is the type
        /// string itself. With isMultiAxis true, it sets YAxisNumber to channelNumber and gives
        /// every Y axis the same auto-maximum range and title. With false, which every caller here
        /// passes, only YAxesControl[0] is set. An unmatched type string changes no axis but still
        /// sets IsMultiYAxis.
        /// </summary>
        private void iniYAxis(bool isMultiAxis, ICanvasControl canvasControl, String type)
        {
            if (canvasControl == null)
            {
                return;
            }
            switch (type)
            {
                case "Slave":
                    {
                        canvasControl.YAxisType = PelreLin.DranoVel.SignalIO.AxisType.LinearAxis;
                        if (isMultiAxis)
                        {
                            canvasControl.YAxisNumber = channelNumber;
                            for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
                            {
                                canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.AutoMaximum;
                                canvasControl.YAxesControl[i].Title = type;
                            }
                        }
                        else
                        {
                            canvasControl.YAxesControl[0].AxisAutoRangeType = AutoRangeType.AutoMaximum;
                            canvasControl.YAxesControl[0].Title = type;
                        }
                        break;
                    }

                case "Velocity":
                    {
                        canvasControl.YAxisType = PelreLin.DranoVel.SignalIO.AxisType.LinearAxis;
                        if (isMultiAxis)
                        {
                            canvasControl.YAxisNumber = channelNumber;
                            for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
                            {
                                canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.AutoMaximum;
                                canvasControl.YAxesControl[i].Title = type;
                            }
                        }
                        else
                        {
                            canvasControl.YAxesControl[0].AxisAutoRangeType = AutoRangeType.AutoMaximum;
                            canvasControl.YAxesControl[0].Title = type;
                        }
                        break;
                    }

                case "Acceleration":
                    {
                        canvasControl.YAxisType = PelreLin.DranoVel.SignalIO.AxisType.LinearAxis;
                        if (isMultiAxis)
                        {
                            canvasControl.YAxisNumber = channelNumber;
                            for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
                            {
                                canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.AutoMaximum;
                                canvasControl.YAxesControl[i].Title = type;
                            }
                        }
                        else
                        {
                            canvasControl.YAxesControl[0].AxisAutoRangeType = AutoRangeType.AutoMaximum;
                            canvasControl.YAxesControl[0].Title = type;
                        }
                        break;
                    }
                case "Jerk":
                    {
                        canvasControl.YAxisType = PelreLin.DranoVel.SignalIO.AxisType.LinearAxis;
                        if (isMultiAxis)
                        {
                            canvasControl.YAxisNumber = channelNumber;
                            for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
                            {
                                canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.AutoMaximum;
                                canvasControl.YAxesControl[i].Title = type;
                            }
                        }
                        else
                        {
                            canvasControl.YAxesControl[0].AxisAutoRangeType = AutoRangeType.AutoMaximum;
                            canvasControl.YAxesControl[0].Title = type;
                        }
                        break;
                    }

            }
            canvasControl.IsMultiYAxis = isMultiAxis;
        }

        #endregion

        #region private events
        /// <summary>
        /// Redraws only for ECamData senders, and only for MasterAxis, SlaveAxis or CurveSetting.
        /// ECamData raises CurveSetting when type, a connection value, symmetry or unit interval
        /// changes in its setting, so those edits redraw as well.
        /// </summary>
        private void tableItem_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            ECamData temp = sender as ECamData;
            if (temp != null)
            {
                if (e.PropertyName == "MasterAxis" || e.PropertyName == "SlaveAxis" || e.PropertyName == "CurveSetting")
                {
                    RefreshCurve(temp);
                }
            }
        }

        /// <summary>
        /// cam is captured once so each new row's handler can later check that the view still shows
        /// the cam whose table raised this event. Move and Reset actions match no branch and cause
        /// no redraw.
        /// </summary>
        private void Table_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IECam cam = ECam;
            // Each added row gets a guarded weak handler and triggers a full redraw, so adding
            // three rows redraws three times.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                int index = e.NewStartingIndex;
                foreach (var item in e.NewItems)
                {
                    var tableItem = item as ECamData;
                    if (tableItem != null)
                    {
                        tableItem.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>((o, inArgs) =>
                        {
                            if (object.Equals(ECam, cam))
                            {
                                tableItem_PropertyChanged(o, inArgs);
                            }
                        }).Handler;
                        RefreshCurve(tableItem);
                    }
                    index++;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Starts at the row just before the removed range. Removing at index 3 gives index
                // 2, so RefreshCurve gets ECam.Table[2]. Removing at index 0 gives -1, so null is
                // passed. The index then drops by one for each further removed row.
                int index = e.OldStartingIndex - 1;
                foreach (var item in e.OldItems)
                {
                    var tableItem = item as ECamData;
                    if (tableItem != null)
                    {
                        tableItem.PropertyChanged -= tableItem_PropertyChanged;
                        // ECam.Table is read after the removal has happened, and the redraw runs
                        // once per removed row.
                        RefreshCurve(index >= 0 ? ECam.Table[index] : null);
                    }
                    index--;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Old rows are handled like a Remove and new rows like an Add, so replacing one
                // row causes two redraws.
                int index = e.OldStartingIndex - 1;
                foreach (var item in e.OldItems)
                {
                    var tableItem = item as ECamData;
                    if (tableItem != null)
                    {
                        tableItem.PropertyChanged -= tableItem_PropertyChanged;
                        RefreshCurve(index >= 0 ? ECam.Table[index] : null);
                    }
                    index--;
                }
                index = e.NewStartingIndex;
                foreach (var item in e.NewItems)
                {
                    var tableItem = item as ECamData;
                    if (tableItem != null)
                    {
                        tableItem.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>((o, inArgs) =>
                        {
                            if (object.Equals(ECam, cam))
                            {
                                tableItem_PropertyChanged(o, inArgs);
                            }
                        }).Handler;
                        RefreshCurve(tableItem);
                    }
                    index++;
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Once another cam is set, edits to the old table and its rows no longer redraw this
        /// view. The new cam is drawn before it is wired up, so its current table shows at once.
        /// The Equals check stops the same instance from being subscribed twice. A non-null cam
        /// must have a non-null Table.
        /// </summary>
        protected virtual void OnECamPropertyChanged(IECam oldECam, IECam newECam)
        {
            if (oldECam != null && oldECam.Table != null)
            {
                oldECam.Table.CollectionChanged -= Table_CollectionChanged;
                foreach (ECamData item in oldECam.Table)
                {
                    item.PropertyChanged -= tableItem_PropertyChanged;
                }
            }

            if (newECam != null && !newECam.Equals(oldECam))
            {
                InitialECamCurve();
                // The lambda captures newECam, and WeakEventHandler wraps it. The Equals test
                // turns the handler into a no-op once ECam holds another cam, even though the
                // handler stays attached to the old table.
                newECam.Table.CollectionChanged += new WeakEventHandler<NotifyCollectionChangedEventArgs>((o, inArgs) =>
                {
                    if (object.Equals(ECam, newECam))
                    {
                        Table_CollectionChanged(o, inArgs);
                    }
                }).Handler;
                // Only rows present now are wired here. Rows added later are wired by
                // Table_CollectionChanged.
                foreach (ECamData item in newECam.Table)
                {
                    item.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>((o, inArgs) =>
                    {
                        if (object.Equals(ECam, newECam))
                        {
                            tableItem_PropertyChanged(o, inArgs);
                        }
                    }).Handler;
                }
            }
        }
        #endregion

        /// <summary>
        /// This is the callback registered in ECamProperty's metadata. It forwards to the virtual
        /// instance overload, and a value that is not an IECam arrives there as null.
        /// </summary>
        private static void OnECamPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ECamCurveView)d).OnECamPropertyChanged(e.OldValue as IECam, e.NewValue as IECam);
        }

        /// <summary>
        /// Passes index 0, the X of point 1 and the current tempValue to Replace on the position
        /// sequence, then raises tempValue by 10, so successive clicks give 10, 20, 30. GetX(1)
        /// needs at least two position points.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            eCamSequences[PointsType.Axis].Replace(0, eCamSequences[PointsType.Axis].GetX(1), tempValue);
            tempValue = tempValue + 10;
        }
    }
}
