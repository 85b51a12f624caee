/*
 * Hosts a chart canvas inside a WPF user control and turns its toolbar, grid and validation events
 * into calls on that canvas and on PlcDataTracerViewModel. The constructor creates the canvas
 * through ViewService, configures a time-based X axis and numeric Y axes, subscribes to the
 * canvas's range and measuring-line events, and places it in the layout grid. Start, Stop, Open
 * and zoom handlers switch axis auto-ranging between Always and Never, so the chart follows live
 * data only while running. Measuring-line readings from the canvas are written back into the view
 * model's channels, marshalled onto the UI thread when needed. Dispose unsubscribes those events
 * and releases the canvas, after which canvasControl is null.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Service;
using PelreLin.DranoVel.SignalIO.Oscilloscope.Axis;

using PelreLin.DranoVel.DevExpressExtension.Grid;

using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using System.IO;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    using PelreLin.DranoVel.Tag.Type;
    using System.Windows.Threading;

    public partial class PlcDataTracerView : UserControl, IDisposable
    {
        #region Members

        /// <summary>
        /// View model that the handlers read and update; replaced whenever DataContext changes and
        /// cleared by Dispose.
        /// </summary>
        private PlcDataTracerViewModel vm;

        /// <summary>
        /// Chart surface created in the constructor; every toolbar handler works through it, and it
        /// stays non-null until Dispose(true) runs.
        /// </summary>
        private ICanvasControl canvasControl = null;

        /// <summary>
        /// Number of Y axes requested by the caller; applied to the canvas only when iniYAxis is
        /// called with multi-axis on.
        /// </summary>
        private int yAxisNumber = 1; // for multi-axis

        /// <summary>
        /// Current X axis title, kept so it can be reapplied; SetCanvasTitle overwrites it.
        /// </summary>
        private string xAxisTitle = "Time";

        /// <summary>
        /// Title given to every Y axis by iniYAxis and SetCanvasTitle.
        /// </summary>
        private string yAxisTitle = "Value";

        /// <summary>
        /// Matches one or more characters that are not hexadecimal digits, so a match anywhere in
        /// the input marks it as invalid hex; for example "1A2F" has no match while "12G" matches
        /// at "G".
        /// </summary>
        private const string PATTERN = @"([^A-Fa-f0-9]|\s+?)+";

        #endregion

        #region Constructor

        /// <summary>
        /// Takes the view model and Y axis count directly, so the control works before DataContext
        /// is set.
        /// </summary>
        public PlcDataTracerView(PlcDataTracerViewModel viewModel, int yAxisNumber)
        {
            // Must run before chkMultiAxis, txbXDiminish, OscilloscopeToolbar and grid are touched
            // below, since those are created by the XAML.
            InitializeComponent();

            vm = viewModel;
            this.yAxisNumber = yAxisNumber;

            // The canvas is created in code rather than declared in XAML, so it is added to the
            // grid manually at the end of the constructor.
            canvasControl = ViewService.CreateView();

            // initial proscope control
            canvasControl.XAxisType = AxisType.TimeSpan;
            // Always auto-range makes the X axis follow incoming data until Stop or Open switches
            // it to Never.
            canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Always;
            canvasControl.XAxisControl.Title = xAxisTitle;
            // Formats time ticks as minutes, seconds and milliseconds; a value of 1 minute 2.5
            // seconds shows as 01:02.500.
            canvasControl.XAxisControl.TextFormatting = @"mm\:ss\.fff";

            

            // Uses the multi-axis layout, so the canvas gets yAxisNumber Y axes, each auto-ranged
            // and titled.
            iniYAxis(true);

            // Keeps the checkbox consistent with the multi-axis mode just applied to the canvas.
            chkMultiAxis.IsChecked = true;
            // Starting text for the X measuring-line reading until OnXDiminishChanged supplies a
            // value.
            txbXDiminish.Text = "0";

            // Enables tracking, the rollover line and the context menu on the canvas; these are
            // independent switches with no ordering requirement.
            canvasControl.IsAutoTracking = true;
            canvasControl.IsEnableRolloverLine = true;
            canvasControl.IsEnableContextMenu = true;

            
            // event
            canvasControl.VisibleRangeChanged += this.OnVisibleRangeChanged;
            // These handlers can be raised off the UI thread, which is why both re-dispatch to the
            // dispatcher.
            canvasControl.XDiminishChanged += this.OnXDiminishChanged;
            canvasControl.YDiminishChanged += this.OnYDiminishChanged;


            // 排版
            OscilloscopeToolbar.FirmwareVisibility = Visibility.Collapsed;
            // Hides toolbar sections that this view does not use.
            OscilloscopeToolbar.CanvasControlVisibility = Visibility.Collapsed;

            FrameworkElement fe = canvasControl as FrameworkElement;

            grid.Children.Add(fe);
            // Row 1, column 0 of the XAML grid is the slot reserved for the chart.
            Grid.SetRow(fe, 1);
            Grid.SetColumn(fe, 0);
        }

        #endregion

        #region Event

        /// <summary>
        /// 綁定資料修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlcOscilloscopeView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null DataContext keeps the previous view model instead of clearing it.
            if (this.DataContext == null)
            {
                return;
            }

            // The "as" cast yields null when the new DataContext is some other type, and later
            // handlers check vm for null.
            vm = this.DataContext as PlcDataTracerViewModel;
        }

        /// <summary>
        /// 全視野趨勢
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_ZoomFitClick(object sender, EventArgs e)
        {
            // Auto-ranging is restored only when a view model exists and reports CanOpen;
            // ZoomExtents below runs in every case.
            if (vm != null && vm.CanOpen)
            {
                this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Always;

                // Covers every Y axis, so the loop bound follows the current axis count rather
                // than yAxisNumber.
                for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
                {
                    this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Always;
                }
            }

            this.canvasControl.ZoomExtents();
        }

        /// <summary>
        /// 下一步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_RedoClick(object sender, EventArgs e)
        {
            this.canvasControl.Redo();
        }

        /// <summary>
        /// 上一步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_UndoClick(object sender, EventArgs e)
        {
            this.canvasControl.Undo();
        }

        /// <summary>
        /// 勾選多軸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkMultiAxis_Checked(object sender, RoutedEventArgs e)
        {
            // Switches the canvas to one Y axis per channel.
            this.canvasControl.IsMultiYAxis = true;

            if (vm != null)
            {
                // Re-assigns the current value so the view model's setter runs again with the axis
                // mode just changed.
                vm.SelectedDeviceChannel = vm.SelectedDeviceChannel;
            }
        }

        /// <summary>
        /// 取消勾選多軸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkMultiAxis_Unchecked(object sender, RoutedEventArgs e)
        {
            // Switches the canvas so all channels share a single Y axis.
            this.canvasControl.IsMultiYAxis = false;

            if (vm != null)
            {
                vm.SelectedDeviceChannel = vm.SelectedDeviceChannel;
            }
        }

        /// <summary>
        /// 設定 ValueChecker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ValueCheckerView view = new ValueCheckerView();

            var selectedRowHandles = gridControl.GetSelectedRowHandles();
            // With no selected row the method returns and no window is shown.
            if (selectedRowHandles == null || selectedRowHandles.Length == 0)
            {
                return;
            }

            // Uses the first selected row handle as the position in DeviceChannels, so the edited
            // ValueChecker belongs to that channel.
            view.ValueChecker = vm.ChannelGroup.DeviceChannels.ElementAt(selectedRowHandles[0]).ValueChecker;

            Window window = WindowService.CreateWindow("ValueChecker", view);

            window.Width  = 300;
            window.Height = 300;

            // Both OK and Cancel only close the dialog; any edits are made by the checker view on
            // the ValueChecker object it was given.
            view.ClickedOk += (s, ee) =>
            {
                window.Close();
            };

            view.ClickedCancel += (s, ee) =>
            {
                window.Close();
            };
            
            // Shown modally, so the rest of the UI is blocked until the dialog closes.
            window.ShowDialog();
        }

        /// <summary>
        /// 按鈕新增事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The naming window starts with a group name that the view model reports as unused.
            NamingWindow namingWindow = new NamingWindow(this.vm.GetUnusedGroupName());

            var win = WindowService.CreateWindow(UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_NAMING_WINDOW"), namingWindow);

            win.MaxHeight = 250;
            win.MaxWidth  = 300;
            win.Width     = 300;
            win.Height    = 200;
            win.ResizeMode = ResizeMode.NoResize;

            // Lets Escape close the naming window without adding a group.
            win.KeyDown += (s, ea) =>
            {
                if (ea.Key == Key.Escape)
                    win.Close();
            };

            namingWindow.ClickOk += (s, ee) =>
            {
                string name = namingWindow.SettingName;
                // On a duplicate name the window stays open after the warning so the user can pick
                // another name.
                if (this.vm.CheckChannelGroupNameRepeat(name))
                {
                    string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_NamedDuplicate");
                    string caption = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");

                    MessageBoxService.Show(msg, caption, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                }
                else
                {
                    // The group is added before the window closes, and only when the name was not
                    // reported as a duplicate.
                    this.vm.AddGroup(name);
                    win.Close();
                }
            };

            namingWindow.ClickCancel += (s, ee) =>
            {
                win.Close();
            };

            // Shown modelessly, unlike the ValueChecker dialog, so this method returns before the
            // user confirms.
            win.Show();
        }

        /// <summary>
        /// 點擊 FftAnalysis
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_FftAnalysisClick(object sender, EventArgs e)
        {
            // Opening the FFT window is handled entirely by the view model.
            this.vm.ShowFftAnalysisWindow();
        }
        #endregion

        #region OnEvent
        /// <summary>
        /// 觸發 VisibleRangeChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnVisibleRangeChanged(object sender, EventArgs e)
        {
            // Refreshes the Undo and Redo buttons from the canvas's history after each
            // visible-range change.
            OscilloscopeToolbar.IsRedoEnable = canvasControl.CanRedo;
            OscilloscopeToolbar.IsUndoEnable = canvasControl.CanUndo;
        }

        /// <summary>
        /// 觸發 XDiminishChanged
        /// </summary>
        /// <param name="xDiminish"></param>
        private void OnXDiminishChanged(IComparable xDiminish)
        {
            // Called off the UI thread, the method re-queues itself on the dispatcher and exits;
            // the queued call then takes this branch.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                if (xDiminish is TimeSpan)
                {
                    // "mm" is only the minutes component of the TimeSpan, so a reading of 2
                    // minutes 3.25 seconds appears as 02:03.250.
                    txbXDiminish.Text = ((TimeSpan)xDiminish).ToString(@"mm\:ss\.fff");
                }
                else
                {
                    // Any value that is not a TimeSpan is shown as zero time.
                    txbXDiminish.Text = "00:00.000";
                }
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => OnXDiminishChanged(xDiminish)));
            }
        }
        

        /// <summary>
        /// 觸發 YDiminishChanged
        /// </summary>
        /// <param name="dataList"></param>
        private void OnYDiminishChanged(List<IComparable> dataList)
        {

            // Uses the same dispatcher re-entry pattern as OnXDiminishChanged.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                if (this.canvasControl.IsMultiYAxis)
                {
                    // In multi-axis mode values pair with channels by index, up to the shorter of
                    // the two; with 3 values and 2 channels only the first 2 channels are updated.
                    int minCount = dataList.Count < vm.DeviceChannels.Count() ? dataList.Count : vm.DeviceChannels.Count();
                    for (int i = 0; i < minCount; ++i)
                    {
                        if (dataList[i] is double)
                        {
                            // Rounds to two decimals before converting to text, so 1.23456 becomes
                            // "1.23"; non-double entries become "0".
                            vm.DeviceChannels.ElementAt(i).YDiminish = Math.Round((double)dataList[i], 2).ToString();
                        }
                        else
                        {
                            vm.DeviceChannels.ElementAt(i).YDiminish = "0";
                        }
                    }

                    // Return here so the single-axis branch below does not overwrite the
                    // per-channel values.
                    return;
                }

                // With one shared axis only the first value matters, and "0" is used when the list
                // is empty or its first entry is not a double.
                string data = "0";

                if (dataList.Count > 0 && dataList[0] is double)
                {
                    data = Math.Round((double)dataList[0], 2).ToString();
                }

                // Every channel receives the same reading because all of them share one Y axis.
                for (int i = 0; i < this.vm.DeviceChannels.Count(); ++i)
                {
                    vm.DeviceChannels.ElementAt(i).YDiminish = data;
                }
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => OnYDiminishChanged(dataList)));
            }
        }
        #endregion

        #region Measure Line Handler

        private void OscilloscopeToolbar_XDiminishClick(object sender,EventArgs e)
        {
            // Toggles the X measuring line on the canvas only; the toolbar button keeps its own
            // checked state.
            canvasControl.IsXDiminish = !canvasControl.IsXDiminish;
        }

        private void OscilloscopeToolbar_YDiminishClick(object sender, EventArgs e)
        {
            canvasControl.IsYDiminish = !canvasControl.IsYDiminish;
        }

        /// <summary>
        /// 顯示量測尺
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowMeasuringLine(bool isShow)
        {
            // Each axis is changed only when it differs from the requested state, and the toolbar
            // check state is set along with the canvas so the two stay in step.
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

        #region 開始、停止
        /// <summary>
        /// 開始示波器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_StartClick(object sender, EventArgs e)
        {
            // Measuring lines are hidden before a new run starts.
            this.ShowMeasuringLine(false);


            // Auto-ranging is switched back on so axes follow the new data before the canvas is
            // told to start.
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Always;
            for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
            {
                this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Always;
            }

            this.canvasControl.OperatingStatus = CanvasOPState.Start;
        }

        /// <summary>
        /// 停止示波器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_StopClick(object sender, EventArgs e)
        {
            // The canvas is stopped first, then auto-ranging is turned off so the final view stays
            // where it is and can be zoomed manually.
            this.canvasControl.OperatingStatus = CanvasOPState.Stop;
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Never;
            for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
            {
                this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Never;
            }
        }

        /// <summary>
        /// 點擊打開
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_OpenClick(object sender, EventArgs e)
        {
            // Freezes every axis range so opening data does not keep rescaling the axes.
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Never;
            for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
            {
                this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Never;
            }
        }

        /// <summary>
        /// 點擊截圖
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OscilloscopeToolbar_ScreenshotClick(object sender, EventArgs e)
        {
            string path = string.Empty;
            ImageType imageType;

            // The filter order fixes the FilterIndex values that GetAndCheckPath maps: 1 is PNG, 2
            // is JPEG and 3 is bitmap.
            if (this.GetAndCheckPath("PNG Image| *.png |JPeg Image|*.jpg|Bitmap Image|*.bmp", out path, out imageType))//get the image
            {
                this.canvasControl.ExportPicture(imageType, path);
            }
        }

        /// <summary>
        /// 檢查路徑
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="path"></param>
        /// <param name="imageType"></param>
        /// <returns></returns>
        private bool GetAndCheckPath(string filter, out string path, out ImageType imageType)
        {
            // isOK ends the loop while isPathOk is the result; they differ when the user cancels.
            bool isPathOk = false;
            bool isOK = false;
            SaveFileDialog dlgt = this.CreateFileDialog(filter);

            path = null;
            // PNG is the default if FilterIndex falls outside 1 to 3.
            imageType = ImageType.Png;

            // Reopens the dialog after each unwritable choice until the user picks a writable file
            // or cancels.
            while (!isOK)
            {
                if (dlgt.ShowDialog() == true)
                {
                    if (IsFileGoodForWriting(dlgt.FileName))
                    {

                        // FilterIndex is 1-based, matching the order of entries in the filter
                        // string.
                        if (dlgt.FilterIndex == 1)
                        {
                            imageType = ImageType.Png;
                        }
                        else if (dlgt.FilterIndex == 2)
                        {
                            imageType = ImageType.Jpeg;
                        }
                        else if (dlgt.FilterIndex == 3)
                        {
                            imageType = ImageType.Bmp;
                        }

                        path = dlgt.FileName;
                        isOK = true;
                        isPathOk = true;

                    }
                    else
                    {
                        string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_FileIsInaccesibleForWriting");
                        string caption = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        MessageBoxService.Show(msg, caption, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                    }
                }
                else
                {
                    // Cancelling ends the loop and returns false with path still null.
                    isOK = true;
                }
            }

            return isPathOk;
        }

        /// <summary>
        /// Creates File Dialog
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public SaveFileDialog CreateFileDialog(string filter)
        {
            // Opens on the user's desktop folder with the given filter.
            return new SaveFileDialog()
            {
                Filter = filter,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
            };
        }

        /// <summary>
        /// check is file accesible
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>Is file available</returns>
        public static bool IsFileGoodForWriting(string filePath)
        {
            // Tests writability by opening the file exclusively; any exception, such as a lock
            // held by another process or a missing folder, yields false.
            FileStream stream = null;

            FileInfo file = new FileInfo(filePath);

            try
            {
                // OpenOrCreate means a file that does not exist yet is created by this check, and
                // FileShare.None fails if another handle is open.
                stream = file.Open(FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Runs on every path, so the probe handle is closed before the method returns.
                if (stream != null)
                    stream.Close();
            }
            return true;
        }

        #endregion
        /// <summary>
        /// model stop
        /// </summary>
        public void ModelStop()
        {
            // Freezes axis ranges, re-queued on the UI dispatcher when called from another thread;
            // it checks canvasControl for null, so it is harmless after Dispose.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                if (this.canvasControl != null)
                {
                    this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Never;
                    for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
                    {
                        this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Never;
                    }
                }
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => ModelStop()));
            }
        }

        /// <summary>
        /// Set Canvas title
        /// </summary>
        /// <param name="xTitle"></param>
        /// <param name="yTitle"></param>
        public void SetCanvasTitle(string xTitle, string yTitle)
        {
            // 設定遺留問題 titile bug
            if (this.canvasControl != null &&
                this.canvasControl.XAxisControl != null &&
                this.canvasControl.YAxesControl != null)
            {
                // The titles are stored only when the canvas and its axis controls exist, so the
                // fields and the canvas never disagree.
                this.xAxisTitle = xTitle;
                this.yAxisTitle = yTitle;

                this.canvasControl.XAxisControl.Title = xTitle;

                // Every current Y axis receives the same title.
                for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
                {
                    this.canvasControl.YAxesControl[i].Title = yTitle;
                }
            }
        }
        /// <summary>
        /// set y axes
        /// </summary>
        /// <param name="isMultiAxis"></param>
        private void iniYAxis(bool isMultiAxis)
        {
            // Y axes are numeric in both modes; the multi-axis flag only controls how many axes
            // are configured.
            this.canvasControl.YAxisType = AxisType.Numerical;
            if (isMultiAxis)
            {
                // Setting the count first is what creates the axes that the loop below configures.
                this.canvasControl.YAxisNumber = yAxisNumber;

                for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
                {
                    this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Always;
                    this.canvasControl.YAxesControl[i].Title = yAxisTitle;
                }
            }
            else
            {
                // In single-axis mode only the first axis is configured, so the canvas must
                // already have at least one Y axis.
                this.canvasControl.YAxesControl[0].AxisAutoRangeType = AutoRangeType.Always;
                this.canvasControl.YAxesControl[0].Title = yAxisTitle;
            }

            // Set last, after the axes are configured, so the canvas switches mode with its axes
            // already titled and auto-ranged.
            this.canvasControl.IsMultiYAxis = isMultiAxis;
        }

        /// <summary>
        /// Validation handler for a hex field: more than 4 characters, or any non-hex character
        /// found by PATTERN, fails; "00FF" passes while "12345" and "0x1F" fail.
        /// </summary>
        private void CheckHexFormat(object sender, ValidationEventArgs e)
        {
            bool hasError = false;

            if (e.Value != null)
            {
                try
                {
                    if (e.Value.ToString().Count() > 4)
                    {
                        hasError = true;
                    }
                    else
                    {
                        if (Regex.IsMatch(e.Value.ToString(), PATTERN))
                        {
                            hasError = true;
                        }
                    }         
                }
                catch (Exception)
                {

                }
            }
            else
            {
                // A null value counts as an error.
                hasError = true;
            }

            // Only the error case touches the event args, so valid input keeps the editor's
            // existing validation result.
            if (hasError)
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_ADDRESS_FILL_IN_LIMIT_4_16");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Validation handler that accepts whole numbers from 1 to 20 inclusive; "0", "21" and
        /// "abc" all fail with the same message.
        /// </summary>
        private void CheckRecordTime(object sender, ValidationEventArgs e)
        {
            if (e.Value != null)
            {
                try
                {
                    // int.Parse throws on non-numeric or out-of-range text, and the catch below
                    // turns that into the same validation error.
                    int value = int.Parse(e.Value.ToString());

                    if (value > 20 || value < 1)
                    {
                        e.IsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_FILL_IN_LIMIT_0_20");
                        e.Handled = true;
                    }
                }
                catch (Exception)
                {
                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_FILL_IN_LIMIT_0_20");
                    e.Handled = true;
                }
            }
            else
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_FILL_IN_LIMIT_0_20");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Public form of the zoom-fit toolbar handler with the same rule: auto-ranging is restored
        /// only when CanOpen is true, and ZoomExtents always runs.
        /// </summary>
        public void ZoomFit()
        {
            if (vm != null && vm.CanOpen)
            {
                this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Always;

                for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
                {
                    this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Always;
                }
            }

            canvasControl.ZoomExtents();
        }

        private void gridView_DragRecordOver(object sender, DragRecordOverEventArgs e)
        {
            // Only drags that carry the "Variable" data format are accepted, shown as a copy.
            if (e.Data.GetDataPresent("Variable"))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        

        private void gridView_DropRecord(object sender, DropRecordEventArgs e)
        {
            if (e.Data.GetDataPresent("Variable"))
            {
                // Each dragged variable is added as its own channel, in the order the data
                // supplies them.
                foreach (var variable in e.Data.GetData("Variable") as IEnumerable<Variable>)
                {
                    // Variables whose data type is a DerivedType are skipped, so only the
                    // remaining types become channels.
                    if (!(variable.DataType is DerivedType))
                    {
                        VariableItem item = new VariableItem(variable, true, MainWorkSheetType.EmNetworkEditor, variable.VarWorkSheetName);
                        vm.AddDeviceChannel(item);
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// The finalizer passes false, so it releases nothing; the cleanup work runs only through
        /// an explicit Dispose call.
        /// </summary>
        ~PlcDataTracerView()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Unsubscribing before disposing the canvas stops it from calling back into this view
            // while or after it is released.
            if (disposing)
            {
                if(canvasControl != null)
                {
                    canvasControl.YDiminishChanged -= this.OnYDiminishChanged;
                    canvasControl.XDiminishChanged -= this.OnXDiminishChanged;
                    canvasControl.VisibleRangeChanged -= this.OnVisibleRangeChanged;

                    canvasControl.Dispose();
                    // Setting the field to null lets ModelStop and SetCanvasTitle detect disposal
                    // through their null checks.
                    canvasControl = null;
                }

                if(vm != null)
                {
                    vm = null;
                }
            }
        }

        private void cmbQuickSetting_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void cmbQuickSetting_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {

        }

        private void cmbQuickSetting_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {

        }
    }
}
