/*
 * Hosts an oscilloscope canvas in a WPF user control and links it to a VfdOscilloscopeViewModel.
 * The constructor creates the canvas through ViewService, sets up a time-based X axis and numeric
 * Y axes, and places the canvas in row 1 of the grid. It also shows or hides panels according to
 * the view model's series and monitor flags. Toolbar clicks move the canvas between start, stop,
 * zoom and measuring-line states, changing axis auto-ranging as they go, while canvas events flow
 * back into the undo/redo buttons, the X measuring text box and each channel's YDiminish. Canvas
 * callbacks that arrive off the UI thread are re-posted to the application dispatcher, and Dispose
 * unhooks those events and releases the canvas.
 */
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Oscilloscope.Axis;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.SignalIO.Service;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Vfd.Product;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    /// <summary>
    /// VFD示波器使用的VIEW
    /// </summary>
    public partial class VfdOscilloscopeView : UserControl, IDisposable
    {
        /// <summary>
        /// 属性 VM
        /// </summary>
        private VfdOscilloscopeViewModel vm;

        /// <summary>
        /// Expression Pattern
        /// </summary>
        private const string PATTERN = "([^A-Fa-f0-9]|\\s+?)+";

        /// <summary>
        /// 取得XAxis的Title
        /// </summary>
        private string xAxisTitle = "Time";

        /// <summary>
        /// 取得YAxis的Title
        /// </summary>
        private string yAxisTitle = "Value";

        /// <summary>
        /// 取得主視窗(ScopeView)的canvasControl
        /// </summary>
        private ICanvasControl canvasControl;

        /// <summary>
        /// channel数量
        /// </summary>
        private int channelNumber;
        /// <summary>
        /// Initializes a new instance of the <see cref="VfdOscilloscopeView" /> class.
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        /// <param name="channelNumber">channel数量</param>
        public VfdOscilloscopeView(VfdOscilloscopeViewModel viewModel, int channelNumber)
        {
            // InitializeComponent must run first because later steps use named XAML elements such
            // as grid, chkMultiAxis and tedKeypadValue.
            this.InitializeComponent();

            // Both fields are set before the canvas setup, since iniYAxis reads channelNumber to
            // decide how many Y axes to create.
            this.vm = viewModel;
            this.channelNumber = channelNumber;

            // 取得canvasControl
            this.canvasControl = ViewService.CreateView();

            // 设定canvas的类型和绑定旧的Title
            this.canvasControl.XAxisType = AxisType.TimeSpan;
            // Always keeps the X range following the data until a toolbar action switches it to
            // Never or FitToAll.
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Always;

            // 以下根据Spec需求加入对应的Title
            this.canvasControl.XAxisControl.Title = this.xAxisTitle;
            // OnXDiminishChanged formats the X measuring text box with this same mm:ss.fffffff
            // pattern, so the axis labels and that box read alike.
            this.canvasControl.XAxisControl.TextFormatting = "mm\\:ss\\.fffffff";

            // All three subscriptions are removed in Dispose before the canvas itself is disposed.
            this.canvasControl.VisibleRangeChanged += this.OnVisibleRangeChanged;
            this.canvasControl.XDiminishChanged += this.OnXDiminishChanged;
            this.canvasControl.YDiminishChanged += this.OnYDiminishChanged;

            this.OscilloscopeToolbar.FirmwareVisibility = Visibility.Collapsed;
            this.OscilloscopeToolbar.CanvasControlVisibility = Visibility.Collapsed;

            // This runs only after the canvas exists; passing true creates one Y axis per channel,
            // each titled with the stored Y title.
            this.iniYAxis(true);

            this.chkMultiAxis.IsChecked = true;

            this.txbXDiminish.Text = "0";

            // 设定canvas的初始值
            this.canvasControl.IsAutoTracking = true;
            this.canvasControl.IsEnableRolloverLine = true;
            this.canvasControl.IsEnableContextMenu = true;
            // The canvas is used as a WPF element and placed in row 1, column 0 of the layout
            // grid.
            FrameworkElement canvasFrameworkElement = this.canvasControl as FrameworkElement;
            this.grid.Children.Add(canvasFrameworkElement);
            Grid.SetRow(canvasFrameworkElement, 1);
            Grid.SetColumn(canvasFrameworkElement, 0);

            // Applies the numeric mask to the keypad editor, choosing the frequency mask if
            // rdoFrequency is already checked.
            this.SetTedKeypadValue(false);

            // Panel visibility depends on the view model; without one, only the monitor and value
            // type columns are hidden and everything else keeps its XAML state.
            if (this.vm != null)
            {
                // The channel group box is shown only in monitor mode.
                if (this.vm.IsMNTR)
                {
                    this.grbChannel.Visibility = Visibility.Visible;
                }
                else
                {
                    this.grbChannel.Visibility = Visibility.Collapsed;
                }

                // The user-defined option is hidden in monitor mode and for the EB3000 series.
                if (this.vm.IsMNTR || this.vm.SeriesIdCode == VfdSeriesIdCode.EB3000)
                {
                    this.rdoUserDefine.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.rdoUserDefine.Visibility = Visibility.Visible;
                }

                // The monitor type and value type columns appear only when monitor mode and
                // engineering mode are both on.
                if (this.vm.IsMNTR && vm.IsEngineeringMode)
                {
                    this.gclMonitType.Visible = true;
                    this.gclValueType.Visible = true;
                }
                else
                {
                    this.gclMonitType.Visible = false;
                    this.gclValueType.Visible = false;
                }

                // The AFE3000 series gets its own keypad panel in place of the general one.
                if (this.vm.SeriesIdCode == VfdSeriesIdCode.AFE3000)
                {
                    this.scrAFEKeypad.Visibility = Visibility.Visible;
                    this.grbGeneralKeypad.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.scrAFEKeypad.Visibility = Visibility.Collapsed;
                    this.grbGeneralKeypad.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.gclMonitType.Visible = false;
                this.gclValueType.Visible = false;
            }
        }

        /// <summary>
        /// A null DataContext is ignored, so the view model passed to the constructor stays. Any
        /// other object that is not a VfdOscilloscopeViewModel sets vm to null, which turns off
        /// every handler that checks vm first.
        /// </summary>
        private void VfdOscilloscopeView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext == null)
            {
                return;
            }

            this.vm = this.DataContext as VfdOscilloscopeViewModel;
        }

        /// <summary>
        /// Blocks every cell editor while the view model reports CanEdit false. Otherwise only the
        /// Gain column is locked, and only for rows whose channel is disabled.
        /// </summary>
        private void gridView_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            if (this.vm != null && !this.vm.CanEdit)
            {
                e.Cancel = true;
                return;
            }

            VfdDeviceChannel channel = e.Source.DataControl.GetRow(e.RowHandle) as VfdDeviceChannel;
            if (e.Column.FieldName == "Gain" && channel.IsEnable == false)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// PreviewKeyDown sees Enter before the grid's own handling. The edit is committed first so
        /// the value is stored before focus moves to the next cell.
        /// </summary>
        private void gridControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e != null)
            {
                if (e.Key == Key.Return)
                {
                    this.gridView.CommitEditing();
                    this.gridView.MoveNextCell();
                }
            }
        }

        /// <summary>
        /// When the view model allows editing, auto-ranging on the X axis and every Y axis is set
        /// to Never before zooming. The zoom to data extents runs in every case.
        /// </summary>
        private void OscilloscopeToolbar_ZoomFitClick(object sender, EventArgs e)
        {
            if (this.vm != null && this.vm.CanEdit)
            {
                canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Never;
                for (int i = 0; i < canvasControl.YAxesControl.Count(); i++)
                {
                    canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Never;
                }
            }

            canvasControl.ZoomExtents();
        }

        private void OscilloscopeToolbar_RedoClick(object sender, EventArgs e)
        {
            // Redo and undo act on the canvas view history; the enabled state of their buttons is
            // refreshed in OnVisibleRangeChanged.
            canvasControl.Redo();
        }

        private void OscilloscopeToolbar_UndoClick(object sender, EventArgs e)
        {
            canvasControl.Undo();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opens a fixed 300 by 300 modal window that edits the ValueChecker of the first
            // selected channel. Escape, OK and Cancel all close it.
            ValueCheckerView v = new ValueCheckerView();
            // With no row selected nothing is opened. The first selected row handle is used as a
            // position in DeviceChannels, so grid rows must be in the same order as that list.
            var selectedRowHandles = this.gridControl.GetSelectedRowHandles();
            if (selectedRowHandles == null || selectedRowHandles.Length == 0)
            {
                return;
            }
            var selectedViewModel = this.vm.ChannelGroup.DeviceChannels.ElementAt(selectedRowHandles[0]);
            v.ValueChecker = (IValueChecker)selectedViewModel.ValueChecker;
            Window win = WindowService.CreateWindow(UIFrameworkManager.LanguageManager.GetString("BOP_MENU_STOP") + " " + UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG_CONDITION"), v);
            win.Width = 300;
            win.Height = 300;
            win.ResizeMode = ResizeMode.NoResize;
            win.KeyDown += (s, ea) =>
            {
                if (ea.Key == Key.Escape)
                {
                    win.Close();
                }
            };
            v.ClickedOk += (s, ee) =>
            {
                win.Close();
            };
            v.ClickedCancel += (s, ee) =>
            {
                win.Close();
            };
            // ShowDialog blocks here until one of the three close paths runs.
            win.ShowDialog();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Suggests an unused group name from the view model, then shows a modeless naming
            // window.
            NamingWindow nameWin = new NamingWindow(this.vm.GetUnusedGroupName());

            var win = WindowService.CreateWindow(UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_NAMING_WINDOW"), nameWin);
            win.MaxHeight = 250;
            win.MaxWidth = 300;
            win.Width = 300;
            win.Height = 200;
            win.ResizeMode = ResizeMode.NoResize;
            win.KeyDown += (s, ea) =>
            {
                if (ea.Key == Key.Escape)
                {
                    win.Close();
                }
            };
            // A duplicate name shows a warning and leaves the naming window open for another try.
            // Only a unique name is added to the view model, and only that closes the window.
            nameWin.ClickOk += (s, ee) =>
            {
                var name = nameWin.SettingName;
                if (this.vm.CheckChannelGroupNameRepeat(name))
                {
                    string message = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_NamedDuplicate");
                    string title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                    MessageBoxService.Show(message, title, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                }
                else
                {
                    this.vm.AddGroup(name);
                    win.Close();
                }
            };
            nameWin.ClickCancel += (s, ee) =>
            {
                win.Close();
            };
            // Show, not ShowDialog, so this method returns before a name is entered; the group is
            // added later from the ClickOk handler.
            win.Show();
        }

        private void OscilloscopeToolbar_FftAnalysisClick(object sender, EventArgs e)
        {
            // Opening the FFT analysis window is left entirely to the view model.
            this.vm.ShowFftAnalysisWindow();
        }

        /// <summary>
        /// iCanvasControl的可视范围触发事件
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void OnVisibleRangeChanged(object sender, EventArgs e)
        {
            // The toolbar's undo and redo buttons follow the canvas history state each time the
            // visible range changes.
            this.OscilloscopeToolbar.IsRedoEnable = this.canvasControl.CanRedo;
            this.OscilloscopeToolbar.IsUndoEnable = this.canvasControl.CanUndo;
        }

        /// <summary>
        /// iCanvasControl的XDiminish触发事件
        /// </summary>
        /// <param name="xDiminish">IComparable</param>
        private void OnXDiminishChanged(IComparable xDiminish)
        {
            // Text boxes may only be changed on the UI thread. A call from any other thread is
            // re-posted through BeginInvoke and handled again there, and the caller does not wait.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                // A TimeSpan is shown as minutes, seconds and seven fraction digits, e.g. 1 min
                // 2.5 s gives 01:02.5000000; the hours component is not part of this format. Any
                // other value type shows zero.
                if (xDiminish is TimeSpan)
                {
                    TimeSpan t = (TimeSpan)(xDiminish);
                    this.txbXDiminish.Text = t.ToString("mm\\:ss\\.fffffff");
                }
                else
                {
                    this.txbXDiminish.Text = "00:00.0000000";
                }
            }
            else
            {
                // 不是同一執行緒突叫他強制用同一緒執行
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.OnXDiminishChanged(xDiminish);
                }));
            }
        }

        /// <summary>
        /// iCanvasControl的DiminsihChanged触发时候
        /// </summary>
        /// <param name="dataList">List iComparable</param>
        private void OnYDiminishChanged(List<IComparable> dataList)
        {
            // Uses the same dispatcher handoff as OnXDiminishChanged.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                // With several Y axes, value i belongs to channel i. Only the first min(list
                // count, channel count) channels change, e.g. 3 values and 4 channels leave
                // channel 3 as it was.
                if (this.canvasControl.IsMultiYAxis)
                {
                    int k = dataList.Count < this.vm.DeviceChannels.Count() ? dataList.Count : this.vm.DeviceChannels.Count();
                    for (int i = 0; i < k; i++)
                    {
                        var count = dataList[i];
                        if (count is double)
                        {
                            // Math.Round uses its default banker's rounding to 2 decimals, e.g.
                            // 3.14159 gives 3.14. A value that is not a double writes 0.
                            double decCount = (double)count;
                            this.vm.DeviceChannels.ElementAt(i).YDiminish = Math.Round(decCount, 2).ToString();
                        }
                        else
                        {
                            this.vm.DeviceChannels.ElementAt(i).YDiminish = "0";
                        }
                    }
                }
                else
                {
                    // With one shared Y axis, only the first value counts and it is copied to
                    // every channel. An empty list or a non-double first value gives 0 to all
                    // channels.
                    string yVal = "0";
                    if (dataList.Count > 0)
                    {
                        var count = dataList[0];
                        if (count is double)
                        {
                            double decCount = (double)count;
                            yVal = Math.Round(decCount, 2).ToString();
                        }
                    }

                    for (int i = 0; i < this.vm.DeviceChannels.Count(); i++)
                    {
                        this.vm.DeviceChannels.ElementAt(i).YDiminish = yVal;
                    }
                }
            }
            else
            {
                // 不是同一執行緒突叫他強制用同一緒執行
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.OnYDiminishChanged(dataList);
                }));
            }
        }

        /// <summary>
        /// 按下XDimsish的实作
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void OscilloscopeToolbar_XDiminishClick(object sender, EventArgs e)
        {
            // Each click flips the canvas flag rather than setting it. ShowMeasuringLine is the
            // path that sets the canvas and the toolbar check state together.
            this.canvasControl.IsXDiminish = !this.canvasControl.IsXDiminish;
        }

        /// <summary>
        /// 按下YDimish的实作
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void OscilloscopeToolbar_YDiminishClick(object sender, EventArgs e)
        {
            this.canvasControl.IsYDiminish = !this.canvasControl.IsYDiminish;
        }

        /// <summary>
        /// xView直接控制量测线的方法 转送给Canvas
        /// </summary>
        /// <param name="isShow">bool IsShow</param>
        public void ShowMeasuringLine(bool isShow)
        {
            // Each axis is touched only when its state differs from the request, so the toolbar
            // check state and the canvas flag change together and a matching axis is left alone.
            if (isShow != this.canvasControl.IsXDiminish)
            {
                this.OscilloscopeToolbar.SetXDimChecked(isShow);
                this.canvasControl.IsXDiminish = isShow;
            }

            if (isShow != this.canvasControl.IsYDiminish)
            {
                this.OscilloscopeToolbar.SetYDimChecked(isShow);
                this.canvasControl.IsYDiminish = isShow;
            }
        }

        private void OscilloscopeToolbar_StartClick(object sender, EventArgs e)
        {
            // Starting capture first hides both measuring lines, then freezes auto-ranging on
            // every axis, and only then switches the canvas to Start.
            this.ShowMeasuringLine(false);
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.Never;
            for (int i = 0; i < this.canvasControl.YAxesControl.Count(); i++)
            {
                this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Never;
            }

            this.canvasControl.OperatingStatus = CanvasOPState.Start;
        }

        private void OscilloscopeToolbar_StopClick(object sender, EventArgs e)
        {
            // After stopping, every axis is set to FitToAll. ModelStop does the same axis reset
            // without changing OperatingStatus.
            this.canvasControl.OperatingStatus = CanvasOPState.Stop;
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.FitToAll;
            for (int i = 0; i < this.canvasControl.YAxesControl.Count(); i++)
            {
                this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.FitToAll;
            }
        }

        private void OscilloscopeToolbar_OpenClick(object sender, EventArgs e)
        {
            // Opening sets FitToAll on every axis, so the shown range is fitted to all the data.
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.FitToAll;
            for (int i = 0; i < this.canvasControl.YAxesControl.Count(); i++)
            {
                this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.FitToAll;
            }
        }

        private void OscilloscopeToolbar_ScreenshotClick(object sender, EventArgs e)
        {
            string filePath;
            ImageType type;
            // The filter's three entries map to FilterIndex 1, 2 and 3 in GetAndCheckPath. The
            // picture is exported only when a writable path was chosen.
            if (this.GetAndCheckPath(@"PNG Image| *.png |JPeg Image|*.jpg|Bitmap Image|*.bmp", out filePath, out type))
            {
                this.canvasControl.ExportPicture(type, filePath);
            }
        }

        /// <summary>
        /// 取得你寫入的檔名并檢查是否為有效檔名
        /// </summary>
        /// <param name="filter">SaveFileDialog所選擇的檔名過濾</param>
        /// <param name="path">將檔名的路徑輸出</param>
        /// <param name="imageType">檔名的類型 ImageType</param>
        /// <returns>bool isGo 有無輸出路徑</returns>
        private bool GetAndCheckPath(string filter, out string path, out ImageType imageType)
        {
            // Loops until one of two outcomes. If the user cancels, it returns false with a null
            // path. If the user picks a file that passes IsFileGoodForWriting, it returns true. A
            // file that fails shows a warning and reopens the dialog.
            bool isGo = false;
            bool check = false;
            var dialog = this.CreateFileDialog(filter);
            path = null;
            imageType = ImageType.Png;
            while (!check)
            {
                var dialogResult = dialog.ShowDialog();
                if (dialogResult == true)
                {
                    if (IsFileGoodForWriting(dialog.FileName))
                    {
                        // FilterIndex is 1-based: 1 is PNG, 2 is JPEG and 3 is BMP. Any other
                        // index keeps the Png default set above.
                        if (dialog.FilterIndex == 1)
                        {
                            imageType = ImageType.Png;
                        }
                        else if (dialog.FilterIndex == 2)
                        {
                            imageType = ImageType.Jpeg;
                        }
                        else if (dialog.FilterIndex == 3)
                        {
                            imageType = ImageType.Bmp;
                        }

                        // The path and the true result are set only here, after the write check
                        // has passed.
                        path = dialog.FileName;
                        check = true;
                        isGo = true;
                    }
                    else
                    {
                        string message = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_FileIsInaccesibleForWriting");
                        string title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        MessageBoxService.Show(message, title, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.OK);
                    }
                }
                else
                {
                    check = true;
                }
            }

            return isGo;
        }

        /// <summary>
        /// 创建文件写入
        /// </summary>
        /// <param name="filter">过滤器</param>
        /// <returns>SAveFileDialog</returns>
        public SaveFileDialog CreateFileDialog(string filter)
        {
            // The dialog starts on the user's desktop. GetAndCheckPath shows this same instance
            // again on each retry.
            SaveFileDialog fileDialog = new SaveFileDialog()
            {
                Filter = filter,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
            };
            return fileDialog;
        }


        /// <summary>
        /// 检查这档名可不可以让我写入
        /// </summary>
        /// <param name="filePath">检查档名</param>
        /// <returns>bool 能不能写入</returns>
        public static bool IsFileGoodForWriting(string filePath)
        {
            // Probes the path by opening it with exclusive sharing; any exception, such as a
            // locked file or a denied folder, yields false. OpenOrCreate creates an empty file
            // when none exists, and the stream is closed in finally on both paths.
            System.IO.FileStream stream = null;
            System.IO.FileInfo file = new System.IO.FileInfo(filePath);
            try
            {
                stream = file.Open(System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read, System.IO.FileShare.None);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return true;
        }

        public void ModelStop()
        {
            // Can be called from any thread; off the UI thread it re-posts itself to the
            // dispatcher and returns at once.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.FitToAll;
                for (int i = 0; i < this.canvasControl.YAxesControl.Count(); i++)
                {
                    this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.FitToAll;
                }
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ModelStop();
                }));
            }
        }

        private void chkMultiAxis_Checked(object sender, RoutedEventArgs e)
        {
            // After the axis mode changes, assigning the selected channel back to itself runs the
            // view model's setter again with the same channel.
            this.canvasControl.IsMultiYAxis = true;
            if (this.vm != null)
            {
                this.vm.SelectedDeviceChannel = this.vm.SelectedDeviceChannel;
            }
        }

        private void chkMultiAxis_Unchecked(object sender, RoutedEventArgs e)
        {
            this.canvasControl.IsMultiYAxis = false;
            if (this.vm != null)
            {
                this.vm.SelectedDeviceChannel = this.vm.SelectedDeviceChannel;
            }
        }

        private void btn_JogRun(object sender, MouseButtonEventArgs e)
        {
            // Keypad jog and stop commands run with a null parameter and are skipped while no view
            // model is set.
            if (this.vm == null)
            {
                return;
            }

            this.vm.KeyPadJogCommand.Execute(null);
        }

        private void btn_JogStop(object sender, MouseButtonEventArgs e)
        {
            if (this.vm == null)
            {
                return;
            }

            this.vm.KeyPadStopCommand.Execute(null);
        }

        private void tedKeypadDisp_LostFocus(object sender, RoutedEventArgs e)
        {
            // The keypad display value is pushed to the view model as text. This happens only in
            // frequency mode and only when the editor holds a value.
            if (this.rdoFrequency.IsChecked != true)
            {
                return;
            }

            if ((sender as DevExpress.Xpf.Editors.TextEdit) is null || (sender as DevExpress.Xpf.Editors.TextEdit).EditValue is null)
            {
                return;
            }

            if (this.vm != null)
            {
                this.vm.KeyPadDispValue = (sender as DevExpress.Xpf.Editors.TextEdit).EditValue.ToString();
            }
        }

        private void tedKeypadDisp_KeyDown(object sender, KeyEventArgs e)
        {
            // In frequency mode, Enter requests focus traversal to the element after rdoFrequency.
            if (this.rdoFrequency.IsChecked != true)
            {
                return;
            }

            if (e.Key == Key.Return)
            {
                this.rdoFrequency.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void rdoFrequency_Checked(object sender, RoutedEventArgs e)
        {
            // Builds the mask from the keypad frequency info: IntegerDisgits minus one '#' signs,
            // then '0.', then DigitalPlaces '#' signs. For 3 integer digits and 2 places the mask
            // is ##0.##; with 1 or fewer integer digits the mask starts at 0.
            if (this.vm != null && this.vm.KeyPadFInfo != null)
            {
                string mask = "";
                for (int i = 1; i < this.vm.KeyPadFInfo.IntegerDisgits; i++)
                {
                    mask += "#"; // 或許整數位數不同
                }

                mask += "0."; // 整數小數點分隔
                for (int i = 0; i < this.vm.KeyPadFInfo.DigitalPlaces; i++)
                {
                    mask += "#"; // 或許小數位數不同
                }

                this.tedKeypadValue.Mask = mask;
            }
            else
            {
                // Without a view model or frequency info, the mask is cleared.
                this.tedKeypadValue.Mask = "";
            }
        }

        private void rdoFrequency_Unchecked(object sender, RoutedEventArgs e)
        {
            this.tedKeypadValue.Mask = "";
        }

        /// <summary>
        /// 设定canvas的标题
        /// </summary>
        /// <param name="xTitle">XAxisTitle</param>
        /// <param name="yTitle">YAxisTitle</param>
        public void SetCanvasTitle(string xTitle, string yTitle)
        {
            // The stored titles are reused by iniYAxis. Nothing changes when the canvas or its
            // axes are absent, as after Dispose.
            if (this.canvasControl != null && this.canvasControl.XAxisControl != null && this.canvasControl.YAxesControl != null)
            {
                this.xAxisTitle = xTitle;
                this.yAxisTitle = yTitle;
                this.canvasControl.XAxisControl.Title = xTitle;
                for (int i = 0; i < this.canvasControl.YAxesControl.Count(); i++)
                {
                    this.canvasControl.YAxesControl[i].Title = yTitle;
                }
            }
        }

        public void SetTedKeypadValue(bool isError)
        {
            // An error value is shown as raw text, so both the mask type and the mask are cleared.
            if (isError)
            {
                // error不應該使用mask
                this.tedKeypadValue.MaskType = DevExpress.Xpf.Editors.MaskType.None;
                this.tedKeypadValue.Mask = "";
            }
            else
            {
                // Otherwise the numeric mask type is restored, the mask is rebuilt for the current
                // radio state, and validation is re-run on the current value.
                this.tedKeypadValue.MaskType = DevExpress.Xpf.Editors.MaskType.Numeric;
                if (this.rdoFrequency.IsChecked.Value == true)
                {
                    this.rdoFrequency_Checked(null, null); // updated masks of frequency data
                }
                else
                {
                    this.rdoFrequency_Unchecked(null, null);
                }

                this.tedKeypadValue.DoValidate();
            }
        }

        /// <summary>
        /// 初始化YAxis
        /// </summary>
        /// <param name="isMultiAxis">是否使用多Y轴</param>
        private void iniYAxis(bool isMultiAxis)
        {
            // In multi-axis mode the canvas gets one Y axis per channel, and each gets Never
            // auto-ranging and the stored Y title. In single mode only axis 0 is set, so at least
            // one axis must exist.
            this.canvasControl.YAxisType = AxisType.Numerical;
            if (isMultiAxis)
            {
                this.canvasControl.YAxisNumber = this.channelNumber;
                for (int i = 0; i < this.canvasControl.YAxesControl.Count(); i++)
                {
                    this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.Never;
                    this.canvasControl.YAxesControl[i].Title = this.yAxisTitle;
                }
            }
            else
            {
                this.canvasControl.YAxesControl[0].AxisAutoRangeType = AutoRangeType.Never;
                this.canvasControl.YAxesControl[0].Title = this.yAxisTitle;
            }

            this.canvasControl.IsMultiYAxis = isMultiAxis;
        }

        private void gridView_CustomRowAppearance(object sender, DevExpress.Xpf.Grid.CustomRowAppearanceEventArgs e)
        {
            // For rows whose channel cannot run, the background property is marked handled; all
            // other rows and properties keep the grid's default handling.
            var Item = this.gridControl.GetRow(e.RowHandle);
            if (Item is VfdDeviceChannel && !(Item as VfdDeviceChannel).CanRun && e.Property == System.Windows.Documents.TextElement.BackgroundProperty)
            {
                e.Handled = true;
            }
        }

        private void CheckHexFormat(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Here the flag means the value is rejected. A null value, more than 8 characters, or
            // any character outside 0-9, A-F and a-f (PATTERN also matches whitespace) rejects it,
            // e.g. 1A2B passes and 12G4 fails. An empty string passes because PATTERN needs at
            // least one character, and an exception leaves the flag false, so the value passes.
            bool isValid = false;
            if (e.Value != null)
            {
                try
                {
                    if (e.Value.ToString().Count() > 8)
                    {
                        isValid = true;
                    }
                    else if (Regex.IsMatch(e.Value.ToString(), PATTERN))
                    {
                        isValid = true;
                    }
                    else
                    {
                        isValid = false;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                isValid = true;
            }

            if (isValid)
            {
                // A rejected value is reported as a critical error carrying the 8-digit hex limit
                // message.
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_ADDRESS_FILL_IN_LIMIT_8_16");
                e.Handled = true;
            }
        }

        private void Check2DigsHexFormat(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Follows the same rules as CheckHexFormat with a 2-character limit, e.g. FF passes
            // and 1FF fails.
            bool isValid = false;
            if (e.Value != null)
            {
                try
                {
                    if (e.Value.ToString().Count() > 2)
                    {
                        isValid = true;
                    }
                    else if (Regex.IsMatch(e.Value.ToString(), PATTERN))
                    {
                        isValid = true;
                    }
                    else
                    {
                        isValid = false;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                isValid = true;
            }

            if (isValid)
            {
                e.IsValid = false;
                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_ADDRESS_FILL_IN_LIMIT_2_16");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Limit the Record Time
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void CheckRecordTime(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Null or empty input is accepted, and integers from 0 to 20 inclusive pass, e.g. 21
            // or -1 is flagged. Text that int.Parse cannot read throws and is swallowed, so it
            // raises no error here.
            if (e.Value != null && e.Value.ToString() != string.Empty)
            {
                try
                {
                    int v = int.Parse(e.Value.ToString());
                    if (v > 20 || v < 0)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_FILL_IN_LIMIT_0_20");
                        e.Handled = true;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void CheckKeypadFInput(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (e.Value != null && e.Value.ToString() != string.Empty)
            {
                try
                {
                    // The range check applies only when frequency info exists and the keypad value
                    // type converts to 0. Equal upper and lower bounds turn the check off;
                    // otherwise, for bounds 0 and 60, 65.5 is rejected with the message 'Please
                    // fill in the number between 0~60'. Parse failures are swallowed.
                    if (this.vm != null && this.vm.KeyPadFInfo != null && (ushort)this.vm.KeyPadValueType == 0)
                    {
                        double val = double.Parse(e.Value.ToString());
                        if (this.vm.KeyPadFInfo.UppderBound != this.vm.KeyPadFInfo.LowerBound)
                        {
                            if (val > this.vm.KeyPadFInfo.UppderBound || val < this.vm.KeyPadFInfo.LowerBound)
                            {
                                e.IsValid = false;
                                e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                                e.ErrorContent = "Please fill in the number between " + this.vm.KeyPadFInfo.LowerBound.ToString() + "~" + this.vm.KeyPadFInfo.UppderBound.ToString();
                                e.Handled = true;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// check limit the samplingPeriodTimeTextEdit TextEdit and legit
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">ValidationEventArgs</param>
        private void CheckSamplingPeriod(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Accepts integers from 0 to 200 inclusive, plus null or empty text; e.g. 250 is
            // flagged. Unparsable input throws and is ignored.
            if (e.Value != null && e.Value.ToString() != string.Empty)
            {
                try
                {
                    int v = int.Parse(e.Value.ToString());
                    if (v > 200 || v < 0)
                    {
                        e.IsValid = false;
                        e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_FILL_IN_LIMIT_0_20");
                        e.Handled = true;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        #region dispose

        /// <summary>
        ///  destructor
        /// </summary>
        ~VfdOscilloscopeView()
        {
            // The finalizer passes false, which skips all cleanup in Dispose(bool).
            this.Dispose(false);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Dispose this.canvasControl
        /// </summary>
        /// <param name="disposing">bool dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose releases anything. Events are unhooked before the canvas is
            // disposed, so the canvas no longer calls into this view. Clearing canvasControl turns
            // SetCanvasTitle into a no-op from then on.
            if (disposing == true)
            {
                if (this.canvasControl != null)
                {
                    // 解除事件委派
                    this.canvasControl.YDiminishChanged -= this.OnYDiminishChanged;
                    this.canvasControl.XDiminishChanged -= this.OnXDiminishChanged;
                    this.canvasControl.VisibleRangeChanged -= this.OnVisibleRangeChanged;
                    ((IDisposable)this.canvasControl).Dispose();

                    this.canvasControl = null;
                }

                if (this.vm != null)
                {
                    this.vm = null;
                }
            }
        }
        #endregion

        #region public voids

        /// <summary>
        /// 控制Zoom按钮的执行_使用到canvasControl.ZoomExtents import 到 SignalIO
        /// </summary>
        public void ZoomFit()
        {
            // Public zoom entry for callers outside the toolbar. It gates the auto-range change on
            // CanOpen, while the toolbar handler gates it on CanEdit, and both zoom to extents in
            // every case.
            if (this.vm != null && this.vm.CanOpen)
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
    }
}
