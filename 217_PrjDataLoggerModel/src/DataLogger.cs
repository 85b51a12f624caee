using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using OscilloscopeBase.CustomizedException;
using OscilloscopeBase.General;
using OscilloscopeBase.Model;
using OscilloscopeBase.Model.DataClass;
using OscilloscopeBase.Model.DataClass.DataLogger;
using OscilloscopeBase.Utilities;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Timers;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Threading;
using System.Windows.Media.Animation;
using OscilloscopeBase;
using OscilloscopeBase.Communication;

namespace Prj_DataLogger.Model
{
    public class DataLogger
    {
        /// <summary>
        /// Point budget for the machine series that SetComMgrConfigAndDeviceTable treats as small;
        /// the large value applies to every other series.
        /// </summary>
        private const int SMALL_AMOUNT_SAMPLE_POINTS = 0x4000;  //16384;
        private const int LARGE_AMOUNT_SAMPLE_POINTS = 0x8000;  //32768;
        /// <summary>
        /// Static, so SetComMgrConfigAndDeviceTable changes it for every DataLogger instance at
        /// once; SamplePointsPerDevice derives its result from it.
        /// </summary>
        public static int Max_Total_Sample_Points = LARGE_AMOUNT_SAMPLE_POINTS;
        /// <summary>
        /// Static device limit set to 10 or 20 by SetComMgrConfigAndDeviceTable according to the
        /// machine series; AddDataDevice does not check it.
        /// </summary>
        public static int MaxDevice = 20;
        public const int Max_Total_Sample_Period = 65535;   //65535 seconds
        /// <summary>
        /// Periodical and triggered sampling are independent flags. SamplePointsPerDevice tests the
        /// periodical flag first, so when both are true the periodical formula is used, and when
        /// both are false the full point budget is returned.
        /// </summary>
        private bool usingPeriodicalSampling = true;
        public bool UsingPeriodicalSampling
        {
            get { return usingPeriodicalSampling; }
            set { usingPeriodicalSampling = value; }
        }

        private bool usingTriggeredSampling = false;
        public bool UsingTriggeredSampling
        {
            get { return usingTriggeredSampling; }
            set { usingTriggeredSampling = value; }
        }

        /// <summary>
        /// Splits a byte budget of four bytes per point across the devices in deviceMap. Periodic:
        /// 32768 points give 131072 bytes, and 4 devices give 131072 / 16 = 8192 points each.
        /// Triggered adds an 8-byte timestamp per sample row, so the same case gives 131072 / (16 +
        /// 8) = 5461 after integer division. With no devices, or with neither flag set,
        /// Max_Total_Sample_Points is returned unchanged.
        /// </summary>
        public int SamplePointsPerDevice
        {
            get
            {
                int totalSampleBytes = Max_Total_Sample_Points * 4;
                int result = Max_Total_Sample_Points;
                if (deviceMap.Count > 0)
                {
                    if (UsingPeriodicalSampling == true)
                    {
                        //sizeof DeviceValue = 4;
                        result = totalSampleBytes / (4 * deviceMap.Count);
                    }
                    else if (UsingTriggeredSampling == true)
                    {
                        //size of timestamp = 8;
                        //sizeof DeviceValue = 4;
                        result = totalSampleBytes / ((4 * deviceMap.Count) + 8);
                    }
                }
                return deviceMap.Count > 0 ? result : Max_Total_Sample_Points;
            }
        }

        public int MaxSamplePeriod { get { return Max_Total_Sample_Period; } }

        /// <summary>
        /// Owns the plotter channels. Most chart members of this class forward to it, and it is
        /// created once in the constructor, so it is never null afterwards.
        /// </summary>
        ScopeChannelMgr mgr = null;

        /// <summary>
        /// States of the worker loop. The SwitchTo values are requests that timer_Tick turns into a
        /// settled state (Stop, RecordingMode, AutoMode, UploadRecords, WriteToMemoryCard).
        /// UploadSampleParams and DownloadSampleParams run once and fall back to Stop, Online runs
        /// the connect sequence, and Offline leaves the loop idle.
        /// </summary>
        public enum LoggerToDo
        {
            LoggerToDo_Offline,
            LoggerToDo_Online,
            LoggerToDo_SwitchToStop,
            LoggerToDo_SwitchToRecordingMode,
            LoggerToDo_SwitchToAutoMode,
            LoggerToDo_SwitchToUploadRecords,
            LoggerToDo_SwitchToWriteToMemoryCard,
            LoggerToDo_UploadSampleParams,
            LoggerToDo_DownloadSampleParams,
            LoggerToDo_Stop,
            LoggerToDo_RecordingMode,
            LoggerToDo_UploadRecords,
            LoggerToDo_AutoMode,
            LoggerToDo_WriteToMemoryCard
        }

        LoggerToDo toDo = LoggerToDo.LoggerToDo_Offline;
        public LoggerToDo ToDo
        {
            get { return toDo; }
            // The whole assignment is marshalled to the UI thread and waited for, so a caller on
            // the timer thread blocks until the UI behaviour has run; on the UI thread itself
            // Invoke runs the delegate inline. The field changes only after the side effects, so
            // timer_Tick never sees the new state before its UI has been applied.
            set
            {
                App.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (value == LoggerToDo.LoggerToDo_Offline ||
                        value == LoggerToDo.LoggerToDo_Online)
                    {
                        // Offline and Online both reset the buttons through the same handler. If
                        // SetUIHandler was never called, the event is null and invoking it throws
                        // NullReferenceException.
                        OnOfflineUIBehavior();
                    }
                    else if (value == LoggerToDo.LoggerToDo_Stop)
                    {
                        // Assigning Stop sends the stop command to the logger itself. A failed
                        // exchange is swallowed, so the error handlers in timer_Tick, which also
                        // assign Stop, cannot be interrupted by a second exception from here.
                        try
                        {
                            SwitchStateTo(DataLoggerProtocol.LoggerActionOrState.ActSt_Stop);
                        }
                        catch (Exception)
                        {

                        }
                        // After stopping, the three button states are read back from the UI, and
                        // the recording or auto UI behaviour is re-applied according to the flags
                        // that come back set.
                        bool onoff = false;
                        bool recored = false;
                        bool auto = false;
                        GetBtnIsPressedValues(ref onoff, ref auto, ref recored);
                        if (recored == true)
                            RecordingModeUIBehavior();
                        if (auto == true)
                            AutoModeUIBehavior();
                    }
                    toDo = value;
                }));
            }
        }

        public int XAxisDivSpan
        {
            get
            {
                return mgr.GetXDivSpan();
            }
            set
            {
                mgr.SetXDivSpan(value);
            }
        }

        public OscilloscopeBase.Model.AvailableHorizAxis UsingHorizAxis
        {
            get { return mgr.UsingHorizAxis; }
            set { mgr.UsingHorizAxis = value; }
        }

        public void SetYAxis(double divSpan, bool usingBoolYAxis)
        {
            mgr.SetYDivSpan(divSpan, usingBoolYAxis);
        }

        public List<ScopeChannel> ChannelPool { get { return mgr.Pool; } }

        /// <summary>
        /// Insertion-ordered map from composite channel name (see GetCompositeSymbolName) to
        /// ScopeDevice. Its order decides the order in which recorded values are requested.
        /// CalcDeviceIndex_V1 replaces it with a regrouped copy, so references to the old instance
        /// go stale.
        /// </summary>
        private OrderedDictionary deviceMap = null;
        public OrderedDictionary DeviceMap { get { return deviceMap; } }

        /// <summary>
        /// One-shot timer driving timer_Tick. It is re-enabled only at the end of each tick, so
        /// ticks never overlap, and a tick that blocks on a message box or a long upload pauses the
        /// whole loop.
        /// </summary>
        private System.Timers.Timer timer = null;
        public bool StopTimer = false;

        /// <summary>
        /// Set while a UI-thread operation started for the timer thread is still pending. The end
        /// of timer_Tick spins until it is cleared before re-arming the timer.
        /// </summary>
        private bool waitingMainThread = false;

        public ScopeChannel FindChannel(string channelName)
        {
            return mgr.FindChannel(channelName);
        }

        /// <summary>
        /// Throttle timestamps for timer_Tick, each compared with DateTime.Now: forced garbage
        /// collection every 10 s, auto-mode snapshot reads, recording-state polls and stop-state
        /// polls.
        /// </summary>
        DateTime LastExecuteGcTime = DateTime.Now;
        DateTime LastAutoModeTime = DateTime.Now;
        DateTime LastCheckRecordTime = DateTime.Now;
        DateTime LastCheckStopStateTime = DateTime.Now;//check the state by user clicking UploadState.

        /// <summary>
        /// Refreshed from the UI page on every AutoMode tick and then read on the timer thread to
        /// pace the snapshot reads.
        /// </summary>
        LoggerSamplingConfig SamplingConfig = null;//save the SamplingConfig for each uploading. 

        /// <summary>
        /// Settings read from the project's .ini and .ptg files by SetComMgrConfigAndDeviceTable.
        /// While null, GetComMgr falls back to its built-in defaults, and
        /// CheckIfSupportScopeFunction cannot run because it reads this object directly.
        /// </summary>
        ConfigFromISP configFromISP = null;
        public ConfigFromISP IspConfig { get { return configFromISP; } }

        /// <summary>
        /// Receives a V1 and a V2 implementation of each logger operation in the constructor.
        /// timer_Tick initialises it with a connection when going online, before Online() calls
        /// through it.
        /// </summary>
        LoggerActionHandler actionHandler = null;

        /// <summary>
        /// Must be assigned before AddDataDevice is called, because that method validates device
        /// names through it without a null check.
        /// </summary>
        IDevAddrConverter devAddrConverter = null;
        public IDevAddrConverter DevAddrConverter { get { return devAddrConverter; } set { devAddrConverter = value; } }

        /// <summary>
        /// Delegate types mirroring the ILoggerUIHandle methods; the private events built on them
        /// are how the worker thread reaches the UI.
        /// </summary>
        private delegate void UpdateSampleParamPageHandler(RegisterData[] devices, LoggerSamplingConfig config, bool disableProportionAndShift = false);
        private delegate void GetDeviceAddrHandler(ref RegisterData[] data);
        private delegate LoggerSamplingConfig GetSamplingConfigHandler();
        private delegate bool FitToScopeViewHandler(object sender);
        private delegate void ShowMessageHandler(string msg);
        private delegate void UpdateMeasurementValuesHandler();
        private delegate void SetProcessStatusPanelVisibilityHandler(bool isVisible, string msg = "");
        private delegate void GetBtnIsPressedValuesHandler(ref bool onOffline, ref bool recordingMode, ref bool autoMode);
        private delegate void UpdateCBUsingYAxisHandler();
        private delegate void OnOfflineUIBehaviorHandler();
        private delegate void RecordingModeUIBehaviorHandler();
        private delegate void AutoModeUIBehaviorHandler();

        /// <summary>
        /// Each event is bound in SetUIHandler. Invoking one that was never bound throws
        /// NullReferenceException. For the value-returning GetSamplingConfig, the result comes from
        /// the last bound handler if several were added.
        /// </summary>
        private event FitToScopeViewHandler FitToScopeView;
        private event ShowMessageHandler ShowMessage;
        private event UpdateSampleParamPageHandler UpdateSampleParamPage;
        private event GetDeviceAddrHandler GetDeviceAddr;
        private event GetSamplingConfigHandler GetSamplingConfig;
        private event GetBtnIsPressedValuesHandler GetBtnIsPressedValues;
        private event UpdateMeasurementValuesHandler UpdateMeasurementValues;
        private event SetProcessStatusPanelVisibilityHandler SetProcessStatusPanelVisibility;
        private event UpdateCBUsingYAxisHandler UpdateCBUsingYAxis;
        private event OnOfflineUIBehaviorHandler OnOfflineUIBehavior;
        private event RecordingModeUIBehaviorHandler RecordingModeUIBehavior;
        private event AutoModeUIBehaviorHandler AutoModeUIBehavior;

        /// <summary>
        /// Adds the handler's methods to every event. A second call adds a second subscription, so
        /// each UI callback would then run twice. A null handler returns at once and leaves
        /// everything unbound.
        /// </summary>
        public void SetUIHandler(ILoggerUIHandle handler)
        {
            if (handler == null) return;
            this.FitToScopeView += new FitToScopeViewHandler(handler.FitToScopeView);
            this.ShowMessage += new ShowMessageHandler(handler.ShowMessage);
            this.UpdateSampleParamPage += new UpdateSampleParamPageHandler(handler.UpdateSampleParamPage);
            this.GetDeviceAddr += new GetDeviceAddrHandler(handler.GetDeviceAddr);
            this.GetSamplingConfig += new GetSamplingConfigHandler(handler.GetSamplingConfig);
            this.GetBtnIsPressedValues += new GetBtnIsPressedValuesHandler(handler.GetBtnIsPressedValues);
            this.UpdateMeasurementValues += new UpdateMeasurementValuesHandler(handler.UpdateMeasurementValues);
            this.SetProcessStatusPanelVisibility += new SetProcessStatusPanelVisibilityHandler(handler.SetProcessStatusPanelVisibility);
            this.UpdateCBUsingYAxis += new UpdateCBUsingYAxisHandler(handler.UpdateCBUsingYAxis);
            this.OnOfflineUIBehavior += new OnOfflineUIBehaviorHandler(handler.OnOfflineUIBehavior);
            this.RecordingModeUIBehavior += new RecordingModeUIBehaviorHandler(handler.RecordingModeUIBehavior);
            this.AutoModeUIBehavior += new AutoModeUIBehaviorHandler(handler.AutoModeUIBehavior);
        }

        public List<Point>[] GetOriginChannelPoints() { return mgr.GetOriginChannelPoints(); }

        public void RedrawChart() { mgr.RedrawChart(); }
        public Hashtable AutoSeparateChannels() { return mgr.AutoSeparateChannels(); }
        public Hashtable AutoMergeChannels() { return mgr.AutoMergeChannels(); }

        public void ClearAllChannels() { mgr.ClearAllChannels(); }

        /// <summary>
        /// Clears the plotted channels and the device map together, so no map entry is left
        /// pointing at a channel the manager has dropped.
        /// </summary>
        public void Reset()
        {
            this.mgr.Reset();
            this.deviceMap.Clear();
        }

        /// <summary>
        /// Hides the plotter legend, builds a channel manager on a date-time horizontal axis and
        /// starts the worker. The 1 ms timer is one-shot and enabled at once, so timer_Tick begins
        /// running immediately in the Offline state, where it does nothing. The action handler then
        /// receives every operation as a V1/V2 pair of methods from this class.
        /// </summary>
        public DataLogger(ChartPlotter plotter)
        {
            plotter.Legend.Visibility = System.Windows.Visibility.Hidden;
            mgr = new ScopeChannelMgr(plotter, AvailableHorizAxis.DateTimeAxis);
            deviceMap = new OrderedDictionary();
            timer = new System.Timers.Timer(1);
            timer.Elapsed += new ElapsedEventHandler(timer_Tick);
            timer.AutoReset = false;
            timer.Enabled = true;
            actionHandler = new LoggerActionHandler();
            actionHandler.SetHandler_DownloadDeviceAddr(DownloadDeviceAddr_V1, DownloadDeviceAddr_V2);
            actionHandler.SetHandler_DownloadSampleParam(DownloadSampleParam_V1, DownloadSampleParam_V2);
            actionHandler.SetHandler_UploadDeviceAddr(UploadDeviceAddr_V1, UploadDeviceAddr_V2);
            actionHandler.SetHandler_UploadSampleParam(UploadSampleParam_V1, UploadSampleParam_V2);
            actionHandler.SetHandler_UploadRecordsOfDeviceValue(UploadRecordsOfDeviceValue_V1, UploadRecordsOfDeviceValue_V2);
            actionHandler.SetHandler_UploadDeviceValueForAutoMode(UploadDeviceValueForAutoMode_V1, UploadDeviceValueForAutoMode_V2);
            actionHandler.SetHandler_CalcDeviceIndex(CalcDeviceIndex_V1, CalcDeviceIndex_V2);
        }

        /// <summary>
        /// Get a composite symbol name from "sampleSrcNo" and "symbolName". It is unique in this logger data project.
        /// </summary>
        /// <param name="sampleSrcNo">The source number as same as that in ISPSoft project.</param>
        /// <param name="symbolName">The symbol name belonged by the number.</param>
        /// <returns>Composite symbol name.</returns>
        public string GetCompositeSymbolName(int sampleSrcNo, string symbolName)
        {
            // Only the source number is used and symbolName does not affect the result: source
            // number 3 yields SampleSrc_3 for any symbol, so two devices with the same number
            // share one key.
            string result = "SampleSrc_" + sampleSrcNo.ToString();
            return result;
        }

        /// <summary>
        /// Creates the plotted channel and records the device under the same composite name. Bool
        /// devices get a bool channel, and every other data type gets a double channel.
        /// </summary>
        public ScopeChannel AddDataDevice(DeviceInfo.DeviceDataType dataType, int sampleSrcNo, string symbolName, string deviceName, Color lineColor)
        {
            ScopeChannel.ScopeChannelType channelType = (dataType == DeviceInfo.DeviceDataType.Bool) ?
                 ScopeChannel.ScopeChannelType.BoolType : ScopeChannel.ScopeChannelType.DoubleType;
            string channelName = GetCompositeSymbolName(sampleSrcNo, symbolName);
            ScopeChannel chn = mgr.AddOneChannel(channelType, channelName, lineColor);

            UInt32 addr = 0;
            BeginAddrDevPair.TypesOfRegister regType = default(BeginAddrDevPair.TypesOfRegister);
            // The converter turns the device name into a numeric address and register type. An
            // unrecognised name throws, and only the address is kept in DeviceInfo.
            if (!DevAddrConverter.IsLegalDeviceName(deviceName, ref addr, ref regType))
                throw new Exception("cannot recognize device (" + deviceName + ")");

            DeviceInfo info = new DeviceInfo(dataType, symbolName, deviceName, addr);
            // OrderedDictionary.Add throws on a duplicate key, so a second device with the same
            // source number is rejected here.
            deviceMap.Add(channelName, new ScopeDevice(info, chn));
            return chn;
        }

        /// <summary>
        /// Assigns each ScopeDevice its DeviceIndex through whichever variant the action handler
        /// runs. The index is the number used to request a device's records, and the auto-mode
        /// readers map incoming values to devices by it.
        /// </summary>
        public void CalcDeviceIndex()
        {
            actionHandler.CalcDeviceIndex();
        }

        /// <summary>
        /// Regroups devices by type in the order Bool, Word, DWord, Float and numbers them
        /// consecutively across the groups. For a map of [Float a, Bool b, Word c, Bool d], the
        /// result is b=0, d=1, c=2, a=3, and deviceMap is replaced by a new map in that order. A
        /// device whose type is none of the four is left out of the new map.
        /// </summary>
        private void CalcDeviceIndex_V1()
        {
            if (this.deviceMap == null)
                return;
            DeviceInfo.DeviceDataType[] keys = {
                    DeviceInfo.DeviceDataType.Bool,
                    DeviceInfo.DeviceDataType.Word,
                    DeviceInfo.DeviceDataType.DWord,
                    DeviceInfo.DeviceDataType.Float
                };
            OrderedDictionary newDeviceMap = new OrderedDictionary();
            short deviceIndex = 0;
            foreach (DeviceInfo.DeviceDataType key in keys)
            {
                foreach (DictionaryEntry entry in this.deviceMap)
                {
                    string sourceName = (string)entry.Key;
                    ScopeDevice sd = (ScopeDevice)entry.Value;
                    if (sd.DeviceInfo.DataType == key)
                    {
                        sd.DeviceInfo.DeviceIndex = deviceIndex++;
                        newDeviceMap.Add(sourceName, sd);
                    }
                }
            }
            this.deviceMap = newDeviceMap;
        }

        /// <summary>
        /// Numbers the devices 0, 1, 2 and so on in their existing map order without regrouping:
        /// [Float a, Bool b] gives a=0, b=1, and deviceMap keeps its instance and order.
        /// </summary>
        private void CalcDeviceIndex_V2()
        {
            if (this.deviceMap == null)
                return;
            OrderedDictionary newDeviceMap = new OrderedDictionary();
            short deviceIndex = 0;
            foreach (DictionaryEntry entry in this.deviceMap)
            {
                string sourceName = (string)entry.Key;
                ScopeDevice sd = (ScopeDevice)entry.Value;
                sd.DeviceInfo.DeviceIndex = deviceIndex++;
            }
        }

        /// <summary>
        /// Subscribes the callback to the manager's viewport event. Null is ignored, and repeated
        /// calls add further subscriptions.
        /// </summary>
        public void SetDisplayViewport(ScopeChannelMgr.SetDisplayRect callBack) { if (callBack != null) mgr.SetDisplayViewport += callBack; }

        #region Download & Upload Configuration.
        #region DataLogger Command.
        /// <summary>
        /// Asks the logger for its current state and record count. Every exchange in this class
        /// follows the same order: build the request, get a new connection from GetComMgr, send,
        /// read the reply, close, then parse, so the connection is already closed while the reply
        /// is decoded.
        /// </summary>
        public DataLoggerProtocol.LoggerInfo GetMachineState()
        {
            DataLoggerProtocol prot = new DataLoggerProtocol();
            byte[] get42xxAct0000 = prot.GenFunc42xxAct0000ReqPacket(DataLoggerProtocol.LoggerActionOrState.Act_GetLoggerState);
            var comMgr = GetComMgr();
            comMgr.SendReq(get42xxAct0000);
            byte[] resp = comMgr.GetResp();
            comMgr.Close();
            return prot.ParseFunc42xxAct0000Resp(resp);
        }

        /// <summary>
        /// Builds a connection from the ISP config when there is one, falling back to a built-in
        /// driver name and a local target. The configured driver name and IP replace the defaults
        /// only when non-blank, and the IP is also ignored when it equals the unspecified value
        /// compared here. DriverID is copied whenever the config exists, even if empty.
        /// </summary>
        private ScopeComMgr GetComMgr()
        {
            string driverName = "AS300";
            string driverID = "";
            string targetIP = "127.0.0.1";
            if (IspConfig != null && IspConfig.DriverName != null && IspConfig.DriverName.Trim().Length > 0)
                driverName = IspConfig.DriverName;
            if (IspConfig != null && IspConfig.PLC_IP != null && IspConfig.PLC_IP.Trim().Length > 0 && IspConfig.PLC_IP.Equals("0.0.0.0", StringComparison.OrdinalIgnoreCase) == false)
                targetIP = IspConfig.PLC_IP;
            if (IspConfig != null)
                driverID = IspConfig.DriverID;
            return ScopeComMgr.GetUsbVirtualComMgr(driverName, driverID, targetIP);
        }

        /// <summary>
        /// Same exchange as GetMachineState, but with the requested state as the action. The parsed
        /// reply is dropped, and any exception from sending or parsing propagates to the caller.
        /// </summary>
        private void SwitchStateTo(DataLoggerProtocol.LoggerActionOrState toState)
        {
            DataLoggerProtocol prot = new DataLoggerProtocol();
            byte[] switchTO = prot.GenFunc42xxAct0000ReqPacket(toState);
            var comMgr = GetComMgr();
            comMgr.SendReq(switchTO);
            byte[] resp = comMgr.GetResp();
            comMgr.Close();
            prot.ParseFunc42xxAct0000Resp(resp);
        }
        #endregion
        #region Download

        /// <summary>
        /// Reads the device list and sampling config from the page and writes both to the logger,
        /// devices first. The work runs on the UI thread because the page getters need it. Any
        /// exception there becomes a message string, which is rethrown as ScopeApException on the
        /// calling thread so that timer_Tick's handler sees it. From Online and
        /// CompareConfigAndSwitchTo, which already run on the UI thread, Invoke runs the lambda
        /// inline.
        /// </summary>
        private void DownloadAllConfig()
        {
            string exceptionMsg = null;
            App.Current.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    RegisterData[] devices = null;
                    GetDeviceAddr(ref devices);
                    LoggerSamplingConfig config = GetSamplingConfig();

                    actionHandler.DownloadDeviceAddr(devices);
                    actionHandler.DownloadSampleParam(config);
                    ShowMessage(App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_ParamSetComplete.ToString()));
                }
                catch (ScopeApException sae)
                {
                    exceptionMsg = sae.MsgInCurrentLanguage;
                }
                catch (Exception ex)
                {
                    exceptionMsg = ex.Message;
                }
            }));
            if (exceptionMsg != null)
                throw new ScopeApException(exceptionMsg);
        }

        /// <summary>
        /// Sends addresses in three lists: bools, words together with dwords, and floats, dropping
        /// any other type. For [Bool 10, DWord 20, Word 30, Float 40], the packet carries {10},
        /// {20, 30}, {40}. A null or empty array sends no request at all.
        /// </summary>
        public void DownloadDeviceAddr_V1(RegisterData[] devices)
        {
            if (devices != null && devices.Length > 0)
            {
                List<uint> bools = new List<uint>();
                List<uint> words = new List<uint>();
                List<uint> floats = new List<uint>();

                foreach (RegisterData d in devices)
                {
                    List<uint> p = null;
                    if (d.Type == DeviceInfo.DeviceDataType.Bool)
                    {
                        p = bools;
                    }
                    else if (d.Type == DeviceInfo.DeviceDataType.Word ||
                            d.Type == DeviceInfo.DeviceDataType.DWord)
                    {
                        p = words;
                    }
                    else if (d.Type == DeviceInfo.DeviceDataType.Float)
                    {
                        p = floats;
                    }
                    if (p != null)
                        p.Add(d.Addr);
                }
                uint[] booleans = bools.ToArray();
                uint[] wordsAndDwords = words.ToArray();
                uint[] floatsArr = floats.ToArray();

                DataLoggerProtocol prot = new DataLoggerProtocol();
                byte[] setReq = prot.GenFunc42xxAct0001ReqPacket(booleans, wordsAndDwords, floatsArr);

                var comMgr = GetComMgr();
                comMgr.SendReq(setReq);
                byte[] resp = comMgr.GetResp();
                comMgr.Close();

                prot.ParseFunc42xxAct0001Resp(resp);
            }
        }

        /// <summary>
        /// Sends the whole RegisterData array, types included, in one request, with no empty check
        /// of its own.
        /// </summary>
        public void DownloadDeviceAddr_V2(RegisterData[] devices)
        {
            DataLoggerProtocol prot = new DataLoggerProtocol();
            byte[] setReq = prot.GenFunc42xxAct0009ReqPacket(devices);

            var comMgr = GetComMgr();
            comMgr.SendReq(setReq);
            byte[] resp = comMgr.GetResp();
            comMgr.Close();

            prot.ParseFunc42xxAct0009Resp(resp);
        }

        /// <summary>
        /// V1 refuses a zero sampling period, which means triggered sampling, before anything is
        /// sent; the localised triggered-sampling label is inserted into the error message.
        /// </summary>
        public void DownloadSampleParam_V1(LoggerSamplingConfig samplingConfig)
        {
            if (samplingConfig.SamplingPeriod == 0)
            {
                string triggeredSampling = App.CulturesHelper.GetString("Label_TriggeredSampling");
                throw new ScopeApException(ScopeDLoggerLangMsgKey.MSG_SamplingPeriodCannotBeZero, triggeredSampling);
            }

            DataLoggerProtocol prot = new DataLoggerProtocol();
            byte[] downloadReq = prot.GenFunc42xxAct0002ReqPacket(samplingConfig);

            var comMgr = GetComMgr();
            comMgr.SendReq(downloadReq);
            byte[] resp = comMgr.GetResp();
            comMgr.Close();

            prot.ParseFunc42xxAct0002Resp(resp);
        }

        /// <summary>
        /// V2 sends the config as it is, zero period included; UploadRecordsOfDeviceValue_V2 treats
        /// a zero period as triggered sampling.
        /// </summary>
        public void DownloadSampleParam_V2(LoggerSamplingConfig samplingConfig)
        {
            DataLoggerProtocol prot = new DataLoggerProtocol();
            byte[] downloadReq = prot.GenFunc42xxAct000AReqPacket(samplingConfig);

            var comMgr = GetComMgr();
            comMgr.SendReq(downloadReq);
            byte[] resp = comMgr.GetResp();
            comMgr.Close();

            prot.ParseFunc42xxAct000AResp(resp);
        }
        #endregion

        #region Upload
        //Just for debug the downloaded parameters are same as uploaded.
        private void PrintByteArrayInHex(string byteArrName, byte[] b)
        {
            // BitConverter.ToString prints the bytes as dash-separated hex pairs, such as
            // 01-0A-FF, after the given label.
            MessageBox.Show(byteArrName + ", " + BitConverter.ToString(b));
        }

        /// <summary>
        /// Reads the logger's device lists and flattens them in the order bools, words, floats.
        /// Words and dwords share one list on the wire, so every entry of that list comes back
        /// typed as DWord.
        /// </summary>
        public void UploadDeviceAddr_V1(ref RegisterData[] devices)
        {
            try
            {
                uint[] bools = null;
                uint[] words = null;
                uint[] floats = null;

                DataLoggerProtocol prot = new DataLoggerProtocol();
                byte[] getSetting = prot.GenFunc42xxAct0003ReqPacket();

                var comMgr = GetComMgr();
                comMgr.SendReq(getSetting);
                byte[] getSettingResp = comMgr.GetResp();
                comMgr.Close();

                prot.ParseFunc42xxAct0003Resp(getSettingResp, ref bools, ref words, ref floats);

                List<RegisterData> results = new List<RegisterData>();

                if (bools != null)
                {
                    foreach (uint b in bools)
                    {
                        results.Add(new RegisterData { Type = DeviceInfo.DeviceDataType.Bool, Addr = b });
                    }
                }
                if (words != null)
                {
                    foreach (uint w in words)
                    {
                        results.Add(new RegisterData { Type = DeviceInfo.DeviceDataType.DWord, Addr = w });
                    }
                }
                if (floats != null)
                {
                    foreach (uint f in floats)
                    {
                        results.Add(new RegisterData { Type = DeviceInfo.DeviceDataType.Float, Addr = f });
                    }
                }
                // devices is assigned only after parsing succeeds. Any failure in the exchange is
                // swallowed and leaves the caller's array as it was, usually null, which callers
                // read as no devices configured.
                devices = results.ToArray();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The parser fills devices directly. Failures are swallowed as in V1, so callers see no
        /// exception and judge the result only by devices being null or empty.
        /// </summary>
        public void UploadDeviceAddr_V2(ref RegisterData[] devices)
        {
            try
            {
                DataLoggerProtocol prot = new DataLoggerProtocol();
                byte[] getSetting = prot.GenFunc42xxAct000BReqPacket();

                var comMgr = GetComMgr();
                comMgr.SendReq(getSetting);
                byte[] getSettingResp = comMgr.GetResp();
                comMgr.Close();

                prot.ParseFunc42xxAct000BResp(getSettingResp, ref devices);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns null instead of throwing on any failure. Callers treat a null config together
        /// with an empty device list as a logger with no sampling parameters.
        /// </summary>
        public LoggerSamplingConfig UploadSampleParam_V1()
        {
            try
            {
                DataLoggerProtocol prot = new DataLoggerProtocol();
                byte[] getConfigReq = prot.GenFunc42xxAct0004ReqPacket();

                var comMgr = GetComMgr();
                comMgr.SendReq(getConfigReq);
                byte[] getConfigResp = comMgr.GetResp();
                comMgr.Close();

                LoggerSamplingConfig config = prot.ParseFunc42xxAct0004Resp(getConfigResp);
                return config;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same contract as V1: null on any failure, so a communication error looks the same as an
        /// unset config.
        /// </summary>
        public LoggerSamplingConfig UploadSampleParam_V2()
        {
            try
            {
                DataLoggerProtocol prot = new DataLoggerProtocol();
                byte[] getConfigReq = prot.GenFunc42xxAct000CReqPacket();

                var comMgr = GetComMgr();
                comMgr.SendReq(getConfigReq);
                byte[] getConfigResp = comMgr.GetResp();
                comMgr.Close();

                LoggerSamplingConfig config = prot.ParseFunc42xxAct000CResp(getConfigResp);
                return config;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Loads every recorded sample of every device into its channel. The logger is first put
        /// into upload-records mode and asked for its record count, and zero throws
        /// MSG_NoRecordExist. Timestamps are rebuilt from the logger's first record time plus the
        /// sampling period read from the page, so the page's period defines the spacing of the
        /// plotted points.
        /// </summary>
        public void UploadRecordsOfDeviceValue_V1()
        {
            SwitchStateTo(DataLoggerProtocol.LoggerActionOrState.Act_StartToUploadRecords);
            DataLoggerProtocol.LoggerInfo loggerInfo = GetMachineState();

            if (loggerInfo.RecordCount <= 0)
            {
                throw new ScopeApException(ScopeDLoggerLangMsgKey.MSG_NoRecordExist);
            }

            DateTime timeOfFirstRecord = UploadFirstRecordTime();

            LoggerSamplingConfig samplingConfig = null;
            App.Current.Dispatcher.Invoke(new Action(() =>
            {
                samplingConfig = GetSamplingConfig();
            }));

            double timePeriod = samplingConfig.SamplingPeriod;
            // HorizontalDateTimeAxis is a WPF element, so it is created on the UI thread. It
            // serves only to turn DateTime values into chart x coordinates.
            HorizontalDateTimeAxis horizAxis = null;
            App.Current.Dispatcher.Invoke(new Action(() =>
            {
                horizAxis = new HorizontalDateTimeAxis();
            }));
            
            // counter restarts at 0 for each device, so every device's samples begin at the first
            // record time. After the loop it holds the sample count of the last device only.
            int counter = 0;

            var deviceMapCast = from DictionaryEntry entry in (System.Collections.IEnumerable)DeviceMap
                                select new KeyValuePair<string, ScopeDevice>((string)entry.Key, (ScopeDevice)entry.Value);

            // Devices are fetched one at a time in map order, each with its own request keyed by
            // DeviceIndex. The same request is resent until the logger reports no samples left
            // (leftCounts 0), and the pages are appended in order.
            foreach (KeyValuePair<string, ScopeDevice> entry in deviceMapCast)
            {
                ushort deviceIndex = (ushort)entry.Value.DeviceInfo.DeviceIndex;

                DataLoggerProtocol getProt = new DataLoggerProtocol();
                byte[] getValuesReq = getProt.GenFunc42xxAct0005ReqPacket(deviceIndex);

                var comMgr = GetComMgr();
                try
                {
                    bool queryAgain = true;
                    counter = 0;

                    while (queryAgain)
                    {
                        comMgr.SendReq(getValuesReq);
                        byte[] getValuesResp = comMgr.GetResp();
                        comMgr.Close();

                        DeviceInfo.DeviceDataType deviceType = entry.Value.DeviceInfo.DataType;

                        bool[] boolValues = null;
                        int[] wordValues = null;
                        float[] floatValues = null;
                        int leftCounts = 0;

                        // errorCode is not inspected. A reply without data for the device's type
                        // leaves its array null, and the type branches below throw in that case.
                        int errorCode = getProt.ParseFunc42xxAct0005Resp(getValuesResp, deviceType, ref boolValues, ref wordValues, ref floatValues, ref leftCounts);
                        queryAgain = (leftCounts > 0);

                        ScopeChannel chn = entry.Value.Channel;
                        if (deviceType == DeviceInfo.DeviceDataType.Bool)
                        {
                            if (boolValues == null) throw new Exception("bR");
                            foreach (bool v in boolValues)
                            {
                                App.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    // x is the first record time plus counter times the period:
                                    // with a 2 s period, the fourth sample (counter 3) lands 6 s
                                    // after the first. Bools plot as 1 or 0. The lambda reads
                                    // counter when it runs, which gives the right value only
                                    // because Invoke waits; with BeginInvoke it would already have
                                    // moved on.
                                    chn.AddOneDot(horizAxis.ConvertToDouble(timeOfFirstRecord.AddSeconds(counter * timePeriod)), v == true ? 1 : 0);
                                }));
                                counter++;
                            }
                        }
                        else if (deviceType == DeviceInfo.DeviceDataType.Word ||
                              deviceType == DeviceInfo.DeviceDataType.DWord)
                        {
                            // In V1, Word and DWord devices both arrive in the int array.
                            if (wordValues == null) throw new Exception("wR");
                            foreach (int v in wordValues)
                            {
                                App.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    chn.AddOneDot(horizAxis.ConvertToDouble(timeOfFirstRecord.AddSeconds(counter * timePeriod)), v);
                                }));
                                counter++;
                            }
                        }
                        else if (deviceType == DeviceInfo.DeviceDataType.Float)
                        {
                            if (floatValues == null) throw new Exception("rR");
                            foreach (float v in floatValues)
                            {
                                App.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    chn.AddOneDot(horizAxis.ConvertToDouble(timeOfFirstRecord.AddSeconds(counter * timePeriod)), v);
                                }));
                                counter++;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The connection is closed again before rethrowing; the exception then leaves
                    // the upload and reaches timer_Tick's handlers.
                    comMgr.Close();
                    throw ex;
                }
            }
            int totalRecCount = counter;

            // The parent channel receives one zero-valued dot per sample slot, totalRecCount of
            // them, spaced like the device samples. A for loop shares one i across iterations, so
            // the synchronous Invoke is what lets each lambda see its own i.
            var parentChannel = FindChannel(ScopeChannelMgr.ChannelNames.ParentChannel);
            for (int i = 0; i < totalRecCount; i++)
            {
                App.Current.Dispatcher.Invoke(new Action(() =>
                {
                    parentChannel.AddOneDot(horizAxis.ConvertToDouble(timeOfFirstRecord.AddSeconds(i * timePeriod)), 0);
                }));
            }
        }

        /// <summary>
        /// Collects the logger's timestamps for triggered sampling. The same request, with time
        /// record type and device index 0, is resent until leftCounts reaches 0, and the pages are
        /// concatenated. Empty pages add nothing, so the result can be an empty array.
        /// </summary>
        private DateTime[] GetTriggeredSamplingTime()
        {
            DataLoggerProtocol getProt = new DataLoggerProtocol();
            byte[] getValuesReq = getProt.GenFunc42xxAct000DReqPacket(DataLoggerProtocol.LoggerRecordType.GetTimeOfTriggeredSampling, 0);

            var comMgr = GetComMgr();
            try
            {
                ArrayList lstTime = new ArrayList();
                bool queryAgain = true;
                while (queryAgain)
                {
                    comMgr.SendReq(getValuesReq);
                    byte[] getValuesResp = comMgr.GetResp();
                    comMgr.Close();

                    DateTime[] times = null;
                    int leftCounts = 0;
                    int errorCode = getProt.ParseFunc42xxAct000DResp_GetTriggeredSamplingTime(getValuesResp, ref times, ref leftCounts);
                    if (times != null && times.Length > 0)
                    {
                        lstTime.AddRange(times);
                    }
                    queryAgain = (leftCounts > 0);
                }
                return (DateTime[])lstTime.ToArray(typeof(DateTime));
            }
            catch (Exception ex)
            {
                comMgr.Close();
                throw ex;
            }
        }

        /// <summary>
        /// Works like the V1 upload, but each sample's time comes from a timestamp array indexed by
        /// the sample's position. V2 also separates Word and DWord data, and an empty timestamp
        /// array stops the upload with an exception before any values are requested.
        /// </summary>
        private void UploadRecordsOfDeviceValue_V2()
        {
            SwitchStateTo(DataLoggerProtocol.LoggerActionOrState.Act_StartToUploadRecords);
            DataLoggerProtocol.LoggerInfo loggerInfo = GetMachineState();

            if (loggerInfo.RecordCount <= 0)
            {
                throw new ScopeApException(ScopeDLoggerLangMsgKey.MSG_NoRecordExist);
            }

            DateTime[] triggeredTimes = null;
            LoggerSamplingConfig samplingConfig = null;
            App.Current.Dispatcher.Invoke(new Action(() =>
            {
                samplingConfig = GetSamplingConfig();
            }));

            // A zero sampling period on the page means triggered sampling, so the times come from
            // the logger instead of being computed.
            if (samplingConfig.SamplingPeriod == 0)//triggered sampling.
            {
                triggeredTimes = GetTriggeredSamplingTime();
            }
            else
            {
                DateTime firstRecordTime = UploadFirstRecordTime();
                // Computes SamplingDotCount times from the first record time: a period of 5 s and
                // a dot count of 3 give first, first+5 s and first+10 s.
                triggeredTimes = new DateTime[samplingConfig.SamplingDotCount];
                for (int i = 0; i < triggeredTimes.Length; ++i)
                {
                    triggeredTimes[i] = firstRecordTime.AddSeconds((double)i * (double)samplingConfig.SamplingPeriod);
                }
            }
            if (triggeredTimes == null || triggeredTimes.Length == 0)
                throw new Exception("triggeredTimes length == 0");

            double timePeriod = samplingConfig.SamplingPeriod;
            HorizontalDateTimeAxis horizAxis = null;
            App.Current.Dispatcher.Invoke(new Action(() =>
            {
                horizAxis = new HorizontalDateTimeAxis();
            }));

            int counter = 0;

            var deviceMapCast = from DictionaryEntry entry in (System.Collections.IEnumerable)DeviceMap
                                select new KeyValuePair<string, ScopeDevice>((string)entry.Key, (ScopeDevice)entry.Value);

            foreach (KeyValuePair<string, ScopeDevice> entry in deviceMapCast)
            {
                ushort deviceIndex = (ushort)entry.Value.DeviceInfo.DeviceIndex;

                DataLoggerProtocol getProt = new DataLoggerProtocol();
                // V2 requests values with a record-type selector, and values arrive in arrays by
                // width: Word as Int16, DWord as int, Float as float. The long and double arrays
                // are passed to the parser but not plotted here.
                byte[] getValuesReq = getProt.GenFunc42xxAct000DReqPacket(DataLoggerProtocol.LoggerRecordType.GetRegisterValue, deviceIndex);

                var comMgr = GetComMgr();
                try
                {
                    bool queryAgain = true;
                    counter = 0;

                    while (queryAgain)
                    {
                        comMgr.SendReq(getValuesReq);
                        byte[] getValuesResp = comMgr.GetResp();
                        comMgr.Close();

                        DeviceInfo.DeviceDataType deviceType = entry.Value.DeviceInfo.DataType;

                        bool[] boolValues = null;
                        Int16[] shortValues = null;
                        int[] intValues = null;
                        Int64[] longValues = null;
                        float[] floatValues = null;
                        double[] doubleValues = null;
                        int leftCounts = 0;

                        int errorCode = getProt.ParseFunc42xxAct000DResp(getValuesResp, deviceType, ref boolValues, ref shortValues,
                                        ref intValues, ref longValues, ref floatValues, ref doubleValues, ref leftCounts);
                        queryAgain = (leftCounts > 0);

                        ScopeChannel chn = entry.Value.Channel;
                        if (deviceType == DeviceInfo.DeviceDataType.Bool)
                        {
                            if (boolValues == null) throw new Exception("bR");
                            foreach (bool v in boolValues)
                            {
                                App.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    // The sample at position counter takes
                                    // triggeredTimes[counter]. A device that returns more values
                                    // than there are timestamps drives the index out of range, and
                                    // the upload fails.
                                    chn.AddOneDot(horizAxis.ConvertToDouble(triggeredTimes[counter]), v == true ? 1 : 0);
                                }));
                                counter++;
                            }
                        }
                        else if (deviceType == DeviceInfo.DeviceDataType.Word)
                        {
                            if (shortValues == null) throw new Exception("wR");
                            // Int16 values widen to int for plotting, so negative words keep their
                            // sign.
                            foreach (int v in shortValues)
                            {
                                App.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    chn.AddOneDot(horizAxis.ConvertToDouble(triggeredTimes[counter]), v);
                                }));
                                counter++;
                            }
                        }
                        else if (deviceType == DeviceInfo.DeviceDataType.DWord)
                        {
                            if (intValues == null) throw new Exception("dwR");
                            foreach (int v in intValues)
                            {
                                App.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    chn.AddOneDot(horizAxis.ConvertToDouble(triggeredTimes[counter]), v);
                                }));
                                counter++;
                            }
                        }
                        else if (deviceType == DeviceInfo.DeviceDataType.Float)
                        {
                            if (floatValues == null) throw new Exception("rR");
                            foreach (float v in floatValues)
                            {
                                App.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    chn.AddOneDot(horizAxis.ConvertToDouble(triggeredTimes[counter]), v);
                                }));
                                counter++;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    comMgr.Close();
                    throw ex;
                }
            }
            int totalRecCount = counter;

            var parentChannel = FindChannel(ScopeChannelMgr.ChannelNames.ParentChannel);
            for (int i = 0; i < totalRecCount; i++)
            {
                App.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The parent channel gets one zero dot per timestamp, up to the last device's
                    // sample count.
                    parentChannel.AddOneDot(horizAxis.ConvertToDouble(triggeredTimes[i]), 0);
                }));
            }
        }

        /// <summary>
        /// Finds the smallest and largest value over all device channels, each converted to the
        /// parent channel's y scale. If any channel's conversion throws, the method returns with
        /// yMin and yMax unchanged. With an empty map both are written: yMin becomes
        /// double.MaxValue and yMax double.MinValue, so yMin ends up greater than yMax.
        /// </summary>
        public void GetFitYAxisMinMax(ref double yMin, ref double yMax)
        {
            double min = double.MaxValue;
            double max = double.MinValue;
            foreach (DictionaryEntry kv in deviceMap)
            {
                ScopeDevice sd = kv.Value as ScopeDevice;

                ScopeChannel chn = sd.Channel;
                try
                {
                    double tmpMax = chn.ToParentYAxisScale(chn.MaxValue);
                    double tmpMin = chn.ToParentYAxisScale(chn.MinValue);
                    if (tmpMax > max)
                        max = tmpMax;
                    if (tmpMin < min)
                        min = tmpMin;
                }
                catch (Exception ex)
                {
                    return;
                }
            }
            yMin = min;
            yMax = max;
        }

        /// <summary>
        /// Reads the time stamp of the logger's first record; the upload methods use it as the time
        /// of sample 0.
        /// </summary>
        public DateTime UploadFirstRecordTime()
        {
            DataLoggerProtocol getProt = new DataLoggerProtocol();
            byte[] getTimeReq = getProt.GenFunc42xxAct0006ReqPacket();

            var comMgr = GetComMgr();
            comMgr.SendReq(getTimeReq);
            byte[] getTimeResp = comMgr.GetResp();
            comMgr.Close();

            return getProt.ParseFunc42xxAct0006Resp(getTimeResp);
        }

        /// <summary>
        /// Reads one live snapshot of all devices and appends one dot per device. The reply arrives
        /// as separate bool, word and float arrays, and values are handed to devices sorted by
        /// DeviceIndex in that same order, which matches the Bool, Word, DWord, Float grouping made
        /// by CalcDeviceIndex_V1. With two bool devices and one float device, indices 0 and 1 take
        /// the bools and index 2 takes the float. More values than devices exhausts sortedList and
        /// throws.
        /// </summary>
        public void UploadDeviceValueForAutoMode_V1()
        {
            DataLoggerProtocol getProt = new DataLoggerProtocol();
            byte[] getSampleValueReq = getProt.GenFunc42xxAct0007ReqPacket();

            var comMgr = GetComMgr();
            comMgr.SendReq(getSampleValueReq);
            byte[] getSampleValueResp = comMgr.GetResp();
            comMgr.Close();

            bool[] boolValues = null;
            int[] wordValues = null;
            float[] floatValues = null;

            getProt.ParseFunc42xxAct0007Resp(getSampleValueResp, ref boolValues, ref wordValues, ref floatValues);

            var sortedList = deviceMap.Values.Cast<ScopeDevice>().OrderBy(entry => entry.DeviceInfo.DeviceIndex).ToList();
            int current = 0;
            if (boolValues != null)
            {
                foreach (bool v in boolValues)
                {
                    App.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // current is advanced inside the UI lambda here and for floats, but
                        // outside it for words. Both forms work only because Invoke finishes
                        // before the loop continues.
                        sortedList[current++].Channel.AddOneDot(v == true ? 1 : 0);
                    }));
                }
            }
            if (wordValues != null)
            {
                foreach (int v in wordValues)
                {
                    ScopeDevice sd = sortedList[current++];
                    App.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        sd.Channel.AddOneDot(v);
                    }));
                }
            }
            if (floatValues != null)
            {
                foreach (float v in floatValues)
                {
                    App.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        sortedList[current++].Channel.AddOneDot(v);
                    }));
                }
            }
            // The parent channel gets one zero dot per snapshot, so it grows in step with the
            // device channels. The step is skipped when the manager has no parent channel.
            var parentChannel = FindChannel(ScopeChannelMgr.ChannelNames.ParentChannel);
            if (parentChannel != null)
            {
                App.Current.Dispatcher.Invoke(new Action(() =>
                {
                    parentChannel.AddOneDot(0);
                }));
            }
            sortedList = null;
        }

        /// <summary>
        /// Same snapshot read, but the reply is a single RegisterValue array in DeviceIndex order:
        /// the i-th value goes to the device with the i-th smallest index, whatever its type.
        /// </summary>
        public void UploadDeviceValueForAutoMode_V2()
        {
            DataLoggerProtocol getProt = new DataLoggerProtocol();
            byte[] getSampleValueReq = getProt.GenFunc42xxAct000EReqPacket();

            var comMgr = GetComMgr();
            comMgr.SendReq(getSampleValueReq);
            byte[] getSampleValueResp = comMgr.GetResp();
            comMgr.Close();

            RegisterValue[] values = null;
            getProt.ParseFunc42xxAct000EResp(getSampleValueResp, ref values);

            var sortedList = deviceMap.Values.Cast<ScopeDevice>().OrderBy(entry => entry.DeviceInfo.DeviceIndex).ToList();
            int current = 0;
            if (values != null)
            {
                foreach (RegisterValue item in values)
                {
                    App.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        sortedList[current++].Channel.AddOneDot(item.Value);
                    }));
                }
            }

            var parentChannel = FindChannel(ScopeChannelMgr.ChannelNames.ParentChannel);
            if (parentChannel != null)
            {
                App.Current.Dispatcher.Invoke(new Action(() =>
                {
                    parentChannel.AddOneDot(0);
                }));
            }
            sortedList = null;
        }
        #endregion

        #region Main Logic

        private void timer_Tick(object sender, EventArgs eArg)
        {
            try
            {
                switch (ToDo)
                {
                    case LoggerToDo.LoggerToDo_Offline:
                        break;
                    case LoggerToDo.LoggerToDo_Stop:
                        // Polls the logger at most once a second while stopped. The reply is not
                        // used, but a failed exchange throws and moves the loop to Offline.
                        if (DateTime.Now.Subtract(LastCheckStopStateTime).TotalSeconds > 1)
                        {
                            GetMachineState();
                            LastCheckStopStateTime = DateTime.Now;
                        }
                        break;
                    case LoggerToDo.LoggerToDo_Online:
                        // The whole connect sequence runs on the UI thread because Online() shows
                        // message boxes and reads the page. Its errors are handled inside this
                        // lambda, which sets Offline and shows the message, so they never reach
                        // the outer catch of timer_Tick.
                        App.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                #region
                                try
                                {
                                    // A failure to get the server port is ignored, leaving
                                    // ScopeComMgr.ComMgrServerPort unchanged.
                                    ScopeComMgr.ComMgrServerPort = new ComMgrServerPort(App.Current.MainWindow).ComMgrPort;
                                }
                                catch (Exception)
                                {

                                }

                                if (CheckIfSupportScopeFunction() == false)
                                {
                                    throw new ScopeApException(ScopeDLoggerLangMsgKey.MSG_UnsupportScopeFunction);
                                }

                                // One connection is opened only to initialise the action handler
                                // and is then closed; every later exchange opens its own.
                                ScopeComMgr comMgr = GetComMgr();
                                actionHandler.Init(comMgr);
                                comMgr.Close();
                                Online();
                            }
                            #endregion
                            catch (ScopeApException sae)
                            {
                                ToDo = LoggerToDo.LoggerToDo_Offline;
                                ShowMessage(sae.MsgInCurrentLanguage);
                            }
                            catch (Exception ex)
                            {
                                ToDo = LoggerToDo.LoggerToDo_Offline;
                                ShowMessage(ex.Message);
                            }
                        }));
                        break;
                    case LoggerToDo.LoggerToDo_SwitchToStop:
                        ToDo = LoggerToDo.LoggerToDo_Stop;
                        break;
                    case LoggerToDo.LoggerToDo_SwitchToRecordingMode:
                        CompareConfigAndSwitchTo(LoggerToDo.LoggerToDo_RecordingMode);
                        break;
                    case LoggerToDo.LoggerToDo_SwitchToAutoMode:
                        CompareConfigAndSwitchTo(LoggerToDo.LoggerToDo_AutoMode);
                        break;
                    case LoggerToDo.LoggerToDo_SwitchToUploadRecords:
                        CompareConfigAndSwitchTo(LoggerToDo.LoggerToDo_UploadRecords);
                        break;
                    case LoggerToDo.LoggerToDo_SwitchToWriteToMemoryCard:
                        // Entering upload-records mode is needed to read a record count. With no
                        // records the write is refused; otherwise the logger is told to write to
                        // the memory card, and the loop then polls in WriteToMemoryCard.
                        SwitchStateTo(DataLoggerProtocol.LoggerActionOrState.Act_StartToUploadRecords);
                        DataLoggerProtocol.LoggerInfo loggerInfo_1 = GetMachineState();
                        if (loggerInfo_1.RecordCount <= 0)
                        {
                            throw new ScopeApException(ScopeDLoggerLangMsgKey.MSG_NoRecordExist);
                        }
                        SwitchStateTo(DataLoggerProtocol.LoggerActionOrState.ActSt_WriteToMemoryCard);

                        ToDo = LoggerToDo.LoggerToDo_WriteToMemoryCard;
                        break;
                    case LoggerToDo.LoggerToDo_UploadSampleParams:
                        RegisterData[] devices = null;
                        actionHandler.UploadDeviceAddr(ref devices);
                        LoggerSamplingConfig loggerSampleConfig = actionHandler.UploadSampleParam();
                        // The logger counts as configured if it reports any device or a sampling
                        // config; either alone is enough. The loop returns to Stop whichever
                        // message is shown.
                        bool hasSamplingObj = !(devices == null || devices.Length == 0) || loggerSampleConfig != null;
                        if (!hasSamplingObj)
                            ShowMessage(App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_ParamNotSetYet.ToString()));
                        else
                        {
                            UpdateSampleParamPage(devices, loggerSampleConfig);
                            ShowMessage(App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_ParamGetComplete.ToString()));
                        }
                        ToDo = LoggerToDo.LoggerToDo_Stop;
                        break;
                    case LoggerToDo.LoggerToDo_DownloadSampleParams:
                        // A failure comes back from DownloadAllConfig as ScopeApException, so the
                        // Stop assignment is skipped and the catch below takes over.
                        DownloadAllConfig();
                        ToDo = LoggerToDo.LoggerToDo_Stop;
                        break;
                    case LoggerToDo.LoggerToDo_RecordingMode:

                        // The status panel is shown on every tick in this state, while the logger
                        // is polled at most once a second. Once it reports Stop, sampling has
                        // finished: OK moves on to uploading the records, and Cancel returns to
                        // Stop. The message box holds the timer thread until it is answered,
                        // because Invoke waits.
                        SetProcessStatusPanelVisibility(true, App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_Recording_MaybeHaveNoRecords.ToString()));
                        if (DateTime.Now.Subtract(LastCheckRecordTime).TotalSeconds > 1)
                        {
                            LastCheckRecordTime = DateTime.Now;
                            DataLoggerProtocol.LoggerInfo loggerInfo = GetMachineState();
                            if (loggerInfo.LoggerState == DataLoggerProtocol.LoggerActionOrState.ActSt_Stop)
                            {
                                App.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    MessageBoxResult result = MessageBox.Show(App.Current.MainWindow, App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_SamplingComplete.ToString()), App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_Warning.ToString()), MessageBoxButton.OKCancel);
                                    if (result == MessageBoxResult.OK)
                                    {
                                        ToDo = LoggerToDo.LoggerToDo_SwitchToUploadRecords;
                                        SetProcessStatusPanelVisibility(true, App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_Uploading.ToString()));
                                    }
                                    else
                                        ToDo = LoggerToDo.LoggerToDo_Stop;
                                }));
                            }
                        }
                        break;
                    case LoggerToDo.LoggerToDo_UploadRecords:
                        // Button states are read and the channels cleared on the UI thread before
                        // the upload starts, so the uploaded records replace what was plotted.
                        bool onOff = false;
                        bool autoMode = false;
                        bool recordingMode = false;
                        App.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            GetBtnIsPressedValues(ref onOff, ref autoMode, ref recordingMode);
                            mgr.ClearAllChannels();
                        }));

                        // Runs on the timer thread; the upload method marshals each plotted dot
                        // separately.
                        actionHandler.UploadRecordsOfDeviceValue();

                        App.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            UpdateMeasurementValues();
                            // If recordingMode came back true, the user may go straight back to
                            // recording. OK sets SwitchToRecordingMode and skips hiding the status
                            // panel and setting Stop.
                            if (recordingMode == true)
                            {
                                MessageBoxResult result = MessageBox.Show(App.Current.MainWindow, App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_AskReturnToRecordingMode.ToString()), App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_Warning.ToString()), MessageBoxButton.OKCancel);
                                if (result == MessageBoxResult.OK)
                                {
                                    ToDo = LoggerToDo.LoggerToDo_SwitchToRecordingMode;
                                    return;
                                }
                            }

                            SetProcessStatusPanelVisibility(false, "");
                            UpdateCBUsingYAxis();
                            ToDo = LoggerToDo.LoggerToDo_Stop;
                        }));
                        break;
                    case LoggerToDo.LoggerToDo_AutoMode:
                        App.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // The sampling config is re-read from the page on every tick, so a
                            // changed period takes effect at once.
                            SamplingConfig = GetSamplingConfig();
                        }));
                        // Snapshots are taken once per sampling period in seconds, or once a
                        // second for a zero (triggered) period. With a period of 3, a read happens
                        // on the first tick more than 3 s after the previous one. Measurements are
                        // refreshed with BeginInvoke, so the timer thread does not wait for the
                        // UI.
                        if (DateTime.Now.Subtract(LastAutoModeTime).TotalSeconds > (SamplingConfig.SamplingPeriod == 0 ? 1 : SamplingConfig.SamplingPeriod))
                        {
                            LastAutoModeTime = DateTime.Now;

                            actionHandler.UploadDeviceValueForAutoMode();

                            App.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                UpdateMeasurementValues();
                            }));
                        }
                        break;
                    case LoggerToDo.LoggerToDo_WriteToMemoryCard:
                        // Polls the logger on every tick, and a reported Stop means the card write
                        // has finished. If the recorded flag is set, the user may return to
                        // recording mode; otherwise the loop goes to Stop with a completion
                        // message.
                        DataLoggerProtocol.LoggerInfo cardLoggerInfo = GetMachineState();
                        App.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (cardLoggerInfo.LoggerState == DataLoggerProtocol.LoggerActionOrState.ActSt_Stop)
                            {
                                bool onoff = false;
                                bool recorded = false;
                                bool isAutoMode = false;
                                GetBtnIsPressedValues(ref onoff, ref isAutoMode, ref recorded);
                                if (recorded == true)
                                {
                                    MessageBoxResult messageBoxResult =
                                        MessageBox.Show(App.Current.MainWindow,
                                                        App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_CompleteDownloadingToMemoryCard.ToString()),
                                                        App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_Warning.ToString()),
                                                        MessageBoxButton.OKCancel);
                                    if (messageBoxResult == MessageBoxResult.OK)
                                    {
                                        ToDo = LoggerToDo.LoggerToDo_SwitchToRecordingMode;
                                        return;
                                    }
                                }
                                ToDo = LoggerToDo.LoggerToDo_Stop;
                                ShowMessage(App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_CFC_WritingComplete.ToString()));
                                SetProcessStatusPanelVisibility(false, "");
                            }
                        }));
                        break;
                }
            }
            catch (ScopeApException sae)
            {
                // Setting Stop first sends the stop command to the logger and refreshes the
                // buttons, then Offline resets the UI. The generic exception handler below skips
                // the stop command.
                ToDo = LoggerToDo.LoggerToDo_Stop;
                ToDo = LoggerToDo.LoggerToDo_Offline;
                App.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The flag is set and cleared inside the same synchronous Invoke. Clearing it
                    // here also releases the flag that CompareConfigAndSwitchTo leaves set when it
                    // returns early with an error.
                    waitingMainThread = true;
                    SetProcessStatusPanelVisibility(false);
                    ShowMessage(sae.MsgInCurrentLanguage);
                    waitingMainThread = false;
                }));
            }
            catch (Exception e)
            {
                ToDo = LoggerToDo.LoggerToDo_Offline;
                App.Current.Dispatcher.Invoke(new Action(() =>
                {
                    waitingMainThread = true;
                    SetProcessStatusPanelVisibility(false);
                    ShowMessage(e.Message);
                    waitingMainThread = false;
                }));
            }

            // Forces a full collection at most every 10 seconds, after the tick's work is done.
            if (DateTime.Now.Subtract(LastExecuteGcTime).TotalSeconds > 10)
            {
                System.GC.Collect();
                LastExecuteGcTime = DateTime.Now;
            }

            // Busy-waits until no UI-thread operation started for the timer thread is still
            // pending, before re-arming.
            while (waitingMainThread)
            {

            }
            // Re-arms the one-shot timer. Since AutoReset is false, nothing else starts the next
            // tick.
            timer.Enabled = true;
            return;
        }

        /// <summary>
        /// The AS and AH motion series are always accepted. The AH5X1
        /// series asks the CPU for its module version and accepts it only at a minimum version that
        /// depends on the machine ID. Every other series is refused.
        /// </summary>
        private bool CheckIfSupportScopeFunction()
        {
            bool scopeFunBtn_Enabled = false;
            // configFromISP must be loaded by SetComMgrConfigAndDeviceTable before this runs. The
            // first group of series passes without contacting the CPU.
            if (configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS300Series ||
                configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS200Series ||
                configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS100Series ||
                configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.ASMotionSeries ||
                configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AHMotionSeries)
            {
                scopeFunBtn_Enabled = true;
            }
            else if (configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AH5X1Series)
            {
                // For this series the CPU is queried through the 0x4229 packet handler, and the
                // reply's CpuModuleVersion is compared with a threshold chosen below.
                byte[] getReqPacket = OscilloscopeBase.Communication.ProtocolProcess.AHPacketHandler_0x4229.GetInstance().GenReq(1).Packet;
                var comMgr = GetComMgr();
                comMgr.SendReq(getReqPacket);
                byte[] abDCSResp = comMgr.GetResp();
                comMgr.Close();
                OscilloscopeBase.Communication.ProtocolProcess.RespDataFor0x4229 dcsResult = new OscilloscopeBase.Communication.ProtocolProcess.RespDataFor0x4229();
                OscilloscopeBase.Communication.ProtocolProcess.AHPacketHandler_0x4229.GetInstance().ParsingResp(abDCSResp, ref dcsResult);

                bool useN7 = false;
                // useA7 starts true, so every machine ID other than the one case that sets useN7
                // is held to the 0x1030 threshold, and the listed A7 cases do not change that. The
                // useN7 case is held to 0x2010.
                bool useA7 = true;
                switch (configFromISP.PlcMachineID)
                {
                    case PLC_MACHINE_ID.AHCPU560_EN2:
                        useN7 = true;
                        break;
                    case PLC_MACHINE_ID.AHCPU501_RS2:
                    case PLC_MACHINE_ID.AHCPU511_RS2:
                    case PLC_MACHINE_ID.AHCPU521_RS2:
                    case PLC_MACHINE_ID.AHCPU531_RS2:
                    case PLC_MACHINE_ID.AHCPU501_EN:
                    case PLC_MACHINE_ID.AHCPU511_EN:
                    case PLC_MACHINE_ID.AHCPU521_EN:
                    case PLC_MACHINE_ID.AHCPU531_EN:
                        useA7 = true;
                        break;
                }

                if (useN7 == true)
                {
                    if (dcsResult.CpuModuleVersion >= 0x2010)
                    {
                        scopeFunBtn_Enabled = true;
                    }
                }
                else if (useA7 == true)
                {
                    if (dcsResult.CpuModuleVersion >= 0x1030)
                    {
                        scopeFunBtn_Enabled = true;
                    }
                }
            }

            return scopeFunBtn_Enabled;
        }

        /// <summary>
        /// Decides what to do after connecting, from the logger's parameters and state. A stopped
        /// logger with no parameters lets the user download the page's parameters, and the loop
        /// ends in Stop either way. A running logger must have parameters: they are compared with
        /// the page, the user may load them into the page or stop, and the loop follows the logger
        /// into recording or auto mode. Runs on the UI thread from timer_Tick's Online case.
        /// </summary>
        private void Online()
        {
            RegisterData[] devices = null;
            actionHandler.UploadDeviceAddr(ref devices);
            LoggerSamplingConfig config = actionHandler.UploadSampleParam();

            bool hasSamplingObj = !(devices == null || devices.Length == 0) || config != null;

            DataLoggerProtocol.LoggerInfo loggerInfo = GetMachineState();
            if (loggerInfo.LoggerState == DataLoggerProtocol.LoggerActionOrState.ActSt_Stop)//just set.
            {
                if (!hasSamplingObj)
                {
                    MessageBoxResult result = MessageBox.Show(App.Current.MainWindow,
                        App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_ParamNotSetYet_YN.ToString()),
                        App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_Warning.ToString()),
                        MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        DownloadAllConfig();
                    }
                    else//Stop.
                    {
                        ToDo = LoggerToDo.LoggerToDo_Stop;
                        return;
                    }
                }
                ToDo = LoggerToDo.LoggerToDo_Stop;
            }
            else
            {
                if (!hasSamplingObj)
                {
                    MessageBox.Show("Abnormal PLC state, the state will be changed to stop.");
                    ToDo = LoggerToDo.LoggerToDo_Stop;
                }
                else //Loads from machine and fits to view.
                {
                    RegisterData[] oldDevices = null;
                    LoggerSamplingConfig oldConfig = null;
                    try
                    {
                        // Reading the page may fail. The values then stay null and compare as an
                        // empty device list with no config, which differs from what the running
                        // logger reported.
                        GetDeviceAddr(ref oldDevices);
                        oldConfig = GetSamplingConfig();
                    }
                    catch (Exception ex)
                    {
                    }

                    SampleParams sp1 = new SampleParams(devices, config);
                    SampleParams sp2 = new SampleParams(oldDevices, oldConfig);
                    if (sp1.CompareTo(sp2) != 0)
                    {
                        MessageBoxResult result = MessageBox.Show(App.Current.MainWindow,
                            App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_MachineHaveSamplingObj_YN.ToString()),
                            App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_Warning.ToString()),
                            MessageBoxButton.OKCancel);
                        if (result == MessageBoxResult.OK)
                        {
                            UpdateSampleParamPage(devices, config);
                        }
                        else//Stop.
                        {
                            ToDo = LoggerToDo.LoggerToDo_Stop;
                            return;
                        }
                    }

                    bool onoff = false;
                    bool recorded = false;
                    bool autoMode = false;
                    GetBtnIsPressedValues(ref onoff, ref autoMode, ref recorded);

                    if (loggerInfo.LoggerState == DataLoggerProtocol.LoggerActionOrState.ActSt_RecordingMode)
                    {
                        if (recorded == false)
                            RecordingModeUIBehavior();
                        else
                            ToDo = LoggerToDo.LoggerToDo_RecordingMode;
                    }
                    else if (loggerInfo.LoggerState == DataLoggerProtocol.LoggerActionOrState.ActSt_AutoMode)
                    {
                        if (autoMode == false)
                            AutoModeUIBehavior();
                        else
                            ToDo = LoggerToDo.LoggerToDo_AutoMode;
                    }
                    else
                    {
                        // Any running state other than recording or auto mode is reported as an
                        // error, which the Online case turns into Offline.
                        throw new Exception("cannot recognize logger state...");
                    }

                    mgr.Plotter.FitToView();
                }
            }
        }

        /// <summary>
        /// Brings the logger and the page into agreement, then puts the loop into toToDo.
        /// Everything runs on the UI thread while waitingMainThread is set, so the timer thread
        /// waits in Invoke and, on error, in the spin at the end of timer_Tick. If the logger has
        /// no parameters, the user may download the page's; otherwise differing parameters let the
        /// user choose between loading them into the page and stopping.
        /// </summary>
        private void CompareConfigAndSwitchTo(LoggerToDo toToDo)
        {
            waitingMainThread = true;
            string exceptionMsg = null;
            App.Current.Dispatcher.Invoke(new Action(() =>
            {
                RegisterData[] oldDevices = null;
                LoggerSamplingConfig oldConfig = null;

                RegisterData[] devices = null;
                actionHandler.UploadDeviceAddr(ref devices);
                LoggerSamplingConfig config = actionHandler.UploadSampleParam();
                bool hasSamplingObj = !(devices == null || devices.Length == 0) || config != null;
                if (!hasSamplingObj)
                {
                    MessageBoxResult result = MessageBox.Show(App.Current.MainWindow,
                        App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_ParamNotSetYet_YN.ToString()),
                        App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_Warning.ToString()),
                        MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        try {
                            DownloadAllConfig();//throws ScopeApException.
                            // After a download, devices and config are re-read from the page, so
                            // the comparison below compares the page with itself and raises no
                            // second prompt.
                            GetDeviceAddr(ref devices);
                            config = GetSamplingConfig();
                        }
                        catch (ScopeApException sae)
                        {
                            exceptionMsg = sae.MsgInCurrentLanguage;
                            // Returning here leaves waitingMainThread set; the ScopeApException
                            // thrown after Invoke reaches timer_Tick's handler, which clears it.
                            return;
                        }
                        catch (Exception ex)
                        {
                            exceptionMsg = ex.Message;
                            return;
                        }
                    }
                    else//Stop.
                    {
                        ToDo = LoggerToDo.LoggerToDo_Stop;
                        waitingMainThread = false;
                        SetProcessStatusPanelVisibility(false);
                        return;
                    }
                }

                try
                {
                    GetDeviceAddr(ref oldDevices);
                    oldConfig = GetSamplingConfig();
                }
                catch (Exception ex)
                {

                }

                SampleParams sp1 = new SampleParams(devices, config);
                SampleParams sp2 = new SampleParams(oldDevices, oldConfig);
                if (sp1.CompareTo(sp2) != 0)
                {
                    MessageBoxResult result = MessageBox.Show(App.Current.MainWindow,
                        App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_MachineHaveSamplingObj_YN.ToString()),
                        App.CulturesHelper.GetString(ScopeDLoggerLangMsgKey.MSG_Warning.ToString()),
                        MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        // For auto mode the page loads the parameters with proportion and shift
                        // disabled; the other targets leave them enabled.
                        bool disableProportionAndShift = (toToDo == LoggerToDo.LoggerToDo_AutoMode) ? true : false;
                        UpdateSampleParamPage(devices, config, disableProportionAndShift);
                    }
                    else//Stop.
                    {
                        ToDo = LoggerToDo.LoggerToDo_Stop;
                        waitingMainThread = false;
                        SetProcessStatusPanelVisibility(false);
                        return;
                    }
                }
                // The target state defaults to auto mode, so any toToDo other than RecordingMode,
                // UploadRecords included, maps to it.
                DataLoggerProtocol.LoggerActionOrState toState = DataLoggerProtocol.LoggerActionOrState.ActSt_AutoMode;
                if (toToDo == LoggerToDo.LoggerToDo_AutoMode)
                    toState = DataLoggerProtocol.LoggerActionOrState.ActSt_AutoMode;
                else if (toToDo == LoggerToDo.LoggerToDo_RecordingMode)
                    toState = DataLoggerProtocol.LoggerActionOrState.ActSt_RecordingMode;

                DataLoggerProtocol.LoggerInfo loggerInfo = GetMachineState();
                if (loggerInfo.LoggerState == DataLoggerProtocol.LoggerActionOrState.ActSt_Stop)
                    SwitchStateTo(toState);
                ToDo = toToDo;
                mgr.Plotter.FitToView();
                waitingMainThread = false;
            }));
            if (exceptionMsg != null)
                throw new ScopeApException(exceptionMsg);
        }

        #endregion

        /// <summary>
        /// Loads communication settings and the device table from two files sharing the given base
        /// path: proj gives proj.ini and proj.ptg. configFromISP is replaced at the start, so even
        /// a failed load leaves a fresh, partly filled config behind. Any failure other than a bad
        /// CPU entry or a rejected row becomes ScopeApException with MSG_OptionFile_Error.
        /// </summary>
        public void SetComMgrConfigAndDeviceTable(string filePath)
        {
            try
            {
                string isp_iniFilePath = filePath + ".ini";
                string isp_ptgFilePath = filePath + ".ptg";
                configFromISP = new ConfigFromISP();
                RWIniFile rw = new RWIniFile();

                configFromISP.IspLanguage = rw.ReadValue("PRJ_DATA", "LANG", isp_iniFilePath).Trim();

                PLC_MACHINE_ID pmi = PLC_MACHINE_ID.NotDefined;
                try
                {
                    // The CPU entry is hex without a prefix. Values that cannot be parsed leave
                    // NotDefined; a number that parses but matches no name still casts,
                    // because Enum.Parse accepts numeric strings.
                    string machineIDHexStr = "0x" + rw.ReadValue("PRJ_DATA", "CPU", isp_iniFilePath).Trim();
                    UInt16 uiPlcMachineID = Convert.ToUInt16(machineIDHexStr, 16);
                    pmi = (PLC_MACHINE_ID)System.Enum.Parse(typeof(PLC_MACHINE_ID), uiPlcMachineID.ToString());
                }
                catch (Exception)
                {

                }
                configFromISP.PlcMachineID = pmi;

                // Both static limits are sized from the machine series, which is read right after
                // PlcMachineID is set. The three series listed get 10 devices and the small point
                // budget; every other series gets 20 and the large one.
                DataLogger.MaxDevice = ((configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS300Series) ||
                                         (configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS200Series) ||
                                         (configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS100Series)) ? 10 : 20;
                DataLogger.Max_Total_Sample_Points = ((configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS300Series) ||
                                                        (configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS200Series) ||
                                                        (configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS100Series)) ?
                        SMALL_AMOUNT_SAMPLE_POINTS : LARGE_AMOUNT_SAMPLE_POINTS;

                configFromISP.DriverID = rw.ReadValue("COM_MAN", "DRIVER_ID", isp_iniFilePath).Trim();
                configFromISP.DriverName = rw.ReadValue("COM_MAN", "DRIVER_NAME", isp_iniFilePath).Trim();
                configFromISP.PLC_IP = rw.ReadValue("COM_MAN", "TARGET_IP", isp_iniFilePath).Trim();

                RWCsvFile csv = new RWCsvFile();
                var results = csv.ReadValues(isp_ptgFilePath);
                // A null CSV result ends the load without an error, with the communication
                // settings read but an empty device table.
                if (results == null) return;
                foreach (var item in results)
                {
                    // A row is kept only if its type column (index 3) is a recognised data type
                    // and its address column (index 2) is not blank, and rejected rows are skipped
                    // silently. Column 5 is read outside this check, so a row too short for it
                    // aborts the whole load through the outer catch.
                    bool isLegalItem = true;
                    try
                    {
                        ChkSrcDataType(item[3]);
                        if (item[2].Trim().Length == 0)
                            throw new Exception("Addr was not allocated.");
                    }
                    catch (Exception)
                    {
                        isLegalItem = false;
                    }
                    if (isLegalItem)
                    {
                        bool isAutoAllocRegister = IsAutoAllocRegister(item[2]);
                        configFromISP.DeviceTable.Add(new DeviceTableData(item[1], item[2], item[3], item[5], isAutoAllocRegister));
                    }
                }
            }
            catch (Exception)
            {
                throw new ScopeApException(ScopeDLoggerLangMsgKey.MSG_OptionFile_Error);
            }
        }

        /// <summary>
        /// Case-insensitive prefix test: W100 and u5 count as auto-allocated, D100 does not, and
        /// null gives false.
        /// </summary>
        private bool IsAutoAllocRegister(string registerName)
        {
            if (registerName != null)
                return registerName.StartsWith("W", StringComparison.OrdinalIgnoreCase) || registerName.StartsWith("U", StringComparison.OrdinalIgnoreCase);
            else
                return false;
        }

        /// <summary>
        /// Maps a type name to one of the four device data types, ignoring case: BOOL; WORD, INT,
        /// COUNTER or TIMER; DWORD, DINT or HCOUNTER; REAL. Any other name throws, and a null name
        /// throws NullReferenceException because Equals is called on it. The load path uses it only
        /// as a validity check and discards the result.
        /// </summary>
        public DeviceInfo.DeviceDataType ChkSrcDataType(String dataType)
        {
            if (dataType.Equals("BOOL", StringComparison.OrdinalIgnoreCase))
                return DeviceInfo.DeviceDataType.Bool;
            else if (dataType.Equals("WORD", StringComparison.OrdinalIgnoreCase) ||
                        dataType.Equals("INT", StringComparison.OrdinalIgnoreCase) ||
                        dataType.Equals("COUNTER", StringComparison.OrdinalIgnoreCase) ||
                            dataType.Equals("TIMER", StringComparison.OrdinalIgnoreCase))
                return DeviceInfo.DeviceDataType.Word;
            else if (dataType.Equals("DWORD", StringComparison.OrdinalIgnoreCase) ||
                        dataType.Equals("DINT", StringComparison.OrdinalIgnoreCase) ||
                            dataType.Equals("HCOUNTER", StringComparison.OrdinalIgnoreCase))
                return DeviceInfo.DeviceDataType.DWord;
            else if (dataType.Equals("REAL", StringComparison.OrdinalIgnoreCase))
                return DeviceInfo.DeviceDataType.Float;
            else
                throw new Exception("Not Recognized DataType");
        }

        /// <summary>
        /// Pairs a device list with a sampling config so that the logger's parameters and the
        /// page's can be compared as one value.
        /// </summary>
        class SampleParams
        {
            public RegisterData[] devices = null;
            public LoggerSamplingConfig config = null;
            public SampleParams(RegisterData[] devices, LoggerSamplingConfig config)
            {
                this.devices = devices;
                this.config = config;
            }
            /// <summary>
            /// Returns 0 when both sides match and -1 otherwise, so it is an equality test, not an
            /// ordering. Null device arrays are replaced by empty ones on both objects, so a null
            /// list equals an empty one. Devices are compared pairwise by position on Type and
            /// Addr: [Bool 1, Word 2] against [Word 2, Bool 1] gives -1. Configs must both be null
            /// or compare equal through LoggerSamplingConfig.CompareTo.
            /// </summary>
            public int CompareTo(SampleParams sampleParams)
            {
                if (devices == null)
                    devices = new RegisterData[0];
                if (sampleParams.devices == null)
                    sampleParams.devices = new RegisterData[0];

                if (devices.Length != sampleParams.devices.Length ||
                    (sampleParams.config == null && config != null) ||
                    (sampleParams.config != null && config == null) ||
                    (config != null && sampleParams.config != null && config.CompareTo(sampleParams.config) != 0))
                    return -1;
                for (int i = 0; i < devices.Length; i++)
                {
                    RegisterData d1 = devices[i];
                    RegisterData d2 = sampleParams.devices[i];
                    if (d1.Type != d2.Type || d1.Addr != d2.Addr)
                        return -1;
                }
                return 0;
            }
        }
    }
}
