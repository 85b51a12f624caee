using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.Model;
using OscilloscopeBase.Model.DataClass;
using OscilloscopeBase.Model.DataClass.DataLogger;
using OscilloscopeBase.Utilities;
using Prj_DataLogger.Model;
using ScopeIPC;

namespace Prj_DataLogger.View
{
    /// <summary>
    /// The logger window: the device table of the project, the chart, the mode buttons and the
    /// sampling settings. It is the logger's UI handler.
    /// </summary>
    public class MainWindow : Window, Model.ILoggerUIHandle
    {
        private readonly ChartPlotter plotter = new ChartPlotter();
        private readonly DataLogger logger;
        private readonly DataGrid deviceTable = new DataGrid { IsReadOnly = true, Height = 150 };
        private readonly TextBlock message = new TextBlock();
        private readonly TextBox samplingPeriod = new TextBox { Text = "1", Width = 60 };
        private readonly TextBox samplingDots = new TextBox { Text = "100", Width = 60 };
        private readonly ToggleButton online = new ToggleButton { Content = "Online" };
        private readonly ToggleButton recording = new ToggleButton { Content = "Recording" };
        private readonly ToggleButton autoMode = new ToggleButton { Content = "Auto mode" };
        private LoggerSamplingConfig samplingConfig = new LoggerSamplingConfig();
        private int sampleSrcNo = 0;

        public MainWindow(string[] args)
        {
            Title = "Data Logger";
            logger = new DataLogger(plotter);
            logger.SetUIHandler(this);
            if (args.Length > 0)
                logger.SetComMgrConfigAndDeviceTable(args[0]);
            if (logger.IspConfig != null)
            {
                if (args.Length > 1)
                    logger.IspConfig.TakeHostData(new ScopeIPC_Client(args[1]).GetData(ScopeIPCProtocolCmds.GetISPSoftData));
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(logger.IspConfig.ScopeAppLang);
                deviceTable.ItemsSource = logger.IspConfig.DeviceTable;
            }
            logger.DevAddrConverter = SeriesDevAddrConverter.Get(logger.IspConfig);

            online.Click += (s, e) => logger.ToDo = online.IsChecked == true ? DataLogger.LoggerToDo.LoggerToDo_Online : DataLogger.LoggerToDo.LoggerToDo_Offline;
            recording.Click += (s, e) => logger.ToDo = recording.IsChecked == true ? DataLogger.LoggerToDo.LoggerToDo_SwitchToRecordingMode : DataLogger.LoggerToDo.LoggerToDo_SwitchToStop;
            autoMode.Click += (s, e) => logger.ToDo = autoMode.IsChecked == true ? DataLogger.LoggerToDo.LoggerToDo_SwitchToAutoMode : DataLogger.LoggerToDo.LoggerToDo_SwitchToStop;

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(online);
            buttons.Children.Add(recording);
            buttons.Children.Add(autoMode);
            buttons.Children.Add(NewButton("Upload records", () => logger.ToDo = DataLogger.LoggerToDo.LoggerToDo_SwitchToUploadRecords));
            buttons.Children.Add(NewButton("Download", () => logger.ToDo = DataLogger.LoggerToDo.LoggerToDo_DownloadSampleParams));
            buttons.Children.Add(NewButton("Upload", () => logger.ToDo = DataLogger.LoggerToDo.LoggerToDo_UploadSampleParams));
            buttons.Children.Add(NewButton("Add channel", AddChannel));
            buttons.Children.Add(NewButton("Separate", () => { logger.AutoSeparateChannels(); logger.RedrawChart(); }));
            buttons.Children.Add(NewButton("Merge", () => { logger.AutoMergeChannels(); logger.RedrawChart(); }));
            buttons.Children.Add(NewButton("Fit", () => FitToScopeView(null)));
            buttons.Children.Add(new Label { Content = "Sampling period (s)" });
            buttons.Children.Add(samplingPeriod);
            buttons.Children.Add(new Label { Content = "Sampling dots" });
            buttons.Children.Add(samplingDots);

            DockPanel panel = new DockPanel();
            foreach (UIElement element in new UIElement[] { buttons, deviceTable, message })
            {
                DockPanel.SetDock(element, Dock.Top);
                panel.Children.Add(element);
            }
            panel.Children.Add(plotter);
            Content = panel;
            OnOfflineUIBehavior();
        }

        private static Button NewButton(string text, Action action)
        {
            Button button = new Button { Content = text };
            button.Click += (s, e) => action();
            return button;
        }

        private void AddChannel()
        {
            DeviceTableData row = deviceTable.SelectedItem as DeviceTableData;
            if (row == null)
                return;
            try
            {
                logger.AddDataDevice(logger.ChkSrcDataType(row.DataType), ++sampleSrcNo, row.ID, row.Addr, Colors.Blue);
                logger.CalcDeviceIndex();
            }
            catch (Exception exception)
            {
                ShowMessage(exception.Message);
            }
        }

        public bool FitToScopeView(object sender)
        {
            double yMin = 0, yMax = 0;
            logger.GetFitYAxisMinMax(ref yMin, ref yMax);
            SetViewport(yMin, yMax);
            return true;
        }

        public void SetViewport(double yMin, double yMax)
        {
            DataRect visible = plotter.Viewport.Visible;
            if (yMax >= yMin)
                plotter.Viewport.Visible = new DataRect(visible.XMin, yMin, visible.Width, yMax - yMin);
        }

        public void ShowMessage(string msg)
        {
            message.Text = msg;
        }

        public void UpdateSampleParamPage(RegisterData[] devices, LoggerSamplingConfig config, bool disableProportionAndShift = false)
        {
            if (config != null)
            {
                samplingConfig = config;
                samplingPeriod.Text = config.SamplingPeriod.ToString();
                samplingDots.Text = config.SamplingDotCount.ToString();
            }
        }

        public void GetDeviceAddr(ref RegisterData[] data)
        {
            data = logger.DeviceMap.Values.Cast<ScopeDevice>().OrderBy(d => d.DeviceInfo.DeviceIndex)
                .Select(d => new RegisterData { Type = d.DeviceInfo.DataType, Addr = d.DeviceInfo.Addr }).ToArray();
        }

        public LoggerSamplingConfig GetSamplingConfig()
        {
            samplingConfig.SamplingPeriod = uint.Parse(samplingPeriod.Text);
            samplingConfig.SamplingDotCount = uint.Parse(samplingDots.Text);
            return samplingConfig;
        }

        /// <summary>The logger's callers all pass (onOffline, autoMode, recordingMode): filled in that order.</summary>
        public void GetBtnIsPressedValues(ref bool onOffline, ref bool recordingMode, ref bool autoMode)
        {
            onOffline = online.IsChecked == true;
            recordingMode = this.autoMode.IsChecked == true;
            autoMode = recording.IsChecked == true;
        }

        public void UpdateMeasurementValues()
        {
            message.Text = string.Join("  ", logger.ChannelPool.Where(c => !c.IsParent && c.HasPoints)
                .Select(c => string.Format("{0}: max {1} min {2} avg {3:0.##}", c.Name, c.MaxValue, c.MinValue, c.AvgValue)));
        }

        public void SetProcessStatusPanelVisibility(bool isVisible, string msg = "")
        {
            message.Text = isVisible ? msg : "";
        }

        public void UpdateCBUsingYAxis()
        {
        }

        public void OnOfflineUIBehavior()
        {
            recording.IsEnabled = autoMode.IsEnabled = online.IsChecked == true;
        }

        public void RecordingModeUIBehavior()
        {
            recording.IsChecked = false;
        }

        public void AutoModeUIBehavior()
        {
            autoMode.IsChecked = false;
        }
    }
}
