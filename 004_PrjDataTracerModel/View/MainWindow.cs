using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using OscilloscopeBase.Model.DataClass;
using OscilloscopeBase.Utilities;
using Prj_DataTracer.Model;
using ScopeIPC;

namespace Prj_DataTracer.View
{
    /// <summary>
    /// The tracer window: the device table of the project, the chart, the mode buttons and the
    /// sampling settings. It is the tracer's UI handler.
    /// </summary>
    public class MainWindow : Window, ITracerUIHandle
    {
        private readonly ChartPlotter plotter = new ChartPlotter();
        private readonly DataTracer tracer;
        private readonly DataGrid deviceTable = new DataGrid { IsReadOnly = true, Height = 150 };
        private readonly ListBox channels = new ListBox { Height = 80 };
        private readonly TextBlock message = new TextBlock();
        private readonly TextBox samplingPeriod = new TextBox { Text = "10", Width = 60 };
        private readonly ToggleButton online = new ToggleButton { Content = "Online" };
        private readonly ToggleButton autoMode = new ToggleButton { Content = "Auto mode" };
        private readonly ToggleButton oneShot = new ToggleButton { Content = "One shot" };
        private readonly ToggleButton continuous = new ToggleButton { Content = "Continuous" };
        private TracerSamplingConfig samplingConfig = new TracerSamplingConfig();
        private int sampleSrcNo = 0;

        public MainWindow(string[] args)
        {
            Title = "Data Tracer";
            tracer = new DataTracer(plotter);
            tracer.SetUIHandler(this);
            if (args.Length > 0)
                tracer.SetComMgrConfigAndDeviceTable(args[0]);
            if (tracer.IspConfig != null)
            {
                if (args.Length > 1)
                    tracer.IspConfig.TakeHostData(new ScopeIPC_Client(args[1]).GetData(ScopeIPCProtocolCmds.GetISPSoftData));
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(tracer.IspConfig.ScopeAppLang);
                deviceTable.ItemsSource = tracer.IspConfig.DeviceTable;
            }
            tracer.DevAddrConverter = SeriesDevAddrConverter.Get(tracer.IspConfig);

            online.Click += (s, e) => tracer.ToDo = online.IsChecked == true ? DataTracer.TracerToDo.TracerToDo_Online : DataTracer.TracerToDo.TracerToDo_Offline;
            autoMode.Click += (s, e) => tracer.ToDo = autoMode.IsChecked == true ? DataTracer.TracerToDo.TracerToDo_SwitchToAutoMode : DataTracer.TracerToDo.TracerToDo_Stop;
            oneShot.Click += (s, e) => tracer.ToDo = oneShot.IsChecked == true ? DataTracer.TracerToDo.TracerToDo_SwitchToTriggerMode : DataTracer.TracerToDo.TracerToDo_Stop;
            continuous.Click += (s, e) => tracer.ToDo = continuous.IsChecked == true ? DataTracer.TracerToDo.TracerToDo_SwitchToTriggerMode : DataTracer.TracerToDo.TracerToDo_Stop;

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(online);
            buttons.Children.Add(autoMode);
            buttons.Children.Add(oneShot);
            buttons.Children.Add(continuous);
            buttons.Children.Add(NewButton("Download", () => tracer.ToDo = DataTracer.TracerToDo.TracerToDo_DownloadSampleParams));
            buttons.Children.Add(NewButton("Upload", () => tracer.ToDo = DataTracer.TracerToDo.TracerToDo_UploadSampleParams));
            buttons.Children.Add(NewButton("Add channel", AddChannel));
            buttons.Children.Add(NewButton("Remove channel", RemoveChannel));
            buttons.Children.Add(NewButton("Separate", () => { tracer.AutoSeparateChannels(); tracer.RedrawChart(); }));
            buttons.Children.Add(NewButton("Merge", () => { tracer.AutoMergeChannels(); tracer.RedrawChart(); }));
            buttons.Children.Add(NewButton("Fit", () => FitToScopeView(null)));
            buttons.Children.Add(new Label { Content = "Sampling period (ms)" });
            buttons.Children.Add(samplingPeriod);

            DockPanel panel = new DockPanel();
            foreach (UIElement element in new UIElement[] { buttons, deviceTable, channels, message })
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
                ScopeChannel channel = tracer.AddDataDevice(tracer.ChkSrcDataType(row.DataType), ++sampleSrcNo, row.ID, row.Addr, Colors.Blue);
                channels.Items.Add(new ListBoxItem { Content = row.ID + " (" + row.Addr + ")", Tag = sampleSrcNo });
                tracer.CalcDeviceIndex();
            }
            catch (Exception exception)
            {
                ShowMessage(exception.Message);
            }
        }

        private void RemoveChannel()
        {
            ListBoxItem item = channels.SelectedItem as ListBoxItem;
            if (item == null)
                return;
            tracer.RemoveDataDevice((int)item.Tag);
            channels.Items.Remove(item);
            tracer.CalcDeviceIndex();
        }

        public bool FitToScopeView(object sender)
        {
            double yMin = 0, yMax = 0;
            tracer.GetFitYAxisMinMax(ref yMin, ref yMax);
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

        public void UpdateSampleParamPage(RegisterData[] devices, TracerSamplingConfig config, bool disableProportionAndShift = false)
        {
            if (config != null)
            {
                samplingConfig = config;
                samplingPeriod.Text = config.SamplingPeriod.ToString();
            }
        }

        public void GetDeviceAddr(ref RegisterData[] data)
        {
            data = tracer.DeviceMap.Values.Cast<ScopeDevice>().OrderBy(d => d.DeviceInfo.DeviceIndex)
                .Select(d => new RegisterData { Type = d.DeviceInfo.DataType, Addr = d.DeviceInfo.Addr }).ToArray();
        }

        public TracerSamplingConfig GetSamplingConfig()
        {
            samplingConfig.SamplingPeriod = ushort.Parse(samplingPeriod.Text);
            return samplingConfig;
        }

        public void GetBtnIsPressedValues(ref bool onOffline, ref bool autoMode, ref bool oneTrigMode, ref bool contTrigMode)
        {
            onOffline = online.IsChecked == true;
            autoMode = this.autoMode.IsChecked == true;
            oneTrigMode = oneShot.IsChecked == true;
            contTrigMode = continuous.IsChecked == true;
        }

        public void SetTriggerLine(bool isVisible)
        {
        }

        public void UpdateMeasurementValues()
        {
            message.Text = string.Join("  ", tracer.ChannelPool.Where(c => !c.IsParent && c.HasPoints)
                .Select(c => string.Format("{0}: max {1} min {2} avg {3:0.##}", c.Name, c.MaxValue, c.MinValue, c.AvgValue)));
        }

        public void OnOfflineUIBehavior()
        {
            bool isOnline = online.IsChecked == true;
            autoMode.IsEnabled = oneShot.IsEnabled = continuous.IsEnabled = isOnline;
        }

        public void AutoModeUIBehavior()
        {
            autoMode.IsChecked = false;
        }

        public void OneShotTriggerUIBehavior()
        {
            oneShot.IsChecked = false;
        }

        public void ContTriggerUIBehavior()
        {
            continuous.IsChecked = false;
        }
    }
}
