using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MNTR_Library;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.Vfd.Function.Communication;
using PelreLin.DranoVel.Vfd.Function.Parameter;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    /// <summary>
    /// The oscilloscope's state, events and capture loop, written from what VfdOscilloscope.cs,
    /// VfdOscilloscope.ShutdownAndCaptureSetting.cs, the view and the device call. The drive is read through VfdCommunication.
    /// </summary>
    public partial class VfdOscilloscope
    {
        public const string NODE_NAME = "VfdOscilloscope";

        private const int UPLOAD_RETRY_TIMES = 3;

        private readonly VfdCommunication vfdCommunication;
        private VfdOscilloscopeInformation oscilloscopeInformation;
        private VfdChannelGroupsManager channelGroupManager;
        private VfdChannelGroup channelGroup;
        private VfdOscilloscopeView oscilloscopeView;
        private XyOscilloscope deviceDataXyOscilloscope;
        private XySequence<TimeSpan, double>[] deviceSequences;
        private Dictionary<string, DriverOperation> driverOperations = new Dictionary<string, DriverOperation>();

        private List<DefaultTable> mntrDefaultTables;
        private MNTR_Info mntrInfo;
        private readonly ObservableCollection<MNTRDefaultItem> mntrDefaultItems = new ObservableCollection<MNTRDefaultItem>();

        private bool isThreadStart;
        private bool isCapturing;
        private bool _isDisposed;
        private Thread getDataThread;
        private ThreadWorker statusThread;
        private ThreadWorker captureThread;
        private Task displayTask = Task.FromResult(0);
        private ManualResetEvent displayShutdownEvent = new ManualResetEvent(false);
        private readonly System.Timers.Timer decoratorTimer = new System.Timers.Timer();

        public event EventHandler ScopeStarting;
        public event EventHandler ScopeStarted;
        public event EventHandler ScopeStoping;
        public event EventHandler ScopeStoped;

        public VfdOscilloscope(IVfdResource deviceResource) : base(deviceResource)
        {
            Name = NODE_NAME;
            vfdCommunication = deviceResource.Communication as VfdCommunication;
            oscilloscopeInformation = new VfdOscilloscopeInformation(deviceResource);
            channelGroupManager = new VfdChannelGroupsManager(oscilloscopeInformation);
            channelGroup = channelGroupManager.ChannelGroups.FirstOrDefault();
            if (OscilloscopeInformation.Id == Product.VfdSeriesIdCode.AFE3000)
            {
                AFEKeypadData = new AFEKeypad(deviceResource);
            }

            int count = oscilloscopeInformation.ChannelNumber;
            deviceDataXyOscilloscope = new XyOscilloscope(deviceResource.DeviceName + "_VfdOscilloscope", count, false);
            deviceSequences = new XySequence<TimeSpan, double>[count];
            for (int i = 0; i < count; i++)
            {
                deviceSequences[i] = new XySequence<TimeSpan, double>(i.ToString(), 0);
                deviceDataXyOscilloscope.GetChannel(i).Sequence = deviceSequences[i];
            }

            ScopeStarted += OnScopeStarted;
            ScopeStoped += OnScopeStoped;
            OnRemoveToolNode += On_OnRemoveToolNode;
            decoratorTimer.Elapsed += (s, e) => System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                UIFramework.UIFrameworkManager.LoadingDecoratorManager.Stop(UIFramework.LoadState.LoadComplete)));
            if (deviceResource.Communication != null)
            {
                deviceResource.Communication.Connected += OnConnected;
                deviceResource.Communication.Disconnecting += OnDisconnecting;
                deviceResource.Communication.UnpredictedFailOccurred += OnUnpredictedFailOccurred;
            }
            if (deviceResource.ParameterUnit is VfdParameterSettingBase parameterSetting)
            {
                parameterSetting.PropertyChanged += new PropertyChangedEventHandler(ParameterSetting_PropertyChanged);
            }
        }

        public string DeviceName => DeviceResource?.DeviceName;

        public VfdOscilloscopeInformation OscilloscopeInformation => oscilloscopeInformation;

        public VfdChannelGroupsManager ChannelGroupManager => channelGroupManager;

        public VfdChannelGroup ChannelGroup
        {
            get { return channelGroup; }
            set { if (channelGroup != value) { channelGroup = value; OnPropertyChanged("ChannelGroup"); } }
        }

        public XyOscilloscope DeviceDataXyOscilloscope => deviceDataXyOscilloscope;

        public IEnumerable<MNTRDefaultItem> MNTRDefaultItems => mntrDefaultItems;

        public AFEKeypad AFEKeypadData { get; private set; }

        public bool IsMNTR => oscilloscopeInformation != null && oscilloscopeInformation.IsMNTR;

        /// <summary>Test mode draws data made up locally instead of reading the drive.</summary>
        public bool IsTestMode { get; set; }

        public bool IsCapturing
        {
            get { return isCapturing; }
            private set
            {
                if (isCapturing != value)
                {
                    isCapturing = value;
                    DeviceResource?.FunctionExecutionStatus?.SetFunctionExecutionStatus(FuncExe.OscilloscopeCapturing, value);
                    OnPropertyChanged("IsCapturing");
                }
            }
        }

        public override System.Windows.FrameworkElement GetView()
        {
            if (oscilloscopeView == null)
            {
                oscilloscopeView = new VfdOscilloscopeView(new VfdOscilloscopeViewModel(this), oscilloscopeInformation.ChannelNumber);
            }
            return oscilloscopeView;
        }

        /// <summary>Starts a capture: MNTR drives stream through the monitor service, the others are polled.</summary>
        public void StartCapture()
        {
            if (IsCapturing || (!IsTestMode && !IsOnline))
            {
                return;
            }
            ScopeStarting?.Invoke(this, null);
            foreach (var sequence in deviceSequences)
            {
                sequence.Clear();
            }
            isThreadStart = true;
            IsCapturing = true;
            if (IsMNTR && !IsTestMode)
            {
                displayShutdownEvent = new ManualResetEvent(false);
                displayTask = Task.Run(() => DisplayValue());
            }
            else
            {
                captureThread = new ThreadWorker(CaptureOnce, 100);
                captureThread.Start();
                if (AFEKeypadData != null)
                {
                    AFEKeypadData.Start();
                }
            }
            ScopeStarted?.Invoke(this, null);
        }

        public void StopCapture()
        {
            if (captureThread != null && captureThread.IsAlive)
            {
                captureThread.Stop();
            }
            IsCapturing = false;
        }

        /// <summary>MNTR display loop: reads the sampled channel data until the shutdown event is set.</summary>
        private void DisplayValue()
        {
            ErrorState err;
            if (vfdCommunication == null || !vfdCommunication.StartOscilloscopeMonitor(out err))
            {
                return;
            }
            DateTime start = DateTime.Now;
            while (!displayShutdownEvent.WaitOne(0))
            {
                List<PCSampleOnceScopeData> samples;
                if (!vfdCommunication.GetOscilloscopeChannelData(out samples, out err) || samples == null)
                {
                    continue;
                }
                foreach (var sample in samples)
                {
                    if (sample.ChannelData == null)
                    {
                        continue;
                    }
                    int channels = Math.Min(sample.ChannelData.GetLength(0), deviceSequences.Length);
                    TimeSpan time = DateTime.Now - start;
                    for (int i = 0; i < channels; i++)
                    {
                        double value = Convert.ToDouble(sample.ChannelData[i, 0]);
                        deviceSequences[i].Append(time, value);
                        if (channelGroup != null && i < channelGroup.ChannelNumber)
                        {
                            channelGroup.DeviceChannels.ElementAt(i).NowValue = value;
                        }
                    }
                }
            }
        }

        /// <summary>One poll of the enabled channels' addresses (test mode: a made-up sine).</summary>
        private void CaptureOnce()
        {
            if (channelGroup == null)
            {
                return;
            }
            TimeSpan time = TimeSpan.FromMilliseconds(Environment.TickCount);
            for (int i = 0; i < channelGroup.ChannelNumber && i < deviceSequences.Length; i++)
            {
                var channel = channelGroup.DeviceChannels.ElementAt(i);
                double value;
                if (IsTestMode)
                {
                    value = Math.Sin(time.TotalSeconds + i);
                }
                else
                {
                    int raw;
                    TalmetorModbusExceptionType exceptionType;
                    if (vfdCommunication == null || channel.Address <= 0 || !vfdCommunication.GetValue(channel.Address, out raw, out exceptionType))
                    {
                        continue;
                    }
                    value = raw * channel.Scale;
                }
                deviceSequences[i].Append(time, value);
                channel.NowValue = value;
            }
        }

        private bool IsAnyFunctionBeingExecuted(out string executionFuncStr)
        {
            executionFuncStr = string.Empty;
            List<FuncExe> running;
            if (DeviceResource?.FunctionExecutionStatus == null || !DeviceResource.FunctionExecutionStatus.IsAnyFunctionBeingExecuted(out running))
            {
                return false;
            }
            running = running.Where(f => f != FuncExe.DeviceOnline && f != FuncExe.BuiltInPlcOnline).ToList();
            executionFuncStr = string.Join(", ", running);
            return running.Count > 0;
        }

        private void OnScopeStarted(object sender, EventArgs e)
        {
            RaiseOnDataChanged(this, e);
        }

        private void OnScopeStoped(object sender, EventArgs e)
        {
            oscilloscopeView?.ModelStop();
        }

        private void On_OnRemoveToolNode(object sender, EventArgs e)
        {
            Shutdown();
        }

        /// <summary>A new connection starts from a stopped scope.</summary>
        private void OnConnected(object sender, EventArgs e)
        {
            oscilloscopeView?.ModelStop();
            StopCapture();
        }

        private void OnDisconnecting(object sender, EventArgs e)
        {
            Shutdown();
        }

        private void OnUnpredictedFailOccurred(IDeviceCommunication communication)
        {
            displayShutdownEvent.Set();
            StopCapture();
            ScopeStoped?.Invoke(this, null);
        }

        /// <summary>A changed sampling-frequency parameter changes what the drive samples: a running capture stops.</summary>
        private void ParameterSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsCapturing && e.PropertyName == oscilloscopeInformation.SamplingFrequencyParameterId)
            {
                Shutdown();
            }
        }
    }
}
