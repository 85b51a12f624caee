/*
 * Hosts a PLC data-logger chart: the constructor builds a canvas control from ViewService, gives
 * it a time-based X axis and numeric Y axes, and places it in row 1 of the layout grid. Toolbar
 * handlers switch the canvas between running (FitToAll axes, Start state) and stopped or opened
 * (AutoRoll axes), and drive undo/redo, zoom, cursor lines and picture export. Grid handlers let
 * users drop variables into the view model's channels and edit a channel's value checker. Cursor
 * events from the canvas may arrive off the UI thread, so their handlers re-post themselves
 * through the dispatcher before writing the X text box or each channel's YDiminish. The view model
 * comes from the constructor and is replaced whenever DataContext changes to a non-null value;
 * Dispose detaches the canvas events, disposes the canvas and drops both references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Service;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.SignalIO.Sequence;
using Microsoft.Win32;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// PlcDataLoggerView.xaml 的互動邏輯
    /// </summary>
    public partial class PlcDataLoggerView : UserControl, IDisposable
    {
        #region properites
        /// <summary>
        /// plc data logger view model
        /// </summary>
        private PlcDataLoggerViewModel vm;
        
        /// <summary>
        /// canvas control
        /// </summary>
        private ICanvasControl canvasControl;

        /// <summary>
        /// y-轴 數量
        /// </summary>
        private int yAxisNumber;

        /// <summary>
        /// 十六進位格式檢查
        /// </summary>
        private const string PATTERN = "([^A-Fa-f0-9]|\\s+?)+";

        /// <summary>
        /// x-轴 標題
        /// </summary>
        private string xAxisTitle = "Time";

        /// <summary>
        /// y-轴 標題
        /// </summary>
        private string yAxisTitle = "Value";
        #endregion

        #region function
        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="viewModel">view model</param>
        /// <param name="yAxisNumber">y-軸數量</param>
        public PlcDataLoggerView(PlcDataLoggerViewModel viewModel, int yAxisNumber)
        {
            // InitializeComponent must run first so the named elements used below (chkMultiAxis,
            // txbXDiminish, OscilloscopeToolbar, grid) exist.
            this.InitializeComponent();

            this.vm = viewModel;
            // yAxisNumber has to be stored before iniYAxis(true) runs, since that method hands it
            // to the canvas as the Y axis count.
            this.yAxisNumber = yAxisNumber;

            // The canvas is created before any axis setup; every later step in the constructor and
            // in iniYAxis reads canvasControl.
            this.canvasControl = ViewService.CreateView();
            this.canvasControl.XAxisType = AxisType.DateTime;
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.AutoMaximum;
            this.canvasControl.XAxisControl.Title = xAxisTitle;
            // The X axis shows minutes, seconds and milliseconds, the same mm:ss.fff layout
            // OnXDiminishChanged writes into txbXDiminish.
            this.canvasControl.XAxisControl.TextFormatting = "mm\\:ss\\.fff";
            // Numeric Y axes are set up in multi-axis mode, matching the check box being set to
            // checked on the next line.
            iniYAxis(true);
            this.chkMultiAxis.IsChecked = true;
            this.txbXDiminish.Text = "0";
            this.canvasControl.IsAutoTracking = true;
            this.canvasControl.IsEnableRolloverLine = true;
            this.canvasControl.IsEnableContextMenu = true;
            // These three subscriptions are removed in Dispose(bool) before the canvas is
            // disposed.
            this.canvasControl.VisibleRangeChanged += OnVisibleRangeChanged;
            this.canvasControl.XDiminishChanged += OnXDiminishChanged;
            this.canvasControl.YDiminishChanged += OnYDiminishChanged;

            // 需要等model下载之后,才能启用oscilloscope
            this.OscilloscopeToolbar.CanvasControlVisibility = Visibility.Collapsed;
            // The canvas is reached through an interface; it has to be a FrameworkElement to be
            // placed in the layout grid and given a row and column.
            FrameworkElement fe = this.canvasControl as FrameworkElement;
            this.grid.Children.Add(fe);
            // Row 1, column 0 of the layout grid holds the chart.
            Grid.SetRow(fe, 1);
            Grid.SetColumn(fe, 0);
        }

        /// <summary>
        /// 表格视图默认设置程序
        /// </summary>
        private void PlcOscilloscopeView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null DataContext is ignored, so the view model passed to the constructor stays in
            // place.
            if (null == this.DataContext)
            {
                return;
            }

            // A non-null DataContext of any other type sets vm to null through the as cast, and
            // later handlers then see no view model.
            vm = this.DataContext as PlcDataLoggerViewModel;
        }
            

        /// <summary>
        /// 全域视图按钮按下设置程序
        /// </summary>
        private void OscilloscopeToolbar_ZoomFitClick(object sender, EventArgs e)
        {
            // FitToAll is applied only once the view model reports CanOpen; ZoomExtents below runs
            // in either case.
            if (vm != null && vm.CanOpen)
            {
                this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.FitToAll;
                for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
                {
                    this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.FitToAll;
                }
            }

            canvasControl.ZoomExtents();
        }

        /// <summary>
        /// 图像redo函数
        /// </summary>
        private void OscilloscopeToolbar_RedoClick(object sender, EventArgs e)
        {
            // Redo and Undo only forward to the canvas; whether the toolbar buttons are enabled is
            // refreshed in OnVisibleRangeChanged.
            canvasControl.Redo();
        }

        /// <summary>
        /// 图像undo函数
        /// </summary>
        private void OscilloscopeToolbar_UndoClick(object sender, EventArgs e)
        {
            canvasControl.Undo();
        }

        /// <summary>
        /// 多轴图封装showmultexaxis
        /// </summary>
        private void chkMultiAxis_Checked(object sender, RoutedEventArgs e)
        {
            canvasControl.IsMultiYAxis = true;

            if (vm != null)
            {
                // Assigning SelectedDeviceChannel its own value runs the property setter again, so
                // whatever it does for the selected channel is redone under the new axis mode.
                vm.SelectedDeviceChannel = vm.SelectedDeviceChannel;
            }
        }

        /// <summary>
        /// 多轴图封装显示单轴图
        /// </summary>
        private void chkMultiAxis_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same steps as chkMultiAxis_Checked, but with one Y axis shared by all channels.
            canvasControl.IsMultiYAxis = false;

            if (vm != null)
            {
                vm.SelectedDeviceChannel = vm.SelectedDeviceChannel;
            }
        }
        
        /// <summary>
        /// quik setting界面按下编辑按钮触发此函数
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The checker view is built before the selection check, so it is simply dropped when
            // no row is selected.
            ValueCheckerView view = new ValueCheckerView();
            // The first selected row handle is used as an index into the current group's channels;
            // with no row selected nothing is opened.
            var selectedRowHandles = this.gridControl.GetSelectedRowHandles();
            if (selectedRowHandles == null || selectedRowHandles.Length == 0)
            {
                return;
            }
            // The row handle is taken as a position in ChannelGroup.DeviceChannels: handle 2 edits
            // the third channel's ValueChecker, and ElementAt throws if the handle is past the
            // end.
            view.ValueChecker = vm.ChannelGroup.DeviceChannels.ElementAt(selectedRowHandles[0]).ValueChecker;
            var window = WindowService.CreateWindow("ValueChecker", view);
            window.Width = 300;
            window.Height = 300;
            // Both OK and Cancel only close the window; this handler reads nothing back from the
            // view.
            view.ClickedOk += (s, ee) =>
                                  {
                                      window.Close();
                                  };
            view.ClickedCancel += (s, ee) =>
                                      {
                                          window.Close();
                                      };
            // ShowDialog blocks until the window closes.
            window.ShowDialog();
        }

        /// <summary>
        /// 添加标签页函数
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The naming dialog is pre-filled with a group name the view model reports as unused.
            NamingWindow namingWindow = new NamingWindow(vm.GetUnusedGroupName());
            Window win = WindowService.CreateWindow(UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_NAMING_WINDOW"), namingWindow);
            win.MaxHeight = 250;
            win.MaxWidth = 300;
            win.Width = 300;
            win.Height = 200;
            // A fixed 300 by 200 window that cannot be resized.
            win.ResizeMode = ResizeMode.NoResize;

            // Escape closes the window without adding a group.
            win.KeyDown += (s, ea) =>
            {
                if (ea.Key == Key.Escape)
                {
                    win.Close();
                }
            };

            namingWindow.ClickOk += (s, ee) =>
            {
                string settingName = namingWindow.SettingName;

                // 这里做判断
                if (vm.CheckChannelGroupNameRepeat(settingName))
                {
                    // A duplicate name shows a warning and returns without closing, so the user
                    // can type another name in the same window.
                    string message = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_NamedDuplicate");
                    string title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                    MessageBoxService.Show(message, title, string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                    return;
                }

                // Only a name that passed the duplicate check reaches AddGroup; the window closes
                // afterwards.
                vm.AddGroup(settingName);
                win.Close();
            };

            namingWindow.ClickCancel += (s, ee) =>
            {
                win.Close();
            };

            // Show is non-modal, so this handler returns at once and the group is added later from
            // the ClickOk handler.
            win.Show();
        }

        /// <summary>
        /// FFT分析函数
        /// </summary>
        private void OscilloscopeToolbar_FftAnalysisClick(object sender, EventArgs e)
        {
            // Expects vm to be set; the FFT window itself is opened by the view model.
            vm.ShowFftAnalysisWindow();
        }

        /// <summary>
        /// 可见区间变化函数
        /// </summary>
        private void OnVisibleRangeChanged(object sender, EventArgs e)
        {
            // Each visible-range change refreshes the toolbar's redo and undo buttons from the
            // canvas's history.
            this.OscilloscopeToolbar.IsRedoEnable = this.canvasControl.CanRedo;
            this.OscilloscopeToolbar.IsUndoEnable = this.canvasControl.CanUndo;
        }

        /// <summary>
        /// x diminish变化函数
        /// </summary>
        /// <param name="xDiminish">x 游标</param>
        private void OnXDiminishChanged(IComparable xDiminish)
        {
            // The canvas may raise this off the UI thread; CheckAccess decides whether the text
            // box can be written now.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                if (xDiminish is TimeSpan)
                {
                    // For example, a TimeSpan of 1 min 5.25 s is shown as 01:05.250; hours are not
                    // part of the format.
                    this.txbXDiminish.Text = ((TimeSpan)xDiminish).ToString(@"mm\:ss\.fff");
                }
                else
                {
                    // Any value that is not a TimeSpan, null included, shows zero time.
                    this.txbXDiminish.Text = "00:00.000";
                }
            }
            else
            {
                // Off the UI thread the same call is queued on the dispatcher and this invocation
                // returns; the queued call then takes the first branch.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OnXDiminishChanged(xDiminish);
                    }));
            }
        }

        /// <summary>
        /// y diminish变化函数
        /// </summary>
        /// <param name="dataList">y-数据列表</param>
        private void OnYDiminishChanged(List<IComparable> dataList)
        {
            if (Application.Current.Dispatcher.CheckAccess())
            {
                // In multi-axis mode each cursor value belongs to the channel at the same
                // position; in single-axis mode one value is shared by all channels.
                if (canvasControl.IsMultiYAxis)
                {
                    // Only as many channels as there are values are updated: with 3 values and 5
                    // channels, channels 0 to 2 change and 3 and 4 keep their old text.
                    int length = dataList.Count < this.vm.DeviceChannels.Count() ? dataList.Count : this.vm.DeviceChannels.Count();
                    for (int i = 0; i < length; ++i)
                    {
                        // Non-double values write "0"; doubles are rounded to two places, so
                        // 12.3456 becomes 12.35.
                        if (dataList[i] is double)
                            this.vm.DeviceChannels.ElementAt(i).YDiminish = Math.Round((double)dataList[i], 2).ToString();
                        else
                            this.vm.DeviceChannels.ElementAt(i).YDiminish = "0";
                    }
                }
                else
                {
                    // An empty list or a non-double first value leaves every channel at "0".
                    string yDiminish = "0";
                    if (dataList.Count > 0 && dataList[0] is double)
                    {
                        yDiminish = Math.Round((double)dataList[0], 2).ToString();
                    }                   

                    for (int i = 0; i < this.vm.DeviceChannels.Count(); ++i)
                    {
                        this.vm.DeviceChannels.ElementAt(i).YDiminish = yDiminish;
                    }
                }
            }
            else
            {
                // Queued onto the UI thread as in OnXDiminishChanged, with the same list passed
                // on.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OnYDiminishChanged(dataList);
                    }));
            }
        }

        /// <summary>
        /// X diminish函数
        /// </summary>
        private void OscilloscopeToolbar_XDiminishClick(object sender, EventArgs e)
        {
            // Each click flips the canvas's X cursor flag.
            canvasControl.IsXDiminish = !canvasControl.IsXDiminish;
        }

        /// <summary>
        /// Y diminish函数
        /// </summary>
        private void OscilloscopeToolbar_YDiminishClick(object sender, EventArgs e)
        {
            // Each click flips the canvas's Y cursor flag.
            canvasControl.IsYDiminish = !canvasControl.IsYDiminish;
        }

        /// <summary>
        /// write SD卡函数
        /// </summary>
        private void OscilloscopeToolbar_WriteSDCardClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 是否显示游标
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowMeasuringLine(bool isShow)
        {
            // Each flag changes only when it differs from isShow, and the toolbar check state is
            // set with it so the two stay in step.
            if(isShow != canvasControl.IsXDiminish)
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

        /// <summary>
        /// 开始函数
        /// </summary>
        private void OscilloscopeToolbar_StartClick(object sender, EventArgs e)
        {
            // Cursor lines are hidden before a run and both axes fit all data; the Start state is
            // set last, after the axes are configured.
            ShowMeasuringLine(false);
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.FitToAll;
            for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
            {
                this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.FitToAll;
            }

            this.canvasControl.OperatingStatus = CanvasOPState.Start;
        }

        /// <summary>
        /// stop函数
        /// </summary>
        private void OscilloscopeToolbar_StopClick(object sender, EventArgs e)
        {
            // The canvas is stopped first, then every axis switches to AutoRoll.
            this.canvasControl.OperatingStatus = CanvasOPState.Stop;
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.AutoRoll;
            for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
            {
                this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.AutoRoll;
            }
        }

        /// <summary>
        /// open函数
        /// </summary>
        private void OscilloscopeToolbar_OpenClick(object sender, EventArgs e)
        {
            // Opening only switches every axis to AutoRoll; the operating state is left as it is.
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.AutoRoll;
            for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
            {
                this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.AutoRoll;
            }
        }

        /// <summary>
        /// 截屏函数
        /// </summary>
        private void OscilloscopeToolbar_ScreenshotClick(object sender, EventArgs e)
        {
            string fileName;
            ImageType imageType;
            // The filter order fixes FilterIndex: 1 is PNG, 2 JPEG, 3 BMP, which GetAndCheckPath
            // maps to ImageType.
            if (GetAndCheckPath("PNG Image| *.png |JPeg Image|*.jpg|Bitmap Image|*.bmp", out fileName, out imageType))
            {
                // Export runs only when a writable path was confirmed; a cancelled dialog exports
                // nothing.
                canvasControl.ExportPicture(imageType, fileName);
            }
        }

        /// <summary>
        /// 获取文件名称和存储格式函数
        /// </summary>
        private bool GetAndCheckPath(string filter, out string path, out ImageType imageType)
        {
            // result stays false unless a file passes IsFileGoodForWriting; done ends the loop on
            // success or on cancel.
            bool result = false;
            bool done = false;


            // The same dialog object is shown again on each retry.
            var saveDialog = CreateFileDialog(filter);

            path = null;
            // These defaults are what a cancel returns: a null path and Png.
            imageType = ImageType.Png;
            while (!done)
            {
                bool? dialogResult = saveDialog.ShowDialog();
                // A null or false dialog result ends the loop with result false.
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    if (IsFileGoodForWriting(saveDialog.FileName))
                    {
                        // FilterIndex is 1-based; an index outside 1 to 3 keeps the Png default.
                        if (saveDialog.FilterIndex == 1)
                        {
                            imageType = ImageType.Png;
                        }
                        else if (saveDialog.FilterIndex == 2)
                        {
                            imageType = ImageType.Jpeg;
                        }
                        else if (saveDialog.FilterIndex == 3)
                        {
                            imageType = ImageType.Bmp;
                        }

                        path = saveDialog.FileName;
                        done = true;
                        result = true;
                    }
                    else
                    {
                        // A path that cannot be opened shows a warning, and the loop then shows
                        // the dialog again.
                        string message = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_FileIsInaccesibleForWriting");
                        string title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        MessageBoxService.Show(message, title, string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                    }
                }
                else
                {
                    done = true;
                }
            }

            return result;
        }

        /// <summary>
        /// create file dialog
        /// </summary>
        /// <param name="filter">filter</param>
        /// <returns>SaveFileDialog type</returns>
        public SaveFileDialog CreateFileDialog(string filter)
        {
            // The dialog starts in the user's desktop folder and applies the given filter string.
            var updateFileDialog = new SaveFileDialog { Filter = filter, InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) };

            return updateFileDialog;
        }

        /// <summary>
        /// 检查是否能够写入文件函数
        /// </summary>
        public static bool IsFileGoodForWriting(string filePath)
        {
            System.IO.FileStream fs = null;
            System.IO.FileInfo file = new System.IO.FileInfo(filePath);
            try
            {
                // FileShare.None makes the open throw while any other handle holds the file;
                // OpenOrCreate creates an empty file when none exists, so the path exists after a
                // successful check.
                fs = file.Open(System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read, System.IO.FileShare.None);
                return true;
            }
            catch (Exception)
            {
                // Any exception, such as a locked file, a denied folder or an invalid path, counts
                // as not writable.
                return false;
            }
            finally
            {
                if (fs != null)
                {
                    // The stream is closed in finally so the check does not keep the file locked
                    // for the export that follows.
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Model STOP function
        /// </summary>
        public void ModelStop()
        {
            // May be called from a non-UI thread; such calls are queued to the dispatcher and run
            // again there.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                // The null check covers calls after Dispose has cleared canvasControl.
                if (this.canvasControl != null)
                {
                    // Stopping the model puts every axis into AutoRoll, as the Stop toolbar button
                    // does, without changing the operating state.
                    this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.AutoRoll;
                    for (int i = 0, length = this.canvasControl.YAxesControl.Count(); i < length; ++i)
                    {
                        this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.AutoRoll;
                    }
                }
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ModelStop();
                    }));
            }
        }

        /// <summary>
        /// 设置图像标注函数
        /// </summary>
        public void SetCanvasTitle(string xTitle, string yTitle)
        {
            // Titles are applied only when the canvas and its axis collections exist; otherwise
            // neither the fields nor the axes change.
            if (this.canvasControl != null && this.canvasControl.XAxisControl != null && this.canvasControl.YAxesControl != null)
            {
                // The fields keep the titles, and iniYAxis reads yAxisTitle when it titles Y axes.
                this.xAxisTitle = xTitle;
                this.yAxisTitle = yTitle;

                this.canvasControl.XAxisControl.Title = xTitle;
                // Every Y axis gets the same title.
                for (int i = 0, length = this.canvasControl.YAxesControl.Count(); i < length; ++i)
                {
                    this.canvasControl.YAxesControl[i].Title = yTitle;
                }
            }
        }

        /// <summary>
        /// y-轴初始化函数
        /// </summary>
        /// <param name="isMultiAxis">是否是多轴</param>
        private void iniYAxis(bool isMultiAxis)
        {
            // Y axes are numeric in both modes.
            this.canvasControl.YAxisType = AxisType.Numerical;
            

            if (isMultiAxis)
            {
                // YAxisNumber is set before the loop, and the loop runs over whatever YAxesControl
                // holds afterwards.
                this.canvasControl.YAxisNumber = yAxisNumber;

                for (int i = 0, length = this.canvasControl.YAxesControl.Count(); i < length; ++i)
                {
                    this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.FitToAll;
                    this.canvasControl.YAxesControl[i].Title = yAxisTitle;
                }
            }
            else
            {
                // In single-axis mode only the first axis is configured, which expects the canvas
                // to hold at least one Y axis.
                this.canvasControl.YAxesControl[0].AxisAutoRangeType = AutoRangeType.FitToAll;
                this.canvasControl.YAxesControl[0].Title = yAxisTitle;
            }

            // The mode flag is set last, after the axes are configured.
            this.canvasControl.IsMultiYAxis = isMultiAxis;
        }

        /// <summary>
        /// range检查函数
        /// </summary>
        private void CheckHexFormat(object sender, ValidationEventArgs e)
        {
            // Input is rejected when it is null, longer than four characters, or contains any
            // non-hex character.
            bool isError = false;
            if (e.Value != null)
            {
                try
                {
                    // Length limit of four characters: "1A2F" passes, "1A2F0" fails.
                    if (e.Value.ToString().Count() > 4)
                    {
                        isError = true;
                    }
                    else if (Regex.IsMatch(e.Value.ToString(), PATTERN))
                    {
                        // PATTERN matches any character outside 0-9 and A-F in either case, so
                        // "1G" fails on the G while "ab12" passes.
                        isError = true;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                isError = true;
            }

            // Only a failed check touches the event arguments; valid input leaves them unchanged.
            if (isError)
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_ADDRESS_FILL_IN_LIMIT_4_16");
                e.Handled = true;
            }
        }

        /// <summary>
        /// record检查函数
        /// </summary>
        private void CheckRecordTime(object sender, ValidationEventArgs e)
        {
            // The three failure cases share one message key and the Critical error type.
            if (e.Value != null)
            {
                try
                {
                    // A value outside 1..20, one that does not parse, or a null value is marked
                    // invalid.
                    int recordTime = Int32.Parse(e.Value.ToString());
                    // For example, "20" passes while "21" and "0" fail.
                    if (recordTime > 20 || recordTime < 1)
                    {
                        e.IsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_FILL_IN_LIMIT_0_20");
                        e.Handled = true;
                    }
                }
                catch (Exception)
                {
                    // Parse failures, such as "abc" or a number beyond Int32, land here and are
                    // reported like an out-of-range value.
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
        /// 最佳视角函数
        /// </summary>
        public void ZoomFit()
        {
            // Same steps as OscilloscopeToolbar_ZoomFitClick, available to callers outside the
            // view.
            if (vm != null && vm.CanOpen)
            {
                this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.FitToAll;
                for (int i = 0; i < this.canvasControl.YAxesControl.Count(); ++i)
                {
                    this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.FitToAll;
                }
            }

            canvasControl.ZoomExtents();
        }
        #endregion

        #region tableview拖拽函数
        /// <summary>
        /// Accepts a drag over the grid only when it carries data in the "Variable" format, showing
        /// the copy effect; anything else shows no drop.
        /// </summary>
        private void gridView_DragRecordOver(object sender, DragRecordOverEventArgs e)
        {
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

        /// <summary>
        /// Each dropped variable whose data type is not a DerivedType is wrapped as a
        /// PLC-definition VariableItem and added to the view model's channels; derived-type
        /// variables are skipped.
        /// </summary>
        private void gridView_DropRecord(object sender, DropRecordEventArgs e)
        {
            if (e.Data.GetDataPresent("Variable"))
            {
                // The payload is expected to be an IEnumerable<Variable>; the as cast gives null
                // for any other type.
                IEnumerable<Variable> variables = e.Data.GetData("Variable") as IEnumerable<Variable>;
                foreach (Variable v in variables)
                {
                    if (!(v.DataType is DerivedType))
                    {
                        VariableItem item = new VariableItem(v, true, MainWorkSheetType.PlcDefinition, v.VarWorkSheetName);
                        vm.AddDeviceChannel(item);
                    }
                }
            }
            // The drop is marked handled even when no Variable data was present.
            e.Handled = true;
        }
        #endregion


        #region IDispose
        /// <summary>
        /// destructor
        /// </summary>
        ~PlcDataLoggerView()
        {
            // The finalizer passes false, which does nothing in Dispose(bool), so cleanup happens
            // only through Dispose().
            this.Dispose(false);
        }

        /// <summary>
        /// dispose function
        /// </summary>
        public void Dispose()
        {
            // Explicit disposal is the only path that releases the canvas.
            this.Dispose(true);
        }

        /// <summary>
        /// virtual dispose function
        /// </summary>
        /// <param name="disposing">flag index</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.canvasControl != null)
                {
                    // Handlers are detached before the canvas is disposed so it can no longer call
                    // back into this view; nulling the field makes a second Dispose skip this
                    // block.
                    this.canvasControl.YDiminishChanged -= OnYDiminishChanged;
                    this.canvasControl.XDiminishChanged -= OnXDiminishChanged;
                    this.canvasControl.VisibleRangeChanged -= OnVisibleRangeChanged;
                    this.canvasControl.Dispose();
                    this.canvasControl = null;
                }

                if (this.vm != null)
                {
                    // Only the reference is dropped; the view model itself is not disposed here.
                    this.vm = null;
                }
            }
        }
        #endregion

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
