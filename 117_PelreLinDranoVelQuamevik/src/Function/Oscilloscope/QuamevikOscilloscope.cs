/*
 * Captures signals from a device into an on-screen oscilloscope and saves or restores both the
 * settings and the captured data. A group of device channels is bound by position to a fixed array
 * of time/value sequences, which are shown in an XY oscilloscope. Samples come either from a
 * synthetic waveform thread in test mode, or from the device: Start launches StartCommunicating on
 * a background thread, which sends the channel setting, opens and configures the scope through
 * QuamevikScopeLib, resizes the sequences through PreStart, and polls sample blocks while
 * IsCapturing stays true. The class subscribes to its own ScopeStarting, ScopeStarted and
 * ScopeStoping events, and their handlers set IsCapturing and IsContainData, so raising those
 * events is how capture state changes. Settings persist as XML through AppendXml/ParserXml and
 * SaveToFile/LoadFromFile. The main scope view and a companion XY chart view are built when the
 * tree node is double-clicked.
 */
using System;
using PelreLin.DIAStudio.Quamevik.Communication.Protocol;
using Path = System.IO.Path;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using ICSharpCode.AvalonEdit.CodeCompletion;
using PelreLin.DranoVel.Delta;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Quamevik.Communication.Protocol;
using PelreLin.DranoVel.Quamevik.Function.Communication.Download;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.Product.Function.XYChart;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DIAStudio.RegInfo;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Channel;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Reflection;
using IOscilloscope = PelreLin.DranoVel.Product.Function.Oscilloscope.IOscilloscope;

namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
    /// <summary>
    /// This class is Quamevik Scope Manager
    /// </summary>
    public partial class QuamevikOscilloscope : QuamevikNodeBase, INotifyPropertyChanged, IDisposable, IOscilloscope, IQuamevikDownloadFunction
    {
        #region Constant

        public const string FILE_EXTENSION = ".msxscp";

        /// <summary>
        /// Title passed to ErrorDump when creating the temp folder, uploading the configuration or
        /// stopping the scope after capture fails.
        /// </summary>
        public const string ERROR_TITLE_NAME = "[QuamevikOscilloscope]";

        /// <summary>
        /// Used as the root element name in SaveToFile, as the name in the downloadItem field, and
        /// as the subfolder of the device directory where the checked configuration result is
        /// downloaded and then read.
        /// </summary>
        public const string NODE_NAME = "QuamevikOscilloscope";

        /// <summary>
        /// The Process DrawLoopKernelProc's occupation limit.
        /// </summary>
        public const int RENDERING_MAXDELAYTIME = 30;

        /// <summary>
        /// The Process DrawLoopKernelProc's Loop Count.
        /// </summary>
        public const int RENDERING_MAXDELAYCOUNT = 5;

        /// <summary>
        /// The flag of enable simulator mode,
        /// </summary>
        private const bool ENABNLE_TESTING = false;

        /// <summary>
        /// The sampling frequency code to be sent to QUAMEVIK
        /// </summary>
        private const int SAMPLING_FREQUENCY_CODE = 10;

        /// <summary>
        /// QUAMEVIK firmware cycling time 
        /// </summary>
        private const int FW_CYCLING_TIME = 16;

        /// <summary>
        /// The simulator mode port
        /// </summary>
        private const int SIMULATOR_PORT = 1502;

        /// <summary>
        /// The Simulator mode station number
        /// </summary>
        private const int SIMULATOR_STATION_NUMBER = 1;

        /// <summary>
        /// The FTP connection IP address
        /// </summary>
        private const string CLIENT_ADDRESS = "10.144.9.27";

        /// <summary>
        /// The client port
        /// </summary>
        private const int CLIENT_PORT = 18470;

        /// <summary>
        /// The Device ID first part
        /// </summary>
        private const int DEVICE_ID_FIRSTPART = 10;

        /// <summary>
        /// The Device ID second part
        /// </summary>
        private const int DEVICE_ID_SECONDPART = 1;

        /// <summary>
        /// The Device ID third part
        /// </summary>
        private const int DEVICE_ID_THIRDPART = 5;

        /// <summary>
        /// The polling cycle time
        /// </summary>
        private const int POLLING_CYCLE_TIME = 100;

        /// <summary>
        /// The FTP connection account
        /// </summary>
        private const string ANONYMOUS_ACCOUNT = "anonymous";

        /// <summary>
        /// The FTP connection password
        /// </summary>
        private const string ANONYMOUS_PW = "anonymous@example.com";

        /// <summary>
        /// The modified configuration filename
        /// </summary>
        private const string CONFIG_FILE = "MyScopeConfig.csv";

        /// <summary>
        /// The result configuration filename
        /// </summary>
        private const string CONFIG_RESULT_FILE = "MyScopeConfigChecked.csv";

        /// <summary>
        /// The download retry count
        /// </summary>
        private const int RETRY_COUNT = 5;

        /// <summary>
        /// The Y axis of the XY Chart count.
        /// </summary>
        public const int XYCHART_YAXIS_COUNT = 1;

        /// <summary>
        /// The name of the XY Chart.
        /// </summary>
        public const string XYCHART_NAME = "XY-Chart";

        /// <summary>
        /// The data channel count of Quamevik Scope 
        /// </summary>
        private const int CHANNEL_COUNT = 16;

        /// <summary>
        /// The data channel used count of Quamevik Scope
        /// </summary>
        private const int CHANNEL_USED_COUNT = 4;

        /// <summary>
        /// The display capacity of Quamevik Scope
        /// </summary>
        private const int CANVAS_CAPACITY = 5000000;

        /// <summary>
        /// The data sequence capacity of Quamevik Scope
        /// </summary>
        private const int SEQUENCE_CAPACITY = 100000;

        /// <summary>
        /// The monitoring max time of Quamevik Scope
        /// </summary>
        private const int TIME_LIMIT = 120;

        /// <summary>
        /// The Motion monitor type of operation mode
        /// </summary>
        private const string MONITORING_TYPE = "servo_normal";

        /// <summary>
        /// The plc var data type
        /// </summary>
        private const string DATA_TYPE_INT32 = "int32";

        /// <summary>
        /// The first ID of Axis used in the Quamevik Scope
        /// </summary>
        private const int AXIS_FIRST_ID = 17;

        /// <summary>
        /// The second ID of Axis used in the Quamevik Scope
        /// </summary>
        private const int AXIS_SECOND_ID = 33;

        /// <summary>
        /// The Position index of the Mapping file
        /// </summary>
        private const int COMMAND_POSITION_INDEX = 1;

        /// <summary>
        /// The Pulse command frequency index of the Mapping file
        /// </summary>
        private const int PULSE_COMMAND_FREQENCY_INDEX = 6;

        /// <summary>
        /// The first channel index of Axis used in the Quamevik Scope
        /// </summary>
        private const int FIRST_CHANNEL_INDEX = 1;

        /// <summary>
        /// The second channel index of Axis used in the Quamevik Scope
        /// </summary>
        private const int SECOND_CHANNEL_INDEX = 3;

        /// <summary>
        /// The third channel index of Axis used in the Quamevik Scope
        /// </summary>
        private const int THIRD_CHANNEL_INDEX = 5;

        /// <summary>
        /// The forth channel index of Axis used in the Quamevik Scope
        /// </summary>
        private const int FORTH_CHANNEL_INDEX = 7;

        /// <summary>
        /// Y axis number
        /// </summary>
        private const int YAXIS_NUMBER = 20;

        /// <summary>
        /// XY Chart Y axis number
        /// </summary>
        private const int XY_CHART_YAXIS_NUMBER = 2;

        #endregion

        #region .    Private Member    .

        /// <summary>
        /// Snapshot of sampling frequency, monitor seconds and a cloned channel group, refreshed by
        /// SetSavingSetting during every PreStart. SaveToFile writes captured data only when this
        /// is set, and ExportCSV shows a warning while it is null.
        /// </summary>
        private OscilloscopeCaptureSetting savingSetting;
        /// <summary>
        /// The monitor seconds
        /// </summary>
        private int monitorSeconds;

        /// <summary>
        /// Sampling rate in hertz; InitXyOscilloscope replaces this initial value with 1000 through
        /// the property. CheckBandwidth divides it by 1000, CaptureData takes its reciprocal for
        /// sample spacing, and the capacity code divides by it, so it must not become zero.
        /// </summary>
        private int samplingFrequency = 8000;

        /// <summary>
        /// Maps the 1-based row index written by WriteCfgFile to the numeric name of that channel's
        /// source sequence. It is cleared and rebuilt on each WriteCfgFile call, and CaptureData
        /// reads it to route buffer i to deviceSequences[map[i + 1]].
        /// </summary>
        private Dictionary<int, int> channelIndexDic = new Dictionary<int, int>();
        /// <summary>
        /// The Quamevik channel group manager
        /// </summary>
        private QuamevikChannelGroupsManager channelGroupManager;

        /// <summary>
        /// The current Quamevik channel group
        /// </summary>
        protected QuamevikChannelGroup channelGroup;

        /// <summary>
        /// IQuamevikOscilloscopeResource
        /// </summary>
        private IQuamevikOscilloscopeResource resource;

        /// <summary>
        /// Device data XyOscilloscope
        /// </summary>
        internal XyOscilloscope deviceDataXyOscilloscope;

        /// <summary>
        /// The device sequences
        /// </summary>
        private XySequence<TimeSpan, double>[] deviceSequences;

        /// <summary>
        /// The Quamevik OS View
        /// </summary>
        private QuamevikOscilloscopeView oscilloscopeView;

        /// <summary>
        /// The Quamevik OS Infomation
        /// </summary>
        private QuamevikOscilloscopeInformation oscilloscopeInformation;

        /// <summary>
        /// The ue is enable all
        /// </summary>
        private bool? isEnableAll = true;

        /// <summary>
        /// When false, ShowYAxisOfChannel returns at once and leaves every axis and IsShowYAxis
        /// flag as it is.
        /// </summary>
        private bool isMultiYAxis = true;
        /// <summary>
        /// Backing value for IsShowPointMarker; the setter also pushes it to every channel of the
        /// device oscilloscope.
        /// </summary>
        private bool isShowPointMarker;

        /// <summary>
        /// The Quamevik OS XYChart model
        /// </summary>
        private XYChart xYChartModel;

        /// <summary>
        /// The Is containing data
        /// </summary>
        private bool isContainData = false;

        /// <summary>
        /// The Is Scopeing
        /// </summary>
        private bool isRunning = false;

        /// <summary>
        /// The flag of the quamevik scope is initial
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// The flag of connected to server
        /// </summary>
        private bool hasConnectedToServer = false;

        /// <summary>
        /// The download item
        /// </summary>
        private DownloadItem downloadItem = new DownloadItem(NODE_NAME, string.Empty, false, "");

        /// <summary>
        /// The flag of TestMode
        /// </summary>
        private bool isTestMode = false;

        /// <summary>
        /// The get test data thread
        /// </summary>
        private Thread getTestDataThread;

        /// <summary>
        /// The capture data thread
        /// </summary>
        private Thread captureDataThread;

        /// <summary>
        /// The flag of the Start thread is running
        /// </summary>
        private volatile bool isCaptureThreadRunning = false;

        /// <summary>
        /// The Is StartTiming for Driver
        /// </summary>
        protected bool IsStartTiming = false;

        /// <summary>
        /// The scope configuration temporary path.
        /// </summary>
        private readonly string scopeConfigTempPath;

        /// <summary>
        /// Companion XY chart view. OnShowOscilloscopeView disposes and replaces it whenever it
        /// rebuilds the chart, and the chart view model's Closed handler disposes it and sets this
        /// field to null.
        /// </summary>
        private XYChartView xYView;

        /// <summary>
        /// The CHANNELLENGTH
        /// </summary>
        private const int CHANNEL_LENGTH = 32;

        /// <summary>
        /// The Quamevik os index data in manifest file
        /// </summary>
        private const string QUAMEVIK_OSCILLOSCOPE_MANIFEST_INDEX = "6";

        /// <summary>
        /// The Quamevik os checksum data in manifest file
        /// </summary>
        private const int QUAMEVIK_OSCILLOSCOPE_CHECKSUM = 0;
        #endregion

        #region .    Public Member     .

        public bool IsShowPointMarker
        {
            get { return isShowPointMarker; }
            set
            {
                isShowPointMarker = value;
                OnPropertyChanged("IsShowPointMarker");
                // Walks every oscilloscope channel by index, so deviceDataXyOscilloscope must
                // already exist when the property is set; only channels whose flag differs are
                // written.
                for (int i = 0; i < deviceDataXyOscilloscope.Channels.Count(); i++)
                {
                    if (deviceDataXyOscilloscope.GetChannel(i).IsPointMarker != value)
                    {
                        deviceDataXyOscilloscope.GetChannel(i).IsPointMarker = value;
                    }
                }
            }
        }

        public bool IsMultiYAxis
        {
            get { return isMultiYAxis; }
            set
            {
                isMultiYAxis = value;
                OnPropertyChanged("IsMultiYAxis");
            }
        }

        public int SamplingFrequency
        {
            get { return samplingFrequency; }
            set
            {
                // Setting the same value does nothing. A new value reruns CheckBandwidth, because
                // the per-channel budget there is BandWidth divided by the frequency in kHz and
                // shrinks as the frequency grows.
                if (samplingFrequency != value)
                {
                    samplingFrequency = value;
                    OnPropertyChanged("SamplingFrequency");

                    CheckBandwidth();
                }
            }
        }

        /// <summary>
        /// All groups held by the manager, including custom groups loaded from XML; the active one
        /// is ChannelGroup.
        /// </summary>
        public IEnumerable<QuamevikChannelGroup> ChannelGroups
        {
            get { return channelGroupManager.ChannelGroups; }
        }

        internal QuamevikOscilloscopeInformation OscilloscopeInformation
        {
            get { return oscilloscopeInformation; }
        }

        /// <summary>
        /// The active group. Loads copy contents into this object through Load instead of replacing
        /// it, so the ChannelsPropertyChanged subscription made in InitializeChannelGroup stays
        /// attached.
        /// </summary>
        public QuamevikChannelGroup ChannelGroup
        {
            get { return channelGroup; }
        }

        /// <summary>
        /// OnScopeStarting sets this and OnScopeStoping clears it. CaptureData uses it as its loop
        /// condition, so clearing it is what ends a capture on the background thread.
        /// </summary>
        public bool IsCapturing
        {
            get { return isRunning; }
            set
            {
                if (isRunning != value)
                {
                    isRunning = value;
                    OnPropertyChanged("IsCapturing");
                }
            }
        }

        /// <summary>
        /// Set by OnScopeStarted and by LoadFromFile after loading saved data. Cleared by
        /// SetChannelsCapacity, Clear and closing the main view. SaveToFile writes the captured
        /// data only while this is true.
        /// </summary>
        public bool IsContainData
        {
            get { return isContainData; }
            set
            {
                if (isContainData != value)
                {
                    isContainData = value;
                    OnPropertyChanged("IsContainData");
                }
            }
        }

        public bool? IsEnableAll
        {
            // Three-state value kept by CheckIsEnableAll: true when every group channel is
            // enabled, false when none is, null when mixed.
            get
            {
                return isEnableAll;
            }
            set
            {
                // Writes the requested value to the IsEnable flag of each group channel; a null
                // value writes nothing. This setter never assigns isEnableAll itself; the field is
                // recomputed when OnChannelsPropertyChanged handles an IsEnable change and calls
                // CheckIsEnableAll.
                if (isEnableAll != value)
                {
                    for (int i = 0; i < channelGroup.ChannelNumber; i++)
                    {
                        if (value.HasValue)
                        {
                            channelGroup.DeviceChannels.ElementAt(i).IsEnable = value.HasValue ? value.Value : false;
                        }
                    }
                }
            }
        }
        public bool IsTestMode
        {
            get { return isTestMode; }
            set
            {
                if (isTestMode != value)
                {
                    // Test mode bypasses the connection, CanRun and variable-address checks in
                    // Start, and routes Stop to StopTestMonitoring.
                    isTestMode = value;
                    OnPropertyChanged("IsTestMode");
                }
            }
        }

        public bool IsShowView
        {
            get { return true; }
        }

        public int MonitorSeconds
        {
            get { return monitorSeconds; }
            set
            {
                // Values of zero or below are clamped to 1, so any assignment leaves
                // MonitorSeconds at 1 or more; for example, setting -5 stores 1. The capacity code
                // can compute 0 when the frequency exceeds the capacity, and this clamp turns that
                // into 1.
                if (value <= 0)
                    value = 1;
                if (monitorSeconds != value)
                {
                    monitorSeconds = value;
                    OnPropertyChanged("MonitorSeconds");
                }
            }
        }

        public ISearchLogic<ICompletionData> ProgrammingVariableSearchLogic
        {
            // Kept in the base class property store. OnShowOscilloscopeView copies it, with
            // SearchBaseTypes, into the view model when the main view is first built.
            get { return GetProperty(() => ProgrammingVariableSearchLogic); }
            set { SetProperty(() => ProgrammingVariableSearchLogic, value); }
        }

        public ProgrammingProject ProgrProject
        {
            // Used by OnChannelsPropertyChanged to look up a variable's data type when a channel's
            // PlcVarName changes; while this is null, ValueType is left unchanged.
            get { return GetProperty(() => ProgrProject); }
            set { SetProperty(() => ProgrProject, value); }
        }

        public VarAddressManager VarAddrManager
        {
            // While this is null, SetChannelsVarAddr returns false with an empty list, so a
            // non-test Start shows the wrong-address warning with no names listed.
            get { return GetProperty(() => VarAddrManager); }
            set { SetProperty(() => VarAddrManager, value); }
        }

        public IEnumerable<BaseType> SearchBaseTypes
        {
            get { return GetProperty(() => SearchBaseTypes); }
            set { SetProperty(() => SearchBaseTypes, value); }
        }

        /// <summary>
        /// Gets the channel number.
        /// </summary>
        public int ChannelNumber
        {
            // This is the scope's channel capacity from the information object, not the number of
            // channels currently in the group; AddChannel compares the group's count against it.
            get { return oscilloscopeInformation.ChannelNumber; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether appending data is stopped.
        /// </summary>
        public bool IsStop { get; set; }

        /// <summary>
        /// Gets the download item.
        /// </summary>
        public override DownloadItem DownloadItem
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the manifest text.
        /// </summary>
        public string ManifestText
        {
            // Builds one comma-separated manifest entry: the index, the checksum after a literal
            // 0x, the configuration file name, and a trailing comma. The checksum is formatted
            // with ToString, so the digits follow decimal formatting.
            get { return QUAMEVIK_OSCILLOSCOPE_MANIFEST_INDEX + ",0x" + QUAMEVIK_OSCILLOSCOPE_CHECKSUM.ToString() + "," + CONFIG_FILE + ","; }
        }
        #endregion

        #region .    Event Member     .

        /// <summary>
        /// Declared with new, so it hides the inherited event; OnPropertyChanged raises only this
        /// declaration.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised after initialization on any property notification or channel setting change,
        /// marking the settings as modified.
        /// </summary>
        public override event EventHandler OnDataChanged;

        /// <summary>
        /// The Event of Scope Started.
        /// </summary>
        public new event EventHandler ScopeStarted;

        /// <summary>
        /// The Event of Scope Stopping.
        /// </summary>
        public new event EventHandler ScopeStoping;

        /// <summary>
        /// Raises when DeviceChannels' collection has changed.
        /// </summary>
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler DeviceChannelCollectionChanged;

        /// <summary>
        /// The Event of Scope Starting.
        /// </summary>
        public event EventHandler ScopeStarting;

        /// <summary>
        /// The Event of Scope Stopped.
        /// </summary>
        public event EventHandler ScopeStoped;

        /// <summary>
        /// The Event of Start Timing.
        /// </summary>
        public event EventHandler StartTiming;

        /// <summary>
        /// The Event of Stop Timing.
        /// </summary>
        public event EventHandler StopTiming;

        /// <summary>
        /// The Event of Driver Time Out.
        /// </summary>
        public event EventHandler DriverTimeOut;

        #endregion

        #region .    Constructor & Destructor      .

        /// <summary>
        /// Initializes a new instance of the <see cref="QuamevikOscilloscope" /> class.
        /// </summary>
        /// <param name="resource">The resource.</param>
        public QuamevikOscilloscope(IQuamevikOscilloscopeResource resource)
            : base(resource)
        {
            // The resource must be stored before Init runs, because RegisterEvents subscribes to
            // resource.Communication and InitXyOscilloscope names the oscilloscope after
            // resource.DeviceName.
            this.resource = resource;

            // The temp configuration folder sits under the machine-wide common application data
            // folder, with one subfolder per device ID, so several devices keep separate
            // MyScopeConfig.csv files.
            var commonApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            scopeConfigTempPath = Path.Combine(commonApplicationDataPath,
                "Northwind Controls",
                "DranoVel",
                "BribeLor",
                "Quamevik",
                "OscilloscopeTemp",
                resource.DeviceID.ToString());

            // The library's log folder is set before the library is started. The library is
            // started once per instance here and stopped in Dispose(true).
            QuamevikScopeLib.SOLRADEX_Set_Log_Directory(Path.Combine(RegitryInfo.GetDeltaDesignerDirLocalPath(),
                "logs\\scope"));
            QuamevikScopeLib.SOLRADEX_StartDLL();

            // Builds the information object, the channel group, the oscilloscope and sequences,
            // then registers events; see Init for the required order.
            Init();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="QuamevikOscilloscope" /> class.
        /// </summary>
        ~QuamevikOscilloscope()
        {
            // Passes false, and Dispose(bool) returns at once for false, so finalization releases
            // nothing.
            Dispose(false);
        }

        /// <summary>
        /// Releases all resources used by the <see cref="QuamevikOscilloscope" /> class.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            base.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the explicit path releases anything. All cleanup below touches managed objects
            // or the scope library, which must not be done from a finalizer.
            if (!disposing)
                return;

            // The library is stopped first. Disconnect is attempted only when Connect opened the
            // scope communication in this instance (hasConnectedToServer) and the resource still
            // reports a connection.
            QuamevikScopeLib.SOLRADEX_StopDLL();
            if (IsConnected && hasConnectedToServer)
            {
                string errorMsg = string.Empty;
                Disconnect(out errorMsg);
            }

            // The test generator has no stop flag in its loop, so it is aborted rather than
            // joined.
            if (getTestDataThread != null && getTestDataThread.IsAlive)
            {
                getTestDataThread.Abort();
                getTestDataThread = null;
            }

            // Clearing IsCapturing ends CaptureData's polling loop within one polling cycle, so
            // Join returns after that loop exits and the scope stop call finishes.
            if (captureDataThread != null && isCaptureThreadRunning)
            {
                if (captureDataThread.IsAlive)
                {
                    IsCapturing = false;
                    captureDataThread.Join();
                    captureDataThread = null;
                }
            }

            // Detaches the self-subscriptions added in RegisterEvents, then drops every subscriber
            // of the events set to null below.
            ScopeStarting -= OnScopeStarting;
            ScopeStarted -= OnScopeStarted;
            ScopeStoped -= OnScopeStoped;
            StartTiming -= OnStartTiming;
            StopTiming -= OnStopTiming;
            DriverTimeOut -= OnDriverTimeOut;

            PropertyChanged = null;
            ScopeStarting = null;
            ScopeStoped = null;
            OnDataChanged = null;
            DeviceChannelCollectionChanged = null;
            // Closes the main view's model, then drops the view reference.
            if (oscilloscopeView != null)
            {
                var view = oscilloscopeView.DataContext as QuamevikOscilloscopeViewModel;
                if (view != null)
                {
                    view.Close();
                    view = null;
                }
                oscilloscopeView = null;
            }

            // Sequences are disposed from last to first, and each slot is set to null before the
            // array itself is dropped.
            if (deviceSequences != null && deviceSequences.Count() > 0)
            {
                for (int i = deviceSequences.Count() - 1; i >= 0; i--)
                {
                    deviceSequences[i].Dispose();
                    deviceSequences[i] = null;
                }
                deviceSequences = null;
            }

            if (deviceDataXyOscilloscope != null)
            {
                deviceDataXyOscilloscope.Dispose();
                deviceDataXyOscilloscope = null;
            }

            // Unsubscribes the handler that InitializeChannelGroup attached, so the group no
            // longer calls back into this disposed object.
            if (channelGroup != null)
            {
                channelGroup.ChannelsPropertyChanged -= OnChannelsPropertyChanged;
                channelGroup = null;
            }

            if (oscilloscopeInformation != null)
            {
                oscilloscopeInformation = null;
            }

            // Detaches the four communication handlers added in RegisterEvents. After this the
            // resource reference is null, so any later call that reads resource throws.
            if (resource != null)
            {
                if (resource.Communication != null)
                {
                    resource.Communication.Connected -= OnConnected;
                    resource.Communication.Disconnecting -= OnDisconnecting;
                    resource.Communication.Disconnected -= OnDisconnected;
                    resource.Communication.UnpredictedFailOccurred -= OnUnpredictedFailOccurred;
                }
                resource = null;
            }
        }
        #endregion

        #region .    Public Method    .

        /// <summary>
        /// Modifies the quamevik channel groups.
        /// </summary>
        public void ModifyChannelGroup()
        {
            // Writes the active group's edits back into the manager and clears its modified flag.
            // AppendXml and SaveToFile call this first so the persisted groups include the latest
            // edits.
            channelGroupManager.Modify(channelGroup);
            channelGroup.IsModified = false;
        }

        /// <summary>
        /// Loads the quamevik channel groups.
        /// </summary>
        /// <param name="channelGroup">The channel group.</param>
        /// <exception cref="System.Exception"></exception>
        public void LoadChannelGroup(QuamevikChannelGroup channelGroup)
        {
            // A null argument throws before anything is changed.
            if (channelGroup == null) throw new Exception("無");

            // Copies the given group into the existing channelGroup object, so listeners attached
            // to that object keep working.
            this.channelGroup.Load(channelGroup);
            //Append the change view.
            foreach (QuamevikDeviceChannel channel in channelGroup.DeviceChannels)
            {
                // Raises one Add notification per channel of the argument group, so listeners
                // learn about each channel separately.
                if (DeviceChannelCollectionChanged != null)
                    DeviceChannelCollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, channel));
            }

            // Rebinds group channels to device sequences by position; see SetChannelsSequence.
            SetChannelsSequence();
        }

        /// <summary>
        /// Initializes the quamevik channel group.
        /// </summary>
        private void InitializeChannelGroup()
        {
            // The manager is built from the scope information, and group 0 becomes the active
            // group. Every later load copies into this same object.
            channelGroupManager = new QuamevikChannelGroupsManager(oscilloscopeInformation);
            channelGroup = channelGroupManager.GetChannelGroup(0);
            channelGroup.SetScopeInformation(oscilloscopeInformation);
            channelGroup.ChannelsPropertyChanged += OnChannelsPropertyChanged;
        }

        /// <summary>
        /// Adds the channel.
        /// </summary>
        /// <exception cref="System.Exception"></exception>
        public void AddChannel()
        {
            // Refuses to grow the group beyond the scope's channel capacity and only shows a
            // warning.
            if (channelGroup.ChannelNumber >= oscilloscopeInformation.ChannelNumber)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_MoreThan"),
                                                           "Warning",
                                                           string.Empty,
                                                           System.Windows.MessageBoxButton.OK,
                                                           System.Windows.MessageBoxImage.Warning,
                                                           ButtonType.OK);
                return;
            }

            QuamevikDeviceChannel channel = channelGroup.AddChannel();

            // The name list is a lazy query over the group, which already contains the new channel
            // with a null name. The new channel gets the first device sequence that no channel
            // uses. Example: sequences "0" to "15" with "0" and "1" in use give the new channel
            // "2". If every sequence is taken, the new channel stays unbound.
            var list = channelGroup.DeviceChannels.Select(item => item.SourceSequence?.Name);
            for (int i = 0; i < deviceSequences.Count(); i++)
            {
                if (!list.Contains(deviceSequences[i].Name))
                {
                    channel.SourceSequence = deviceSequences[i];
                    break;
                }
            }

            // Reruns the bandwidth check with the new channel, notifies listeners, then refreshes
            // the three-state IsEnableAll.
            CheckBandwidth();

            DeviceChannelCollectionChanged?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, channel));

            CheckIsEnableAll();
        }

        /// <summary>
        /// Removes the channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        public void RemoveChannel(string channel)
        {
            // RemoveDeviceChannel returns the removed channel's sequence name. Null means nothing
            // was removed, so no notification is raised and nothing is recomputed. An empty name
            // skips the sequence clearing.
            var sequenceName = channelGroup.RemoveDeviceChannel(channel);
            if (sequenceName != null)
            {
                CheckBandwidth();

                DeviceChannelCollectionChanged?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, channel));
                CheckIsEnableAll();

                if (!string.IsNullOrEmpty(sequenceName))
                {
                    // Empties the freed sequence so its old samples are not drawn when the
                    // sequence is reused.
                    deviceDataXyOscilloscope.GetSequence(sequenceName).Clear();
                }
            }
        }

        /// <summary>
        /// Checks the bandwidth.
        /// </summary>
        public void CheckBandwidth()
        {
            // The budget is BandWidth / (frequency in kHz), and each channel in order subtracts
            // its CaptureLength. Example: a BandWidth of 256 at 8000 Hz gives 32; lengths 16, 16,
            // 16 leave 16, 0 and -16, so the first two channels can run and the third cannot.
            double samplingFrequencyKHz = samplingFrequency / 1000D;
            double remainderBandwidth = oscilloscopeInformation.BandWidth / samplingFrequencyKHz;
            for (int i = 0; i < channelGroup.ChannelNumber; i++)
            {
                QuamevikDeviceChannel channel = channelGroup.GetDeviceChannel(i);

                // A zero-length channel consumes no budget and is always marked unable to run.
                if (channel.CaptureLength == 0)
                {
                    channel.CanRun = false;
                }
                else
                {
                    remainderBandwidth = remainderBandwidth - channel.CaptureLength;
                    // Reaching exactly zero still allows the channel. Because the budget only
                    // shrinks when lengths are positive, once it is negative every later channel
                    // with a nonzero length is also blocked, however short.
                    if (remainderBandwidth < 0)
                    {
                        channel.CanRun = false;
                    }
                    else
                    {
                        channel.CanRun = true;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the y axis of channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        public void ShowYAxisOfChannel(QuamevikDeviceChannel channel)
        {
            if (!isMultiYAxis)
            {
                return;
            }

            // A null channel passes an empty name to ShowYAxis and leaves the channels'
            // IsShowYAxis flags unchanged.
            if (channel == null)
            {
                deviceDataXyOscilloscope.ShowYAxis("");
                return;
            }

            if (channel.SourceSequence != null)
            {
                // Only the group channel whose Name matches gets IsShowYAxis true, and all others
                // are cleared. A channel without a source sequence changes nothing.
                deviceDataXyOscilloscope.ShowYAxis(channel.SourceSequence.Name);
                for (int i = 0; i < channelGroup.ChannelNumber; i++)
                {
                    QuamevikDeviceChannel dc = channelGroup.DeviceChannels.ElementAt(i);
                    if (channel.Name == dc.Name)
                    {
                        dc.IsShowYAxis = true;
                    }
                    else
                    {
                        dc.IsShowYAxis = false;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether this instance is enable all.
        /// </summary>
        public void CheckIsEnableAll()
        {
            // Counts enabled channels. Zero gives false, a count equal to ChannelNumber gives
            // true, and anything in between gives null. Example: 4 channels with 2 enabled give
            // null. An empty group gives false because the zero test comes first.
            int CHANNLE_Yes_IS_ENABLE = channelGroup.DeviceChannels.Count(item => item.IsEnable);
            if (CHANNLE_Yes_IS_ENABLE == 0)
            {
                isEnableAll = false;
            }
            else if (CHANNLE_Yes_IS_ENABLE == channelGroup.ChannelNumber)
            {
                isEnableAll = true;

            }
            else
            {
                isEnableAll = null;
            }

            // Raised even when the value did not change, which also raises OnDataChanged after
            // initialization.
            OnPropertyChanged("IsEnableAll");
        }

        /// <summary>
        /// Appends the tree node.
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            if (sourceNode == null)
                return;

            // The node ID joins the device ID and a new GUID, so each appended node is unique.
            // Double-clicking it opens the views through OnShowOscilloscopeView.
            ITreeNodeItem oscilloscopeNode =
                TreeNodeItem.Create(resource.DeviceID.ToString() + '_' + Guid.NewGuid().ToString(),
                                    null,
                                    string.Empty);
            oscilloscopeNode.Key = "CMS_OSCILLOSCOPE";
            oscilloscopeNode.Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Scope.ico", UriKind.Relative));
            oscilloscopeNode.DoubleClick = OnShowOscilloscopeView;
            FunctionNodeItem = oscilloscopeNode;

            sourceNode.Nodes.Add(oscilloscopeNode);
        }

        protected void OnShowOscilloscopeView()
        {
            // While both views are shown, the main view is only activated. Otherwise a fresh XY
            // chart and view are built, and the previous XY view is disposed first.
            var shownModel = oscilloscopeView?.DataContext as QuamevikOscilloscopeViewModel;
            if (shownModel != null && xYView != null && UIFrameworkManager.LayoutManager.Layouts.Contains(shownModel))
            {
                shownModel.IsActive = true;
                return;
            }
            // Each rebuild starts a new XY chart model. Its oscilloscope uses
            // XY_CHART_YAXIS_NUMBER axes and its sequences hold up to SEQUENCE_CAPACITY points.
            xYChartModel = null;
            xYChartModel = new XYChart(new XyOscilloscope(XYCHART_NAME, XY_CHART_YAXIS_NUMBER, false),
                                                    SEQUENCE_CAPACITY);
            XYChartViewModel xYViewModel = new XYChartViewModel(xYChartModel as XyOscilloscope);
            xYViewModel.DisplayName = XYCHART_NAME;
            if (xYView != null)
            {
                xYView.Dispose();
                xYView = null;
            }
            xYView = new XYChartView(XYCHART_YAXIS_COUNT);
            xYView.DataContext = xYViewModel;
            // When the XY chart's view model closes, its view is disposed and the field becomes
            // null, so the next double-click skips the early return above and rebuilds.
            xYViewModel.Closed += (sender, e) => {
                if (xYView != null)
                {
                    xYView.Dispose();
                    xYView = null;
                }
            };
            // The main view and its bindings are built only when none exists. Its Closed handler
            // below disposes it and sets the field to null, which makes the next open rebuild it.
            if (oscilloscopeView == null)
            {
                // Binds oscilloscope channels, and then group channels, to the device sequences by
                // position, each limited by the smaller count. Example: 16 sequences and 4 group
                // channels bind group channels 0 to 3 to sequences "0" to "3".
                int sequenceCount = deviceSequences.Count() < deviceDataXyOscilloscope.Channels.Count() ? deviceSequences.Count() : deviceDataXyOscilloscope.Channels.Count();
                for (int i = 0; i < sequenceCount; i++)
                {
                    deviceDataXyOscilloscope.Channels.ElementAt(i).Sequence = deviceSequences[i];
                }
                sequenceCount = deviceSequences.Count() < channelGroup.ChannelNumber ? deviceSequences.Count() : channelGroup.ChannelNumber;
                for (int i = 0; i < sequenceCount; i++)
                {
                    channelGroup.GetDeviceChannel(i).SourceSequence = deviceSequences[i];
                }

                var viewModel = new QuamevikOscilloscopeViewModel(this);
                viewModel.ProgrammingVariableSearchLogic = ProgrammingVariableSearchLogic;
                viewModel.SearchBaseTypes = SearchBaseTypes;
                var view = new QuamevikOscilloscopeView(viewModel, YAXIS_NUMBER);
                view.DataContext = viewModel;
                oscilloscopeView = view;

                viewModel.AdjustLang();

                // Closing the main view stops a running capture, closes the XY chart, empties
                // every sequence, unbinds the sequences from both channel sets and disposes the
                // view. The next open rebinds everything, and IsContainData reads false.
                viewModel.Closed += (sender, e) =>
                {
                    if (IsCapturing)
                    {
                        Stop();
                    }
                    if (xYViewModel != null)
                    {
                        xYViewModel.Close();
                    }
                    for (int i = 0; i < deviceSequences.Count(); i++)
                    {
                        deviceSequences[i].Clear();
                    }
                    for (int i = 0; i < deviceDataXyOscilloscope.Channels.Count(); i++)
                    {
                        deviceDataXyOscilloscope.Channels.ElementAt(i).Sequence = null;
                    }
                    for (int i = 0; i < channelGroup.ChannelNumber; i++)
                    {
                        channelGroup.GetDeviceChannel(i).SourceSequence = null;
                    }

                    oscilloscopeView.Dispose();
                    oscilloscopeView = null;
                    IsContainData = false;
                };
            }

            // When the main panel is not yet in the layout, it is added, and so is the XY panel if
            // that is missing. When the main panel is already present, it is only activated and no
            // panel is added.
            var model = oscilloscopeView.DataContext as QuamevikOscilloscopeViewModel;
            if (!UIFrameworkManager.LayoutManager.Layouts.Contains(model))
            {
                UIFrameworkManager.LayoutManager.AddDocumentPanel(oscilloscopeView, true);
                if (!UIFrameworkManager.LayoutManager.Layouts.Contains(xYViewModel))
                {
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(xYView, true);
                }
            }
            else
            {
                model.IsActive = true;
            }
        }

        /// <summary>
        /// Appends the XML.
        /// </summary>
        /// <param name="source">The source.</param>
        public override void AppendXml(XElement source)
        {
            try
            {
                // The attribute names written here are the ones ParserXml reads back:
                // SamplingFrequency, MonitorSeconds and ChannelGroupName. The custom groups are
                // written into the same element.
                ModifyChannelGroup();
                source.Add(new XAttribute("SamplingFrequency", samplingFrequency));
                source.Add(new XAttribute("MonitorSeconds", monitorSeconds));
                source.Add(new XAttribute("ChannelGroupName", ChannelGroup.Name));
                channelGroupManager.AppendXmlCustomizeGroup(source);
            }
            catch (Exception ex)
            {
                // Any failure is shown as a warning with the full exception text instead of
                // propagating, so the attributes added before the failure stay in source.
                string message = ex.ToString();
                string description = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(message,
                                            description,
                                            string.Empty,
                                            System.Windows.MessageBoxButton.OK,
                                            System.Windows.MessageBoxImage.Warning,
                                            ButtonType.OK);
            }
        }

        /// <summary>
        /// Parsers the XML.
        /// </summary>
        /// <param name="source">The source.</param>
        public override void ParserXml(XElement source)
        {
            try
            {
                // Groups are loaded before ChannelGroupName is resolved, because the name can
                // refer to a custom group stored in this same element.
                channelGroupManager.LoadXmlCustomizeGroup(source);

                XAttribute ChannelGroupName = source.Attribute("ChannelGroupName");
                if (ChannelGroupName != null)
                {
                    // The found group's contents are copied into the active group; an unknown name
                    // keeps the current group.
                    var channelGroup = channelGroupManager.GetChannelGroup(ChannelGroupName.Value);
                    if (channelGroup != null)
                        this.channelGroup.Load(channelGroup);
                }

                XAttribute attribute = source.Attribute("SamplingFrequency");
                if (attribute != null)
                {
                    // Goes through the property so CheckBandwidth runs against the group loaded
                    // above. Non-numeric text throws and is reported by the catch, leaving later
                    // attributes unread.
                    SamplingFrequency = Convert.ToInt32(attribute.Value);
                }

                attribute = source.Attribute("MonitorSeconds");
                if (attribute != null)
                {
                    // Goes through the property, so a stored value of zero or below becomes 1.
                    MonitorSeconds = Convert.ToInt32(attribute.Value);
                }
            }
            catch (Exception ex)
            {
                string message = ex.ToString();
                string description = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(message,
                                        description,
                                        string.Empty,
                                        System.Windows.MessageBoxButton.OK,
                                        System.Windows.MessageBoxImage.Warning,
                                        ButtonType.OK);
            }
        }

        /// <summary>
        /// Sets the channels capacity.
        /// </summary>
        private void SetChannelsCapacity()
        {
            // An empty group changes nothing, which also keeps the division below from dividing by
            // zero.
            if (channelGroup.ChannelNumber < 1)
            {
                return;
            }

            //Set the YChannel Capacity.
            int capacity = CANVAS_CAPACITY / channelGroup.ChannelNumber;
            // Splits CANVAS_CAPACITY evenly across channels, caps each share at SEQUENCE_CAPACITY,
            // and sets MonitorSeconds to capacity / frequency with integer division. Example: 4
            // channels give 1,250,000, capped to 100,000; at 8000 Hz MonitorSeconds becomes 12,
            // with 12.5 truncated.
            MonitorSeconds = capacity / SamplingFrequency;
            if (capacity > SEQUENCE_CAPACITY)
            {
                capacity = SEQUENCE_CAPACITY;
                MonitorSeconds = capacity / SamplingFrequency;
            }

            // The first pass shrinks every oscilloscope channel's sequence to capacity 0, or only
            // clears it when it is already 0, so channels outside the group hold no buffer. The
            // spin waits pause about 1 ms between steps. Every channel must still have a sequence
            // bound here.
            for (int i = 0; i < deviceDataXyOscilloscope.Channels.Count(); i++)
            {
                IXySequence seq = deviceDataXyOscilloscope.GetChannel(i).Sequence;
                if (seq.Capacity == 0)
                {
                    seq.Clear();
                    SpinWait.SpinUntil(() => { return false; }, 1);
                }
                else
                {
                    seq.DelSequence();
                    SpinWait.SpinUntil(() => { return false; }, 1);
                    seq.Capacity = 0;
                    SpinWait.SpinUntil(() => { return false; }, 1);
                }
            }
            //清除之斜線區
            for (int i = 0; i < channelGroup.ChannelNumber; i++)
            {
                QuamevikDeviceChannel channel = channelGroup.GetDeviceChannel(i);
                // The second pass gives each group channel's sequence the computed capacity, or
                // only clears it when the capacity already matches. A group channel without a
                // SourceSequence throws here, so PreStart requires every group channel to be
                // bound.
                IXySequence seq = deviceDataXyOscilloscope.GetSequence(channel.SourceSequence.Name);
                if (seq != null)
                {
                    if (seq.Capacity == capacity)
                    {
                        seq.Clear();
                        SpinWait.SpinUntil(() => { return false; }, 1);
                    }
                    else
                    {
                        seq.DelSequence();
                        SpinWait.SpinUntil(() => { return false; }, 5);
                        seq.Capacity = capacity;
                        SpinWait.SpinUntil(() => { return false; }, 5);
                    }
                }
            }

            // All sequences are empty at this point, so the data flag is cleared.
            IsContainData = false;
        }

        /// <summary>
        /// Sets the channels sequence.
        /// </summary>
        private void SetChannelsSequence()
        {
            // Binds group channel i to deviceSequences[i] for each i below the smaller of the two
            // counts; any further group channels keep whatever sequence they had.
            int count = deviceSequences.Count() < channelGroup.ChannelNumber ? deviceSequences.Count() : channelGroup.ChannelNumber;
            for (int i = 0; i < count; i++)
            {
                channelGroup.GetDeviceChannel(i).SourceSequence = deviceSequences[i];
            }
        }

        /// <summary>
        /// Sets the saving setting.
        /// </summary>
        private void SetSavingSetting()
        {
            // One snapshot object is reused. Its old group is released before the clone from
            // CloneChannelGroup is stored, together with the current frequency and MonitorSeconds.
            if (savingSetting == null)
            {
                savingSetting = new OscilloscopeCaptureSetting();
            }
            else
            {
                savingSetting.ChannelGroup = null;
            }

            savingSetting.SamplingFrequency = samplingFrequency;
            savingSetting.MonitorSeconds = monitorSeconds;
            savingSetting.ChannelGroup = QuamevikChannelGroupsManager.CloneChannelGroup(channelGroup);
        }

        /// <summary>
        /// Sets the channels the variable address.
        /// </summary>
        /// <param name="errorList">The error list.</param>
        /// <returns></returns>
        private bool SetChannelsVarAddr(out List<string> errorList)
        {
            // Returns true only if every channel's variable name resolves. Each failing name is
            // collected and the loop continues, so one call reports every bad name, and errorList
            // is never null on return.
            bool result = true;
            errorList = new List<string>();
            if (VarAddrManager == null)
            {
                return false;
            }
            for (int i = 0; i < channelGroup.ChannelNumber; i++)
            {
                QuamevikDeviceChannel channel = channelGroup.DeviceChannels.ElementAt(i);

                uint varAhAddress;
                uint varByteSize;
                if (Corner.ActualAddressHelper.TryGetAhAddressAndBitSizeByVariableName(channel.PlcVarName, out varAhAddress, out varByteSize))
                {
                    // A resolved channel gets the variable's address and its size as
                    // CaptureLength. DownloadChannelSetting later sends that CaptureLength as the
                    // channel length.
                    channel.PlcVarAddress = (int)varAhAddress;
                    channel.CaptureLength = (int)varByteSize;
                }
                else
                {
                    errorList.Add(channel.PlcVarName);

                    result = false;
                }
            }

            return result;
        }


        /// <summary>
        /// Pre Start
        /// </summary>
        public void PreStart()
        {
            // The order matters. The measuring line is hidden and the XY chart emptied, then the
            // sequence capacities are reset (which empties the data), then the channel display
            // settings are pushed, and last the snapshot is taken with the MonitorSeconds that
            // SetChannelsCapacity computed.
            oscilloscopeView?.ShowMeasuringLine(false);
            xYChartModel.ClearSequence();
            SetChannelsCapacity();
            SetChannelsSetting();
            SetSavingSetting();
        }

        /// <summary>
        /// Starts the OS.
        /// </summary>
        public void Start()
        {
            // The guards run in order: connected or test mode, not already capturing, at least one
            // enabled channel, and outside test mode the group's CanRun and the variable
            // addresses. Each failure shows a warning and returns without starting anything.
            if (IsTestMode == false && !IsConnected)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_UnconnectOrNotTestMode"),
                                           "Warning",
                                           string.Empty,
                                           System.Windows.MessageBoxButton.OK,
                                           System.Windows.MessageBoxImage.Warning,
                                           ButtonType.OK);
                return;
            }

            if (IsCapturing)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_DataCapturing"),
                                          "Warning",
                                          string.Empty,
                                          System.Windows.MessageBoxButton.OK,
                                          System.Windows.MessageBoxImage.Warning,
                                          ButtonType.OK);
                return;
            }

            if (channelGroup.DeviceChannels.Count(item => item.IsEnable == true) < 1)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_MonitorItemNotSelect"),
                                           "Warning",
                                           string.Empty,
                                           System.Windows.MessageBoxButton.OK,
                                           System.Windows.MessageBoxImage.Warning,
                                           ButtonType.OK);
                return;
            }


            if (IsTestMode == false && !channelGroup.CanRun)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_MonitorChannelIncorrect"),
                                           "Warning",
                                           string.Empty,
                                           System.Windows.MessageBoxButton.OK,
                                           System.Windows.MessageBoxImage.Warning,
                                           ButtonType.OK);
                return;
            }

            List<string> errorList;
            // Address resolution runs after the CanRun check, so that check uses the CaptureLength
            // values left by the previous resolution.
            if (IsTestMode == false && !SetChannelsVarAddr(out errorList))
            {
                var errorInfo = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_VAR_ADDR_WRONG") + "\n";
                // The message puts each unresolved name on its own line, with no newline after the
                // last one. Example: names A and B give the header, A and B on three lines.
                if (errorList != null)
                {
                    if (errorList.Any())
                    {
                        for (int index = 0; index < errorList.Count; index++)
                        {
                            if (index == errorList.Count - 1)
                            {
                                errorInfo += errorList[index];
                            }
                            else
                            {
                                errorInfo = errorInfo + errorList[index] + "\n";
                            }
                        }
                    }
                }

                MessageBoxService.Show(errorInfo,
                                           "Warning",
                                           string.Empty,
                                           System.Windows.MessageBoxButton.OK,
                                           System.Windows.MessageBoxImage.Warning,
                                           ButtonType.OK);
                return;
            }

            // Test mode runs PreStart here and starts the generator thread. Connected mode does
            // its PreStart later, inside MonitoringSettings on the capture thread.
            if (IsTestMode)
            {
                PreStart();
                MonitoringInTestMode();
            }
            else
            {
                // Waits for a previous capture thread that is still running, so only one capture
                // thread exists at a time.
                if (captureDataThread != null)
                {
                    if (isCaptureThreadRunning && captureDataThread.IsAlive)
                    {
                        captureDataThread.Join();
                    }
                }

                // A new Thread object is created for each start, because a thread cannot be
                // started twice.
                InitCaptureDataThread();
                // The running flag is set before the thread starts, so Dispose sees the thread as
                // running from the moment it exists.
                isCaptureThreadRunning = true;
                captureDataThread.Start();
            }
        }

        /// <summary>
        /// Stops the OS.
        /// </summary>
        public bool Stop()
        {
            // Discards the error text; the return value alone reports whether stopping succeeded.
            string errorMsg = string.Empty;
            return StopMonitoring(out errorMsg);
        }

        /// <summary>
        /// Resets the quamevik channel.
        /// </summary>
        public void Reset()
        {
            if (IsCapturing)
            {
                // ScopeStoping is raised first because its handler clears IsCapturing, which ends
                // CaptureData's loop; only then can the Join below return. Unlike StopMonitoring,
                // there is no connection check and no scope stop call here, since CaptureData
                // stops the scope itself when its loop ends.
                ScopeStoping?.Invoke(this, null);

                if (IsTestMode)
                {
                    if (getTestDataThread != null && getTestDataThread.IsAlive)
                    {
                        getTestDataThread.Abort();
                    }

                    ScopeStoped?.Invoke(this, null);

                    OnPropertyChanged("IsCapturing");
                }
                else
                {
                    isCaptureThreadRunning = false;
                    captureDataThread.Join();

                    ScopeStoped?.Invoke(this, null);

                    OnPropertyChanged("IsCapturing");
                }
            }
            else
            {
                // When nothing is capturing, the stop events are still raised and IsCapturing is
                // renotified, so the handlers and bindings refresh.
                ScopeStoping?.Invoke(this, null);
                ScopeStoped?.Invoke(this, null);
                OnPropertyChanged("IsCapturing");
            }
        }

        /// <summary>
        /// Appends the data to the specified channel.
        /// </summary>
        /// <param name="channelIndex">The channel index.</param>
        /// <param name="timeSpan">The time span.</param>
        /// <param name="Value">The value.</param>
        public void AppendData(int channelIndex, TimeSpan timeSpan, double Value)
        {
            // While IsStop is false, the value is appended to the sequence at channelIndex between
            // StopTiming and StartTiming, so IsStartTiming reads false during the append. An index
            // outside deviceSequences throws.
            if (!IsStop)
            {
                StopTiming?.Invoke(this, null);
                deviceSequences.ElementAt(channelIndex).Append(timeSpan, Value);
                StartTiming?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Gets the capture length of the channel.
        /// </summary>
        /// <param name="channelIndex">The channel index.</param>
        /// <returns></returns>
        public int GetCaptureLength(int channelIndex)
        {
            // Returns CHANNEL_LENGTH for any index.
            return CHANNEL_LENGTH;
        }

        /// <summary>
        /// Generates the download file.
        /// </summary>
        /// <param name="path">The target folder.</param>
        /// <returns></returns>
        public bool GenerateDownloadFile(string path)
        {
            // Copies MyScopeConfig.csv from the per-device temp folder into the target folder.
            // Returns false when the temp file is missing or the copy throws. An existing target
            // is deleted first, and the copy also overwrites.
            string sourceFilename = Path.Combine(scopeConfigTempPath, CONFIG_FILE);
            if (!PelreLin.DranoVel.IO.File.IsExist_File(sourceFilename))
            {
                return false;
            }

            string targetFilename = Path.Combine(path, CONFIG_FILE);
            if (PelreLin.DranoVel.IO.File.IsExist_File(targetFilename))
            {
                PelreLin.DranoVel.IO.File.Delete(targetFilename);
            }

            try
            {
                System.IO.File.Copy(sourceFilename, targetFilename, true);
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion

        #region .    Private Method   .

        #region .  Action Flow of Quamevik OS  .

        /// <summary>
        /// Starts the communicate.
        /// </summary>
        private void StartCommunicating()
        {
            try
            {
                // This method runs on the capture thread. ScopeStarting comes first so IsCapturing
                // is true before CaptureData polls it. Each setup step that fails raises
                // ScopeStoping then ScopeStoped and ends the thread, and any exception takes the
                // same path.
                ScopeStarting?.Invoke(this, null);
                QuamevikProtocolLib.ScopeCommunicationError errorCode;
                // Step 1 sends the channel configuration through the communication object.
                if (!DownloadChannelSetting(out errorCode))
                {
                    ScopeStoping?.Invoke(this, null);
                    ScopeStoped?.Invoke(this, null);
                    return;
                }

                string errorMsg = string.Empty;
                // Step 2 opens the scope on the device IP and loads the setup from the temp
                // MyScopeConfig.csv.
                if (!Connect(out errorMsg))
                {
                    ScopeStoping?.Invoke(this, null);
                    ScopeStoped?.Invoke(this, null);
                    return;
                }

                // Step 3 resets the sequences through PreStart and starts the scope.
                if (!MonitoringSettings(out errorMsg))
                {
                    ScopeStoping?.Invoke(this, null);
                    ScopeStoped?.Invoke(this, null);
                    return;
                }

                // Step 4 blocks in CaptureData until IsCapturing turns false. Error text left
                // afterwards raises the stop events again.
                Monitoring(out errorMsg);

                if (!string.IsNullOrEmpty(errorMsg))
                {
                    ScopeStoping?.Invoke(this, null);
                    ScopeStoped?.Invoke(this, null);
                }
            }
            catch (Exception)
            {
                ScopeStoping?.Invoke(this, null);
                ScopeStoped?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Creates the configuration file.
        /// </summary>
        /// <returns></returns>
        private bool CreateConfigurationFile()
        {
            // Makes sure the temp folder exists, deletes any previous config file, and writes a
            // fresh one. It returns false only when the folder cannot be created.
            if (!PrepareScopeConfigTempFolder())
            {
                return false;
            }

            string tempFilename = Path.Combine(scopeConfigTempPath, CONFIG_FILE);
            if (PelreLin.DranoVel.IO.File.IsExist_File(tempFilename))
            {
                PelreLin.DranoVel.IO.File.Delete(tempFilename);
            }

            return WriteCfgFile(tempFilename);
        }

        /// <summary>
        /// Writes the configuration file.
        /// </summary>
        /// <param name="fileWithFullPath">The file with full path.</param>
        /// <returns></returns>
        private bool WriteCfgFile(string fileWithFullPath)
        {
            // The CSV is written as UTF-8 without a byte-order mark, and each line ends with \n
            // alone.
            FileStream fileStream = System.IO.File.Create(fileWithFullPath);
            UTF8Encoding utf8 = new UTF8Encoding(false);
            // The header line holds the channel count twice, the sampling-frequency setting value
            // from the information object, and the firmware cycle time. Example: 4 channels give
            // "4,4,<setting>,16".
            StreamWriter streamWriter = new StreamWriter(fileStream, utf8);

            //Write the Scope Data Channel information.
            streamWriter.Write("{0},{1},{2},{3}\n",
                                channelGroup.ChannelNumber,
                                channelGroup.ChannelNumber,
                                oscilloscopeInformation.GetSamplingFrequencySettingValue(samplingFrequency),
                                FW_CYCLING_TIME);

            int index = 1;   //index number must start from '1'.
            int sequenceId;   //hold the source sequence name value as Axis Id.
            int axisId = AXIS_FIRST_ID;
            // Rebuilt for every file, so CaptureData maps rows from this file back to their
            // sequences.
            channelIndexDic.Clear();

            //Write the Device Channel information.
            for (int i = 0; i < channelGroup.ChannelNumber; i++)
            {
                var deviceChannel = channelGroup.DeviceChannels.ElementAt(i);
                // Only channels whose sequence name parses as an integer are written; others are
                // skipped without using an index. A channel with no SourceSequence throws. Axis
                // IDs alternate by row index: odd rows get AXIS_SECOND_ID and even rows
                // AXIS_FIRST_ID, so rows 1, 2, 3 get 33, 17, 33.
                if (int.TryParse(deviceChannel.SourceSequence.Name, out sequenceId))
                {
                    if (index % 2 == 0)
                    {
                        axisId = AXIS_FIRST_ID;
                    }
                    else
                    {
                        axisId = AXIS_SECOND_ID;
                    }
                    if (deviceChannel.DeivceDataType == QuamevikDeviceChannel.QuamevikDeviceDataType.Axis)
                    {

                        // Axis rows hold index, type text, axis ID, monitor item and value type. A
                        // channel of any other type is not written, and its index is reused by the
                        // next written row.
                        streamWriter.Write("{0},{1},{2},{3},{4}\n", index, deviceChannel.DeivceDataTypeStr, axisId, deviceChannel.MonitorItem, deviceChannel.ValueTypeCfgStr);
                        channelIndexDic.Add(index, sequenceId);
                        index++;
                    }
                    else if (deviceChannel.DeivceDataType == QuamevikDeviceChannel.QuamevikDeviceDataType.PLCVariable)
                    {
                        // PLC variable rows write the literal null and plcaddr in the axis and
                        // item columns.
                        streamWriter.Write("{0},{1},{2},{3},{4}\n", index, deviceChannel.DeivceDataTypeStr, "null", "plcaddr", deviceChannel.ValueTypeCfgStr);
                        channelIndexDic.Add(index, sequenceId);
                        index++;
                    }
                }
            }

            // Closing the writer flushes the buffered text before the stream is closed.
            streamWriter.Close();
            fileStream.Close();

            return true;
        }

        /// <summary>
        /// Prepares the scope temporary configuration folder.
        /// </summary>
        /// <returns></returns>
        /// <summary>
        /// Sends the channel setting straight to the controller, with the same channels, axes and
        /// sampling as WriteCfgFile writes: an axis channel by its monitor item, a PLC variable by
        /// its address.
        /// </summary>
        private bool DownloadChannelSetting(out QuamevikProtocolLib.ScopeCommunicationError errorCode)
        {
            // Every channel up to ChannelNumber is sent, whatever its sequence name, and any
            // non-Axis type is sent as a PLC address channel. Length is the CaptureLength that
            // SetChannelsVarAddr filled in.
            var channels = new List<ScopeChannel>();
            // The index is a 1-based short. Axis IDs alternate as in WriteCfgFile: index 1 gets 33
            // and index 2 gets 17.
            short index = 1;
            foreach (var deviceChannel in channelGroup.DeviceChannels.Take(channelGroup.ChannelNumber))
            {
                bool isAxis = deviceChannel.DeivceDataType == QuamevikDeviceChannel.QuamevikDeviceDataType.Axis;
                channels.Add(new ScopeChannel
                {
                    Index = index,
                    Type = isAxis ? ScopeMonitoringType.SERVO_NORMAL : ScopeMonitoringType.PLC_ADDRESS,
                    Axis = (short)(index % 2 == 0 ? AXIS_FIRST_ID : AXIS_SECOND_ID),
                    Item = isAxis ? deviceChannel.MonitorItem : deviceChannel.PlcVarAddress,
                    Length = (short)deviceChannel.CaptureLength
                });
                index++;
            }

            // The sampling setting text is parsed as a short, so text that is not a 16-bit integer
            // throws, and StartCommunicating's catch then raises the stop events.
            var configuration = new ScopeConfiguration
            {
                ChannelCount = (short)channels.Count,
                SamplingFrequency = short.Parse(oscilloscopeInformation.GetSamplingFrequencySettingValue(samplingFrequency)),
                CycleTime = FW_CYCLING_TIME,
                Channels = channels
            };
            // Returns the communication object's result; errorCode carries its failure reason.
            return resource.Communication.DownloadScopeSetting(configuration, out errorCode);
        }

        private bool PrepareScopeConfigTempFolder()
        {
            // Creates the per-device temp folder when it is missing. A failure is logged under
            // ERROR_TITLE_NAME and reported as false.
            if (!PelreLin.DranoVel.IO.Directory.CheckExistAndCreateDirectory(scopeConfigTempPath))
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Create temp folder fail", null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uploads the configuration.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private bool UploadConfiguration(out string errorMsg)
        {
            // errorMsg stays empty on every path; failure shows only in the return value.
            errorMsg = string.Empty;

            string tempFilename = Path.Combine(scopeConfigTempPath, CONFIG_FILE);
            // Nothing can be uploaded without a local config file.
            if (!PelreLin.DranoVel.IO.File.IsExist_File(tempFilename))
            {
                return false;
            }

            try
            {
                //FTP connection
                var ftp = new FTP(resource.IP, ANONYMOUS_ACCOUNT, ANONYMOUS_PW);
                ftp.Connect();

                // Lists the remote directory and deletes the remote file when any listing entry
                // contains the config file name, so the upload that follows replaces it.
                var isExitFile = ftp.List().Cast<string>().ToList().Any(file => file.Contains(CONFIG_FILE));
                //Remove the exist file
                if (isExitFile)
                    ftp.RemoveFile(Path.GetFileName(tempFilename));

                //Upload and replace
                ftp.OpenUpload(Path.GetFullPath(tempFilename), Path.GetFileName(tempFilename), false);
                // DoUpload is called repeatedly until it no longer returns a positive value.
                while (ftp.DoUpload() > 0)
                {
                }

                ftp.Disconnect();
            }
            catch (Exception ex)
            {
                // Any FTP failure is logged with its exception and reported as false.
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Upload MyScopeConfig.csv fail", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Downloads the configuration result.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private bool DownloadConfigurationResult(out string errorMsg)
        {
            // Polls the FTP listing for CONFIG_RESULT_FILE and downloads it into the NODE_NAME
            // subfolder of the device directory, the same path VerifyScopeConfig reads. There is
            // no try/catch, so exceptions from the FTP calls reach the caller.
            errorMsg = string.Empty;

            bool fileExist = false;

            //FTP connection
            var ftp = new FTP(resource.IP, ANONYMOUS_ACCOUNT, ANONYMOUS_PW);
            ftp.Connect();   //connect to FTP sever

            int retryCount = 0;
            var pathLocal = Path.Combine(resource.DeviceDirectory + "\\", 
                NODE_NAME + "\\" + CONFIG_RESULT_FILE);

            // The listing is checked once, then up to RETRY_COUNT more times with 200 ms sleeps
            // between checks. That makes at most 6 checks and about 1 s of waiting before giving
            // up.
            while (!fileExist)
            {
                foreach (var item in ftp.ListFiles())
                {
                    if (((string)item).Contains(Path.GetFileName(pathLocal)))
                    {
                        ftp.OpenDownload(Path.GetFileName(pathLocal), pathLocal);
                        // DoDownload is repeated until it stops returning a positive value, then
                        // the search ends.
                        while (ftp.DoDownload() > 0)
                        {
                        }
                        fileExist = true;
                        break;
                    }
                }

                if (!fileExist)
                {
                    if (retryCount >= RETRY_COUNT)
                        break;
                    retryCount++;
                    System.Threading.Thread.Sleep(200);
                }
            }

            ftp.Disconnect();

            // The result is whether the file was found and downloaded.
            if (fileExist)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Verifies the scope configuration.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private bool VerifyScopeConfig(out string errorMsg)
        {
            errorMsg = string.Empty;

            //Check the result file is exist or not.
            string resultFilename = Path.Combine(resource.DeviceDirectory + "\\", 
                NODE_NAME + "\\" + CONFIG_RESULT_FILE);
            // Without the result file, verification fails.
            if (!PelreLin.DranoVel.IO.File.IsExist_File(resultFilename))
            {
                return false;
            }

            //Read the result file
            StreamReader sr = new StreamReader(resultFilename);
            string line;
            string resultText = "";
            while ((line = sr.ReadLine()) != null)
            {
                // Each line is split on commas. A 4-field line whose fourth field is longer than 6
                // characters counts as a message from the server. A line with 6 or more fields and
                // a nonempty sixth field counts as a channel error, collected as "CH<first
                // field>:<sixth field>". Example: "1,a,b,c,d,Bad" adds "CH1:Bad". Any collected
                // text means failure.
                var split = line.Split(',');
                if (split.Length == 4 && split[3].Length > 6)
                {
                    //the response from the server
                    resultText += split[3];
                }
                else if (split.Length >= 6 && split[5] != String.Empty)
                {

                    resultText += "CH" + split[0] + ":" + split[5] + '\n';
                }
            }
            sr.Close();
            // The result file is deleted after reading, so a second check fails until a new file
            // is downloaded. The collected text is not copied into errorMsg.
            PelreLin.DranoVel.IO.File.Delete(resultFilename);

            if (resultText != String.Empty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Connects the specified error MSG.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private bool Connect(out string errorMsg)
        {
            errorMsg = string.Empty;

            // The port ID comes from the device IP and is used for every scope call. The calls run
            // in a fixed order, and the first failure returns with its message.
            int portID = QuamevikScopeLib.SOLRADEX_IP_To_PortID(resource.IP.ToCharArray());
            if (!QuamevikScopeLib.SOLRADEX_Allocate_Scope(portID))
            {
                errorMsg = "Fail to allocate scope ";
                return false;
            }

            // Opens the scope communication on the device IP at SIMULATOR_PORT. From here on
            // hasConnectedToServer is true, so Dispose attempts Disconnect even if a later step
            // fails.
            if (!QuamevikScopeLib.SOLRADEX_Open_COMM_HLLTTCP(resource.IP.ToCharArray(), SIMULATOR_PORT))
            {
                errorMsg = "Fail to open the scope communication.";
                return false;
            }
            hasConnectedToServer = true;

            // Uses the fixed device ID parts and station number from the constants.
            if (!QuamevikScopeLib.SOLRADEX_Set_Device_ID(portID, DEVICE_ID_FIRSTPART, DEVICE_ID_SECONDPART, DEVICE_ID_THIRDPART))
            {
                errorMsg = "Fail to set the device ID.";
                return false;
            }

            if (!QuamevikScopeLib.SOLRADEX_Set_Station(portID, SIMULATOR_STATION_NUMBER))
            {
                errorMsg = "Fail to set the station number";
                return false;
            }

            // Stops the scope before the setup is loaded, so the new configuration starts from a
            // stopped scope.
            if (!QuamevikScopeLib.SOLRADEX_Scope_Stop(portID))
            {
                errorMsg = "When the scope is connected, the stop fails.";
                return false;
            }

            string configFullPath = Path.Combine(scopeConfigTempPath, CONFIG_FILE);
            // Loads the setup from the temp MyScopeConfig.csv, which CreateConfigurationFile
            // writes; the call fails if no usable file is there.
            if (!QuamevikScopeLib.SOLRADEX_Load_Setup_From_MyScopeConfig(portID, configFullPath.ToCharArray()))
            {
                errorMsg = "Fail to load the config file.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Monitoring settings.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private bool MonitoringSettings(out string errorMsg)
        {
            errorMsg = string.Empty;
            // PreStart runs on the capture thread before the scope starts, so the sequences are
            // emptied and resized before any sample arrives.
            PreStart();
            if (!QuamevikScopeLib.SOLRADEX_Scope_Run(QuamevikScopeLib.SOLRADEX_IP_To_PortID(resource.IP.ToCharArray())))
            {
                errorMsg = "Fail to start the scope.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Monitorings the specified error MSG.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private void Monitoring(out string errorMsg)
        {
            // Hands over to CaptureData, which blocks until capture stops.
            CaptureData(out errorMsg);
        }

        public void Clear()
        {
            // Empties the oscilloscope's channel data and the XY chart and hides the measuring
            // line. Sequence capacities and bindings stay as they are.
            deviceDataXyOscilloscope.ClearAllChannelsData();

            oscilloscopeView?.ShowMeasuringLine(false);
            xYChartModel.ClearSequence();

            IsContainData = false;
        }

        #endregion

        #region .  Behavior of Monitoring in Testmode   .

        /// <summary>
        /// Monitorings the in test mode.
        /// </summary>
        private void MonitoringInTestMode()
        {
            // ScopeStarting sets IsCapturing before the generator thread starts.
            ScopeStarting?.Invoke(this, null);
            GetTestData();
        }

        #endregion

        #region .  Behavior of Monitoring in Connectmode  .

        /// <summary>
        /// Captures the data.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        private void CaptureData(out string errorMsg)
        {
            // ScopeStarted sets IsContainData. One buffer of MAX_MYSCOPE_DW_LIST doubles is then
            // allocated per group channel.
            ScopeStarted?.Invoke(this, null);

            errorMsg = string.Empty;
            // lastIndex is the last channel index, at least 0. The count of unread samples is
            // taken from that channel and used for all channels.
            int lastIndex = channelGroup.ChannelNumber - 1;
            if (lastIndex < 0)
                lastIndex = 0;

            //Create destination buffers
            List<double[]> bufferAxisValue = new List<double[]>();
            for (int i = 0; i < channelGroup.ChannelNumber; i++)
            {
                bufferAxisValue.Add(new double[QuamevikScopeLib.MAX_MYSCOPE_DW_LIST]);
            }

            int portID = QuamevikScopeLib.SOLRADEX_IP_To_PortID(resource.IP.ToCharArray());
            var scopeStartTime = DateTime.Now;
            var dataTime = scopeStartTime;
            // Sample spacing in 100 ns ticks is 10,000,000 / frequency. Example: 8000 Hz gives
            // 1250 ticks (125 µs), and 1000 Hz gives 10,000 ticks (1 ms).
            var dataTickInterval = (long)((1 / (double)samplingFrequency) * 10000000);

            // Limits how many channels are written per sample to the smaller of the sequence count
            // and the group's channel count.
            int sequenceCount = deviceSequences.Count() < channelGroup.ChannelNumber ? deviceSequences.Count() : channelGroup.ChannelNumber;

            while (IsCapturing)
            {
                // Polls every POLLING_CYCLE_TIME milliseconds. The loop ends only when IsCapturing
                // turns false, which happens through ScopeStoping's handler.
                Thread.Sleep(POLLING_CYCLE_TIME);

                int dataCounter = QuamevikScopeLib.SOLRADEX_Get_ChDataValue_Unvisited_Size(portID, lastIndex);
                if (dataCounter != 0)
                {
                    // One read takes at most 40960 samples per channel.
                    if (dataCounter > 40960)
                        dataCounter = 40960;

                    for (int i = 0; i < lastIndex + 1; i++)
                    {
                        // A failed read stores the channel number in errorMsg and processing
                        // continues; a later failure overwrites the message.
                        if (!QuamevikScopeLib.SOLRADEX_Get_ChDataValue_Fix_N_Auto_Next(portID, i, dataCounter, bufferAxisValue[i]))
                        {
                            errorMsg = "Fail to Get_ChDataValue_Fix_N_Auto_Next of channel: " + i;
                        }
                    }

                    double outputValue = 0;
                    for (int j = 0; j < dataCounter; j++)
                    {
                        // Timestamps are computed, not measured. Each sample's X value is its
                        // offset from the start time, and that offset grows by one tick interval
                        // per sample. Example: at 1000 Hz the third sample overall gets 2 ms.
                        TimeSpan ts = new TimeSpan(dataTime.Ticks);
                        //dataTimeTS should be the value from X time axis
                        TimeSpan dataTimeTS = ts.Subtract(new TimeSpan(scopeStartTime.Ticks)).Duration();

                        for (int i = 0; i < sequenceCount; i++)
                        {
                            var device = channelGroup.DeviceChannels.ElementAt(i);
                            outputValue = (bufferAxisValue[i])[j];
                            //write the record to the DataField and XyChart
                            if (channelIndexDic.ContainsKey(i+1))
                            {
                                // Buffer i belongs to written row i + 1, and the map gives the
                                // sequence index parsed from that row's sequence name. Samples for
                                // rows missing from the map are dropped.
                                deviceSequences[channelIndexDic[i+1]]?.Append(dataTimeTS, outputValue);
                            }
                        }
                        dataTime = dataTime.AddTicks(dataTickInterval);
                    }
                }
            }

            // After the loop the scope is stopped. An exception there is logged, and a false
            // result sets errorMsg, which makes StartCommunicating raise the stop events again.
            try
            {
                if (!QuamevikScopeLib.SOLRADEX_Scope_Stop(portID))
                {
                    errorMsg = "Scope_Stop Fail";
                }
            }
            catch (Exception ex)
            {
                ErrorDump.WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Gets the test data.
        /// </summary>
        private void GetTestData()
        {
            var Sequences = deviceDataXyOscilloscope.GetChannel(0);
            var Sequences2 = deviceDataXyOscilloscope.GetChannel(1);
            // The channel count is captured once, when the generator thread is created.
            int sequenceCount = deviceSequences.Count() < channelGroup.ChannelNumber ? deviceSequences.Count() : channelGroup.ChannelNumber;

            getTestDataThread = new Thread((() =>
            {
                ScopeStarted?.Invoke(this, null);
                // Each iteration builds two sums of cosines from the sample index. Even-indexed
                // sequences get the first value and odd ones the second; each next sequence of the
                // same parity gets the previous value negated and scaled by 1.1. Example:
                // sequences 0 and 2 receive v and -1.1v.
                int frequency = 256;
                DateTime beginTime = DateTime.Now;
                for (int i = 0; i < 1000000; i++)
                {
                    double outputValue1 = 2 + 3 * Math.Cos(3.1415926535897931 * 100.0 * i / frequency - 0.5235987755982988)
                                              + 1.5 * Math.Cos(3.1415926535897931 * 150.0 *
                                                              i / frequency + (3.1415926535897931 / 2));
                    double outputValue2 = 1 + 2 * Math.Cos(3.1415926535897931 * 66.0 * i / frequency - 0.5235987755982988)
                                              + 4.5 * Math.Cos(3.1415926535897931 * 198.0 *
                                                              i / frequency + (3.1415926535897931 / 2));

                    // X values are wall-clock time since the thread began, unlike CaptureData's
                    // computed spacing.
                    var dataTime = DateTime.Now - beginTime;

                    for (int i1 = 0; i1 < sequenceCount; i1=i1+2)
                    {
                        deviceSequences[i1].Append(dataTime, outputValue1);
                        outputValue1 = (0 - outputValue1) * 1.1;
                    }
                    for (int i2 = 1; i2 < sequenceCount; i2=i2+2)
                    {
                        deviceSequences[i2].Append(dataTime, outputValue2);
                        outputValue2 = (0 - outputValue2) * 1.1;
                    }
                    // POLLING_CYCLE_TIME / 100 is 1, so each iteration waits about 1 ms.
                    SpinWait.SpinUntil(() => { return false; }, (int)POLLING_CYCLE_TIME / 100);
                }

                // After all iterations, the thread raises the stop events itself, which clears
                // IsCapturing.
                ScopeStoping?.Invoke(this, null);
                ScopeStoped?.Invoke(this, null);
            }));
            // A background thread, so it does not keep the process alive.
            getTestDataThread.IsBackground = true;
            getTestDataThread.Start();
        }

        /// <summary>
        /// Stops the monitoring.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private bool StopMonitoring(out string errorMsg)
        {
            errorMsg = string.Empty;
            // Test mode needs no connection. Otherwise, without a connection, only a warning is
            // shown and false is returned.
            if (IsTestMode)
            {
                return StopTestMonitoring(out errorMsg);
            }

            if (!IsConnected)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_UnconnectOrNotTestMode"),
                                           "Warning",
                                           string.Empty,
                                           System.Windows.MessageBoxButton.OK,
                                           System.Windows.MessageBoxImage.Warning,
                                           ButtonType.OK);
                return false;
            }

            // ScopeStoping clears IsCapturing first, which ends CaptureData's loop so the Join can
            // return. The scope is then stopped from this thread.
            ScopeStoping?.Invoke(this, null);

            isCaptureThreadRunning = false;
            captureDataThread.Join();

            // A failed stop returns false without raising ScopeStoped.
            if (!QuamevikScopeLib.SOLRADEX_Scope_Stop(QuamevikScopeLib.SOLRADEX_IP_To_PortID(resource.IP.ToCharArray())))
            {
                errorMsg = "Fail to Stop the scope.";
                return false;
            }

            ScopeStoped?.Invoke(this, null);
            return true;
        }

        /// <summary>
        /// Stops the test monitoring.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private bool StopTestMonitoring(out string errorMsg)
        {
            errorMsg = string.Empty;

            ScopeStoping?.Invoke(this, null);

            // Aborts the generator thread. getTestDataThread is dereferenced without a null check,
            // so a test capture must have been started before.
            if (getTestDataThread.IsAlive)
            {
                getTestDataThread.Abort();
            }

            ScopeStoped?.Invoke(this, null);

            return true;
        }

        /// <summary>
        /// Disconnects the specified error MSG.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private bool Disconnect(out string errorMsg)
        {
            errorMsg = string.Empty;
            // Closes the communication, then frees the scope for that port. If closing fails, the
            // method returns without freeing.
            int portID = QuamevikScopeLib.SOLRADEX_IP_To_PortID(resource.IP.ToCharArray());

            if (!QuamevikScopeLib.SOLRADEX_Close_COMM(portID))
            {
                errorMsg = "Fail to Close COMM";
                return false;
            }

            if (!QuamevikScopeLib.SOLRADEX_Free_Scope(portID))
            {
                errorMsg = "Fail to Free the resouce of the Scop.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exports the CSV.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void ExportCSV(string filePath)
        {
            string title;
            // Exports only after some capture has set up savingSetting. A missing snapshot and a
            // failed export both show the same warning.
            if (savingSetting != null && deviceDataXyOscilloscope.ExportCSV(filePath))
            {
                string description = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EXPORT_SUCCESS");
                title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxInformation");
                MessageBoxService.Show(description,
                                       title,
                                       string.Empty,
                                       System.Windows.MessageBoxButton.OK,
                                       System.Windows.MessageBoxImage.Information,
                                       ButtonType.OK);
            }
            else
            {
                string message = UIFrameworkManager.LanguageManager.GetString("BOP_Err_Msg_File_Cant_Imported");
                string description = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(message, 
                                       description, 
                                       string.Empty,
                                       System.Windows.MessageBoxButton.OK, 
                                       System.Windows.MessageBoxImage.Warning, 
                                       ButtonType.OK);
            }
        }
        #endregion


        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Init()
        {
            // The order is required. The information object must exist before the manager is built
            // from it, and the group must exist before InitXyOscilloscope reads its channel count.
            // isInitialized is set after the property writes in InitXyOscilloscope, so those
            // writes do not raise OnDataChanged.
            GetOscillosopeInformation();

            InitializeChannelGroup();

            InitXyOscilloscope();

            isInitialized = true;

            RegisterEvents();
        }

        /// <summary>
        /// Initializes the xy chart.
        /// </summary>
        private void InitXyChart()
        {
            // Builds an XY chart model and view as OnShowOscilloscopeView does, but into a local
            // view that is not kept. The panel is added only when the main view's model is not in
            // the layout, and oscilloscopeView must be non-null.
            xYChartModel = null;
            xYChartModel = new XYChart(new XyOscilloscope(XYCHART_NAME, XY_CHART_YAXIS_NUMBER, false),
                                                    SEQUENCE_CAPACITY);
            XYChartViewModel xYViewModel = new XYChartViewModel(xYChartModel as XyOscilloscope);
            XYChartView xYView = new XYChartView(XYCHART_YAXIS_COUNT);
            xYView.DataContext = xYViewModel;

            var viewModelX = oscilloscopeView.DataContext as QuamevikOscilloscopeViewModel;

            if (!UIFrameworkManager.LayoutManager.Layouts.Contains(viewModelX))
            {
                UIFrameworkManager.LayoutManager.AddDocumentPanel(xYView, true);
            }

        }

        /// <summary>
        /// Initializes the quamevik xy oscilloscope.
        /// </summary>
        private void InitXyOscilloscope()
        {
            // One oscilloscope channel per scope channel, with the oscilloscope named after the
            // device.
            deviceDataXyOscilloscope = new XyOscilloscope(resource.DeviceName + "_QuamevikOscilloscope_deviceDataXyOscilloscope",
                                                          oscilloscopeInformation.ChannelNumber,
                                                          false);

            // Sampling starts at 1000 Hz through the property, which also runs CheckBandwidth.
            // MonitorSeconds starts at the scope maximum and is recomputed below when the group
            // has channels.
            SamplingFrequency = 1000;
            MonitorSeconds = oscilloscopeInformation.MaxMonitorSeconds;
            deviceSequences = new XySequence<TimeSpan, double>[oscilloscopeInformation.ChannelNumber];
            for (int i = 0; i < oscilloscopeInformation.ChannelNumber; i++)
            {
                // Sequences are named by their index ("0", "1", ...) and start with capacity 0.
                // WriteCfgFile, SetChannelsSetting and CaptureData parse these names back into
                // indexes.
                deviceSequences[i] = new XySequence<TimeSpan, double>(i.ToString(), 0);
                deviceDataXyOscilloscope.Channels.ElementAt(i).Sequence = deviceSequences[i];
                deviceDataXyOscilloscope.GetChannel(i).IsShowYAxis = false;
            }

            //Set the YChannel Capacity.
            if (channelGroup.ChannelNumber > 0)
            {
                // Uses the same split as SetChannelsCapacity, but only the first ChannelNumber
                // sequences get the capacity and the rest stay at 0. Example: 4 channels at 1000
                // Hz give a capacity of 100,000 and MonitorSeconds of 100.
                int capacity = CANVAS_CAPACITY / channelGroup.ChannelNumber;
                MonitorSeconds = capacity / SamplingFrequency;
                if (capacity > SEQUENCE_CAPACITY)
                {
                    capacity = SEQUENCE_CAPACITY;
                    MonitorSeconds = capacity / SamplingFrequency;
                }

                for (int i = 0; i < channelGroup.ChannelNumber; i++)
                {
                    deviceSequences[i].DelSequence();
                    SpinWait.SpinUntil(() => { return false; }, 1);
                    deviceSequences[i].Capacity = capacity;
                }
            }
            deviceDataXyOscilloscope.SetDelayTriggerSetting(100, 1200);
        }

        /// <summary>
        /// Gets the osc param.
        /// </summary>
        private void GetOscillosopeInformation()
        {
            // Creates the scope information that supplies the channel capacity, bandwidth, maximum
            // monitor seconds and sampling setting values used throughout.
            oscilloscopeInformation = new QuamevikOscilloscopeInformation();
        }

        /// <summary>
        /// Initializes the data capturing thread.
        /// </summary>
        private void InitCaptureDataThread()
        {
            // The thread runs StartCommunicating as a background thread; Start creates a new one
            // for every capture.
            captureDataThread = new Thread(StartCommunicating);
            captureDataThread.IsBackground = true;
        }

        /// <summary>
        /// Registers the events.
        /// </summary>
        private void RegisterEvents()
        {
            //註冊事件
            ScopeStarting += OnScopeStarting;
            // The class listens to its own lifecycle events: starting and stopping set
            // IsCapturing, and started sets IsContainData. Handlers are invoked in subscription
            // order, so these run before any subscriber added later.
            ScopeStarted += OnScopeStarted;
            ScopeStoping += OnScopeStoping;
            ScopeStoped += OnScopeStoped;

            StartTiming += OnStartTiming;
            StopTiming += OnStopTiming;

            DriverTimeOut += OnDriverTimeOut;

            // Removing the tree node disposes this object.
            OnRemoveToolNode += On_OnRemoveToolNode;

            // Connection, disconnection and unexpected failures reset any running capture; see the
            // handlers below.
            resource.Communication.Connected += OnConnected;
            resource.Communication.Disconnecting += OnDisconnecting;
            resource.Communication.Disconnected += OnDisconnected;
            resource.Communication.UnpredictedFailOccurred += OnUnpredictedFailOccurred;
        }

        /// <summary>
        /// Sets the Selected state of the channels 
        /// and the plc Var Name
        /// </summary>
        private void SetChannelsSetting()
        {
            // Pushes each group channel's enable state, color, line thickness, line type and PLC
            // variable name to the oscilloscope channel whose index equals the numeric sequence
            // name. Non-numeric names are skipped, and a channel without a SourceSequence throws.
            int sectionNumber = 0;
            for (int i = 0; i < channelGroup.ChannelNumber; i++)
            {
                QuamevikDeviceChannel device = channelGroup.DeviceChannels.ElementAt(i);
                if (int.TryParse(device.SourceSequence.Name, out sectionNumber))
                {
                    deviceDataXyOscilloscope.GetChannel(sectionNumber).IsEnable = device.IsEnable;
                    deviceDataXyOscilloscope.GetChannel(sectionNumber).Color = device.Color;
                    deviceDataXyOscilloscope.GetChannel(sectionNumber).LineThickness = device.LineThickness;
                    deviceDataXyOscilloscope.GetChannel(sectionNumber).LineType = device.LineType;
                    deviceDataXyOscilloscope.GetChannel(sectionNumber).Sequence.TargetName = device.PlcVarName;
                }
            }
        }

        /// <summary>
        /// Loads the channel setting.
        /// </summary>
        public void LoadChannelSetting(QuamevikChannelGroup channelGroup)
        {
            // 尚未開啟scope視窗
            if (deviceDataXyOscilloscope == null) return;
            // Matches oscilloscope channels by sequence name rather than position, and copies
            // description, enable state, Y-axis visibility, color and line style. Unbound channels
            // are skipped.
            for (int i = 0; i < channelGroup.ChannelNumber; i++)
            {
                QuamevikDeviceChannel device = channelGroup.DeviceChannels.ElementAt(i);
                if (device.SourceSequence != null)
                {
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).Description = device.Description;
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).IsEnable = device.IsEnable;
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).IsShowYAxis = device.IsShowYAxis;
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).Color = device.Color;
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).LineThickness = device.LineThickness;
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).LineType = device.LineType;
                }
            }
        }

        /// <summary>
        /// Loads all setting information.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void LoadFromFile(string filePath)
        {
            try
            {
                // Reads the element that SaveToFile writes. Groups load first, so ChannelGroupName
                // can refer to a custom group from the same file.
                XElement source = XElement.Load(filePath);

                XElement channelGroupsElement = source.Element("ChannelGroups");
                channelGroupManager.LoadXmlCustomizeGroup(channelGroupsElement);

                XAttribute ChannelGroupName = source.Attribute("ChannelGroupName");
                // This local shadows the channelGroup field for the rest of the method. Later uses
                // of channelGroup, including the LoadChannelSetting call, refer to the group read
                // from the file. A missing ChannelGroupName throws here and is reported below.
                var channelGroup = channelGroupManager.GetChannelGroup(ChannelGroupName.Value);
                //動態定義新的Channel數目，於OnShowOscilloscopeView更新channel
                LoadChannelGroup(channelGroup);

                XAttribute attribute = source.Attribute("SamplingFrequency");
                // Unlike ParserXml, a missing attribute here throws and is reported by the catch,
                // leaving the settings partly applied.
                SamplingFrequency = Convert.ToInt32(attribute.Value);

                attribute = source.Attribute("MonitorSeconds");
                MonitorSeconds = Convert.ToInt32(attribute.Value);

                XElement oscCaptureSettingElement = source.Element("CaptureSetting");
                XElement xySequencesElement = source.Element("Scope");
                //儲存實際capturesetting資料(動態新增channel至原始數目)
                if (oscCaptureSettingElement != null && xySequencesElement != null)
                {
                    // When captured data was saved, the snapshot from that capture's PreStart
                    // overrides the top-level frequency, monitor time and group just applied.
                    savingSetting = OscilloscopeCaptureSetting.ParserXml(oscCaptureSettingElement);
                    SamplingFrequency = savingSetting.SamplingFrequency;
                    MonitorSeconds = savingSetting.MonitorSeconds;
                    LoadChannelGroup(savingSetting.ChannelGroup);

                    XyOscilloscope xyOscilloscope = XyOscilloscope.ParseXml(xySequencesElement);
                    // Loaded sequences replace the device sequences slot by slot, up to the file's
                    // channel count. Each old sequence is disposed after both the oscilloscope and
                    // the group channels point at the new one. A file with more channels than
                    // deviceSequences holds throws here.
                    for (int i = 0; i < xyOscilloscope.MaxChannelNumber; i++)
                    {
                        var oldSequence = deviceSequences[i];
                        deviceSequences[i] = (xyOscilloscope.Channels.ElementAt(i).Sequence as XySequence<TimeSpan, double>);
                        deviceDataXyOscilloscope.Channels.ElementAt(i).Sequence = deviceSequences[i];
                        //Set Channel Sequences
                        if (i < channelGroup.ChannelNumber)
                        {
                            // Binds on the local group from the file, which LoadChannelSetting
                            // reads below, and on the current group field.
                            channelGroup.GetDeviceChannel(i).SourceSequence = deviceSequences[i];
                        }
                        if (i < this.channelGroup.ChannelNumber)
                        {
                            this.channelGroup.GetDeviceChannel(i).SourceSequence = deviceSequences[i];
                        }

                        oldSequence.Dispose();
                    }
                    // Data is present now, and an open view is zoomed to fit it.
                    IsContainData = true;
                    if (oscilloscopeView != null)
                    {
                        oscilloscopeView.ZoomFit();
                    }
                }
                // Applies the file group's display settings to the oscilloscope channels by
                // sequence name.
                LoadChannelSetting(channelGroup);
            }
            catch (Exception ex)
            {
                string message = ex.ToString();
                string description = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(message,
                                        description,
                                        string.Empty,
                                        System.Windows.MessageBoxButton.OK,
                                        System.Windows.MessageBoxImage.Warning,
                                        ButtonType.OK);
            }
        }

        /// <summary>
        /// Saves all setting information to file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void SaveToFile(string filePath)
        {
            try
            {
                // Writes pending edits into the manager first, so the saved groups are current.
                ModifyChannelGroup();

                XElement source = new XElement(NODE_NAME);
                source.Add(new XAttribute("SamplingFrequency", samplingFrequency));
                source.Add(new XAttribute("MonitorSeconds", monitorSeconds));
                source.Add(new XAttribute("ChannelGroupName", ChannelGroup.Name));

                XElement channelGroupsElement = new XElement("ChannelGroups");
                channelGroupManager.AppendXmlCustomizeGroup(channelGroupsElement);
                source.Add(channelGroupsElement);

                // The captured data and its settings snapshot are saved only when both exist.
                // Otherwise only the configuration is written, and LoadFromFile skips its data
                // branch for that file.
                if (savingSetting != null && IsContainData)
                {
                    XElement oscCaptureSettingElement = new XElement("CaptureSetting");
                    savingSetting.AppendXml(oscCaptureSettingElement);
                    source.Add(oscCaptureSettingElement);

                    XElement xySequencesElement = new XElement("Scope");
                    deviceDataXyOscilloscope.AppendXml(xySequencesElement);
                    source.Add(xySequencesElement);
                }

                // Save replaces an existing file at the path; failures are shown as a warning.
                source.Save(filePath);
            }
            catch (Exception ex)
            {
                string message = ex.ToString();
                string description = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(message,
                                        description,
                                        string.Empty,
                                        System.Windows.MessageBoxButton.OK,
                                        System.Windows.MessageBoxImage.Warning,
                                        ButtonType.OK);
            }
        }

        /// <summary>
        /// Called when [channels property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnChannelsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Handles one channel's change by property name. Every change, including names not
            // listed here, marks the settings as changed once initialization is done.
            if (sender is QuamevikDeviceChannel)
            {
                var device = sender as QuamevikDeviceChannel;
                bool isExisted = true;
                if (device.SourceSequence == null)
                {
                    isExisted = false;
                }
                if (e.PropertyName == "ValueType")
                {
                    CheckBandwidth();
                }
                else if (e.PropertyName == "PlcVarName")
                {
                    // A new PLC variable name is looked up in the project. ValueType is set to the
                    // variable's type text, or to the element type for an array, and an unknown
                    // name clears it.
                    if (ProgrProject != null)
                    {
                        Variable var;
                        if (ProgrProject.TryGetVarByName(device.PlcVarName, out var, false))
                        {
                            if (var.DataType is ArrayType)
                            {
                                device.ValueType =
                                    (var.DataType as ArrayType).BaseType.ToString();
                            }
                            else
                            {
                                device.ValueType = var.DataType.ToString();
                            }
                        }
                        else
                        {
                            device.ValueType = string.Empty;
                        }
                    }
                }
                else if (e.PropertyName == "IsEnable")
                {
                    // Only channels bound to a sequence are mirrored to the oscilloscope;
                    // CheckIsEnableAll runs in either case.
                    if (isExisted)
                        deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).IsEnable = device.IsEnable;
                    CheckIsEnableAll();
                }
                else if (e.PropertyName == "Color")
                {
                    if (isExisted)
                        deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).Color = device.Color;
                }

                if (isInitialized)
                    OnDataChanged?.Invoke(this, null); //Indicate the setting is changed.
            }
        }

        /// <summary>
        /// Every property notification after initialization also raises OnDataChanged, so even
        /// IsCapturing and IsContainData changes mark the settings as changed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (isInitialized)
                OnDataChanged?.Invoke(this, null);

            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnScopeStarting(object sender, EventArgs e)
        {
            IsCapturing = true;
        }

        private void OnScopeStarted(object sender, EventArgs e)
        {
            IsContainData = true;
        }

        private void OnScopeStoping(object sender, EventArgs e)
        {
            IsCapturing = false;
        }

        /// <summary>
        /// Nothing happens on ScopeStoped; IsCapturing was already cleared when ScopeStoping was
        /// raised.
        /// </summary>
        private void OnScopeStoped(object sender, EventArgs e)
        {
        }

        private void On_OnRemoveToolNode(object sender, EventArgs e)
        {
            Dispose(true);
        }

        /// <summary>
        /// IsStartTiming is false while AppendData appends and true between appends.
        /// </summary>
        private void OnStartTiming(object sender, EventArgs e)
        {
            IsStartTiming = true;
        }

        private void OnStopTiming(object sender, EventArgs e)
        {
            IsStartTiming = false;
        }

        /// <summary>
        /// Events can arrive on other threads. A call off the UI thread reposts itself through the
        /// application dispatcher. On the UI thread it stops the view model and resets the capture.
        /// </summary>
        private void OnDriverTimeOut(object sender, EventArgs e)
        {
            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                if (oscilloscopeView != null)
                {
                    oscilloscopeView.ModelStop();
                }
                Reset();
                return;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => OnDriverTimeOut(sender, e)));
        }

        /// <summary>
        /// A new connection also resets any running capture, with the same UI-thread pattern as
        /// OnDriverTimeOut.
        /// </summary>
        private void OnConnected(object sender, EventArgs e)
        {
            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                if (oscilloscopeView != null)
                {
                    oscilloscopeView.ModelStop();
                }
                Reset();
                return;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => OnConnected(sender, e)));
        }

        /// <summary>
        /// Disconnecting resets capture while the connection still exists, with the same UI-thread
        /// pattern.
        /// </summary>
        private void OnDisconnecting(object sender, EventArgs e)
        {
            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                if (oscilloscopeView != null)
                {
                    oscilloscopeView.ModelStop();
                }
                Reset();
                return;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => OnDisconnecting(sender, e)));
        }

        private void OnDisconnected(object sender, EventArgs e)
        {
            // Only renotifies IsCapturing so bindings refresh; no reset runs here.
            OnPropertyChanged("IsCapturing");
        }

        private void OnUnpredictedFailOccurred(IDeviceCommunication communication)
        {
            // Unexpected communication failures stop the view and reset capture the same way,
            // reposting to the UI thread when needed.
            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                if (oscilloscopeView != null)
                {
                    oscilloscopeView.ModelStop();
                }
                Reset();
                return;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => OnUnpredictedFailOccurred(communication)));
        }

        #endregion
    }
}
