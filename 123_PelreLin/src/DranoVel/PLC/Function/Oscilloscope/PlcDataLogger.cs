/*
 * Samples controller registers for plotting in three ways: live in Auto mode, where each upload
 * reply is drawn against elapsed PC time; in Record mode, where the controller buffers samples and
 * the whole record is uploaded and converted after it stops; and in a test mode that feeds
 * generated waves. Start checks the channel group, resets the chart sequences, takes a copy of the
 * settings, and then chains asynchronous process-manager requests. Each completion handler
 * subscribes the next one, so a step only runs after the previous reply arrives. Every channel is
 * bound by name to one entry of a fixed pool of XySequence objects that the channel group and the
 * XyOscilloscope chart share. deviceBuffer holds one entry per channel, in the same order as the
 * register list sent to the controller. Settings persist through project XML, project structures,
 * .logscp files and an INI migration path, and a static lock guards the recording flags that
 * callbacks and UI calls both touch.
 */
using static PelreLin.DranoVel.Communication.ScopeProtocol.LoggerProtocolHandler;
using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.ScopeProtocol.Logger;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.SignalIO.Channel;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    public class PlcDataLogger : PlcOscilloscope, INotifyPropertyChanged, IDisposable
    {
        #region Fields
        public const string FILE_EXTENSION = ".logscp";
        public const string FILE_CSV = ".csv";
        /// <summary>
        /// Migrate reads the sampling parameters (period, trigger register, sample points, ring
        /// buffer) from this INI section and the channel list from INI_CHAN_SECTION; if either
        /// section is absent, the migration returns false.
        /// </summary>
        public const string INI_PARA_SECTION = "LoggerSampleConfig";
        public const string INI_CHAN_SECTION = "LoggerSampleConfig_V2";
        public const string NODE_NAME = "PlcDataLogger";
        /// <summary>
        /// Wait period given to the SD-card worker in WriteSDCard; the worker's state machine moves
        /// at most one step per call of ExeWriteSDCard.
        /// </summary>
        public const ushort WAIT_MINISECOND_BASE = 50;
        /// <summary>
        /// Upper bound Start applies in Record mode to SamplingNumber times channel count. For
        /// example, 4000 samples on 8 channels is 32000 and is accepted, while 9 channels gives
        /// 36000 and is refused.
        /// </summary>
        public const ushort SAMP_POINT_COUNT = 32768;
        /// <summary>
        /// Capacity that SetChannelsCapacity gives each sequence bound to a channel in the current
        /// group at Start; every other sequence in the pool is reset to capacity 0.
        /// </summary>
        public const int DEFAULT_CAPACITY = 100000;
        /// <summary>
        /// Static, so one lock object is shared by every logger instance: a callback of one logger
        /// holding it delays the recording-flag updates of all others.
        /// </summary>
        private static readonly object lockObj = new object();
        /// <summary>
        /// Static count of constructed loggers, incremented in the constructor to give each chart a
        /// distinct name, so the first instance's chart is "1_deviceDataXyOscilloscope" and the
        /// second's "2_deviceDataXyOscilloscope".
        /// </summary>
        private static int i = 0;
        private PlcDataLoggerMode oscilloscopeMode;
        private PlcLoggerData loggerData;
        /// <summary>
        /// Copy of mode, channel group and logger data taken by SetSavingSetting at Start, or built
        /// by Migrate and LoadFromFile. SaveToFile and ExportCSV refuse to run while it is null.
        /// </summary>
        private LoggerCaptureSetting savingSetting;
        private PlcChannelGroupsManager channelGroupManager;
        protected PlcChannelGroup channelGroup;
        /// <summary>
        /// Chart with LoggerMaxChannelNumber channels; channel k starts out showing
        /// deviceSequences[k], and the channel settings are pushed to it by sequence name or by the
        /// number parsed from that name.
        /// </summary>
        internal XyOscilloscope deviceDataXyOscilloscope;
        private PlcOscilloscopeInformation oscilloscopeInformation;
        private PlcDataLoggerView oscilloscopeView;
        private PelreLin.DranoVel.Plc.Product.IPlcResource deviceResource;
        private ITreeNodeItem treeNodeItem;
        /// <summary>
        /// Fixed pool of sequences named "0", "1", … up to LoggerMaxChannelNumber - 1. A channel
        /// claims one through SourceSequence, and SetChannelsSetting turns the name back into the
        /// chart channel index.
        /// </summary>
        private XySequence<TimeSpan, double>[] deviceSequences;
        /// <summary>
        /// Only created by GetData in test mode; Stop and Dispose abort it when it is still alive.
        /// </summary>
        private Thread getDataThread;
        /// <summary>
        /// Set as the last step of the constructor, so property and collection changes made while
        /// constructing raise PropertyChanged but not Event_DataChange.
        /// </summary>
        private bool isInitialized;
        private bool isAutoModeRunning;
        private bool isContainData;
        private bool isRunning;
        private bool isOnline;
        private bool? isEnableUI;
        private bool isTestMode;
        /// <summary>
        /// Gate for the SD-card worker: ExeWriteSDCard does nothing while it is false, which is how
        /// the worker pauses between sending a request and receiving its reply.
        /// </summary>
        private bool isSDThreadWork;
        /// <summary>
        /// True from the Record branch of SetDriverStart until the recording-mode request is
        /// answered with a stop; most writers take lockObj, and the IsRecording getter reads it
        /// under that lock.
        /// </summary>
        private bool isRecording;
        private GlobalVarManager globalVariableManager;
        private PouManager pouVariableManager;
        private AddressManager addressManager;
        private VarAddressManager varAddrManager;
        private CommProcessManager commProcessManager;
        private MonitorViewManager moniViewManager;
        private ThreadWorker SDCardThread;
        /// <summary>
        /// Step of the SD-card state machine; WriteSDCard resets it to Initial before starting the
        /// worker.
        /// </summary>
        private SDCardAction currentSDCardAct;
        /// <summary>
        /// Zero point of the X axis. Auto mode stores the PC time when uploading begins, and Record
        /// mode stores the controller clock read in OnFinishSystemTimeReadAct; each sample's X is
        /// its time minus this value.
        /// </summary>
        private DateTime beginDateTime;
        private bool isShowPointMarker;
        /// <summary>
        /// One entry per channel, in the same order as commInfo.Devices, so the register index that
        /// upload callbacks pass in (regIndex) selects the buffer for that register; Start rebuilds
        /// it for every run.
        /// </summary>
        private List<DeviceBuffer> deviceBuffer = new List<DeviceBuffer>();
        /// <summary>
        /// Request description sent to the process manager; Start replaces it with a new object for
        /// each Auto or Record run, and the SD-card completion handler reuses it to resume
        /// recording.
        /// </summary>
        private PelreLin.DranoVel.Communication.CommProcessMgr.OscilloscopeDataInfo commInfo = new PelreLin.DranoVel.Communication.CommProcessMgr.OscilloscopeDataInfo();
        private bool isMultiYAxis = true;
        #endregion Fields

        #region Events

        /// <summary>
        /// Public delegate field rather than an event; the handlers below raise it with SourceId
        /// Project after construction whenever settings, channels or the group change.
        /// </summary>
        public Action<DeviceEventArgs> Event_DataChange;
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler ScopeStarting;
        public event EventHandler ScopeStarted;
        public event EventHandler AutoModeStarted;
        public event EventHandler AutoModeStoped;
        public event EventHandler ScopeStoping;
        public event EventHandler ScopeStoped;
        /// <summary>
        /// Private; its only subscriber copies the value into IsEnableUI. WriteSDCard raises false
        /// while the card is written, and the SD completion handler raises null afterwards.
        /// </summary>
        private event Action<bool?> IsEnableUIChanged;
        public event NotifyCollectionChangedEventHandler DeviceChannelCollectionChanged;

        #endregion Events

        #region Properties

        public PlcDataLoggerMode OscilloscopeMode
        {
            get { return oscilloscopeMode; }
            set
            {
                if (oscilloscopeMode != value)
                {
                    oscilloscopeMode = value;
                    OnPropertyChanged("OscilloscopeMode");
                }
            }
        }

        /// <summary>
        /// Raises the change first, then pushes the value to every chart channel, writing only to
        /// channels whose marker flag differs.
        /// </summary>
        public bool IsShowPointMarker
        {
            get { return isShowPointMarker; }
            set
            {
                isShowPointMarker = value;
                OnPropertyChanged("IsShowPointMarker");
                for (int index = 0; index < deviceDataXyOscilloscope.Channels.Count(); index++)
                {
                    if (deviceDataXyOscilloscope.GetChannel(index).IsPointMarker != value)
                    {
                        deviceDataXyOscilloscope.GetChannel(index).IsPointMarker = value;
                    }
                }
            }
        }

        /// <summary>
        /// ShowYAxisOfChannel does nothing while this is false.
        /// </summary>
        public bool IsMultiYAxis
        {
            get { return isMultiYAxis; }
            set
            {
                isMultiYAxis = value;
                OnPropertyChanged("IsMultiYAxis");
            }
        }

        public string DeviceName
        {
            get
            {
                if (deviceResource == null)
                {
                    return "";
                }
                return deviceResource.DeviceName;
            }
        }

        /// <summary>
        /// Read-only access to the controller limits (channel caps, product series) built once in
        /// the constructor.
        /// </summary>
        internal PlcOscilloscopeInformation OscilloscopeInformation
        {
            get { return oscilloscopeInformation; }
        }

        public PlcChannelGroup ChannelGroup
        {
            get { return channelGroup; }
        }

        public IEnumerable<PlcChannelGroup> ChannelGroups
        {
            get { return channelGroupManager.ChannelGroups; }
        }

        public bool IsAutoModeRunning
        {
            get { return isAutoModeRunning; }
            set
            {
                if (isAutoModeRunning != value)
                {
                    isAutoModeRunning = value;
                    OnPropertyChanged("IsAutoModeRunning");
                }
            }
        }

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

        /// <summary>
        /// No setter; CheckOnline, the connection event handlers and OnProcMgrTimeOut update the
        /// field. Start and Stop require it to be true unless test mode is on.
        /// </summary>
        public bool IsOnline
        {
            get { return isOnline; }
        }

        /// <summary>
        /// Backed by isRunning. OnScopeStarted sets it to true and OnScopeStoped sets it to false,
        /// so raising those events is the usual way it changes.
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
        /// Three-state: false while an SD-card write runs, null once the write has finished or
        /// failed, and true only if set from outside.
        /// </summary>
        public bool? IsEnableUI
        {
            get { return isEnableUI; }
            set
            {
                if (isEnableUI != value)
                {
                    isEnableUI = value;
                    OnPropertyChanged("IsEnableUI");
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
                    isTestMode = value;
                    OnPropertyChanged("IsTestMode");
                }
            }
        }

        public PlcLoggerData LoggerData
        {
            get { return loggerData; }
            set
            {
                if (loggerData != value)
                {
                    loggerData = value;
                    OnPropertyChanged("LoggerData");
                }
            }
        }

        public ITreeNodeItem TreeNodeItem
        {
            get { return treeNodeItem; }
        }

        #endregion Properties

        /// <summary>
        /// The order of steps matters: the managers and LoggerData must exist before
        /// InitializeChannelGroup, the channel group must exist before the sequence pool is bound,
        /// and isInitialized is set last so the setup work raises no Event_DataChange.
        /// </summary>
        public PlcDataLogger(PelreLin.DranoVel.Plc.Product.IPlcResource deviceResource) : base(deviceResource)
        {
            //若目前沒有與 UI 溝通的管道, 以 UIFrameworkManager 初始化 InvokeHelper.
            if (!InvokeHelper.IsSupported)
            {
                InvokeHelper.Initialize();
            }
            // Created but not started; WriteSDCard sets its wait period and starts it, while
            // Reset, the SD completion handler and Dispose stop it.
            SDCardThread = new ThreadWorker(ExeWriteSDCard, 0);

            this.deviceResource = deviceResource;
            GetOscillosopeInformation();

            //Get相關管理器
            globalVariableManager = deviceResource.GlobalVariableManager;
            pouVariableManager = deviceResource.PouVariableManager;
            addressManager = deviceResource.AddressManager;
            moniViewManager = deviceResource.MoniViewManager;
            // Requires the device to be a PLCDeviceBase; the as-cast yields null for any other
            // type, and the member access then throws.
            varAddrManager = (deviceResource.Device as PLCDeviceBase).ProgrammingProjectFunction.VarAddressManager;
            // May stay null when there is no communication object; SetChannelsVarAddr then returns
            // false before resolving any address.
            commProcessManager = PlcResource?.Communication?.ProcessManager;

            //實例化ChannelGroup內容後，必須於Load Project Structure之前
            LoggerData = new PlcLoggerData(oscilloscopeInformation);
            // Assigning through the property runs OnPropertyChanged, but isInitialized is still
            // false, so only PropertyChanged fires here.
            LoggerData.PropertyChanged += OnLoggerDataPropertyChanged;
            InitializeChannelGroup();

            i++;//處理序號加1
            // The chart name combines the static counter with a fixed suffix, so the third logger
            // constructed gets "3_deviceDataXyOscilloscope".
            deviceDataXyOscilloscope = new XyOscilloscope(i.ToString() + "_deviceDataXyOscilloscope", oscilloscopeInformation.LoggerMaxChannelNumber, false);
            deviceSequences = new XySequence<TimeSpan, double>[oscilloscopeInformation.LoggerMaxChannelNumber];
            for (int index = 0; index < oscilloscopeInformation.LoggerMaxChannelNumber; index++)
            {
                // Each sequence starts with capacity 0; SetChannelsCapacity raises the ones in use
                // to DEFAULT_CAPACITY when a capture starts.
                deviceSequences[index] = new XySequence<TimeSpan, double>(index.ToString(), 0);
                deviceDataXyOscilloscope.GetChannel(index).Sequence = deviceSequences[index];
                deviceDataXyOscilloscope.GetChannel(index).IsShowYAxis = false;
            }

            deviceDataXyOscilloscope.SetDelayTriggerSetting(500, 1000);//(500ms, 1000ms)對時間基頻影響不大

            // These handlers keep IsCapturing, IsAutoModeRunning, IsEnableUI and the data-change
            // notification in step with the lifecycle events the logger raises itself.
            ScopeStarted += OnScopeStarted;
            ScopeStoped += OnScopeStoped;
            AutoModeStarted += OnAutoModeStarted;
            AutoModeStoped += OnAutoModeStoped;
            IsEnableUIChanged += OnIsEnableUIChanged;
            DeviceChannelCollectionChanged += OnDeviceChannelCollectionChanged;

            // Connection, disconnection, unexpected failure and timeout all lead into Reset, which
            // drops every pending logger callback and clears the run flags.
            PlcResource.Communication.ProcessManager.OnTimeOutEvent += OnProcMgrTimeOut;
            ((PelreLin.DranoVel.Product.Function.Communication.IDeviceCommunication)deviceResource.Communication).Connected += OnConnected;
            deviceResource.Communication.Disconnecting += OnDisconnecting;
            deviceResource.Communication.UnpredictedFailOccurred += OnUnpredictedFailOccurred;

            isInitialized = true;
        }

        /// <summary>
        /// Second half of starting a run, called after the mode-setting reply (Auto) or the clock
        /// read (Record) has succeeded. Record mode hooks the state-setting handler and marks
        /// recording; Auto mode begins polling device values.
        /// </summary>
        private void SetDriverStart()
        {
            lock (lockObj)
            {
                if (oscilloscopeMode == PlcDataLoggerMode.Record)
                {
                    PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent += OnFinishLoggerStateSettingAct;
                    isRecording = true;
                    // Only the Stop sampled mode sends the recording-mode request here; with
                    // Continue, no state request is sent at this point.
                    if (LoggerData.SampledMode == LoggerSampledMode.Stop)
                    {
                        PlcResource.Communication.ProcessManager.ExeLoggerStateSetting(ActionOrState.ActSt_RecordingMode);
                    }
                }
                else
                {
                    // Raising AutoModeStarted sets IsAutoModeRunning before the first value reply
                    // can arrive.
                    AutoModeStarted?.Invoke(this, null);
                    PlcResource.Communication.ProcessManager.OnFinishLoggerAutoModeUploadEvent += OnFinishLoggerAutoModeUploadAct;
                    PlcResource.Communication.ProcessManager.ExeLoggerUploadDeviceValue(true);
                    // Taken after the upload request is sent, so every sample appended by
                    // OnFinishLoggerAutoModeUploadAct has a positive elapsed time.
                    beginDateTime = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Asks the controller to stop; the ActSt_Stop reply reaches OnFinishLoggerStateSettingAct,
        /// which raises ScopeStoped and AutoModeStoped to clear IsCapturing and IsAutoModeRunning.
        /// </summary>
        private void SetDriverStop()
        {
            PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent += OnFinishLoggerStateSettingAct;
            PlcResource.Communication.ProcessManager.ExeLoggerStateSetting(ActionOrState.ActSt_Stop);
        }

        /// <summary>
        /// Completion handler for the SD-card state machine. A WriteToMemoryCard reply lets the
        /// worker take its next step, and a Stop reply ends the write. The user is then asked
        /// whether to keep recording, or the view is stopped and a result message is shown.
        /// </summary>
        private void OnFinishWriteSDCardAct(ActionOrState reqState, ActionOrState respState, ResultStatus result)
        {
            if (result == ResultStatus.Success)
            {
                if (respState == ActionOrState.ActSt_WriteToMemoryCard)
                {
                    // Reopens the worker gate, so its next call runs the Check_Completed step.
                    isSDThreadWork = true;
                }
                else if (respState == ActionOrState.ActSt_Stop)
                {
                    // The write has finished: stop the worker, drop this handler and re-enable the
                    // UI with null before talking to the user.
                    isSDThreadWork = false;
                    SDCardThread.Stop();
                    PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent -= OnFinishWriteSDCardAct;
                    IsEnableUIChanged?.Invoke(null);
                    if (isRecording)
                    {
                        string msgCon = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_WRITE_SUCC_CONTINUE_RECORD");
                        if (MessageBoxResult.Yes == MessageBoxService.Show(msgCon, UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_Confirmation"), "", MessageBoxButton.YesNo, ButtonType.OK))
                        {
                            //keep logging activity
                            commInfo.LoggerState = ActionOrState.Act_GetLoggerState;
                            commInfo.UploadIndex = 0;
                            // Empties every per-type buffer of every channel, so samples uploaded
                            // after recording resumes are not mixed with those of the finished
                            // record.
                            for (int index = 0; index < deviceBuffer.Count; index++)
                            {
                                deviceBuffer[index].timeBuffer.Clear();
                                deviceBuffer[index].bitBuffer.Clear();
                                deviceBuffer[index].wordBuffer.Clear();
                                deviceBuffer[index].dwordBuffer.Clear();
                                deviceBuffer[index].lwordBuffer.Clear();
                                deviceBuffer[index].realBuffer.Clear();
                                deviceBuffer[index].lrealBuffer.Clear();
                            }
                            // Resumes by running the Record chain again: mode setting, then the
                            // clock read, then SetDriverStart, all with the commInfo left over
                            // from Start.
                            PlcResource.Communication.ProcessManager.OnFinishLoggerRecordModeSettingEvent += OnFinishLoggerRecordModeSettingAct;
                            PlcResource.Communication.ProcessManager.ExeLoggerRecordModeSetting(commInfo);
                        }
                        else
                        {
                            //stop recording activity
                            isRecording = false;

                            if (oscilloscopeView != null)
                            {
                                oscilloscopeView.ModelStop();
                            }

                            string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_WriteSDCardSuccess");
                            string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxInformation");
                            MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Asterisk, ButtonType.OK);
                        }
                    }
                    else
                    {
                        if (oscilloscopeView != null)
                        {
                            oscilloscopeView.ModelStop();
                        }

                        string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_WriteSDCardSuccess");
                        string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                    }
                }
            }
            else
            {
                //stop recording activity
                isSDThreadWork = false;
                // On failure everything is torn down: the worker stops, recording ends, the
                // handler is detached, the view stops and the UI is re-enabled after the warning.
                SDCardThread.Stop();
                isRecording = false;
                PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent -= OnFinishWriteSDCardAct;

                if (oscilloscopeView != null)
                {
                    oscilloscopeView.ModelStop();
                }

                string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_WriteSDCardFail");
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                IsEnableUIChanged?.Invoke(null);
            }
        }

        /// <summary>
        /// State-setting completion handler for Record mode and for stopping. A successful reply is
        /// handled by the state it reports and, for a Stop reply, by the state that was requested.
        /// A failure ends recording, logs an error and calls Stop.
        /// </summary>
        private void OnFinishLoggerStateSettingAct(ActionOrState reqState, ActionOrState respState, ResultStatus result)
        {
            if (result == ResultStatus.Success)
            {
                // The controller only reported its state; while still recording, the
                // recording-mode request is sent again, which keeps the request and reply loop
                // going until recording ends.
                if (respState == ActionOrState.Act_GetLoggerState)
                {
                    lock (lockObj)
                    {
                        if (isRecording)
                        {
                            PlcResource.Communication.ProcessManager.ExeLoggerStateSetting(ActionOrState.ActSt_RecordingMode);
                        }
                    }
                }
                else if (respState == ActionOrState.ActSt_Stop)
                {
                    // A Stop reply means the request was carried out, so the next step depends on
                    // what was asked for: recording leads to uploading, uploading leads to reading
                    // the records, and stopping ends the run.
                    switch (reqState)
                    {
                        // Recording has ended on the controller, so clear the flag and ask it to
                        // start uploading the stored records.
                        case ActionOrState.ActSt_RecordingMode:
                            lock (lockObj)
                            {
                                isRecording = false;
                                PlcResource.Communication.ProcessManager.ExeLoggerStateSetting(ActionOrState.Act_StartToUploadRecords);
                            }
                            break;
                        // Hands over to the triggered-upload handlers. This handler is detached
                        // first so that later state replies do not restart the chain.
                        case ActionOrState.Act_StartToUploadRecords:
                            lock (lockObj)
                            {
                                PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent -= OnFinishLoggerStateSettingAct;
                                PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadEvent += OnLoggerTriggeredUploadAct;
                                PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadTimeEvent += OnLoggerTriggeredUploadTimeAct;
                                PlcResource.Communication.ProcessManager.OnFinishLoggerTriggeredUploadEvent += OnFinishLoggerTriggeredUploadAct;
                                PlcResource.Communication.ProcessManager.ExeLoggerUploadTriggeredDeviceValue();
                            }
                            break;
                        // Final stop: raising both events clears IsCapturing and IsAutoModeRunning
                        // through their handlers, and IsContainData becomes true.
                        case ActionOrState.ActSt_Stop:
                            {
                                lock (lockObj)
                                {
                                    PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent -= OnFinishLoggerStateSettingAct;
                                    ScopeStoped?.Invoke(this, null);
                                    AutoModeStoped?.Invoke(this, null);
                                }
                            }
                            break;
                    }
                }
            }
            else
            {
                lock (lockObj)
                {
                    isRecording = false;
                    string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_LoggerStateSettingFailed");
                    // The error list is updated through the dispatcher because this handler may
                    // run on a communication thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Error,
                                                                            msg, treeNodeItem.DisplayName, this.DeviceName, "");
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                    }));
                    this.Stop();
                }
            }
        }

        /// <summary>
        /// Called once per register block during a record upload. The regIndex selects the
        /// deviceBuffer entry, an out-of-range index is ignored, and only the array that matches
        /// that entry's register type is copied; the other arrays are not read.
        /// </summary>
        private void OnLoggerTriggeredUploadAct(bool[] bitRecords, short[] wordRecords, int[] dwordRecords, long[] lwordRecords,
                                                                            float[] realRecords, double[] lrealRecords, int regIndex)
        {
            if (regIndex >= deviceBuffer.Count())
            {
                return;
            }
            RegisterDataTypes regDataType = deviceBuffer[regIndex].Type;

            switch (regDataType)
            {
                case RegisterDataTypes.Type_Bit:
                    for (int index = 0; index < bitRecords.Count(); index++)
                    {
                        deviceBuffer[regIndex].bitBuffer.Add(bitRecords[index]);
                    }
                    break;

                case RegisterDataTypes.Type_Word:
                    for (int index = 0; index < wordRecords.Count(); index++)
                    {
                        deviceBuffer[regIndex].wordBuffer.Add(wordRecords[index]);
                    }
                    break;

                case RegisterDataTypes.Type_DWord:
                    for (int index = 0; index < dwordRecords.Count(); index++)
                    {
                        deviceBuffer[regIndex].dwordBuffer.Add(dwordRecords[index]);
                    }
                    break;

                case RegisterDataTypes.Type_Real:
                    for (int index = 0; index < realRecords.Count(); index++)
                    {
                        deviceBuffer[regIndex].realBuffer.Add(realRecords[index]);
                    }
                    break;

                case RegisterDataTypes.Type_LWord:
                    for (int index = 0; index < lwordRecords.Count(); index++)
                    {
                        deviceBuffer[regIndex].lwordBuffer.Add(lwordRecords[index]);
                    }
                    break;

                case RegisterDataTypes.Type_LReal:
                    for (int index = 0; index < lrealRecords.Count(); index++)
                    {
                        deviceBuffer[regIndex].lrealBuffer.Add(lrealRecords[index]);
                    }
                    break;
            }
        }

        /// <summary>
        /// Stores upload timestamps in the buffer at regIndex; the conversion step later reads only
        /// deviceBuffer[0].timeBuffer, so that entry supplies the time axis for all channels.
        /// </summary>
        private void OnLoggerTriggeredUploadTimeAct(DateTime[] timeRecords, int regIndex)
        {
            if (regIndex >= deviceBuffer.Count())
            {
                return;
            }

            for (int index = 0; index < timeRecords.Count(); index++)
            {
                deviceBuffer[regIndex].timeBuffer.Add(timeRecords[index]);
            }
        }

        /// <summary>
        /// Auto-mode reply for one poll. Each enabled channel gets one point, with X equal to now
        /// minus beginDateTime and Y equal to the raw value reinterpreted by register type. A
        /// failed reply logs an error and calls Stop, and any exception is logged and swallowed.
        /// </summary>
        private void OnFinishLoggerAutoModeUploadAct(RegisterValue[] values, ResultStatus result)
        {
            lock (lockObj)
            {
                try
                {
                    if (result == ResultStatus.Success)
                    {
                        // Uses the shorter of the reply and the buffer list, so 5 values against 3
                        // buffers plot 3 points and never index past either array.
                        int decreseIndex = values.Length < deviceBuffer.Count ? values.Length : deviceBuffer.Count;
                        for (int index = 0; index < decreseIndex; index++)
                        {
                            if (deviceBuffer[index].IsEnable)
                            {
                                TimeSpan lastTime = deviceBuffer[index].MonSequence.GetLastX();
                                TimeSpan curTime = DateTime.Now - beginDateTime;
                                // Skips the sample when the clock has not moved past the
                                // sequence's last X, so X values in each sequence only increase.
                                if (curTime <= lastTime)
                                {
                                    PelreLin.DranoVel.IO.LogService.Warn($"PLC Data Logger => OnFinishLoggerAutoModeUploadAct, curTime:{curTime.TotalMilliseconds}, lastTime:{lastTime.TotalMilliseconds}");
                                    continue;
                                }
                                RegisterDataTypes regDataType = deviceBuffer[index].Type;

                                switch (regDataType)
                                {
                                    case RegisterDataTypes.Type_Bit:
                                        deviceBuffer[index].MonSequence.Append(DateTime.Now - beginDateTime, (double)values[index].Value);
                                        break;

                                    case RegisterDataTypes.Type_Word:
                                        // Reinterprets the leading bytes of the raw value as a
                                        // signed 16-bit integer. If the raw value holds 65535 as
                                        // an unsigned integer, a little-endian host plots -1.
                                        short wordValue = BitConverter.ToInt16(BitConverter.GetBytes(values[index].Value), 0);
                                        deviceBuffer[index].MonSequence.Append(DateTime.Now - beginDateTime, (double)wordValue);
                                        break;

                                    case RegisterDataTypes.Type_DWord:
                                        int dwordValue = BitConverter.ToInt32(BitConverter.GetBytes(values[index].Value), 0);
                                        deviceBuffer[index].MonSequence.Append(DateTime.Now - beginDateTime, (double)dwordValue);
                                        break;

                                    case RegisterDataTypes.Type_Real:
                                        // Reads the same bytes as an IEEE single, so the
                                        // register's bit pattern is shown as a float rather than
                                        // converted numerically.
                                        float realValue = BitConverter.ToSingle(BitConverter.GetBytes(values[index].Value), 0);
                                        deviceBuffer[index].MonSequence.Append(DateTime.Now - beginDateTime, (double)realValue);
                                        break;

                                    case RegisterDataTypes.Type_LWord:
                                        deviceBuffer[index].MonSequence.Append(DateTime.Now - beginDateTime, (double)values[index].Value);
                                        break;

                                    case RegisterDataTypes.Type_LReal:
                                        double lrealValue = BitConverter.ToDouble(BitConverter.GetBytes(values[index].Value), 0);
                                        deviceBuffer[index].MonSequence.Append(DateTime.Now - beginDateTime, lrealValue);
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_LoggerAutoModeUploadFailed");

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Error,
                                                            msg, treeNodeItem.DisplayName, this.DeviceName, "");
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                        }
                            ));

                        this.Stop();
                    }
                }
                catch (Exception ex)
                {
                    PelreLin.DranoVel.IO.LogService.Warn("PLC Data Logger => OnFinishLoggerAutoModeUploadAct", ex);
                }
            }
        }

        /// <summary>
        /// Fills each channel's CommAddress. Channels whose worksheet type is Pou validate their
        /// stored address; other channels resolve TotalPath to an address and data type through
        /// varAddrManager. Every failing address or path is collected, and false is returned if any
        /// failed, or at once with an empty list when commProcessManager is null.
        /// </summary>
        private bool SetChannelsVarAddr(out List<string> errorList)
        {
            bool ret = true;
            errorList = new List<string>();

            if (commProcessManager == null)
            {
                return false;
            }

            for (int index = 0; index < channelGroup.ChannelNumber; index++)
            {
                PlcDeviceChannel device = channelGroup.DeviceChannels.ElementAt(index);
                if (device.VariableItem.MainWorkSheetType == MainWorkSheetType.Pou)
                {
                    if (addressManager?.IsValidAddress(device.VariableItem.Address) == true)
                    {
                        string addr = device.VariableItem.Address;
                        // X and Y addresses go through ConvertRegisterOctToDecimalIfNeed before
                        // the communication address is looked up; other prefixes are passed
                        // unchanged.
                        if (addr.StartsWith("X") || addr.StartsWith("Y"))
                        {
                            addr = addressManager.ConvertRegisterOctToDecimalIfNeed(addr);
                        }
                        device.VariableItem.CommAddress = commProcessManager.GetRegisterCommunicationAddress(addr);
                    }
                    else
                    {
                        errorList.Add(device.VariableItem.Address);
                        ret = false;
                    }
                }
                else
                {
                    // Defaults for the out parameters; they are used only when the lookup succeeds
                    // and overwrites them, and the channel then takes the resolved address and
                    // type.
                    string addr = "D0";
                    BaseType baseType = new ElementaryType(ElementaryDataType.INT);
                    if (varAddrManager?.TryGetVarAddressAndTypeWithSourceAndVarName(device.VariableItem.TotalPath, out addr, out baseType) == true)
                    {
                        device.VariableItem.Address = addr;
                        device.VariableItem.DataType = baseType;
                        if (addr.StartsWith("X") || addr.StartsWith("Y"))
                        {
                            addr = addressManager.ConvertRegisterOctToDecimalIfNeed(addr);
                        }
                        device.VariableItem.CommAddress = commProcessManager.GetRegisterCommunicationAddress(addr);
                    }
                    else
                    {
                        errorList.Add(device.VariableItem.TotalPath);
                        ret = false;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Resets every chart sequence to capacity 0 and then gives each sequence used by the group
        /// DEFAULT_CAPACITY. Existing data is cleared when the capacity already matches, and
        /// otherwise the sequence is deleted and resized. The 1 to 5 ms spins only block the thread
        /// between steps. With no channels it returns before touching anything.
        /// </summary>
        private void SetChannelsCapacity()
        {
            if (channelGroup.ChannelNumber < 1)
            {
                return;
            }

            for (int index = 0; index < deviceDataXyOscilloscope.Channels.Count(); index++)
            {
                IXySequence seq = deviceDataXyOscilloscope.GetChannel(index).Sequence;
                // A sequence already at capacity 0 only needs clearing; any other sequence is
                // deleted and its capacity set to 0.
                if (seq.Capacity == 0)
                {
                    seq.Clear();
                    SpinWait.SpinUntil(() => false, 1);
                }
                else
                {
                    seq.DelSequence();
                    SpinWait.SpinUntil(() => false, 1);
                    seq.Capacity = 0;
                    SpinWait.SpinUntil(() => false, 1);
                }

            }

            // Looks each in-use sequence up by name in the chart; a channel whose name the chart
            // cannot find is skipped.
            for (int index = 0; index < channelGroup.ChannelNumber; index++)
            {
                var device = channelGroup.GetDeviceChannel(index);
                var seq = deviceDataXyOscilloscope.GetSequence(device.SourceSequence.Name);
                if (seq != null)
                {
                    if (seq.Capacity == DEFAULT_CAPACITY)
                    {
                        seq.Clear();
                        SpinWait.SpinUntil(() => false, 1);
                    }
                    else
                    {
                        seq.DelSequence();
                        SpinWait.SpinUntil(() => false, 5);
                        seq.Capacity = DEFAULT_CAPACITY;
                        SpinWait.SpinUntil(() => false, 5);
                    }
                }
            }
            IsContainData = false;
        }

        /// <summary>
        /// Copies enable state, colour and line style from each channel to the chart channel whose
        /// index is the channel's sequence name parsed as an integer, so a sequence named "3"
        /// styles chart channel 3.
        /// </summary>
        private void SetChannelsSetting()
        {
            int index = 0;
            for (int icnt = 0; icnt < channelGroup.ChannelNumber; icnt++)
            {
                PlcDeviceChannel device = channelGroup.DeviceChannels.ElementAt(icnt);
                // A name that does not parse as an integer leaves that channel's chart styling
                // unchanged.
                if (int.TryParse(device.SourceSequence.Name, out index))
                {
                    deviceDataXyOscilloscope.GetChannel(index).IsEnable = device.IsEnable;
                    deviceDataXyOscilloscope.GetChannel(index).Color = device.Color;
                    deviceDataXyOscilloscope.GetChannel(index).LineThickness = device.LineThickness;
                    deviceDataXyOscilloscope.GetChannel(index).LineType = device.LineType;

                    // With no variable name and IsShowAddress set, the trace is labelled with the
                    // address; otherwise it is labelled with the name, even when the name is
                    // empty.
                    if(device.VariableItem.Name == string.Empty && device.VariableItem.IsShowAddress)
                    {
                        deviceDataXyOscilloscope.GetChannel(index).Sequence.TargetName = device.VariableItem.Address;
                    }
                    else
                    {
                        deviceDataXyOscilloscope.GetChannel(index).Sequence.TargetName = device.VariableItem.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Binds channels to pool sequences by position, up to the smaller count: with 12 sequences
        /// and 4 channels, channels 0 to 3 get sequences "0" to "3".
        /// </summary>
        private void SetChannelsSequence()
        {
            int count = deviceSequences.Count() < channelGroup.ChannelNumber ? deviceSequences.Count() : channelGroup.ChannelNumber;
            for (int index = 0; index < count; index++)
            {
                channelGroup.GetDeviceChannel(index).SourceSequence = deviceSequences[index];
            }
        }

        /// <summary>
        /// Stores the mode and XML-round-tripped copies of the group and logger data, so edits made
        /// after Start do not change what SaveToFile writes for this run.
        /// </summary>
        private void SetSavingSetting()
        {
            if (savingSetting == null)
            {
                savingSetting = new LoggerCaptureSetting();
            }
            else
            {
                savingSetting.ChannelGroup = null;
            }
            savingSetting.LoggerMode = oscilloscopeMode;
            savingSetting.ChannelGroup = CloneChannelGroup(channelGroup);
            savingSetting.LoggerData = CloneLoggerData(loggerData);
        }

        /// <summary>
        /// Checks run in this order: online or test mode, not already capturing, at least one
        /// enabled channel, per-series channel cap, Record-mode point budget, compiled device, and
        /// address resolution. Then the chart is reset and either the test generator starts or the
        /// Auto or Record request chain is sent.
        /// </summary>
        public void Start()
        {
            if (IsTestMode == false && IsOnline == false)
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_UnconnectOrNotTestMode");
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }

            if (IsCapturing == true)
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_DataCapturing");
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }

            // Counts only enabled channels; the series caps below count every channel, enabled or
            // not.
            if (this.channelGroup.DeviceChannels.Count(item => item.IsEnable == true) < 1)
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_MonitorItemNotSelect");
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }

            if (oscilloscopeInformation?.ProductSeries == "DVP"
                && this.channelGroup.DeviceChannels.Count() > 10)
            {
                string str1 = "DVP";
                string str2 = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_MaxChannels");
                string str3 = 10.ToString();
                string str4 = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_AdjustChannel");
                string msg = str1 + "\n" + str2 + str3 + ".\n" + str4;
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }
            else if (oscilloscopeInformation?.ProductSeries == "AS200"
                && this.channelGroup.DeviceChannels.Count() > 10)
            {
                string str1 = "AS200";
                string str2 = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_MaxChannels");
                string str3 = 10.ToString();
                string str4 = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_AdjustChannel");
                string msg = str1 + "\n" + str2 + str3 + ".\n" + str4;
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }
            else if (oscilloscopeInformation?.ProductSeries == "AS100"
                && this.channelGroup.DeviceChannels.Count() > 10)
            {
                string str1 = "AS100";
                string str2 = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_MaxChannels");
                string str3 = 10.ToString();
                string str4 = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_AdjustChannel");
                string msg = str1 + "\n" + str2 + str3 + ".\n" + str4;
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }
            else if (oscilloscopeMode == PlcDataLoggerMode.Record
                && ((LoggerData.SamplingNumber * this.channelGroup.ChannelNumber) > SAMP_POINT_COUNT)) //PLC 範例選32768
            {
                // Reached only in Record mode when SamplingNumber times ChannelNumber exceeds
                // SAMP_POINT_COUNT; the limit is appended to the message in parentheses.
                string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_TotalChannelPointExceedUpper");
                string str1 = SAMP_POINT_COUNT.ToString();
                string msgExceedMaximum = msg + "(" + str1 + ")";
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msgExceedMaximum, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }

            if (IsTestMode == false)
            {
                // Outside test mode the resource must be a PlcResource that reports IsCompiled; a
                // null resource or another resource type is refused in the same way.
                if (deviceResource == null || !(deviceResource is PlcResource) || !(deviceResource as PlcResource).IsCompiled)
                {
                    string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_DeviceNotCompiled");
                    string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                    MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                    return;
                }
            }

            List<string> errVarAddrs;
            // Test mode skips address resolution because the generator does not read registers.
            if (IsTestMode == false && !SetChannelsVarAddr(out errVarAddrs))
            {
                // Lists the failed addresses or paths, one per line with no trailing newline; when
                // resolution failed before checking any channel, only the heading is shown.
                string strMsg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_VAR_ADDR_WRONG") + "\n";
                if (errVarAddrs != null && errVarAddrs.Any())
                {
                    for (int index = 0; index < errVarAddrs.Count; index++)
                    {
                        if (index == errVarAddrs.Count - 1)
                        {
                            strMsg += errVarAddrs[index];
                        }
                        else
                        {
                            strMsg += errVarAddrs[index] + "\n";
                        }
                    }
                }
                MessageBoxService.Show(strMsg, "Warning", "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }

            // Clears the data first, then resizes the sequences, applies styles, takes the saved
            // copy and resets the group, so listeners of ScopeStarting see an empty chart.
            Clear();
            SetChannelsCapacity();
            SetChannelsSetting();
            SetSavingSetting();
            this.channelGroup.Reset();
            ScopeStarting?.Invoke(this, null);
            if (this.IsTestMode)
            {
                // The generator thread starts before the started events are raised; IsCapturing
                // and IsAutoModeRunning are set by their handlers.
                this.GetData();
                this.ScopeStarted?.Invoke(this, null);
                this.AutoModeStarted?.Invoke(this, null);
            }
            else
            {
                // Auto mode builds one register entry and one deviceBuffer entry per channel in
                // the same order, including disabled channels. The reply handler later uses
                // IsEnable to skip the disabled ones.
                if (oscilloscopeMode == PlcDataLoggerMode.Auto)
                {
                    commInfo = null;
                    commInfo = new PelreLin.DranoVel.Communication.CommProcessMgr.OscilloscopeDataInfo();

                    deviceBuffer.Clear();
                    foreach (PlcDeviceChannel device in channelGroup.DeviceChannels)
                    {
                        RegisterData reg = new RegisterData();//CommProcessMgr.OscilloscopeDataInfo.Devices.RegisterData
                        reg.Type = getRegDataType(device.VariableItem);//enum
                        reg.Addr = device.VariableItem.CommAddress;//uint

                        commInfo.Devices.Add(reg);

                        DeviceBuffer d = new DeviceBuffer();
                        d.Type = reg.Type;
                        d.Addr = reg.Addr;
                        d.IsEnable = device.IsEnable;
                        d.MonSequence = null;
                        // The buffer writes into the pool sequence whose name matches the
                        // channel's SourceSequence; a channel without a sequence gets null here.
                        d.MonSequence = deviceSequences.FirstOrDefault(s => s.Name == device.SourceSequence?.Name);
                        deviceBuffer.Add(d);
                    }
                    commInfo.LoggerState = ActionOrState.ActSt_AutoMode;

                    // The setting reply drives the rest: OnFinishLoggerAutoModeSettingAct detaches
                    // itself and, on success, calls SetDriverStart.
                    PlcResource.Communication.ProcessManager.OnFinishLoggerAutoModeSettingEvent += OnFinishLoggerAutoModeSettingAct;
                    PlcResource.Communication.ProcessManager.ExeLoggerAutoModeSetting(commInfo);
                }
                else if (oscilloscopeMode == PlcDataLoggerMode.Record)
                {
                    commInfo = null;
                    commInfo = new PelreLin.DranoVel.Communication.CommProcessMgr.OscilloscopeDataInfo();

                    // Record mode builds the same register list and buffers as Auto mode, then
                    // adds the sampling configuration the controller needs to store the record.
                    deviceBuffer.Clear();
                    foreach (PlcDeviceChannel device in channelGroup.DeviceChannels)
                    {
                        RegisterData reg = new RegisterData();//CommProcessMgr.OscilloscopeDataInfo.Devices.RegisterData
                        reg.Type = getRegDataType(device.VariableItem);//enum
                        reg.Addr = device.VariableItem.CommAddress;//uint

                        commInfo.Devices.Add(reg);

                        DeviceBuffer d = new DeviceBuffer();
                        d.Type = reg.Type;
                        d.Addr = reg.Addr;
                        d.IsEnable = device.IsEnable;
                        d.MonSequence = null;
                        d.MonSequence = deviceSequences.FirstOrDefault(s => s.Name == device.SourceSequence?.Name);
                        deviceBuffer.Add(d);
                    }

                    //SamplingPeriod (0:Sample every scan; 1~65535:sample with period of time in ms)
                    //SamplingDotCount (0~65535(表示uint16數)， which is the sampling points of each device value before disk writing)
                    if (LoggerData.SamplingType == LoggerSamplingType.Trigger)
                    {
                        // Trigger sampling sends period 0; Timing sampling sends the configured
                        // period as an unsigned value.
                        commInfo.LoggerSampConf.SamplingPeriod = 0;
                    }
                    else
                    {
                        commInfo.LoggerSampConf.SamplingPeriod = (uint)LoggerData.SamplingPeriod;
                    }
                    commInfo.LoggerSampConf.SamplingDotCount = (uint)LoggerData.SamplingNumber;

                    //uint16: 16bits|index:(0/1 =fill/ringBuffer); [bit15:bit1]=rev, [bit0]= use Ring Buffer flag   //0 = use device area,  1 = use Ring buffer (Both could only select one)
                    if (LoggerData.SampledMode == LoggerSampledMode.Continue)
                    {
                        // Continue maps to keep sampling when the card is full, and any other
                        // sampled mode maps to stop sampling when full.
                        commInfo.LoggerSampConf.RingBufferConfig = LoggerSamplingConfig.UseRingBuffer.KeepOnSamplingEvenIfMemoryCardFull;
                    }
                    else
                    {
                        commInfo.LoggerSampConf.RingBufferConfig = LoggerSamplingConfig.UseRingBuffer.StopSamplingWhenMemoryCardFull;
                    }

                    //Trig Device address for triggered sampling mode (0xFFFFFFFF:diable Trig device)
                    uint trigDeviceAddr = 0;
                    // The trigger register is built as "M" plus the configured number, so
                    // TriggerAddress 100 becomes "M100" before AddressConversion turns it into the
                    // controller address.
                    AddressConversion("M" + LoggerData.TriggerAddress.ToString(), out trigDeviceAddr);
                    commInfo.LoggerSampConf.TriggeredSamplingRegister = trigDeviceAddr; //PLC sample target, range: 0~8191

                    commInfo.LoggerState = ActionOrState.Act_GetLoggerState; //不做logger類別及開始或停止的設定, 只檢查state是否ok
                    commInfo.UploadIndex = 0;
                    // Next steps: the record-mode reply triggers the controller clock read, whose
                    // reply sets beginDateTime and calls SetDriverStart.
                    PlcResource.Communication.ProcessManager.OnFinishLoggerRecordModeSettingEvent += OnFinishLoggerRecordModeSettingAct;
                    PlcResource.Communication.ProcessManager.ExeLoggerRecordModeSetting(commInfo);
                }
        }
        }
        /// <summary>
        /// Reads the flag under lockObj so callers on the UI thread see the value the communication
        /// callbacks last wrote.
        /// </summary>
        public bool IsRecording
        {
            get
            {
                lock (lockObj)
                {
                    return isRecording;
                }
            }
        }
        /// <summary>
        /// While recording, Stop only ends recording and asks for the upload; the upload completion
        /// later calls Stop again with recording false. Otherwise it checks online and capturing,
        /// raises ScopeStoping, and ends the run according to the mode.
        /// </summary>
        public void Stop()
        {
            if (IsRecording)
            {
                lock (lockObj)
                {
                    isRecording = false;
                    // The reply to this request is handled by OnFinishLoggerStateSettingAct, which
                    // starts reading the stored records.
                    PlcResource.Communication.ProcessManager.ExeLoggerStateSetting(ActionOrState.Act_StartToUploadRecords);
                }
            }
            else
            {
                if (IsTestMode == false && IsOnline == false)
                {
                    string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_UnconnectOrNotTestMode");
                    string function = UIFrameworkManager.LanguageManager.GetString("CMS_PlcOscilloscope");
                    // Warnings go to the error list through the dispatcher rather than a message
                    // box because Stop is also called from communication callbacks.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Warning,
                                                                    msg, function, this.DeviceName, "");
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                    }));
                    return;
                }

                if (IsCapturing == false)
                {
                    string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_NO_CAPTURE");
                    string function = UIFrameworkManager.LanguageManager.GetString("CMS_PlcOscilloscope");
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Warning,
                                                                    msg, function, this.DeviceName, "");
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                    }));
                    return;
                }

                this.ScopeStoping?.Invoke(this, null);
                if (IsTestMode)
                {
                    // In test mode the generator thread is aborted without waiting, and the
                    // stopped events are raised directly.
                    if (getDataThread.IsAlive)
                    {
                        getDataThread.Abort(); //非阻塞模式
                    }
                    ScopeStoped?.Invoke(this, null);
                    AutoModeStoped?.Invoke(this, null);
                }
                else
                {
                    if (oscilloscopeMode == PlcDataLoggerMode.Auto)
                    {
                        // Auto mode first stops polling and detaches the value handler, so no more
                        // points are appended once the stop request is sent.
                        PlcResource.Communication.ProcessManager.ExeLoggerUploadDeviceValue(false);
                        PlcResource.Communication.ProcessManager.OnFinishLoggerAutoModeUploadEvent -= OnFinishLoggerAutoModeUploadAct;
                    }
                    SetDriverStop();
                }
            }
        }
        /// <summary>
        /// Brings the logger back to idle: raises ScopeStoping, stops the SD worker, detaches every
        /// process-manager handler this class attaches, clears the run flags under lockObj and
        /// empties deviceBuffer. It then notifies IsOnline, which the connection handlers set just
        /// before calling it.
        /// </summary>
        public void Reset(bool isOnline)
        {
            ScopeStoping?.Invoke(this, null);

            if (SDCardThread != null)
            {
                if (SDCardThread.IsAlive)
                {
                    SDCardThread.Stop();
                }
            }

            PlcResource.Communication.ProcessManager.OnFinishSystemTimeReadEvent -= OnFinishSystemTimeReadAct;

            PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent -= OnFinishWriteSDCardAct;
            PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadEvent -= OnLoggerTriggeredUploadAct;
            PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadTimeEvent -= OnLoggerTriggeredUploadTimeAct;
            PlcResource.Communication.ProcessManager.OnFinishLoggerAutoModeUploadEvent -= OnFinishLoggerAutoModeUploadAct;
            PlcResource.Communication.ProcessManager.OnFinishLoggerAutoModeSettingEvent -= OnFinishLoggerAutoModeSettingAct;
            PlcResource.Communication.ProcessManager.OnFinishLoggerTriggeredUploadEvent -= OnFinishLoggerTriggeredUploadAct;
            PlcResource.Communication.ProcessManager.OnFinishLoggerRecordModeSettingEvent -= OnFinishLoggerRecordModeSettingAct;
            PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent -= OnFinishLoggerStateSettingAct;

            // Uses the property setters, so IsCapturing and IsAutoModeRunning raise change
            // notifications when they actually change.
            lock (PlcDataLogger.lockObj)
            {
                if (this.IsCapturing)
                {
                    this.IsCapturing = false;
                }
                this.isRecording = false;
                this.IsAutoModeRunning = false;
            }
            deviceBuffer.Clear();
            OnPropertyChanged("IsOnline");
        }
        /// <summary>
        /// Sets IsOnline from a live verification of the communication manager; if any link in the
        /// resource chain is null the logger is offline.
        /// </summary>
        public void CheckOnline()
        {
            if (PlcResource == null
              || PlcResource.Communication == null
              || PlcResource.Communication.ProcessManager == null)
            {
                isOnline = false;
            }
            else
            {
                var result = PlcResource.Communication.ProcessManager.VerifyCommgrCommunication();
                isOnline = result == PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.VERIFY_COMM_OK;
            }
            OnPropertyChanged("IsOnline");
        }
        /// <summary>
        /// One step of the SD-card write per call, and only while isSDThreadWork is true. Initial
        /// waits until capturing has stopped. Wtite closes the gate and requests the card write.
        /// After the write reply reopens the gate, Check_Completed closes it again and requests
        /// recording mode. Any other step becomes NoAction.
        /// </summary>
        private void ExeWriteSDCard()
        {
            if (isSDThreadWork == true)
            {
                switch (currentSDCardAct)
                {
                    case SDCardAction.Initial:
                        if (IsCapturing)
                        {
                            currentSDCardAct = SDCardAction.Initial;
                        }
                        else
                        {
                            currentSDCardAct = SDCardAction.Wtite;
                        }
                        break;

                    case SDCardAction.Wtite:
                        // The gate closes before the request is sent, so the worker idles until
                        // OnFinishWriteSDCardAct reopens it on the write reply.
                        isSDThreadWork = false;
                        currentSDCardAct = SDCardAction.Check_Completed;
                        PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent += OnFinishWriteSDCardAct;
                        PlcResource.Communication.ProcessManager.ExeLoggerStateSetting(ActionOrState.ActSt_WriteToMemoryCard);
                        break;

                    case SDCardAction.Check_Completed:
                        isSDThreadWork = false;
                        PlcResource.Communication.ProcessManager.ExeLoggerStateSetting(ActionOrState.ActSt_RecordingMode);
                        break;

                    case SDCardAction.NoAction:
                    default:
                        currentSDCardAct = SDCardAction.NoAction;
                        break;
                }
            }
        }

        /// <summary>
        /// Disables the UI, stops an active recording, and starts the worker at the first step with
        /// a 50 ms period; the worker then waits until capturing has stopped before writing.
        /// </summary>
        public void WriteSDCard()
        {
            IsEnableUIChanged?.Invoke(false);
            if (isRecording)
            {
                PlcResource.Communication.ProcessManager.ExeLoggerStateSetting(ActionOrState.ActSt_Stop);
            }
            currentSDCardAct = SDCardAction.Initial;
            SDCardThread.WaitMinisecond = WAIT_MINISECOND_BASE;
            isSDThreadWork = true;
            SDCardThread.Start();
        }
        /// <summary>
        /// Detaches itself before anything else so each Start receives this reply once. Success
        /// raises ScopeStarted and begins polling; failure drops the prepared buffers and warns.
        /// </summary>
        private void OnFinishLoggerAutoModeSettingAct(ResultStatus result)
        {
            PlcResource.Communication.ProcessManager.OnFinishLoggerAutoModeSettingEvent -= OnFinishLoggerAutoModeSettingAct;
            if (result == ResultStatus.Success)
            {
                ScopeStarted?.Invoke(this, null);
                SetDriverStart();
            }
            else
            {
                deviceBuffer.Clear();
                string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_LoggerAutoModeSettingFailed");
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
            }
        }

        /// <summary>
        /// On success the controller clock is read next, so that record timestamps can be measured
        /// from the controller's own start time rather than the PC clock.
        /// </summary>
        private void OnFinishLoggerRecordModeSettingAct(ResultStatus result)
        {
            PlcResource.Communication.ProcessManager.OnFinishLoggerRecordModeSettingEvent -= OnFinishLoggerRecordModeSettingAct;
            if (result == ResultStatus.Success)
            {
                PlcResource.Communication.ProcessManager.OnFinishSystemTimeReadEvent += OnFinishSystemTimeReadAct;
                PlcResource.Communication.ProcessManager.ExeControllerReadSystemTime();//先做PLC時間讀取, 再觸發LoggerState = ActionOrState.Start;
            }
            else
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_LoggerRecordModeSettingFailed");
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
            }
        }
        /// <summary>
        /// Builds beginDateTime from the controller clock fields, then starts recording through
        /// SetDriverStart. Each field is formatted as two hex digits and parsed as decimal.
        /// </summary>
        private void OnFinishSystemTimeReadAct(string responseMessage, SystemTimeInfo timeInfo, ResultStatus status)
        {
            PlcResource.Communication.ProcessManager.OnFinishSystemTimeReadEvent -= OnFinishSystemTimeReadAct;
            if (status == ResultStatus.Success)
            {
                // For example, a Month field of 0x12 formats as "12" and parses to 12. The year is
                // prefixed with "20" before parsing, and a digit above 9 makes int.Parse throw.
                int year = int.Parse("20" + timeInfo.Year.ToString("X2"));
                int month = int.Parse(timeInfo.Month.ToString("X2"));
                int day = int.Parse(timeInfo.Date.ToString("X2"));
                int hour = int.Parse(timeInfo.Hour.ToString("X2"));
                int minute = int.Parse(timeInfo.Minute.ToString("X2"));
                int second = int.Parse(timeInfo.Second.ToString("X2"));
                beginDateTime = new DateTime(year, month, day, hour, minute, second);

                ScopeStarted?.Invoke(this, null);
                SetDriverStart();
            }
            else
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_LoggerRecordModeSettingFailed");
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
            }
        }

        /// <summary>
        /// Empties every chart channel, hides the measuring line if a view is open, and marks that
        /// no data is held.
        /// </summary>
        public void Clear()
        {
            this.deviceDataXyOscilloscope.ClearAllChannelsData();
            if (oscilloscopeView != null)
            {
                oscilloscopeView.ShowMeasuringLine(false);
            }
            this.IsContainData = false;
        }
        /// <summary>
        /// Test-mode generator. Sequences used by the group are collected, and a background thread
        /// appends one point per loop, with X equal to elapsed time, for a million iterations
        /// spaced about 1 ms apart. The stopped events are then raised.
        /// </summary>
        private void GetData()
        {
            List<XySequence<TimeSpan, double>> seqList = new List<XySequence<TimeSpan, double>>();
            // Lazy query, evaluated again on each Contains call; channels without a sequence
            // contribute a null name.
            var inUseNames = channelGroup.DeviceChannels.Select(channel => channel.SourceSequence?.Name);//sequence names of channels in use

            for (int j = 0; j < deviceSequences.Count(); j++)
            {
                if (inUseNames.Contains(deviceSequences[j].Name))//skip sequences not in use
                {
                    seqList.Add(deviceSequences[j]);
                }
            }

            getDataThread = new Thread(() =>
            {
                int A = 256;

                DateTime start = DateTime.Now;
                for (int i = 0; i < 1000000; i++)
                {
                    // Two sums of cosines with A as the divisor; at i = 0, yVal1 is 2 +
                    // 3·cos(-π/6) + 0 ≈ 4.598, and yVal2 is 1 + 2·cos(-π/6) + 0 ≈ 2.732.
                    double yVal1 = 2 + 3 * Math.Cos(Math.PI * 100 * i / A - Math.PI / 6) + 1.5 * Math.Cos(Math.PI * 150 * i / A + Math.PI / 2);
                    double yVal2 = 1 + 2 * Math.Cos(Math.PI * 66 * i / A - Math.PI / 6) + 4.5 * Math.Cos(Math.PI * 198 * i / A + Math.PI / 2);

                    TimeSpan subT = DateTime.Now - start;
                    // Even-positioned sequences share yVal1 and odd ones share yVal2. Each later
                    // sequence gets the previous value times -1.1, so at i = 0 the first three
                    // even sequences plot about 4.598, -5.058 and 5.564.
                    for (int j = 0; j < seqList.Count; j = j + 2)
                    {
                        seqList[j].Append(subT, yVal1);
                        yVal1 *= -1.1;
                    }

                    for (int j = 1; j < seqList.Count; j = j + 2)
                    {
                        seqList[j].Append(subT, yVal2);
                        yVal2 *= -1.1;
                    }

                    // Blocks for about 1 ms; the loop keeps no fixed rate beyond this.
                    SpinWait.SpinUntil(() => false, 1);
                }

                // Raised from the generator thread once all iterations finish, which clears
                // IsCapturing through the handlers.
                ScopeStoped?.Invoke(this, null);
                AutoModeStoped?.Invoke(this, null);
            });
            getDataThread.IsBackground = true;
            getDataThread.Start();
        }

        #region Oscilloscope Method

        /// <summary>
        /// Keeps the tree node for error-list entries and view content ids, and opens the view on
        /// double-click.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            treeNodeItem = sourceNode;
            sourceNode.DoubleClick = OnShowOscilloscopeView;
            sourceNode.Key = "CMS_OSCILLOSCOPE_PLC_DATA_LOGGER";
        }

        /// <summary>
        /// Creates the view the first time it is needed and otherwise only shows it. Creation
        /// rebinds the sequence pool to the chart and to the channels, refreshes IsOnline, and
        /// hooks the close handler that stops capture and releases the sequences.
        /// </summary>
        protected void OnShowOscilloscopeView()
        {
            if (oscilloscopeView == null)
            {
                // Binds each chart channel to the pool sequence at the same index, up to the
                // smaller of the two counts.
                int count = deviceSequences.Count() < deviceDataXyOscilloscope.Channels.Count() ? deviceSequences.Count() : deviceDataXyOscilloscope.Channels.Count();
                for (int index = 0; index < count; index++)
                {
                    deviceDataXyOscilloscope.Channels.ElementAt(index).Sequence = deviceSequences[index];
                }

                count = deviceSequences.Count() < channelGroup.ChannelNumber ? deviceSequences.Count() : channelGroup.ChannelNumber;
                for (int index = 0; index < count; index++)
                {
                    channelGroup.GetDeviceChannel(index).SourceSequence = deviceSequences[index];
                }
                CheckOnline();
                PlcDataLoggerViewModel viewModel = new PlcDataLoggerViewModel(this);
                PlcDataLoggerView view = new PlcDataLoggerView(viewModel, oscilloscopeInformation.LoggerMaxChannelNumber);
                view.DataContext = viewModel;
                oscilloscopeView = view;
                if (treeNodeItem != null)
                {
                    viewModel.ContentId = treeNodeItem.ContentId;
                }
                viewModel.AdjustLang();

                // On close, a running capture is given 200 ms to end by itself, stopped if still
                // running, and then every process-manager handler is detached. The handler then
                // clears the pool, unbinds the chart and channels, and disposes the view so the
                // next open builds a new one.
                viewModel.Closed += (sender, e) =>
                {
                    if (IsCapturing)
                    {
                        SpinWait.SpinUntil(() => false, 200);
                        if (IsCapturing) //repeat stop
                        {
                            Stop();
                            SpinWait.SpinUntil(() => false, 50);
                        }

                        deviceBuffer.Clear();

                        PlcResource.Communication.ProcessManager.OnFinishSystemTimeReadEvent -= OnFinishSystemTimeReadAct;
                        PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent -= OnFinishWriteSDCardAct;
                        PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadEvent -= OnLoggerTriggeredUploadAct;
                        PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadTimeEvent -= OnLoggerTriggeredUploadTimeAct;
                        PlcResource.Communication.ProcessManager.OnFinishLoggerAutoModeUploadEvent -= OnFinishLoggerAutoModeUploadAct;
                        PlcResource.Communication.ProcessManager.OnFinishLoggerAutoModeSettingEvent -= OnFinishLoggerAutoModeSettingAct;
                        PlcResource.Communication.ProcessManager.OnFinishLoggerTriggeredUploadEvent -= OnFinishLoggerTriggeredUploadAct;
                        PlcResource.Communication.ProcessManager.OnFinishLoggerRecordModeSettingEvent -= OnFinishLoggerRecordModeSettingAct;
                        PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent -= OnFinishLoggerStateSettingAct;
                        lock (PlcDataLogger.lockObj)
                        {
                            this.isRecording = false;
                            this.IsCapturing = false;
                            this.IsContainData = true;
                            this.IsAutoModeRunning = false;
                        }
                    }

                    //清除所有Sequence中資料
                    for (int index = 0; index < deviceSequences.Count(); index++)
                    {
                        // Clears the data in every pool sequence, including ones no channel uses.
                        deviceSequences[index].Clear();
                    }

                    //將所有Sequence歸還
                    for (int index = 0; index < deviceDataXyOscilloscope.Channels.Count(); index++)
                    {
                        deviceDataXyOscilloscope.Channels.ElementAt(index).Sequence = null;
                    }

                    //將所有Channel的Sequence歸還
                    for (int index = 0; index < channelGroup.ChannelNumber; index++)
                    {
                        channelGroup.GetDeviceChannel(index).SourceSequence = null;
                    }

                    // Setting the field to null makes the next OnShowOscilloscopeView build a new
                    // view.
                    oscilloscopeView.Dispose();
                    oscilloscopeView = null;
                    this.IsContainData = false;
                };
            }

            var viewModelTemp = oscilloscopeView.DataContext as PlcDataLoggerViewModel;
            // The panel is added only when the layout does not already hold this view model;
            // otherwise the existing panel is activated.
            if (UIFrameworkManager.LayoutManager.Layouts.Contains(viewModelTemp) == false)
            {
                UIFrameworkManager.LayoutManager.AddDocumentPanel(oscilloscopeView, true);
            }
            else
            {
                viewModelTemp.IsActive = true;
            }
        }
        /// <summary>
        /// Opens or focuses the view first, so the variables added through the selection window
        /// appear in a visible view.
        /// </summary>
        public void OnAddVariableToDataLogger(List<VariableModel> selectedVars)
        {
            OnShowOscilloscopeView();
            AddVariableBySelectWindow(selectedVars);
        }
        /// <summary>
        /// Writes the project XML. The working group is first written back into the manager, so
        /// unsaved edits are included. Then the mode, the current group name, every group and the
        /// LoggerData element are added. Exceptions are shown in a message box and not rethrown.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            try
            {
                ModifyChannelGroup();
                source.Add(new XAttribute(nameof(OscilloscopeMode), oscilloscopeMode));

                source.Add(new XAttribute("ChannelGroupName", ChannelGroup.Name));
                channelGroupManager.AppendXmlCustomizeGroup(source);

                XElement xeLoggerData = new XElement(nameof(LoggerData));
                loggerData.AppendXml(xeLoggerData);
                source.Add(xeLoggerData);
            }
            catch (Exception ex)
            {
                string msg = ex.ToString();
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
            }
        }
        /// <summary>
        /// Reads what AppendXml writes. The groups are loaded, then the named group (or "Default_1"
        /// if no name is stored) is copied into the working group. Mode and logger data follow, and
        /// the sampling number is clamped for the three series with a 16384-point limit.
        /// </summary>
        public override void ParserXml(XElement source)
        {
            try
            {
                channelGroupManager.LoadXmlCustomizeGroup(source);
                //Load initial settings and contents.
                PlcChannelGroup channelGroup = channelGroupManager.GetChannelGroup("Default_1");
                // The stored group name overrides the default; if that name is not found, the
                // result is null and the working group is left unchanged.
                XAttribute chgName = source.Attribute("ChannelGroupName");
                if (chgName != null)
                {
                    channelGroup = channelGroupManager.GetChannelGroup(chgName.Value);
                }
                if (channelGroup != null)
                {
                    LoadChannelGroup(channelGroup);
                }

                XAttribute xmlMode = source.Attribute(nameof(OscilloscopeMode));
                if (xmlMode != null)
                {
                    OscilloscopeMode = (PlcDataLoggerMode)Enum.Parse(typeof(PlcDataLoggerMode), xmlMode.Value);
                }

                XElement xeLoggerData = source.Element(nameof(LoggerData));
                if (xeLoggerData != null)
                {
                    // ParseXml receives the current LoggerData and its result is loaded back into
                    // it, so the same object stays bound to the view and handlers.
                    LoggerData.Load(PlcLoggerData.ParseXml(xeLoggerData, LoggerData));
                    // Clamping example: a stored 20000 becomes 16384. With 3 channels the
                    // per-channel maximum is 16384 / 3 = 5461; with 12 channels the divisor is
                    // capped at 10, giving 1638; with none it stays 16384.
                    if (oscilloscopeInformation?.ProductSeries == "DVP"
                    && LoggerData.SamplingNumber > 16384)
                    {
                        LoggerData.SamplingNumber = 16384;
                        int channelCount = channelGroup.DeviceChannels.Count();
                        if (channelCount > 10)
                        {
                            channelCount = 10;
                        }
                        if (channelCount == 0)
                        {
                            LoggerData.PerChannelMaxSamplingNumber = LoggerData.SamplingNumber;
                        }
                        else
                        {
                            LoggerData.PerChannelMaxSamplingNumber = LoggerData.SamplingNumber / channelCount;
                        }
                    }
                    else if (oscilloscopeInformation?.ProductSeries == "AS200"
                        && LoggerData.SamplingNumber > 16384)
                    {
                        LoggerData.SamplingNumber = 16384;
                        int channelCount = channelGroup.DeviceChannels.Count();
                        if (channelCount > 10)
                        {
                            channelCount = 10;
                        }
                        if (channelCount == 0)
                        {
                            LoggerData.PerChannelMaxSamplingNumber = LoggerData.SamplingNumber;
                        }
                        else
                        {
                            LoggerData.PerChannelMaxSamplingNumber = LoggerData.SamplingNumber / channelCount;
                        }
                    }
                }
                // This series is clamped after the LoggerData block, so it also applies when the
                // XML carried no logger data.
                if (oscilloscopeInformation?.ProductSeries == "AS100"
                    && LoggerData.SamplingNumber > 16384)
                {
                    LoggerData.SamplingNumber = 16384;
                    int channelCount = channelGroup.DeviceChannels.Count();
                    if (channelCount > 10)
                    {
                        channelCount = 10;
                    }
                    if (channelCount == 0)
                    {
                        LoggerData.PerChannelMaxSamplingNumber = LoggerData.SamplingNumber;
                    }
                    else
                    {
                        LoggerData.PerChannelMaxSamplingNumber = LoggerData.SamplingNumber / channelCount;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.ToString();
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
            }
        }

        /// <summary>
        /// Builds the project structure: the working group is written back first, the mode enum is
        /// converted through its integer value, and each group carries its logger data. On an
        /// exception, whatever was filled so far is returned after a message.
        /// </summary>
        public override object GetLatestProjectStructure()
        {
            Project_DataLogger dataLogger = new Project_DataLogger();
            try
            {
                ModifyChannelGroup();
                dataLogger.OscilloscopeMode = (PelreLin.DranoVel.ProjectFile.Latest.PlcDataLoggerMode)(int)OscilloscopeMode;
                dataLogger.ChannelGroupName = ChannelGroup.Name;

                foreach (var group in ChannelGroups)
                {
                    Project_ChannelGroup projectChannelGroup = PlcChannelGroup.GetLatestProjectStructure(group);

                    var projectLg = channelGroupManager.GetLatestLoggerDataProjectStructure(projectChannelGroup);
                    projectChannelGroup.ProjectLoggerData = projectLg;
                    dataLogger.ProjectChannelGroupList.Add(projectChannelGroup);
                }

                return dataLogger;
            }
            catch (Exception ex)
            {
                MessageBoxService.Show(ex.ToString(), "Get Data Logger Project Structure ", "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return dataLogger;
            }
        }
        /// <summary>
        /// Loads a project structure. Returns early when there is no logger or no groups. The
        /// groups are loaded into the manager, unsupported devices are reported as warnings, and
        /// the chosen group is copied into the working group. Logger data is then loaded and
        /// clamped to the 16384-point limit for two of the series.
        /// </summary>
        public override void LoadProjectStructure(Project_Device projectDevice)
        {
            if (projectDevice.DataLogger == null)
            {
                return;
            }
            try
            {
                List<Project_ChannelGroup> channelGroups = projectDevice.DataLogger.ProjectChannelGroupList;
                if (channelGroups.Any() == false)
                {
                    return;
                }

                // CheckDispAddress is passed in so each loaded channel can decide whether its
                // trace is labelled with its address.
                channelGroupManager.LoadProjectStructureCustomizeGroup(channelGroups, CheckDispAddress);

                // "Default_1" is the fallback; a non-empty stored group name replaces it, and if
                // neither matches the result is null.
                Project_ChannelGroup projectChannelGroup = channelGroups.FirstOrDefault(s => string.Equals(s.Name, "Default_1"));
                if (!string.IsNullOrEmpty(projectDevice.DataLogger.ChannelGroupName))
                {
                    projectChannelGroup = channelGroups.FirstOrDefault(s => s.Name == projectDevice.DataLogger.ChannelGroupName);
                }

                OscilloscopeMode = (PlcDataLoggerMode)(int)projectDevice.DataLogger.OscilloscopeMode;

                // Parsed only to collect the channels that could not be restored; each one becomes
                // a warning in the build error list.
                PlcChannelGroup channelGroup = PlcChannelGroup.LoadProjectStructure(projectChannelGroup, out List<PlcDeviceChannel> emptyDevices);
                channelGroup.UpdateShowAddress(CheckDispAddress);
                foreach (PlcDeviceChannel device in emptyDevices)
                {
                    string strMsg = device.VariableItem.TotalPath + " => " + UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_NOTSUPPORTED") + " "
                                    + device.VariableItem.DataTypeText + " " + UIFrameworkManager.LanguageManager.GetString("BOP_Monitor");
                    string function = this.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_PLC_DATA_LOGGER");
                    UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Warning,
                                                                strMsg, UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_PLC_DATA_LOGGER"), function, "");
                }
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);

                // When a name is stored, the manager's copy of that group replaces the freshly
                // parsed one before loading.
                if (!string.IsNullOrEmpty(projectDevice.DataLogger.ChannelGroupName))
                {
                    channelGroup = channelGroupManager.GetChannelGroup(projectDevice.DataLogger.ChannelGroupName);
                }
                LoadChannelGroup(channelGroup);

                if (projectChannelGroup.ProjectLoggerData != null)
                {
                    LoggerData.Load(PlcLoggerData.LoadProjectStructure(projectChannelGroup.ProjectLoggerData, LoggerData));
                }

                // Here the channel count comes from the working group field after
                // LoadChannelGroup, and the divisor is capped at 10 as in ParserXml.
                if (oscilloscopeInformation?.ProductSeries == "AS200"
                    && LoggerData.SamplingNumber > 16384)
                {
                    LoggerData.SamplingNumber = 16384;
                    int channelCount = this.channelGroup.DeviceChannels.Count();
                    if (channelCount > 10)
                    {
                        channelCount = 10;
                    }
                    if (channelCount == 0)
                    {
                        LoggerData.PerChannelMaxSamplingNumber = LoggerData.SamplingNumber;
                    }
                    else
                    {
                        LoggerData.PerChannelMaxSamplingNumber = LoggerData.SamplingNumber / channelCount;
                    }
                }
                else if (oscilloscopeInformation?.ProductSeries == "AS100"
                    && LoggerData.SamplingNumber > 16384)
                {
                    LoggerData.SamplingNumber = 16384;
                    int channelCount = this.channelGroup.DeviceChannels.Count();
                    if (channelCount > 10)
                    {
                        channelCount = 10;
                    }
                    if (channelCount == 0)
                    {
                        LoggerData.PerChannelMaxSamplingNumber = LoggerData.SamplingNumber;
                    }
                    else
                    {
                        LoggerData.PerChannelMaxSamplingNumber = LoggerData.SamplingNumber / channelCount;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = ex.ToString();
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
            }
        }

        #endregion Oscilloscope Method

        #region Device Data Method

        private void GetOscillosopeInformation()
        {
            oscilloscopeInformation = new PlcOscilloscopeInformation(deviceResource);
        }

        /// <summary>
        /// Pushes description, enable state, Y-axis flag, colour, line style and trace label from
        /// each channel to the chart channel found by its sequence name; channels without a
        /// sequence are skipped.
        /// </summary>
        public void LoadChannelSetting(PlcChannelGroup channelGroup)
        {
            if (deviceDataXyOscilloscope == null)
            {
                return;
            }

            for (int index = 0; index < channelGroup.ChannelNumber; index++)
            {
                PlcDeviceChannel device = channelGroup.DeviceChannels.ElementAt(index);
                if (device.SourceSequence != null)
                {
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).Description = device.Description;
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).IsEnable = device.IsEnable;
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).IsShowYAxis = device.IsShowYAxis;
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).Color = device.Color;
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).LineThickness = device.LineThickness;
                    deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).LineType = device.LineType;

                    if (device.VariableItem.Name == string.Empty && device.VariableItem.IsShowAddress)
                    {
                        deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).Sequence.TargetName = device.VariableItem.Address;
                    }
                    else
                    {
                        deviceDataXyOscilloscope.GetChannelBySeqName(device.SourceSequence.Name).Sequence.TargetName = device.VariableItem.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Imports settings from an INI file. The chart is reset, the default group loaded and Auto
        /// mode set. Each parameter read is range-checked before it goes into LoggerData. Then each
        /// listed channel whose address and type pass the checks is added, and the result is
        /// written back into the manager. Returns false only when a section is absent.
        /// </summary>
        public bool Migrate(string filePath)
        {
            IniManager ini = new IniManager(filePath);
            string[] paraSes = ini.GetSection(INI_PARA_SECTION);
            string[] chanSes = ini.GetSection(INI_CHAN_SECTION);
            if (paraSes == null || chanSes == null)
            {
                return false;
            }

            // Starts from an empty chart and the default group so imported channels are not added
            // to whatever group was active.
            Clear();
            channelGroupManager.Initialize();
            LoadChannelGroup("Default_1");
            savingSetting = new LoggerCaptureSetting();
            savingSetting.ChannelGroup = channelGroup;
            OscilloscopeMode = PlcDataLoggerMode.Auto;
            savingSetting.LoggerMode = PlcDataLoggerMode.Auto;

            //SteFile data
            int period = 1;
            string triggerAddr = "M0";
            int sampleDot = 1;
            int useRingBuffer = 0;
            int sampleChannels = 0;


            // Each line is split on '=' only to find its key; the value is then read again through
            // ReadIniFile with a default, so an unparsable value keeps the starting default.
            for (int stars = 0; stars < paraSes.Length; stars++)
            {
                string[] str = paraSes[stars].Split('=');
                if (str == null || str.Length < 1)
                {
                    continue;
                }

                string kind = str[0];

                switch (kind)
                {
                    case "SamplePeriod":
                        string strPeriod = ini.ReadIniFile(INI_PARA_SECTION, kind, "1");
                        if (int.TryParse(strPeriod, out int periodTemp))
                        {
                            period = periodTemp;
                        }
                        break;

                    case "TriggeredSamplingRegister":
                        triggerAddr = ini.ReadIniFile(INI_PARA_SECTION, kind, "M0");
                        break;

                    case "SamplePoints":
                        string strDot = ini.ReadIniFile(INI_PARA_SECTION, kind, "1");
                        if (int.TryParse(strDot, out int sampleDotTemp))
                        {
                            sampleDot = sampleDotTemp;
                        }
                        break;

                    case "UseRingBuffer":
                        string strMode = ini.ReadIniFile(INI_PARA_SECTION, kind, "0");
                        if (int.TryParse(strMode, out int useRingBufferTemp))
                        {
                            useRingBuffer = useRingBufferTemp;
                        }
                        break;
                }
            }

            string strSampleChannels = ini.ReadIniFile(INI_CHAN_SECTION, "SampleSrcTotal_V2", "0");
            if (int.TryParse(strSampleChannels, out int sampleChannels_temp))
            {
                sampleChannels = sampleChannels_temp;
            }
            if (sampleChannels > oscilloscopeInformation.LoggerMaxChannelNumber) { sampleChannels = oscilloscopeInformation.LoggerMaxChannelNumber; }

            PlcLoggerData tempData = new PlcLoggerData(oscilloscopeInformation);
            // Period 0 means triggered sampling, stored with period 1; 1 to 65535 is used as the
            // timing period; any other value falls back to timing with period 1.
            if (period == 0)
            {
                tempData.SamplingType = LoggerSamplingType.Trigger;
                tempData.SamplingPeriod = 1;
            }
            else if (period >= 1 && period <= 65535)
            {
                tempData.SamplingType = LoggerSamplingType.Timing;
                tempData.SamplingPeriod = period;
            }
            else
            {
                tempData.SamplingType = LoggerSamplingType.Timing;
                tempData.SamplingPeriod = 1;
            }

            //TriggerAddress Check
            if (addressManager?.IsValidAddress(triggerAddr) == true)
            {
                // Only an "M" address with a number from 0 to 8191 is kept, so "M100" gives 100
                // while "M9000", "D5" or an address that fails validation gives 0.
                char[] CharArray = triggerAddr.ToCharArray();
                if (CharArray.Length != 0 && CharArray[0] == 'M')
                {
                    triggerAddr = triggerAddr.Remove(0, 1);
                    int mValue = 0;

                    if (int.TryParse(triggerAddr, out mValue))
                    {
                        if (mValue >= 0 && mValue <= 8191)
                        {
                            tempData.TriggerAddress = mValue;
                        }
                        else
                        {
                            tempData.TriggerAddress = 0;
                        }
                    }
                    else
                    {
                        tempData.TriggerAddress = 0;
                    }
                }
                else
                {
                    tempData.TriggerAddress = 0;
                }
            }
            else
            {
                tempData.TriggerAddress = 0;
            }

            //SamplePoints Check!
            string sSeries = "DVP";
            // With no information or an empty series, the first series label in the switch below
            // is used; an unrecognised series leaves tempData's sampling defaults unchanged.
            if (oscilloscopeInformation != null
                && oscilloscopeInformation.ProductSeries != "")
            {
                sSeries = oscilloscopeInformation.ProductSeries;
            }

            switch (sSeries)
            {
                case "DVP":
                    // Out-of-range sample points become 1; the per-channel limit divides the
                    // series total by the channel count, so 16384 over 5 channels gives 3276.
                    if (sampleDot < 1 || sampleDot > 16384) { tempData.SamplingNumber = 1; } else { tempData.SamplingNumber = sampleDot; }
                    if (sampleChannels == 0) { tempData.PerChannelMaxSamplingNumber = 16384; } else { tempData.PerChannelMaxSamplingNumber = 16384 / sampleChannels; }
                    break;

                case "AS100":
                    if (sampleDot < 1 || sampleDot > 16384) { tempData.SamplingNumber = 1; } else { tempData.SamplingNumber = sampleDot; }
                    if (sampleChannels == 0) { tempData.PerChannelMaxSamplingNumber = 16384; } else { tempData.PerChannelMaxSamplingNumber = 16384 / sampleChannels; }
                    break;

                case "AS200":
                    if (sampleDot < 1 || sampleDot > 16384) { tempData.SamplingNumber = 1; } else { tempData.SamplingNumber = sampleDot; }
                    if (sampleChannels == 0) { tempData.PerChannelMaxSamplingNumber = 16384; } else { tempData.PerChannelMaxSamplingNumber = 16384 / sampleChannels; }
                    break;

                case "AS300":
                    if (sampleDot < 1 || sampleDot > 32768) { tempData.SamplingNumber = 1; } else { tempData.SamplingNumber = sampleDot; }
                    if (sampleChannels == 0) { tempData.PerChannelMaxSamplingNumber = 32768; } else { tempData.PerChannelMaxSamplingNumber = 32768 / sampleChannels; }
                    break;
            }

            //UseRingBuffer
            if (useRingBuffer == 0)
            {
                // 0 selects stopping when full; any other value selects continuous sampling.
                tempData.SampledMode = LoggerSampledMode.Stop;
            }
            else
            {
                tempData.SampledMode = LoggerSampledMode.Continue;
            }

            // Loaded into the existing LoggerData so bindings stay valid, and the same object
            // becomes the saved setting.
            LoggerData.Load(tempData);
            savingSetting.LoggerData = LoggerData;

            //DAR file data
            for (int stars = 0; stars < sampleChannels; stars++)
            {
                // The word key is tried first and the bit key only when the word key is absent; a
                // bit entry later forces the data type to BOOL.
                bool bitWord = false;
                string word = ini.ReadIniFile(INI_CHAN_SECTION, "SampleSrcWordNo" + stars.ToString(), "Null");
                if (word != "Null")
                {
                    bitWord = false;
                }
                else
                {
                    word = ini.ReadIniFile(INI_CHAN_SECTION, "SampleSrcBitNo" + stars.ToString(), "Null");
                    if (word != "Null")
                    {
                        bitWord = true;
                    }
                }
                if (word == "Null") { continue; }
                string[] devInfo = word.Split(',');
                // Entries that do not split into exactly three comma-separated parts are skipped.
                if (devInfo.Length != 3) { continue; }//aliasWord, device, sampleTypeToStr

                //Device Check
                if (addressManager?.IsValidAddress(devInfo[1]) != true)
                {
                    continue;
                }
                //Data Type
                var dataType = typeStrToBaseType(devInfo[2]);
                if (dataType == null)
                {
                    continue;
                }
                if (bitWord == true)
                {
                    dataType = new ElementaryType(ElementaryDataType.BOOL);
                }

                //Address
                string deviceAddr = "";
                BitType bitType = new BitType();
                WordType wordType = new WordType();
                BitWordType bitWordType = BitWordType.WORD;
                BitDwordType bitDwordType = BitDwordType.DWORD;

                AddressInfo addrInfo;
                // The size unit decides the address kind and the bit, word or dword type; units
                // outside X, XW, XD and W are skipped.
                if (addressManager.TryGetAddressInfoInTag(devInfo[1], out addrInfo) == true)
                {
                    //SFC B has no differences between bit type and bitword type.
                    switch (addrInfo.SizeUnit)
                    {
                        case SizeUnit.X:
                            deviceAddr = "X";
                            break;

                        case SizeUnit.XW:
                            switch (dataType.DataType)
                            {
                                case ElementaryDataType.BOOL:
                                    bitWordType = BitWordType.BOOL; break;

                                case ElementaryDataType.INT:
                                    bitWordType = BitWordType.WORD; break;
                            }
                            deviceAddr = "XW";
                            break;

                        case SizeUnit.XD:
                            switch (dataType.DataType)
                            {
                                case ElementaryDataType.BOOL:
                                    bitDwordType = BitDwordType.BOOL; break;

                                case ElementaryDataType.REAL:
                                    bitDwordType = BitDwordType.DWORD; break;
                            }
                            deviceAddr = "XD";
                            break;

                        case SizeUnit.W:
                            switch (dataType.DataType)
                            {
                                case ElementaryDataType.INT:
                                    wordType = WordType.WORD; break;

                                case ElementaryDataType.REAL:
                                    wordType = WordType.REAL; break;

                                case ElementaryDataType.DINT:
                                    wordType = WordType.DWORD; break;
                            }
                            deviceAddr = "W";
                            break;

                        default: deviceAddr = ""; break;
                    }

                    if (deviceAddr == "")
                    {
                        continue;
                    }
                    // An empty alias becomes a variable whose worksheet type is Pou with no source
                    // path; a named alias becomes a Plc variable under the default tag table.
                    MainWorkSheetType mainWorkSheetType = MainWorkSheetType.Plc;
                    if (devInfo[0] == "")
                    {
                        mainWorkSheetType = MainWorkSheetType.Pou;
                    }

                    VariableItem mVariableItem = new VariableItem(devInfo[0], dataType, PelreLin.DranoVel.Tag.VarScope.Local, true, mainWorkSheetType);
                    if (devInfo[0] == "")
                    {
                        mVariableItem.SourcePath = "";
                    }
                    else
                    {
                        mVariableItem.SourcePath = UIFrameworkManager.LanguageManager.GetString("PRG_DEFAULT_TAG_TABLE");
                    }
                    mVariableItem.Address = devInfo[1];
                    mVariableItem.BitType = bitType;
                    mVariableItem.WordType = wordType;
                    mVariableItem.BitWordType = bitWordType;
                    mVariableItem.BitDwordType = bitDwordType;
                    mVariableItem.SizeUnit = deviceAddr;
                    mVariableItem.Comment = "";
                    // AddVariable does not apply the channel limit, but sampleChannels was capped
                    // at LoggerMaxChannelNumber above.
                    AddVariable(mVariableItem);
                }
            }
            // Writes the working group and logger data back into the manager, so the import
            // persists with the project.
            ModifyChannelGroup();

            return true;
        }
        /// <summary>
        /// Reads a file in the layout SaveToFile writes. The groups, the mode and the logger data
        /// are restored and become the saved setting. Then the stored chart sequences replace the
        /// pool entries one by one, and the data and styles are shown.
        /// </summary>
        public void LoadFromFile(string filePath)
        {
            Clear();

            var element = XElement.Load(filePath);

            // All group data sits under the channel-group element, not at the root; the chart data
            // sits in the sibling "Scope" element.
            XElement cgRoot = element.Element(CHANNELGROUPS_XML_NODE_NAME);
            channelGroupManager.LoadXmlCustomizeGroup(cgRoot);
            PlcChannelGroup channelGroup = channelGroupManager.GetChannelGroup("Default_1");
            XAttribute chgName = cgRoot.Attribute("ChannelGroupName");
            if (chgName != null)
            {
                channelGroup = channelGroupManager.GetChannelGroup(chgName.Value);
            }

            savingSetting = new LoggerCaptureSetting();
            if (channelGroup != null)
            {
                LoadChannelGroup(channelGroup);
                savingSetting.ChannelGroup = channelGroup;
            }
            XAttribute xmlMode = cgRoot.Attribute(nameof(OscilloscopeMode));
            if (xmlMode != null)
            {
                OscilloscopeMode = (PlcDataLoggerMode)Enum.Parse(typeof(PlcDataLoggerMode), xmlMode.Value);
                savingSetting.LoggerMode = OscilloscopeMode;
            }

            XElement xeLoggerData = cgRoot.Element(nameof(LoggerData));
            if (xeLoggerData != null)
            {
                LoggerData.Load(PlcLoggerData.ParseXml(xeLoggerData, LoggerData));
                savingSetting.LoggerData = LoggerData;
            }

            // Only as many sequences are taken as the loaded group has channels, so with 3
            // channels only the first 3 pool entries are swapped.
            XyOscilloscope xyOs = XyOscilloscope.ParseXml(element.Element("Scope"));
            for (int index = 0; index < xyOs.MaxChannelNumber; index++)
            {
                if (index >= channelGroup.ChannelNumber)
                {
                    break;
                }
                XySequence<TimeSpan, double> oldSeq = deviceSequences[index];
                deviceSequences[index] = xyOs.Channels.ElementAt(index).Sequence as XySequence<TimeSpan, double>;
                deviceDataXyOscilloscope.Channels.ElementAt(index).Sequence = deviceSequences[index];
                channelGroup.GetDeviceChannel(index).SourceSequence = deviceSequences[index];
                // The replaced pool sequence is disposed after the chart and the channel point at
                // the loaded one.
                oldSeq.Dispose();
            }
            IsContainData = true;
            if (oscilloscopeView != null)
            {
                oscilloscopeView.ZoomFit();
            }
            LoadChannelSetting(channelGroup);
        }
        /// <summary>
        /// Writes the copy taken at the last Start, Migrate or LoadFromFile. The copy's group is
        /// first added to or updated in the manager. Then the mode, group name, all groups and
        /// logger data go under the channel-group element, followed by the chart data in "Scope".
        /// </summary>
        public void SaveToFile(string filePath)
        {
            if (savingSetting == null)
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("PRG_AddressUsageIsntUsed");
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }

            // The group is updated in place when its name already exists and added as a new group
            // otherwise.
            if (channelGroupManager.ContainChannelGroup(savingSetting.ChannelGroup.Name))
            {
                channelGroupManager.Modify(savingSetting.ChannelGroup, savingSetting.LoggerData);
            }
            else
            {
                channelGroupManager.Add(savingSetting.ChannelGroup, savingSetting.LoggerData);
            }

            var root = new XElement(NODE_NAME);
            var channelGroupRoot = new XElement(CHANNELGROUPS_XML_NODE_NAME);
            channelGroupRoot.Add(new XAttribute(nameof(OscilloscopeMode), savingSetting.LoggerMode));
            channelGroupRoot.Add(new XAttribute("ChannelGroupName", savingSetting.ChannelGroup.Name));
            channelGroupManager.AppendXmlCustomizeGroup(channelGroupRoot);

            XElement xeLoggerData = new XElement(nameof(LoggerData));
            savingSetting.LoggerData.AppendXml(xeLoggerData);
            channelGroupRoot.Add(xeLoggerData);

            var scope = new XElement("Scope");
            deviceDataXyOscilloscope.AppendXml(scope);

            root.Add(channelGroupRoot);
            root.Add(scope);
            root.Save(filePath);
        }

        /// <summary>
        /// Exports only after a Start, Migrate or load has produced a saved setting; otherwise, or
        /// when the chart export fails, the warning is shown.
        /// </summary>
        public void ExportCSV(string filePath)
        {
            if (savingSetting != null && deviceDataXyOscilloscope.ExportCSV(filePath) == true)
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EXPORT_SUCCESS");
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxInformation");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Asterisk, ButtonType.OK);
            }
            else
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("BOP_Err_Msg_File_Cant_Imported");
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(msg, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
            }
        }
        public void Print()
        {
        }
        public void SetCanvasTitle(string xTitle, string yTitle)
        {
            if (oscilloscopeView != null)
            {
                oscilloscopeView.SetCanvasTitle(xTitle, yTitle);
            }
        }
        /// <summary>
        /// Opens a modal FFT window over the current chart data; the call returns only when the
        /// window closes.
        /// </summary>
        public void ShowFftAnalysisWindow()
        {
            FftOscilloscope fftOscilloscope = new FftOscilloscope(deviceDataXyOscilloscope, 256);
            FftAnalysisView view = new FftAnalysisView(oscilloscopeInformation.LoggerMaxChannelNumber);
            FftAnalysisViewModel viewModel = new FftAnalysisViewModel(fftOscilloscope);
            view.DataContext = viewModel;

            Window win = WindowService.CreateWindow("FFT Analysis", view);
            win.ShowDialog();
        }

        public bool CheckChannelGroupNameRepeat(string name)
        {
            return channelGroupManager.ContainChannelGroup(name);
        }
        public string GetUnusedGroupName()
        {
            return channelGroupManager.GetUnusedGroupName();
        }
        /// <summary>
        /// Turns the working group into a new custom group under the given name and registers it
        /// with the current LoggerData. Throws if the name already exists. One Add notification is
        /// raised per channel, and the modified flag is cleared.
        /// </summary>
        public void AddChannelGroup(string name)
        {
            if (channelGroupManager.ContainChannelGroup(name))
            {
                throw new Exception("已存在的清單名稱");
            }
            channelGroup.Name = name;
            channelGroup.NameChs = name;
            channelGroup.NameCht = name;
            channelGroup.ChannelGroupType = ChannelGroupType.Customize;
            channelGroupManager.Add(channelGroup, LoggerData);
            foreach (PlcDeviceChannel device in channelGroup.DeviceChannels)
            {
                DeviceChannelCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, device.VariableItem));
            }
            channelGroup.IsModified = false;
        }
        /// <summary>
        /// Writes the working group and LoggerData back into the manager and clears the modified
        /// flag; AppendXml and GetLatestProjectStructure call this before saving.
        /// </summary>
        public void ModifyChannelGroup()
        {
            channelGroupManager.Modify(channelGroup, LoggerData);
            channelGroup.IsModified = false;
        }
        /// <summary>
        /// Throws when the working group's name is not registered or names a default group;
        /// otherwise the group is removed, a Reset notification is raised and, after construction,
        /// Event_DataChange.
        /// </summary>
        public void DeleteChannelGroup()
        {
            if (!channelGroupManager.ContainChannelGroup(channelGroup.Name))
            {
                throw new Exception("不存在的清單名稱");
            }
            if (channelGroupManager.GetChannelGroup(channelGroup.Name).ChannelGroupType == ChannelGroupType.Default)
            {
                throw new Exception("預設清單無法移除");
            }
            channelGroupManager.Remove(channelGroup.Name);
            DeviceChannelCollectionChanged?.Invoke(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            if (isInitialized)
            {
                DeviceEventArgs eventArgs = new DeviceEventArgs();
                eventArgs.SourceId = PelreLin.DranoVel.Product.Function.SourceId.Project;
                Event_DataChange?.Invoke(eventArgs);
            }
        }
        /// <summary>
        /// Copies the named group into the working group, which keeps the same object so event
        /// subscriptions stay in place. Its logger data, if any, is loaded, a Reset notification is
        /// raised, and the pool sequences are rebound by position. Throws when the name is unknown.
        /// </summary>
        public void LoadChannelGroup(string name)
        {
            PlcLoggerData configData;
            PlcChannelGroup configChannelGroup = channelGroupManager.GetChannelGroup(name, out configData);
            if (configChannelGroup == null)
            {
                throw new Exception("Unexist name");
            }
            channelGroup.Load(configChannelGroup);
            channelGroup.UpdateShowAddress(CheckDispAddress);
            if (configData != null)
            {
                LoggerData.Load(configData);
            }

            DeviceChannelCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            SetChannelsSequence();
        }
        /// <summary>
        /// Same copy as the overload that takes a name, but it raises one Add notification per
        /// channel and leaves LoggerData as it is; throws on null.
        /// </summary>
        public void LoadChannelGroup(PlcChannelGroup channelGroup)
        {
            if (channelGroup == null)
            {
                throw new Exception("無");
            }
            this.channelGroup.Load(channelGroup);
            this.channelGroup.UpdateShowAddress(CheckDispAddress);
            foreach (PlcDeviceChannel device in channelGroup.DeviceChannels)
            {
                DeviceChannelCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, device.VariableItem));
            }

            SetChannelsSequence();
        }
        /// <summary>
        /// 僅供複製使用
        /// </summary>
        /// <param name="loggerData">原物件</param>
        /// <returns>參數的複製品</returns>
        public PlcLoggerData CloneLoggerData(PlcLoggerData loggerData)
        {
            // Deep copy by XML round trip: the copy holds exactly what AppendXml writes and
            // ParseXml reads back.
            XElement xeOrigin = new XElement("copyData");
            loggerData.AppendXml(xeOrigin);
            return PlcLoggerData.ParseXml(xeOrigin, loggerData);
        }
        /// <summary>
        /// 僅供複製使用
        /// </summary>
        /// <param name="channelGroup">原物件</param>
        /// <returns>參數的複製品</returns>
        public PlcChannelGroup CloneChannelGroup(PlcChannelGroup channelGroup)
        {
            // XML round trip as above; the list of channels that could not be parsed is discarded.
            XElement xeOrigin = new XElement("copyData");
            channelGroup.AppendXml(xeOrigin);
            return PlcChannelGroup.ParseXml(xeOrigin, out List<PlcDeviceChannel> temp);
        }

        /// <summary>
        /// The manager gets its own PlcLoggerData instance, separate from LoggerData. The working
        /// group is the manager's group at index 0, and its three events are subscribed here and
        /// detached in Dispose.
        /// </summary>
        private void InitializeChannelGroup()
        {
            //Logger
            PlcLoggerData loggerData = new PlcLoggerData(oscilloscopeInformation);
            loggerData.PropertyChanged += OnLoggerDataPropertyChanged;
            //ChannelGroups
            channelGroupManager = new PlcChannelGroupsManager(oscilloscopeInformation, loggerData, CheckDispAddress);
            channelGroup = channelGroupManager.GetChannelGroup(0);
            channelGroup.SetScopeInformation(oscilloscopeInformation);
            channelGroup.ConditionSatisfied += OnConditionSatisfied;
            channelGroup.ChannelsPropertyChanged += OnChannelsPropertyChanged;
            channelGroup.GroupModified += OnGroupModified;
        }

        /// <summary>
        /// Opens the monitor selection window and turns each selected item into a VariableItem:
        /// items marked as variables get the Plc worksheet type, all others get Pou. The channel
        /// limit is checked by the callers through CheckChannelNumber.
        /// </summary>
        public IEnumerable<VariableItem> ShowSelectVariableWindow(List<VariableModel> selectedVars = null)
        {
            List<VariableItem> selectedVariables = new List<VariableItem>();
            foreach (MonitorItem item in moniViewManager.GetSelectedMonitorItemsFromView(
                                                                PelreLin.DranoVel.Programming.UI.Utility.Device.DeviceOption.QuickWatchSupportType.NotProgram, selectedVars, null))
            {
                if (selectedVariables.Count > oscilloscopeInformation.TracerMaxChannelNumber)
                    break;

                if (item.IsVariable == true)
                {
                    VariableItem tempItem = new VariableItem(item.Name, item.DataType, VarScope.Local, true, MainWorkSheetType.Plc);
                    tempItem.SourcePath = item.Source;
                    tempItem.Address = item.Address;
                    tempItem.SizeUnit = item.SizeUnit;
                    tempItem.Comment = item.Comment;
                    selectedVariables.Add(tempItem);
                }
                else
                {
                    VariableItem tempItem = new VariableItem(item.Name, item.DataType, VarScope.Local, true, MainWorkSheetType.Pou);
                    tempItem.SourcePath = item.Source;
                    tempItem.Address = item.Address;
                    tempItem.SizeUnit = item.SizeUnit;
                    tempItem.Comment = item.Comment;
                    selectedVariables.Add(tempItem);
                }
                }
            return selectedVariables;
            }

        /// <summary>
        /// Returns false and warns when adding the given count would pass LoggerMaxChannelNumber.
        /// With a limit of 10, 8 channels and 4 new ones, the residual is 2 and the message says 2
        /// items too many.
        /// </summary>
        public bool CheckChannelNumber(int addChaNum)
        {
            int residual = channelGroup.ChannelNumber + addChaNum - oscilloscopeInformation.LoggerMaxChannelNumber;
            if (residual > 0)
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_ChannelNotExceed10");//先預設用DVP的"10"，稍後dialog動作做完再掛上不同值
                // One series uses a different limit text key; every other series uses the default
                // key.
                if (oscilloscopeInformation?.ProductSeries == "AS300")
                {
                    msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_ChannelNotExceed20");
                }
                string strResidual = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_MoreThan");
                string strMore = residual.ToString();
                string strTemp = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_Items");
                string reminding = msg + "\n" + strResidual + " " + strMore + " " + strTemp + ".";
                string function = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(reminding, function, "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// All-or-nothing: if the whole selection would exceed the channel limit, none of it is
        /// added.
        /// </summary>
        public void AddVariableBySelectWindow(List<VariableModel> selectedVars = null)
        {
            IEnumerable<VariableItem> selectedVariables = ShowSelectVariableWindow(selectedVars);
            if (selectedVariables != null)
            {
                if (!CheckChannelNumber(selectedVariables.Count()))
                {
                    return;
                }
                foreach (VariableItem variableItem in selectedVariables)
                {
                    AddVariable(variableItem);
                }
            }

        }

        public void AddVariableBySelectWindow()
        {
            IEnumerable<VariableItem> selectedVariables = ShowSelectVariableWindow(null);
            if (selectedVariables != null)
            {
                if (!CheckChannelNumber(selectedVariables.Count()))
                {
                    return;
                }
                foreach (VariableItem variableItem in selectedVariables)
                {
                    AddVariable(variableItem);
                }
            }
        }

        /// <summary>
        /// Ignores null and adds one variable only if one more channel still fits.
        /// </summary>
        public void AddVariableWithCheck(VariableItem variableItem)
        {
            if (variableItem == null)
            {
                return;
            }
            if (!CheckChannelNumber(1))
            {
                return;
            }
            AddVariable(variableItem);
        }
        /// <summary>
        /// Adds a channel for the variable and binds it to the first pool sequence no channel uses.
        /// The per-channel sample limit is then recomputed, for example 16384 / 3 = 5461, and an
        /// Add notification is raised. Returns null when the group rejects the variable.
        /// </summary>
        public PlcDeviceChannel AddVariable(VariableItem variableItem)
        {
            variableItem.IsShowAddress = CheckDispAddress(variableItem.Address);
            var result = channelGroup.AddDeviceChannel(variableItem);
            // The new channel is already in the group with no sequence, so this lazy query also
            // yields a null name, which never matches a pool name.
            var inUseNames = channelGroup.DeviceChannels.Select(channel => channel.SourceSequence?.Name);//sequence names of channels in use
            for (int index = 0; index < deviceSequences.Count(); index++)
            {
                if (result != null && !inUseNames.Contains(deviceSequences[index].Name))//first sequence not in use
                {
                    result.SourceSequence = deviceSequences[index];
                    break;
                }
            }

            //result's null is treated as unsupported, it returns a PlcDeviceChannel with null SourceSequence if count reach LoggerMaxChannelNumber.
            if (result != null)
            {
                // A non-positive maximum resets the per-channel limit to 0 and clears the range
                // text; otherwise the maximum is divided by the channel count.
                if (LoggerData.MaxSamplingNumber <= 0 || channelGroup.DeviceChannels.Count() < 0)
                {
                    LoggerData.PerChannelMaxSamplingNumber = 0;
                    LoggerData.SamplingNumberRangeText = "";
                }
                else if (channelGroup.DeviceChannels.Count() == 0)
                {
                    LoggerData.PerChannelMaxSamplingNumber = LoggerData.MaxSamplingNumber;
                }
                else
                {
                    LoggerData.PerChannelMaxSamplingNumber = LoggerData.MaxSamplingNumber / channelGroup.DeviceChannels.Count();
                }
                DeviceChannelCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, result));
                return result;
            }
            return null;
        }
        /// <summary>
        /// Removes the channel for this variable and recomputes the per-channel limit; the freed
        /// sequence is cleared so its old data disappears from the chart. A null name means nothing
        /// was removed.
        /// </summary>
        public void RemoveVariable(VariableItem variable)
        {
            string seqName = channelGroup.RemoveDeviceChannel(variable);
            if (seqName != null)
            {
                if (LoggerData.MaxSamplingNumber <= 0 || channelGroup.DeviceChannels.Count() < 0)
                {
                    LoggerData.PerChannelMaxSamplingNumber = 0;
                    LoggerData.SamplingNumberRangeText = "";
                }
                else if (channelGroup.DeviceChannels.Count() == 0)
                {
                    LoggerData.PerChannelMaxSamplingNumber = LoggerData.MaxSamplingNumber;
                }
                else
                {
                    LoggerData.PerChannelMaxSamplingNumber = LoggerData.MaxSamplingNumber / channelGroup.DeviceChannels.Count();
                }
                DeviceChannelCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, variable));
                if (!string.IsNullOrEmpty(seqName))
                {
                    deviceDataXyOscilloscope.GetSequence(seqName).Clear();
                }
            }
        }
        /// <summary>
        /// Removes by position; the Remove notification carries no item, so listeners must reread
        /// the group.
        /// </summary>
        public void RemoveVariable(int index)
        {
            if (channelGroup.RemoveDeviceChannel(index))
            {
                if (LoggerData.MaxSamplingNumber <= 0 || channelGroup.DeviceChannels.Count() < 0)
                {
                    LoggerData.PerChannelMaxSamplingNumber = 0;
                    LoggerData.SamplingNumberRangeText = "";
                }
                else if (channelGroup.DeviceChannels.Count() == 0)
                {
                    LoggerData.PerChannelMaxSamplingNumber = LoggerData.MaxSamplingNumber;
                }
                else
                {
                    LoggerData.PerChannelMaxSamplingNumber = LoggerData.MaxSamplingNumber / channelGroup.DeviceChannels.Count();
                }
                DeviceChannelCollectionChanged?.Invoke(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, (System.Collections.IList)null));
            }
        }

        /// <summary>
        /// Empty addresses never show; others show when the address manager accepts them as a
        /// user-entered address.
        /// </summary>
        public bool CheckDispAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            return addressManager.IsValidUserKeyinVarAddressInTag(address, false);
        }

        /// <summary>
        /// Only in multi-axis mode: null shows no channel's axis, and otherwise only this channel's
        /// axis is shown and only channels with the same Name keep IsShowYAxis set.
        /// </summary>
        public void ShowYAxisOfChannel(PlcDeviceChannel channel)
        {
            if (isMultiYAxis == false)
            {
                return;
            }
            if (channel == null)
            {
                deviceDataXyOscilloscope.ShowYAxis("");
            }
            else
            {
                if (channel.SourceSequence != null)
                {
                    deviceDataXyOscilloscope.ShowYAxis(channel.SourceSequence.Name);
                    for (int index = 0; index < channelGroup.ChannelNumber; index++)
                    {
                        PlcDeviceChannel tempCha = channelGroup.DeviceChannels.ElementAt(index);
                        tempCha.IsShowYAxis = (channel.Name == tempCha.Name) ? true : false;
                    }
                }
            }
        }

        #endregion Device Data Method

        #region EventHandlers

        /// <summary>
        /// Raised by the group when its condition is met; the view stops first, then the capture.
        /// </summary>
        protected void OnConditionSatisfied(object sender, EventArgs e)
        {
            if (oscilloscopeView != null)
            {
                oscilloscopeView.ModelStop();
            }
            this.Stop();
        }

        /// <summary>
        /// End of a record upload. On failure the upload handlers are detached and the buffers
        /// dropped. On success, after a 100 ms pause, each enabled channel's buffered values are
        /// turned into points. Finally the buffers are cleared, the view stops and Stop is called.
        /// </summary>
        private void OnFinishLoggerTriggeredUploadAct(ResultStatus status)
        {
            if (status != ResultStatus.Success)
            {
                PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadEvent -= OnLoggerTriggeredUploadAct;
                PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadTimeEvent -= OnLoggerTriggeredUploadTimeAct;
                PlcResource.Communication.ProcessManager.OnFinishLoggerTriggeredUploadEvent -= OnFinishLoggerTriggeredUploadAct;
                isRecording = true;
                deviceBuffer.Clear();
                return;
            }

            // Blocks for about 100 ms before reading the buffers, after which the upload handlers
            // are detached so no more records arrive.
            SpinWait.SpinUntil(() => false, 100);
            PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadEvent -= OnLoggerTriggeredUploadAct;
            PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadTimeEvent -= OnLoggerTriggeredUploadTimeAct;
            PlcResource.Communication.ProcessManager.OnFinishLoggerTriggeredUploadEvent -= OnFinishLoggerTriggeredUploadAct;
            if (deviceBuffer.Count > 0 && deviceBuffer[0].timeBuffer.Count > 0)
            {
                for (int index = 0; index < deviceBuffer.Count(); index++)
                {
                    DateTime tempDT = beginDateTime;
                    // Timing sampling measures from the first stored timestamp; trigger sampling
                    // starts from beginDateTime and then takes each point's own timestamp.
                    if (LoggerData.SamplingType == LoggerSamplingType.Timing)
                    {
                        tempDT = deviceBuffer[0].timeBuffer[0];
                    }

                    if (deviceBuffer[index].IsEnable)
                    {
                        RegisterDataTypes regDataType = deviceBuffer[index].Type;

                        switch (regDataType)
                        {
                            case RegisterDataTypes.Type_Bit:
                                if (LoggerData.SamplingType == LoggerSamplingType.Trigger)
                                {
                                    // Trigger sampling pairs each value with the timestamp at the
                                    // same position in deviceBuffer[0] and stops at the shorter
                                    // list.
                                    int bitCount = deviceBuffer[index].bitBuffer.Count() < deviceBuffer[0].timeBuffer.Count() ? deviceBuffer[index].bitBuffer.Count() : deviceBuffer[0].timeBuffer.Count();
                                    for (int bitData = 0; bitData < bitCount; bitData++)
                                    {
                                        tempDT = deviceBuffer[0].timeBuffer[bitData];
                                        if (deviceBuffer[index].bitBuffer[bitData])
                                        {
                                            deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, 1);
                                        }
                                        else
                                        {
                                            deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, 0);
                                        }
                                    }
                                }
                                else
                                {
                                    // Timing sampling spaces points SamplingPeriod × 1000 ms apart
                                    // from the first timestamp, so a period of 2 puts points at 0,
                                    // 2000 and 4000 ms after it.
                                    for (int bitData = 0; bitData < deviceBuffer[index].bitBuffer.Count(); bitData++)
                                    {
                                        if (bitData > 0)
                                        {
                                            tempDT = tempDT.AddMilliseconds(LoggerData.SamplingPeriod * 1000);
                                        }

                                        if (deviceBuffer[index].bitBuffer[bitData])
                                        {
                                            deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, 1);
                                        }
                                        else
                                        {
                                            deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, 0);
                                        }
                                    }
                                }
                                break;

                            case RegisterDataTypes.Type_Word:
                                if (LoggerData.SamplingType == LoggerSamplingType.Trigger)
                                {
                                    int wordCount = deviceBuffer[index].wordBuffer.Count() < deviceBuffer[0].timeBuffer.Count() ? deviceBuffer[index].wordBuffer.Count() : deviceBuffer[0].timeBuffer.Count();
                                    for (int wordData = 0; wordData < wordCount; wordData++)
                                    {
                                        tempDT = deviceBuffer[0].timeBuffer[wordData];
                                        deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, deviceBuffer[index].wordBuffer[wordData]);
                                    }
                                }
                                else
                                {
                                    for (int wordData = 0; wordData < deviceBuffer[index].wordBuffer.Count(); wordData++)
                                    {
                                        if (wordData > 0)
                                        {
                                            tempDT = tempDT.AddMilliseconds(LoggerData.SamplingPeriod * 1000);
                                        }
                                        deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, deviceBuffer[index].wordBuffer[wordData]);
                                    }
                                }
                                break;

                            case RegisterDataTypes.Type_DWord:
                                if (LoggerData.SamplingType == LoggerSamplingType.Trigger)
                                {
                                    int dwordCount = deviceBuffer[index].dwordBuffer.Count() < deviceBuffer[0].timeBuffer.Count() ? deviceBuffer[index].dwordBuffer.Count() : deviceBuffer[0].timeBuffer.Count();
                                    for (int dwordData = 0; dwordData < dwordCount; dwordData++)
                                    {
                                        tempDT = deviceBuffer[0].timeBuffer[dwordData];
                                        deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, deviceBuffer[index].dwordBuffer[dwordData]);
                                    }
                                }
                                else
                                {
                                    for (int dwordData = 0; dwordData < deviceBuffer[index].dwordBuffer.Count(); dwordData++)
                                    {
                                        if (dwordData > 0)
                                        {
                                            tempDT = tempDT.AddMilliseconds(LoggerData.SamplingPeriod * 1000);
                                        }
                                        deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, deviceBuffer[index].dwordBuffer[dwordData]);
                                    }
                                }
                                break;

                            case RegisterDataTypes.Type_Real:
                                if (LoggerData.SamplingType == LoggerSamplingType.Trigger)
                                {
                                    int realCount = deviceBuffer[index].realBuffer.Count() < deviceBuffer[0].timeBuffer.Count() ? deviceBuffer[index].realBuffer.Count() : deviceBuffer[0].timeBuffer.Count();
                                    for (int realData = 0; realData < realCount; realData++)
                                    {
                                        tempDT = deviceBuffer[0].timeBuffer[realData];
                                        deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, deviceBuffer[index].realBuffer[realData]);
                                    }
                                }
                                else
                                {
                                    for (int realData = 0; realData < deviceBuffer[index].realBuffer.Count(); realData++)
                                    {
                                        if (realData > 0)
                                        {
                                            tempDT = tempDT.AddMilliseconds(LoggerData.SamplingPeriod * 1000);
                                        }
                                        deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, deviceBuffer[index].realBuffer[realData]);
                                    }
                                }
                                break;

                            case RegisterDataTypes.Type_LWord:
                                if (LoggerData.SamplingType == LoggerSamplingType.Trigger)
                                {
                                    int lwordCount = deviceBuffer[index].lwordBuffer.Count() < deviceBuffer[0].timeBuffer.Count() ? deviceBuffer[index].lwordBuffer.Count() : deviceBuffer[0].timeBuffer.Count();
                                    for (int lwordData = 0; lwordData < lwordCount; lwordData++)
                                    {
                                        tempDT = deviceBuffer[0].timeBuffer[lwordData];
                                        deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, deviceBuffer[index].lwordBuffer[lwordData]);
                                    }
                                }
                                else
                                {
                                    for (int lwordData = 0; lwordData < deviceBuffer[index].lwordBuffer.Count(); lwordData++)
                                    {
                                        if (lwordData > 0)
                                        {
                                            tempDT = tempDT.AddMilliseconds(LoggerData.SamplingPeriod * 1000);
                                        }
                                        deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, deviceBuffer[index].lwordBuffer[lwordData]);
                                    }
                                }
                                break;

                            case RegisterDataTypes.Type_LReal:
                                if (LoggerData.SamplingType == LoggerSamplingType.Trigger)
                                {
                                    int lrealCount = deviceBuffer[index].lrealBuffer.Count() < deviceBuffer[0].timeBuffer.Count() ? deviceBuffer[index].lrealBuffer.Count() : deviceBuffer[0].timeBuffer.Count();
                                    for (int lrealData = 0; lrealData < lrealCount; lrealData++)
                                    {
                                        tempDT = deviceBuffer[0].timeBuffer[lrealData];
                                        deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, deviceBuffer[index].lrealBuffer[lrealData]);
                                    }
                                }
                                else
                                {
                                    for (int lrealData = 0; lrealData < deviceBuffer[index].lrealBuffer.Count(); lrealData++)
                                    {
                                        if (lrealData > 0)
                                        {
                                            tempDT = tempDT.AddMilliseconds(LoggerData.SamplingPeriod * 1000);
                                        }
                                        deviceBuffer[index].MonSequence.Append(tempDT - beginDateTime, deviceBuffer[index].lrealBuffer[lrealData]);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            else//no data
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_NoDataCollected");
                string function = UIFrameworkManager.LanguageManager.GetString("CMS_PlcOscilloscope");
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Warning,
                        msg, function, this.DeviceName, "");
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
                }));
            }
            // Buffers are emptied whether or not data arrived, so the next run starts clean.
            deviceBuffer.Clear();

            if (oscilloscopeView != null)
            {
                oscilloscopeView.ModelStop();
            }
            this.Stop();
        }

        private void OnLoggerDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is PlcLoggerData && isInitialized)
            {
                DeviceEventArgs eventArgs = new DeviceEventArgs();
                eventArgs.SourceId = PelreLin.DranoVel.Product.Function.SourceId.Project;
                Event_DataChange?.Invoke(eventArgs);
            }
        }

        private void OnDeviceChannelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (isInitialized)
            {
                DeviceEventArgs eventArgs = new DeviceEventArgs();
                eventArgs.SourceId = PelreLin.DranoVel.Product.Function.SourceId.Project;
                Event_DataChange?.Invoke(eventArgs);
            }
        }

        private void OnGroupModified(object sender, EventArgs e)
        {
            if (isInitialized)
            {
                DeviceEventArgs eventArgs = new DeviceEventArgs();
                eventArgs.SourceId = PelreLin.DranoVel.Product.Function.SourceId.Project;
                Event_DataChange?.Invoke(eventArgs);
            }
        }

        /// <summary>
        /// Mirrors IsEnable and Color changes to the chart channel found by sequence name, but only
        /// when the channel has a sequence; any change of a channel property then raises
        /// Event_DataChange after construction.
        /// </summary>
        private void OnChannelsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is PlcDeviceChannel)
            {
                PlcDeviceChannel channel = sender as PlcDeviceChannel;
                bool isSetting = true;
                if (channel.SourceSequence == null)
                {
                    isSetting = false;
                }
                if (e.PropertyName == "IsEnable")
                {
                    if (isSetting)
                    {
                        deviceDataXyOscilloscope.GetChannelBySeqName(channel.SourceSequence.Name).IsEnable = channel.IsEnable;
                    }
                }
                else if (e.PropertyName == "Color")
                {
                    if (isSetting)
                    {
                        deviceDataXyOscilloscope.GetChannelBySeqName(channel.SourceSequence.Name).Color = channel.Color;
                    }
                }

                if (isInitialized)
                {
                    DeviceEventArgs eventArgs = new DeviceEventArgs();
                    eventArgs.SourceId = PelreLin.DranoVel.Product.Function.SourceId.Project;
                    Event_DataChange?.Invoke(eventArgs);
                }
            }
        }
        /// <summary>
        /// Raises the project data-change notice only after construction, then the normal
        /// PropertyChanged.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (isInitialized)
            {
                DeviceEventArgs eventArgs = new DeviceEventArgs();
                eventArgs.SourceId = PelreLin.DranoVel.Product.Function.SourceId.Project;
                Event_DataChange?.Invoke(eventArgs);
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private void OnScopeStarted(object sender, EventArgs e)
        {
            this.IsCapturing = true;
        }

        private void OnAutoModeStarted(object sender, EventArgs e)
        {
            this.IsAutoModeRunning = true;
        }

        /// <summary>
        /// Stopping marks the chart as holding data, which enables saving and exporting in bound
        /// views.
        /// </summary>
        private void OnScopeStoped(object sender, EventArgs e)
        {
            this.IsCapturing = false;
            this.IsContainData = true;
        }

        /// <summary>
        /// A new connection also resets the logger, so no request chain from an earlier session
        /// keeps running.
        /// </summary>
        private void OnConnected(object sender, EventArgs e)
        {
            isOnline = true;
            this.Reset(true);
            if (oscilloscopeView != null)
            {
                oscilloscopeView.ModelStop();
            }
        }

        private void OnDisconnecting(object sender, EventArgs e)
        {
            isOnline = false;
            this.Reset(false);
            if (oscilloscopeView != null)
            {
                oscilloscopeView.ModelStop();
            }
        }

        private void OnUnpredictedFailOccurred(PelreLin.DranoVel.Product.Function.Communication.IDeviceCommunication communication)
        {
            isOnline = false;
            this.Reset(false);
            if (oscilloscopeView != null)
            {
                oscilloscopeView.ModelStop();
            }
        }

        /// <summary>
        /// Acts only while online with a view open. The communication is verified again; if it
        /// still responds, nothing changes, and otherwise the logger goes offline, resets and stops
        /// the view.
        /// </summary>
        private void OnProcMgrTimeOut(string arg1, CommErrorInformation arg2)
        {
            if (!isOnline || oscilloscopeView == null)
            {
                return;
            }

            if (PlcResource == null
            || PlcResource.Communication == null
              || PlcResource.Communication.ProcessManager == null)
            {
                isOnline = false;
            }
            else
            {
                isOnline = false;
                var result = PlcResource.Communication.ProcessManager.VerifyCommgrCommunication();
                isOnline = result == PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.VERIFY_COMM_OK;
            }
            if (isOnline)
            {
                return;
            }

            this.Reset(false);
            if (oscilloscopeView != null)
            {
                oscilloscopeView.ModelStop();
            }
        }

        private void OnAutoModeStoped(object sender, EventArgs e)
        {
            this.IsAutoModeRunning = false;
        }

        private void OnIsEnableUIChanged(Boolean? isEnable)
        {
            IsEnableUI = isEnable;
        }

        #endregion EventHandlers

        #region Destructor

        /// <summary>
        /// Removing the tool node disposes the logger.
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            Dispose();
        }

        /// <summary>
        /// The finalizer passes false, and the disposing-false path does no work.
        /// </summary>
        ~PlcDataLogger()
        {
            Dispose(disposing: false);
        }
        public void Dispose()
        {
            Dispose(disposing: true);
        }
        /// <summary>
        /// Stops a running capture the way closing the view does, aborts the generator and stops
        /// the SD worker. It then clears every event and closes the view model, disposes the pool
        /// in reverse and the chart, and detaches group and connection handlers. Managers are
        /// released last.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing == true)
            {
                if (IsCapturing)
                {
                    SpinWait.SpinUntil(() => false, 200);
                    if (IsCapturing) //repeat stop
                    {
                        Stop();
                        SpinWait.SpinUntil(() => false, 50);
                    }

                    deviceBuffer.Clear();

                    PlcResource.Communication.ProcessManager.OnFinishSystemTimeReadEvent -= OnFinishSystemTimeReadAct;
                    PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent -= OnFinishWriteSDCardAct;
                    PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadEvent -= OnLoggerTriggeredUploadAct;
                    PlcResource.Communication.ProcessManager.OnLoggerTriggeredUploadTimeEvent -= OnLoggerTriggeredUploadTimeAct;
                    PlcResource.Communication.ProcessManager.OnFinishLoggerAutoModeUploadEvent -= OnFinishLoggerAutoModeUploadAct;
                    PlcResource.Communication.ProcessManager.OnFinishLoggerAutoModeSettingEvent -= OnFinishLoggerAutoModeSettingAct;
                    PlcResource.Communication.ProcessManager.OnFinishLoggerTriggeredUploadEvent -= OnFinishLoggerTriggeredUploadAct;
                    PlcResource.Communication.ProcessManager.OnFinishLoggerRecordModeSettingEvent -= OnFinishLoggerRecordModeSettingAct;
                    PlcResource.Communication.ProcessManager.OnFinishLoggerStateSettingEvent -= OnFinishLoggerStateSettingAct;
                    this.isRecording = false;
                    this.IsCapturing = false;
                    this.IsContainData = true;
                    this.IsAutoModeRunning = false;
                }

                if (getDataThread != null)
                {
                    if (getDataThread.IsAlive)
                    {
                        getDataThread.Abort();
                        getDataThread = null;
                    }
                }

                if (SDCardThread != null)
                {
                    if (SDCardThread.IsAlive)
                    {
                        SDCardThread.Stop();
                        SDCardThread = null;
                    }
                }
                // Waits about 50 ms after stopping the threads before the events and sequences
                // they may still use are released.
                SpinWait.SpinUntil(() => false, 50);

                PropertyChanged = null;
                ScopeStarting = null;
                ScopeStarted = null;
                AutoModeStarted = null;
                AutoModeStoped = null;
                ScopeStoping = null;
                ScopeStoped = null;
                IsEnableUIChanged = null;
                DeviceChannelCollectionChanged = null;
                if (oscilloscopeView != null)
                {
                    var viewModelTemp = oscilloscopeView.DataContext as PlcDataLoggerViewModel;
                    if (viewModelTemp != null)
                    {
                        viewModelTemp.Close();
                        viewModelTemp = null;
                    }
                    oscilloscopeView = null;
                }
                // Each pool sequence is disposed and its slot set to null before the array itself
                // is dropped.
                if ((deviceSequences != null) && (deviceSequences.Count() > 0))
                {
                    for (int index = deviceSequences.Count() - 1; index >= 0; index--)
                    {
                        deviceSequences[index].Dispose();
                        deviceSequences[index] = null;
                    }
                    deviceSequences = null;
                }
                if (deviceDataXyOscilloscope != null)
                {
                    deviceDataXyOscilloscope.Dispose();
                    deviceDataXyOscilloscope = null;
                }
                if (channelGroup != null)
                {
                    channelGroup.ConditionSatisfied -= OnConditionSatisfied;
                    channelGroup.ChannelsPropertyChanged -= OnChannelsPropertyChanged;
                    channelGroup.GroupModified -= OnGroupModified;
                    channelGroup = null;
                }
                if (channelGroupManager != null)
                {
                    channelGroupManager = null;
                }
                if (LoggerData != null)
                {
                    LoggerData = null;
                }
                if (addressManager != null)
                {
                    addressManager = null;
                }
                if (pouVariableManager != null)
                {
                    pouVariableManager = null;
                }
                if (globalVariableManager != null)
                {
                    globalVariableManager = null;
                }
                if (varAddrManager != null)
                {
                    varAddrManager = null;
                }
                if (commProcessManager != null)
                {
                    commProcessManager = null;
                }
                if (moniViewManager != null)
                {
                    moniViewManager = null;
                }
                if (oscilloscopeInformation != null)
                {
                    oscilloscopeInformation = null;
                }
                if (PlcResource != null
                 && PlcResource.Communication != null
                 && PlcResource.Communication.ProcessManager != null)
                {
                    PlcResource.Communication.ProcessManager.OnTimeOutEvent -= OnProcMgrTimeOut;
                }
                if (deviceResource != null
                 && deviceResource.Communication != null)
                {
                    ((PelreLin.DranoVel.Product.Function.Communication.IDeviceCommunication)deviceResource.Communication).Connected -= OnConnected;
                    deviceResource.Communication.Disconnecting -= OnDisconnecting;
                    deviceResource.Communication.UnpredictedFailOccurred -= OnUnpredictedFailOccurred;
                    deviceResource = null;
                }
            }
        }
        #endregion Destructor
    }
}
