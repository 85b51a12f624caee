/*
 * Hosts a chart canvas obtained from ViewService, sets it up with a time-formatted X axis and one
 * or more numerical Y axes, and places it in row 1 of the layout grid. Toolbar clicks become
 * canvas calls (zoom, undo/redo, measuring lines) or switch the axes' auto-range mode between
 * Never and AutoRoll as the scope starts, stops, opens or the model stops. Canvas events flow back
 * the other way: range changes refresh the undo/redo buttons, and X/Y diminish values are written
 * to a text box and to each device channel's YDiminish string, re-posted to the UI dispatcher when
 * they arrive on another thread. Most handlers read canvasControl directly, so they rely on the
 * two-argument constructor having run and on Dispose not yet having nulled the canvas.
 */
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.IntelliSense.CustomControl;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Oscilloscope.Axis;
using PelreLin.DranoVel.SignalIO.Service;
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
    /// <summary> 
    /// MSX示波器界面
    /// </summary>
    public partial class QuamevikOscilloscopeView : UserControl, IDisposable
    {
        /// <summary>
        /// X轴标题
        /// </summary>
        private string xAxisTitle = "Time";
        /// <summary>
        /// Y轴标题
        /// </summary>
        private string yAxisTitle = "Value";
        /// <summary>
        ///  临时变量名
        /// </summary>
        private string tmpVarName = "";

        /// <summary>
        /// 运动控制示波器界面
        /// </summary>
        QuamevikOscilloscopeViewModel vm;
        /// <summary>
        /// 画布控件
        /// </summary>
        private ICanvasControl canvasControl;
        /// <summary>
        /// 通道个数
        /// </summary>
        private int channelNumber;
        /// <summary>
        /// Y轴轴个数
        /// </summary>
        private int yAxisNumber;
        private bool isInit;

        #region UI

        #region 构造函数

        /// <summary>
        /// InitializeComponent runs first because the later steps touch XAML-named controls
        /// (chkMultiAxis, txbXDiminish, OscilloscopeToolbar, grid). The canvas must exist before
        /// iniYAxis, which writes its Y axes. Setting chkMultiAxis.IsChecked afterwards raises
        /// chkMultiAxis_Checked if the box was not already checked, so IsMultiYAxis is set a second
        /// time there.
        /// </summary>
        public QuamevikOscilloscopeView(QuamevikOscilloscopeViewModel viewModel, int yAxisNumber)
        {
            InitializeComponent();

            vm = viewModel;
            this.yAxisNumber = yAxisNumber;
            canvasControl = ViewService.CreateView();
            // X轴的类型为时间类型
            canvasControl.XAxisType = AxisType.TimeSpan_Number;
            // X轴范围为自动范围
            canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Always;
            // X轴标题 
            canvasControl.XAxisControl.Title = xAxisTitle;
            // X轴的时间格式固定为   mm:ss.fff
            canvasControl.XAxisControl.TextFormatting = "mm" + @"\:" + "ss" + @"\." + "fff";

            // 初始化Y轴
            iniYAxis(true);

            // 多Y轴
            chkMultiAxis.IsChecked = true;

            // 自动跟踪图形最右侧内容  
            canvasControl.IsAutoTracking = true;
            // 启用指针线，默认不显示
            canvasControl.IsEnableRolloverLine = true;
            // 启用右键菜单
            canvasControl.IsEnableContextMenu = true;
            // 监听画布可视范围变化
            canvasControl.VisibleRangeChanged += OnVisibleRangeChanged;
            // 默认 均值 0
            txbXDiminish.Text = "0";
            // Both diminish callbacks may arrive off the UI thread; the handlers marshal
            // themselves onto the dispatcher.
            canvasControl.XDiminishChanged += OnXDiminishChanged;
            canvasControl.YDiminishChanged += OnYDiminishChanged;
            OscilloscopeToolbar.FitToYVisibility = Visibility.Visible;
            OscilloscopeToolbar.FirmwareVisibility = Visibility.Collapsed;
            // 画布视图
            var element = canvasControl as FrameworkElement;

            // The canvas is cast to FrameworkElement so it can be added to the grid and given row
            // 1, column 0.
            grid.Children.Add(element);
            Grid.SetRow(element, 1);
            Grid.SetColumn(element, 0);
        }

        /// <summary>
        /// Does not call InitializeComponent or create a canvas, so every field keeps its default
        /// and the canvas-using handlers have nothing to work on.
        /// </summary>
        public QuamevikOscilloscopeView()
        {

        }
        /// <summary>
        /// Dispose(false) skips the managed-cleanup branch, so the finalizer does no release work
        /// of its own.
        /// </summary>
        ~QuamevikOscilloscopeView()
        {
            Dispose(false);
        }

        #endregion

        #region Button_Click
        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region btnAdd_Click
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 适应界面
        /// <summary>
        /// 适应界面，显示全部内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_ZoomFitClick(object sender, EventArgs e)
        {
            // Auto-ranging is switched to Never on the X axis and every Y axis only when vm is
            // set; ZoomExtents runs in either case.
            if (null != vm)
            {
                canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Never;
                for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
                {
                    canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Never;
                }
            }
            canvasControl.ZoomExtents();
        }
        #endregion

        #region 
        /// <summary>
        /// 适应Y，显示全部内容，恢复横轴光标到右侧
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_ZoomFitToYClick(object sender, EventArgs e)
        {
            if (null != vm)
            {
                canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Never;
                for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
                {
                    canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Never;
                }
            }
            // Only the Y axes are fitted to the data; the current X range is kept.
            canvasControl.ZoomExtentsY();
        }
        #endregion

        #region 测量线调整
        /// <summary>
        /// 光标中央
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_CenterMeasureLineClick(object sender, EventArgs e)
        {
            CenterMeasureLine();
        }

        /// <summary>
        /// 光标中央
        /// </summary>
        public void CenterMeasureLine()
        {
            // This is public, so the null check lets callers use it before a canvas exists or
            // after Dispose without throwing.
            if (null == canvasControl) return;
            canvasControl.CenterMeasureLine();
        }

        #endregion

        #region 撤销/重做
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_RedoClick(object sender, EventArgs e)
        {
            // Button enablement for redo and undo is refreshed in OnVisibleRangeChanged from
            // CanRedo and CanUndo.
            canvasControl.Redo();
        }
        /// <summary>
        /// 撤销
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_UndoClick(object sender, EventArgs e)
        {
            canvasControl.Undo();
        }
        #endregion

        #region 多Y轴

        private void chkMultiAxis_Checked(object sender, RoutedEventArgs e)
        {
            // The canvas flag changes first so that whatever the view model's
            // SelectedDeviceChannel setter does runs against the new axis mode.
            canvasControl.IsMultiYAxis = true;
            if (null != vm)
            {
                // Assigns the current selection back to itself purely to run the setter again.
                vm.SelectedDeviceChannel = vm.SelectedDeviceChannel;
            }
        }

        private void chkMultiAxis_Unchecked(object sender, RoutedEventArgs e)
        {
            canvasControl.IsMultiYAxis = false;
            if (null != vm)
            {
                vm.SelectedDeviceChannel = vm.SelectedDeviceChannel;
            }
        }
        #endregion

        #region  视图可视范围改变
        /// <summary>
        /// 画布可视范围改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnVisibleRangeChanged(object sender, EventArgs e)
        {
            // Every visible-range change can add to or consume the undo/redo history, so both
            // buttons are re-evaluated here.
            OscilloscopeToolbar.IsRedoEnable = canvasControl.CanRedo;
            OscilloscopeToolbar.IsUndoEnable = canvasControl.CanUndo;
        }

        #endregion

        #region 回调函数，横轴均值
        /// <summary>
        /// 横轴均值 回调函数
        /// </summary>
        /// <param name="xDiminish"></param>
        private void OnXDiminishChanged(IComparable xDiminish)
        {
            // Off the UI thread the call re-posts itself with BeginInvoke and returns at once, so
            // the text updates later, asynchronously.
            if (Application.Current.Dispatcher.CheckAccess())
            {

                // Non-TimeSpan values, null included, show 00:00.000. The mm field is the minutes
                // component only, so 1 h 2 min 3.04 s displays as 02:03.040.
                if (xDiminish is TimeSpan)
                    txbXDiminish.Text = ((TimeSpan)xDiminish).ToString("mm" + @"\:" + "ss" + @"\." + "fff");
                else
                    txbXDiminish.Text = "00:00.000";
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    OnXDiminishChanged(xDiminish);
                }));
            }
        }

        #endregion

        #region  回调函数 ，纵轴均值
        /// <summary>
        /// 纵轴均值，重复调用 视图内通道视图包含通道内容为准
        /// </summary>
        /// <param name="dataList"></param>
        private void OnYDiminishChanged(List<IComparable> dataList)
        {
            // On a background thread the list is handed to the dispatcher and processed later as a
            // whole.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                // In multi-axis mode values pair with channels by position. With 3 values and 5
                // channels only the first 3 channels are updated and the other 2 keep their
                // earlier YDiminish.
                if (canvasControl.IsMultiYAxis)
                {
                    int num = dataList.Count < vm.DeviceChannels.Count() ? dataList.Count : vm.DeviceChannels.Count();
                    for (int i = 0; i < num; i++)
                    {
                        if (dataList[i] is double)
                        {
                            var devChannel = vm.DeviceChannels.ElementAt(i);

                            // Rounded to two decimals and formatted with the current culture:
                            // 1.23456 becomes "1.23".
                            devChannel.YDiminish = Math.Round((double)dataList[i], 2).ToString();
                        }
                        else
                        {
                            // A non-double entry at this position resets that channel to "0".
                            vm.DeviceChannels.ElementAt(i).YDiminish = "0";
                        }
                    }
                }
                else
                {
                    // With a single shared Y axis only the first value counts, and it is copied to
                    // every channel; an empty list sets all channels to "0".
                    string dimValue = "0";
                    if (dataList.Count > 0)
                    {
                        if (dataList[0] is double)
                        {
                            dimValue = Math.Round((double)dataList[0], 2).ToString();
                        }
                    }
                    for (int i = 0; i < vm.DeviceChannels.Count(); i++)
                    {
                        vm.DeviceChannels.ElementAt(i).YDiminish = dimValue;
                    }
                }
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Dispose may null the canvas or view model between posting and running, so
                    // the queued call checks both before re-entering.
                    if (null == canvasControl || null == vm) return;
                    OnYDiminishChanged(dataList);
                }));
            }
        }
        #endregion

        #region 令光标线到中间
        /// <summary>
        /// 居中事件处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_XDiminishClick(object sender, EventArgs e)
        {
            // Flips only the canvas flag; unlike ShowMeasuringLine it does not call SetXDimChecked
            // on the toolbar.
            canvasControl.IsXDiminish = !canvasControl.IsXDiminish;
        }
        private void OscilloscopeToolbar_YDiminishClick(object sender, EventArgs e)
        {
            canvasControl.IsYDiminish = !canvasControl.IsYDiminish;
        }
        #endregion

        #region 开始示波
        /// <summary>
        /// 开始示波按钮单击事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_StartClick(object sender, EventArgs e)
        {
            // Measuring lines are hidden and all axes stop auto-ranging before the canvas goes
            // online, so live drawing starts from a fixed view.
            ShowMeasuringLine(false);
            canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Never;
            for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
            {
                canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Never;
            }
            canvasControl.OperatingStatus = CanvasOPState.OnLine;
        }

        #endregion

        #region close
        /// <summary>
        /// 图像视图状态为关闭
        /// 图形暂停，横纵轴 自动变为范围变换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_StopClick(object sender, EventArgs e)
        {
            // The canvas is stopped first, then X and every Y axis go back to AutoRoll.
            canvasControl.OperatingStatus = CanvasOPState.Stop;
            canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.AutoRoll;
            for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
            {
                canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.AutoRoll;
            }
        }
        #endregion

        #region 打开示波器工具栏
        /// <summary>
        /// 打开示波器工具栏  图像视图状态为关闭
        /// 横纵轴 自动变为范围变换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_OpenClick(object sender, EventArgs e)
        {
            // Same axis reset as the stop handler, but OperatingStatus is left unchanged.
            canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.AutoRoll;
            for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
            {
                canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.AutoRoll;
            }
        }

  
        #endregion

        #region 快速打开关闭测量线
        /// <summary>
        /// 设置测量线展示状态
        /// </summary>
        public void ShowMeasuringLine(bool isShow)
        {
            // Each flag is written only when it differs from the requested state, and the toolbar
            // check box is updated together with it, so the two stay in step.
            if (isShow != canvasControl.IsXDiminish)
            {
                OscilloscopeToolbar.SetXDimChecked(isShow);
                canvasControl.IsXDiminish = isShow;
            }
            if (isShow != canvasControl.IsYDiminish)
            {
                OscilloscopeToolbar.SetYDimChecked(isShow);
                canvasControl.IsYDiminish = isShow;
            }
        }
        #endregion

        #region 模型停止
        /// <summary>
        /// 模型停止，横纵轴 自动变为范围变换
        /// </summary>
        public void ModelStop()
        {
            // Marshals itself to the UI thread like the diminish callbacks, then sets AutoRoll on
            // X and on every Y axis.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.AutoRoll;
                for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
                {
                    canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.AutoRoll;
                }
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    ModelStop();
                }));
            }
        }
        #endregion

        #region IntelliSense
        /// <summary>
        /// On load the combo refreshes its list through SetString and starts with its popup closed.
        /// </summary>
        private void IntelliSenseComboBoxEdit_Loaded(object sender, RoutedEventArgs e)
        {
            IntelliSenseComboBoxEdit comboBox = sender as IntelliSenseComboBoxEdit;

            if (null == comboBox)
            {
                return;
            }

            comboBox.SetString();
            comboBox.IsPopupOpen = false;
        }

        private void IntelliSenseComboBoxEdit_PopupOpened(object sender, RoutedEventArgs e)
        {
            IntelliSenseComboBoxEdit comboBox = sender as IntelliSenseComboBoxEdit;

            if (null == comboBox)
            {
                return;
            }

            comboBox.SetString();
        }

        private void IntelliSenseComboBoxEdit_TextChanged(object sender, RoutedEventArgs e)
        {
            IntelliSenseComboBoxEdit comboBox = sender as IntelliSenseComboBoxEdit;

            if (null == comboBox)
            {
                return;
            }

            comboBox.SetString();
        }

        private void IntelliSense_Validate(object sender, ValidationEventArgs e)
        {
            // Every value is accepted and the event marked handled, so these combos never show a
            // validation error.
            e.IsValid = true;
            e.Handled = true;
        }
        #endregion
        #region 轴设定

        /// <summary>
        /// 初始化Y轴
        /// </summary>
        /// <param name="isMultiAxis">多轴标志</param>
        private void iniYAxis(bool isMultiAxis)
        {
            // Multi-axis mode sets the axis count to yAxisNumber and then walks whatever
            // YAxesControl holds; single mode touches only axis 0, so at least one axis must
            // exist. The constructor only calls this with true.
            canvasControl.YAxisType = AxisType.Numerical;

            if (isMultiAxis)
            {
                canvasControl.YAxisNumber = yAxisNumber;
                for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
                {
                    canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Never;
                    canvasControl.YAxesControl[i].Title = yAxisTitle;
                }
            }
            else
            {
                canvasControl.YAxesControl[0].AxisAutoRangeType = AutoRangeType.Never;
                canvasControl.YAxesControl[0].Title = yAxisTitle;
            }

            canvasControl.IsMultiYAxis = isMultiAxis;
        }

        #endregion

        #region CustomRowAppearance
        private void gridView_CustomRowAppearance(object sender, CustomRowAppearanceEventArgs e)
        {
            // For QuamevikDeviceChannel rows whose CanRun is false, the background property is
            // marked handled; other rows and properties are left to the grid.
            object _row = this.gridControl.GetRow(e.RowHandle);
            if (_row is QuamevikDeviceChannel && (_row as QuamevikDeviceChannel).CanRun == false && e.Property == TextBlock.BackgroundProperty)
            {
                e.Handled = true;
            }
        }
        #endregion

        #region Check
        /// <summary>
        /// 录制间隔检查
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckRecordTime(object sender, ValidationEventArgs e)
        {
            // Null or empty input is not checked. Integers 1 to 20 inclusive pass, while 0 or 21
            // are marked critical with a localized message.
            if (null != e.Value && e.Value.ToString() != "")
            {
                try
                {
                    // Text that int.Parse rejects, such as "2.5" or "abc", lands in the catch and
                    // leaves e as it came in.
                    int value = int.Parse(e.Value.ToString());
                    if (value > 20 || value < 1)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_FILL_IN_LIMIT_0_20");
                        e.Handled = true;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }
 
        #endregion

        #region 视图启动展示前 重置画布对横纵轴适应 限 open状态
        /// <summary>
        /// 视图启动展示前 重置画布对横纵轴适应 open
        /// </summary>
        public void ZoomFit()
        {
            // Unlike the toolbar zoom-fit, auto-ranging is turned off only when the view model is
            // present and reports CanOpen; the zoom to full extents always runs.
            if (null != vm && vm.CanOpen)
            {
                canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Never;
                for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
                {
                    canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Never;
                }
            }
            canvasControl.ZoomExtents();
        }
        #endregion

        #region IntelliSenseComboBoxEdit_PopupClosing
        private void IntelliSenseComboBoxEdit_PopupClosing(object sender, ClosePopupEventArgs e)
        {
            IntelliSenseComboBoxEdit comboBox = sender as IntelliSenseComboBoxEdit;

            if (null == comboBox)
            {
                return;
            }

            // The text shown before the popup closes is saved here so PopupClosed can compare it
            // with the chosen item; the closing event must run first.
            tmpVarName = comboBox.DisplayText;
        }

        private void IntelliSenseComboBoxEdit_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            IntelliSenseComboBoxEdit cbo = sender as IntelliSenseComboBoxEdit;
            if (null == cbo)
            {
                return;
            }

            // A non-empty pick that differs from the saved text replaces only the part after the
            // last dot. "Motor.Sp" plus "Speed" becomes "Motor.Speed" (Remove keeps "Motor."),
            // "Motor." plus "Speed" becomes "Motor.Speed", and text without a dot is replaced
            // whole.
            if (tmpVarName != cbo.SelectedText && cbo.SelectedText.Length > 0)
            {
                if (tmpVarName.Contains("."))
                {
                    if (tmpVarName.EndsWith("."))
                    {
                        cbo.Text = tmpVarName + cbo.SelectedText;
                    }
                    else
                    {
                        cbo.Text = tmpVarName.Remove(tmpVarName.LastIndexOf(".") + 1) + cbo.SelectedText;
                    }
                }
                else
                {
                    cbo.Text = cbo.SelectedText;
                }

                // The caret moves to the end of the composed text with no selection, and the popup
                // is forced closed.
                cbo.Select(cbo.Text.Length, 0);
                cbo.IsPopupOpen = false;
            }
        }
        #endregion

        #endregion
        #region IDisposable
        /// <summary>
        /// 释放资源
        /// </summary>
        #region Cleanup()
        public void Dispose()
        {
            // Runs the managed cleanup path.
            Dispose(true);
        }
        #endregion

        #region Dispose(disposing)
        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing">标示</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                #region 释放托管资源

                // The three handlers are removed before the canvas is disposed so no late event
                // reaches this view. After the canvas is nulled, only CenterMeasureLine and the
                // queued Y-diminish callback check for null.
                if (null != canvasControl)
                {
                    canvasControl.YDiminishChanged -= OnYDiminishChanged;
                    canvasControl.XDiminishChanged -= OnXDiminishChanged;
                    canvasControl.VisibleRangeChanged -= OnVisibleRangeChanged;
                    canvasControl.Dispose();
                    canvasControl = null;
                }

                if (null != vm)
                {
                    // The view model is released but not disposed here.
                    vm = null;
                }
                #endregion
            }
        }

        #endregion

        #endregion
    }
}
