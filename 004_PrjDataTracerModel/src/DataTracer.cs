using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Windows;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.Model;
using OscilloscopeBase.Communication;
using OscilloscopeBase.Utilities;
using System.Windows.Media;
using System.Windows.Controls;
using System.Threading;
using Prj_DataTracer.Model;
using System.Windows.Threading;
using System.Timers;
using OscilloscopeBase.General;
using OscilloscopeBase.Communication.ProtocolProcess;
using OscilloscopeBase.Model.DataClass;
using OscilloscopeBase.CustomizedException;

namespace Prj_DataTracer.Model
{
    public class DataTracer
    {

        #region Internal member variables
        /// <summary>
        /// Pairs a device address list with a sampling config so that the PLC-side and PC10-side
        /// settings can be checked for a match in Online and CompareConfigAndSwitchTo.
        /// </summary>
        private class SampleParams
        {
            public RegisterData[] devices = null;
            public TracerSamplingConfig config = null;
            public SampleParams(RegisterData[] devices, TracerSamplingConfig config)
            {
                this.devices = devices;
                this.config = config;
            }
            /// <summary>
            /// Works as an equality test, not an ordering: it returns 0 on a match and -1
            /// otherwise, never 1. A null device array on either object is replaced by an empty
            /// one, so the argument is changed too, and null devices equal an empty list. Devices
            /// are matched by position on Type and Addr only, so [Boolean@100, Word@200] against
            /// [Word@200, Boolean@100] gives -1 even though both hold the same devices.
            /// </summary>
            public int CompareTo(SampleParams sampleParams)
            {
                if (this.devices == null)
                    this.devices = new RegisterData[0];

                if (sampleParams.devices == null)
                    sampleParams.devices = new RegisterData[0];

                // Configs differ when exactly one side is null, or when both are set and
                // TracerSamplingConfig.CompareTo is non-zero. Two null configs count as equal,
                // which is how the auto-mode paths leave the config out of the check.
                bool cmpConfigResultIsDifferent = (this.config == null && sampleParams.config != null) || (this.config != null && sampleParams.config == null) ||
                    ((this.config != null && sampleParams.config != null && this.config.CompareTo(sampleParams.config) != 0));

                // A length mismatch is settled here, so the loop below can index both arrays with
                // the same i.
                if (this.devices.Length != sampleParams.devices.Length || cmpConfigResultIsDifferent)
                {
                    return -1;
                }
                else
                {
                    for (int i = 0; i < this.devices.Length; i++)
                    {
                        RegisterData aDevice = this.devices[i];
                        RegisterData bDevice = sampleParams.devices[i];
                        if (aDevice.Type != bDevice.Type || aDevice.Addr != bDevice.Addr)
                            return -1;
                    }
                    return 0;
                }
            }

        }

        /// <summary>
        /// The request values (SwitchToStop, SwitchToTriggerMode, SwitchToAutoMode,
        /// UploadSampleParams, DownloadSampleParams) are handled once by timer_Tick, which then
        /// assigns another value; Stop, TriggerMode and AutoMode are polled on every pass. Each
        /// member has an explicit number, so reordering them does not change their values.
        /// </summary>
        public enum TracerToDo
        {
            TracerToDo_Offline = 0,
            TracerToDo_Online = 1,
            TracerToDo_SwitchToStop = 2,
            /// <summary>
            /// 單次讀取模式 one shot 用
            /// </summary>
            TracerToDo_SwitchToTriggerMode = 3,
            TracerToDo_SwitchToAutoMode = 4,
            TracerToDo_UploadSampleParams = 5,
            TracerToDo_DownloadSampleParams = 6,
            TracerToDo_Stop = 7,
            /// <summary>
            /// 單次讀取模式得用
            /// </summary>
            TracerToDo_TriggerMode = 8,
            TracerToDo_AutoMode = 9
        }
        /// <summary>
        /// Exposed through MaxSamplePeriod; nothing else in this class reads it.
        /// </summary>
        public const int Max_Total_Sample_Period = 1000;
        public int MaxSamplePeriod { get { return Max_Total_Sample_Period; } }


        TracerToDo toDo = TracerToDo.TracerToDo_Offline;
        public TracerToDo ToDo
        {
            get { return toDo; }
            // Assigning Offline, Online or Stop also drives the UI, and for Stop the device,
            // before the value is stored. That is why timer_Tick and Online assign through the
            // property. The UI events are raised without null checks, so SetUIHandler must have
            // been called before these values are assigned.
            set
            {
                if (value == TracerToDo.TracerToDo_Offline)
                {
                    /// offline 時，這部分需要 wrap 起來,
                    /// 因為 disconnect communication port 後，馬上按按鈕
                    /// 不然會 exception
                    bool onOffline = false, autoMode = false, oneTrigMode = false, contTrigMode = false;
                    // Reads which mode buttons are pressed and runs the matching UI behaviour for
                    // each pressed one before the offline behaviour. When several are pressed,
                    // each handler runs, in the order auto, one-shot, continuous.
                    GetBtnIsPressedValues(ref onOffline, ref autoMode, ref oneTrigMode, ref contTrigMode);
                    if (autoMode)
                        AutoModeUIBehavior();
                    if (oneTrigMode)
                        OneShotTriggerUIBehavior();
                    if (contTrigMode)
                        ContTriggerUIBehavior();
                    OnOfflineUIBehavior();

                }
                else if (value == TracerToDo.TracerToDo_Online)
                    OnOfflineUIBehavior();
                else if (value == TracerToDo.TracerToDo_Stop)
                {
                    SwitchStateTo(DataTracerProtocol.TracerActionOrState.ActSt_Stop);

                    bool onOffline = false, autoMode = false, oneTrigMode = false, contTrigMode = false;
                    GetBtnIsPressedValues(ref onOffline, ref autoMode, ref oneTrigMode, ref contTrigMode);
                    if (autoMode)
                        AutoModeUIBehavior();
                    if (oneTrigMode)
                        OneShotTriggerUIBehavior();
                    if (contTrigMode)
                        ContTriggerUIBehavior();
                }
                // Every value is stored here, including the request values that need no extra work
                // in the setter.
                toDo = value;
            }
        }


        /// <summary>
        /// Owns the chart channels; the axis, channel and chart members below only forward to it.
        /// </summary>
        private ScopeChannelMgr mgr = null;
        public int XAxisDivSpan
        {
            get { return mgr.GetXDivSpan(); }
            set { mgr.SetXDivSpan(value); }
        }

        public AvailableHorizAxis UsingHorizAxis
        {
            get { return mgr.UsingHorizAxis; }
            set { mgr.UsingHorizAxis = value; }
        }

        public void SetYAxis(double divSpan, bool usingBoolYAxis)
        {
            this.mgr.SetYDivSpan(divSpan, usingBoolYAxis);
        }

        /// <summary>
        /// timer_Tick walks this same list and pops one point from every channel once the parent
        /// channel is full.
        /// </summary>
        public List<ScopeChannel> ChannelPool { get { return this.mgr.Pool; } }

        /// <summary>
        /// Looks a channel up by name; the rest of the class uses it to reach the shared
        /// "ParentChannel".
        /// </summary>
        public ScopeChannel FindChannel(string channelName)
        {
            return this.mgr.FindChannel(channelName);
        }

        #endregion Internal member variables

        /// <summary>
        /// The 1 ms timer fires once, because AutoReset is false, and is re-enabled only at the end
        /// of each dispatched pass. Passes therefore never overlap, however long a device exchange
        /// takes. Each protocol operation is registered with TracerActionHandler as a pair of V1
        /// and V2 methods from this class.
        /// </summary>
        public DataTracer(ChartPlotter plotter)
        {
            plotter.Legend.Visibility = Visibility.Hidden;
            mgr = new ScopeChannelMgr(plotter, default(AvailableHorizAxis));
            mgr.UsingHorizAxis = default(AvailableHorizAxis);
            deviceMap = new OrderedDictionary();

            timer = new System.Timers.Timer(1);
            timer.Elapsed += timer_Tick;
            timer.AutoReset = false;
            timer.Enabled = true;

            actionHandler = new TracerActionHandler();
            actionHandler.SetHandler_DownloadDeviceAddr(DownloadDeviceAddr_V1, DownloadDeviceAddr_V2);
            actionHandler.SetHandler_DownloadSampleParam(DownloadSampleParam_V1, DownloadSampleParam_V2);
            actionHandler.SetHandler_UploadDeviceAddr(UploadDeviceAddr_V1, UploadDeviceAddr_V2);
            actionHandler.SetHandler_UploadSampleParam(UploadSampleParam_V1, UploadSampleParam_V2);
            actionHandler.SetHandler_UploadTriggeredDeviceValue(UploadTriggeredDeviceValue_V1, UploadTriggeredDeviceValue_V2);
            actionHandler.SetHandler_UploadDeviceValueForAutoMode(UploadDeviceValueForAutoMode_V1, UploadDeviceValueForAutoMode_V2);
            actionHandler.SetHandler_CalcDeviceIndex(CalcDeviceIndex_V1, CalcDeviceIndex_V2);
        }

        /// <summary>
        /// Private events filled from an ITracerUIHandle in SetUIHandler. They are the only route
        /// from this class to the UI, and they are raised without null checks.
        /// </summary>
        private delegate bool FitToScopeViewHandler(object sender);
        private event FitToScopeViewHandler FitToScopeView;

        private delegate void ShowMessageHandler(string msg);
        private event ShowMessageHandler ShowMessage;

        private delegate void UpdateSampleParamPageHandler(RegisterData[] devices, TracerSamplingConfig config, bool disableProportionAndShift = false);
        private event UpdateSampleParamPageHandler UpdateSampleParamPage;

        private delegate void GetDeviceAddrHandler(ref RegisterData[] data);
        private event GetDeviceAddrHandler GetDeviceAddr;

        private delegate TracerSamplingConfig GetSamplingConfigHandler();
        private event GetSamplingConfigHandler GetSamplingConfig;

        private delegate void GetBtnIsPressedValuesHandler(ref bool onOffline, ref bool autoMode, ref bool oneTrigMode, ref bool contTrigMode);
        private event GetBtnIsPressedValuesHandler GetBtnIsPressedValues;

        private delegate void SetTriggerLineHandler(bool isVisible);
        private event SetTriggerLineHandler SetTriggerLine;

        private delegate void UpdateMeasurementValuesHandler();
        private event UpdateMeasurementValuesHandler UpdateMeasurementValues;
        private event OnOfflineUIBehaviorHandler OnOfflineUIBehavior;
        private delegate void OnOfflineUIBehaviorHandler();
        private event AutoModeUIBehaviorHandler AutoModeUIBehavior;
        private delegate void AutoModeUIBehaviorHandler();
        private event OneShotTriggerUIBehaviorHandler OneShotTriggerUIBehavior;
        private delegate void OneShotTriggerUIBehaviorHandler();
        private event ContTriggerUIBehaviorHandler ContTriggerUIBehavior;
        private delegate void ContTriggerUIBehaviorHandler();


        /// <summary>
        /// A null handler is ignored. Each call adds another subscription, so calling it twice
        /// makes every callback run twice. For the events that return a value (FitToScopeView,
        /// GetSamplingConfig), the caller sees only the last handler's result. The ref arguments of
        /// GetDeviceAddr and GetBtnIsPressedValues are shared, so each handler sees what the
        /// previous one wrote.
        /// </summary>
        public void SetUIHandler(ITracerUIHandle handler)
        {
            if (handler == null)
                return;

            this.FitToScopeView += handler.FitToScopeView;
            this.ShowMessage += handler.ShowMessage;
            this.UpdateSampleParamPage += handler.UpdateSampleParamPage;
            this.GetDeviceAddr += handler.GetDeviceAddr;
            this.GetSamplingConfig += handler.GetSamplingConfig;
            this.GetBtnIsPressedValues += handler.GetBtnIsPressedValues;
            this.SetTriggerLine += handler.SetTriggerLine;
            this.UpdateMeasurementValues += handler.UpdateMeasurementValues;
            this.OnOfflineUIBehavior += handler.OnOfflineUIBehavior;
            this.AutoModeUIBehavior += handler.AutoModeUIBehavior;
            this.OneShotTriggerUIBehavior += handler.OneShotTriggerUIBehavior;
            this.ContTriggerUIBehavior += handler.ContTriggerUIBehavior;

        }

        /// <summary>
        /// The chart members from here to ClearAllChannels forward straight to the channel manager
        /// and leave deviceMap untouched.
        /// </summary>
        public List<Point>[] GetOriginChannelPoints()
        {
            return mgr.GetOriginChannelPoints();
        }

        public void RedrawChart()
        {
            mgr.RedrawChart();
        }

        public Hashtable AutoSeparateChannels()
        {
            return mgr.AutoSeparateChannels();
        }

        public Hashtable AutoMergeChannels()
        {
            return mgr.AutoMergeChannels();
        }


        public void ClearAllChannels()
        {
            mgr.ClearAllChannels();
        }

        /// <summary>
        /// Empties deviceMap along with the manager reset, so later index calculation and value
        /// uploads start with no devices.
        /// </summary>
        public void Reset()
        {
            mgr.Reset();
            this.deviceMap.Clear();
        }


        /// <summary>
        /// Maps each composite name (see GetCompositeSymbolName) to a ScopeDevice. Insertion order
        /// matters: CalcDeviceIndex_V2 numbers devices in that order, and CalcDeviceIndex_V1
        /// replaces this instance with a reordered one.
        /// </summary>
        OrderedDictionary deviceMap = null;
        /// <summary>
        /// Returns the current instance, which CalcDeviceIndex_V1 can swap out, so a reference held
        /// across that call no longer reflects the tracer's map.
        /// </summary>
        public OrderedDictionary DeviceMap { get { return deviceMap; } }

        /// <summary>
        /// Holds a V1 and a V2 method for each protocol operation, registered in the constructor;
        /// Online calls Init on it with an open port.
        /// </summary>
        private TracerActionHandler actionHandler = null;

        /// <summary>
        /// Must be set before AddDataDevice, which calls it without a null check to turn a device
        /// name into an address and a register type.
        /// </summary>
        private IDevAddrConverter devAddrConverter = null;
        public IDevAddrConverter DevAddrConverter
        {
            get { return devAddrConverter; }
            set { devAddrConverter = value; }
        }

        /// <summary>
        /// The key depends only on sampleSrcNo and ignores symbolName, so sample source 3 always
        /// gives "SampleSrc_3". That is what lets RemoveDataDevice pass an empty symbol name and
        /// still find the entry.
        /// </summary>
        public string GetCompositeSymbolName(int sampleSrcNo, string symbolName) { string compositeName = "SampleSrc_" + sampleSrcNo.ToString(); return compositeName; }
        public ScopeChannel AddDataDevice(DeviceInfo.DeviceDataType dataType, int sampleSrcNo, string symbolName, string deviceName, Color lineColor)
        {
            // Boolean devices get a digital channel; every other data type gets an analog one.
            ScopeChannel.ScopeChannelType channelType = (dataType == DeviceInfo.DeviceDataType.Boolean ? ScopeChannel.ScopeChannelType.digital : ScopeChannel.ScopeChannelType.analog);
            string compositeName = GetCompositeSymbolName(sampleSrcNo, symbolName);

            ScopeChannel channel = mgr.AddOneChannel(channelType, compositeName, lineColor);
            uint deviceAddr = 0;
            BeginAddrDevPair.TypesOfRegister deviceType = BeginAddrDevPair.TypesOfRegister.BoolRegister;
            // IsLegalDeviceName fills deviceAddr and deviceType through ref. Only the address is
            // stored in DeviceInfo.
            if (!DevAddrConverter.IsLegalDeviceName(deviceName, ref deviceAddr, ref deviceType))
                throw new Exception("cannot recognize device (" + deviceName + ")");

            DeviceInfo device = new DeviceInfo(dataType, symbolName, deviceName, deviceAddr);
            // OrderedDictionary.Add throws ArgumentException when the composite key is already
            // present, so a sample source number must be removed before it can be added again.
            deviceMap.Add(compositeName, new ScopeDevice(device, channel));
            return channel;
        }
        /// <summary>
        /// An unknown sample source number passes through to RemoveChannel and
        /// OrderedDictionary.Remove; the latter does nothing for a missing key.
        /// </summary>
        public void RemoveDataDevice(int sampleSrcNo)
        {
            string compositeName = GetCompositeSymbolName(sampleSrcNo, "");
            mgr.RemoveChannel(compositeName);
            deviceMap.Remove(compositeName);
        }

        #region Assign index to DataDevice
        /// <summary>
        /// The numbering that runs, type-grouped V1 or insertion-order V2, is chosen inside
        /// TracerActionHandler.
        /// </summary>
        public void CalcDeviceIndex()
        {
            actionHandler.CalcDeviceIndex();
        }
        /// <summary>
        /// Assigns DeviceIndex in four passes, one per data type, and rebuilds deviceMap in that
        /// order. For a map of A(Word), B(Boolean), C(Real), D(Boolean), the result is B=0, D=1,
        /// A=2, C=3, and the map is reordered B, D, A, C. An entry whose type is none of the four
        /// gets no new index and is left out of the rebuilt map. UploadDeviceValueForAutoMode_V1
        /// relies on this order.
        /// </summary>
        private void CalcDeviceIndex_V1()
        {
            if (this.deviceMap == null)
                return;

            //
            // 依據 
            // boolean 
            // word
            // dword
            // real 
            // 的順序來 assign devices index
            DeviceInfo.DeviceDataType[] allTypes = new DeviceInfo.DeviceDataType[4] {
                DeviceInfo.DeviceDataType.Boolean,
                DeviceInfo.DeviceDataType.Word, 
                DeviceInfo.DeviceDataType.Double,
                DeviceInfo.DeviceDataType.Real
            };

            // A fresh dictionary is built and swapped in at the end because the inner loop is
            // still enumerating deviceMap, which rules out reordering it in place.
            OrderedDictionary orderedDevices = new OrderedDictionary();
            short index = 0;
            foreach (DeviceInfo.DeviceDataType type in allTypes)
            {
                foreach (DictionaryEntry entry in this.deviceMap)
                {
                    string compositeName = (string)entry.Key;
                    ScopeDevice device = (ScopeDevice)entry.Value;

                    if (device.DeviceInfo.DataType == type)
                    {
                        device.DeviceInfo.DeviceIndex = index++;
                        orderedDevices.Add(compositeName, device);
                    }
                }
            }
            this.deviceMap = orderedDevices;
        }

        /// <summary>
        /// Numbers devices 0, 1, 2 and so on in the order they were added, and leaves the order of
        /// deviceMap as it is. If A, B and C were added in that order, they get 0, 1 and 2 whatever
        /// their types.
        /// </summary>
        private void CalcDeviceIndex_V2()
        {
            if (this.deviceMap == null)
                return;

            //
            // 依據 
            // 加入的先後順序 來 calc device index
            OrderedDictionary orderedDevices = new OrderedDictionary();
            short index = 0;
            foreach (DictionaryEntry entry in this.deviceMap)
            {
                string compositeName = (string)entry.Key;
                ScopeDevice device = (ScopeDevice)entry.Value;
                device.DeviceInfo.DeviceIndex = index++;
            }
        }
        #endregion


        #region Render Chart

        public void SetDisplayViewport(ScopeChannelMgr.SetDisplayRect callBack)
        {
            // A null callback is ignored; each non-null call adds another subscriber to the
            // manager's SetDisplayViewport event.
            if (callBack != null)
            {
                mgr.SetDisplayViewport += callBack;
            }
        }
        #endregion

        /*************************************** ACT Port **********************************************/
        #region ACT Port
        public DataTracerProtocol.TracerActionOrState GetMachineState()
        {
            // Each call opens a fresh ScopeComMgr from GetComMgr for a single request and reply,
            // and closes it before the reply is parsed, so no port is held between calls. The
            // Stop-state timer pass calls this without using the result.
            DataTracerProtocol ap = new DataTracerProtocol();
            byte[] reqPacket = ap.GenFunc42xxAct8000ReqPacket(DataTracerProtocol.TracerActionOrState.Act_GetTracerState);
            ScopeComMgr ACTPort = this.GetComMgr();
            ACTPort.SendReq(reqPacket);
            byte[] respPacket = ACTPort.GetResp();
            ACTPort.Close();
            return ap.ParseFunc42xxAct8000Resp(respPacket);
        }

        private ScopeComMgr GetComMgr()
        {
            string driverName = "AS300";
            string driverID = "";
            string pc10IP = "127.0.0.1";
            if (IspConfig != null && IspConfig.DriverName != null && IspConfig.DriverName.Trim().Length != 0)
                driverName = IspConfig.DriverName;

            if (IspConfig != null && IspConfig.PLC_IP != null &&
                IspConfig.PLC_IP.Trim().Length != 0 &&
                !IspConfig.PLC_IP.Equals("0.0.0.0", StringComparison.OrdinalIgnoreCase))
                pc10IP = IspConfig.PLC_IP;

            if (IspConfig != null)
                driverID = IspConfig.DriverID;

            // Application.Current.MainWindow is passed along, so this must run inside a WPF
            // application that has a main window.
            return ScopeComMgr.GetUsbVirtualComMgr(driverName, driverID, pc10IP, Application.Current.MainWindow);
        }


        public void SwitchStateTo(DataTracerProtocol.TracerActionOrState toState)
        {
            DataTracerProtocol ap = new DataTracerProtocol();
            byte[] reqPacket = ap.GenFunc42xxAct8000ReqPacket(toState);
            ScopeComMgr ACTPort = this.GetComMgr();
            ACTPort.SendReq(reqPacket);
            byte[] respPacket = ACTPort.GetResp();
            ACTPort.Close();
            // The reply is parsed, and the resulting state is discarded.
            ap.ParseFunc42xxAct8000Resp(respPacket);
        }

        /// <summary>
        /// Filled by SetComMgrConfigAndDeviceTable; read by GetComMgr and
        /// CheckIfSupportScopeFunction.
        /// </summary>
        ConfigFromISP configFromISP = null;
        /// <summary>
        /// Cached from the last successful UploadSampleParam_V1 or V2 and exposed as SampleConfig.
        /// A failed upload leaves the previous value.
        /// </summary>
        TracerSamplingConfig sampleConfig = null;
        public ConfigFromISP IspConfig { get { return this.configFromISP; } }
        public TracerSamplingConfig SampleConfig { get { return this.sampleConfig; } }

        private void DownloadAllConfig()
        {
            // Pushes the UI's device list first, then its sampling config. The device download
            // sits outside the try, so its errors reach the caller. For the config, a
            // ScopeApException saying that no device defines a sample or that no trigger condition
            // exists is swallowed, and only the device list goes down. Any other error propagates,
            // and the success message appears only when nothing propagated.
            RegisterData[] devices = null;
            this.GetDeviceAddr(ref devices);
            this.actionHandler.DownloadDeviceAddr(devices);

            try
            {
                TracerSamplingConfig config = this.GetSamplingConfig();
                this.actionHandler.DownloadSampleParam(config);
            }
            catch (ScopeApException exception)
            {
                ScopeDTracerLangMsgKey key = (ScopeDTracerLangMsgKey)exception.LangMsgKey;
                // 都沒有針對任何 device 有設定
                if (key != ScopeDTracerLangMsgKey.TryDownloadSampleConfigButNoOneDefineSample &&
                     key != ScopeDTracerLangMsgKey.TriggerConditionNoneExist)
                    throw exception;
            }
            // update UI
            ShowMessage(App.CulturesHelper.GetString(ScopeDTracerLangMsgKey.PacketDownloadConfigOK.ToString()));
        }

        /************************************** Func 42xx Act 8001 ********************************/
        public void DownloadDeviceAddr_V1(RegisterData[] devices)
        {
            // Nothing is sent for a null or empty list. Addresses are grouped into three arrays:
            // Boolean into bool, Word and Double together into word, and Real into dword. A device
            // of any other type is left out. Input order is kept within each array, so [Word@10,
            // Boolean@5, Double@20] sends bool {5}, word {10, 20} and dword {}.
            if (devices != null && devices.Length != 0)
            {

                List<uint> boolDevices = new List<uint>();
                List<uint> wordDevices = new List<uint>();
                List<uint> dwordDevices = new List<uint>();
                foreach (RegisterData device in devices)
                {
                    List<uint> choiceList = null;
                    if (device.Type == OscilloscopeBase.General.DeviceInfo.DeviceDataType.Boolean)
                    {
                        choiceList = boolDevices;
                    }
                    else if (device.Type == OscilloscopeBase.General.DeviceInfo.DeviceDataType.Word ||
                        device.Type == OscilloscopeBase.General.DeviceInfo.DeviceDataType.Double)
                    {
                        choiceList = wordDevices;
                    }
                    else if (device.Type == OscilloscopeBase.General.DeviceInfo.DeviceDataType.Real)
                    {
                        choiceList = dwordDevices;
                    }
                    if (choiceList != null)
                        choiceList.Add(device.Addr);
                }
                uint[] boolArr = boolDevices.ToArray();
                uint[] wordArr = wordDevices.ToArray();
                uint[] dwordArr = dwordDevices.ToArray();
                DataTracerProtocol ap = new DataTracerProtocol();
                byte[] packet = ap.GenFunc42xxAct8001ReqPacket(boolArr, wordArr, dwordArr);
                ScopeComMgr ACTPort = this.GetComMgr();
                ACTPort.SendReq(packet);
                byte[] respPacket = ACTPort.GetResp();
                ACTPort.Close();
                ap.ParseFunc42xxAct8001Resp(respPacket);
            }
        }

        public void DownloadDeviceAddr_V2(RegisterData[] devices)
        {
            // Sends the whole RegisterData array in one request, with no empty check, so a null or
            // empty list is left to GenFunc42xxAct8009ReqPacket.
            DataTracerProtocol ap = new DataTracerProtocol();
            byte[] packet = ap.GenFunc42xxAct8009ReqPacket(devices);
            ScopeComMgr ACTPort = this.GetComMgr();
            ACTPort.SendReq(packet);
            byte[] respPacket = ACTPort.GetResp();
            ACTPort.Close();
            ap.ParseFunc42xxAct8009Resp(respPacket);
        }

        /************************************** 42xx Act 8002 ********************************/
        public void DownloadSampleParam_V1(TracerSamplingConfig samplingConfig)
        {
            // A null config sends nothing; the V2 method does the same.
            if (samplingConfig == null)
                return;
            DataTracerProtocol ap = new DataTracerProtocol();
            byte[] packet = ap.GenFunc42xxAct8002ReqPacket(samplingConfig);
            ScopeComMgr ACTPort = this.GetComMgr();
            ACTPort.SendReq(packet);
            byte[] respPacket = ACTPort.GetResp();
            ACTPort.Close();
            ap.ParseFunc42xxAct8002Resp(respPacket);
        }

        public void DownloadSampleParam_V2(TracerSamplingConfig samplingConfig)
        {
            if (samplingConfig == null)
                return;

            DataTracerProtocol ap = new DataTracerProtocol();
            byte[] packet = ap.GenFunc42xxAct800AReqPacket(samplingConfig);

            ScopeComMgr ACTPort = this.GetComMgr();
            ACTPort.SendReq(packet);
            byte[] respPacket = ACTPort.GetResp();
            ACTPort.Close();
            ap.ParseFunc42xxAct800AResp(respPacket);

        }

        private void PrintByteArrayInHex(String byteArrName, byte[] b)
        {
            // Shows the array as dash-separated hex; for name "resp" and bytes {0x01, 0xAB} the
            // box reads "resp, 01-AB".
            MessageBox.Show(byteArrName + ", " + BitConverter.ToString(b));
        }

        /************************************** Func 42xx Act 8003 ********************************/
        public void UploadDeviceAddr_V1(ref RegisterData[] devices)
        {
            // Reads back the PLC's three address lists and flattens them into one array in the
            // order bool, word, dword. Any exception, including a failed exchange, is swallowed.
            // Because devices is assigned only at the end, it then keeps whatever the caller
            // passed. Callers start from null and treat null or empty as no configuration.
            try
            {

                uint[] boolDevice = null;
                uint[] wordDevice = null;
                uint[] dwordDevice = null;
                DataTracerProtocol ap = new DataTracerProtocol();
                byte[] packet = ap.GenFunc42xxAct8003ReqPacket();
                ScopeComMgr ACTPort = this.GetComMgr();
                ACTPort.SendReq(packet);
                byte[] respPacket = ACTPort.GetResp();
                ACTPort.Close();
                ap.ParseFunc42xxAct8003Resp(respPacket, ref boolDevice, ref wordDevice, ref dwordDevice);
                List<RegisterData> resultList = new List<RegisterData>();
                if (boolDevice != null)
                {
                    foreach (uint addr in boolDevice)
                    {
                        resultList.Add(new RegisterData() { Type = OscilloscopeBase.General.DeviceInfo.DeviceDataType.Boolean, Addr = addr });
                    }
                }
                if (wordDevice != null)
                {
                    foreach (uint addr in wordDevice)
                    {
                        // Every address from the word list is typed Double here, and every dword
                        // address is typed Real, so the types come from the list each address
                        // arrived in.
                        resultList.Add(new RegisterData() { Type = OscilloscopeBase.General.DeviceInfo.DeviceDataType.Double, Addr = addr });
                    }
                }
                if (dwordDevice != null)
                {
                    foreach (uint addr in dwordDevice)
                    {
                        resultList.Add(new RegisterData() { Type = OscilloscopeBase.General.DeviceInfo.DeviceDataType.Real, Addr = addr });
                    }
                }
                devices = resultList.ToArray();
            }
            catch (Exception)
            {
            }
        }

        public void UploadDeviceAddr_V2(ref RegisterData[] devices)
        {
            // The parser fills devices directly. Any exception is swallowed, so devices keeps its
            // value if the exchange throws before ParseFunc42xxAct800BResp runs.
            try
            {
                DataTracerProtocol ap = new DataTracerProtocol();
                byte[] packet = ap.GenFunc42xxAct800BReqPacket();
                ScopeComMgr ACTPort = this.GetComMgr();
                ACTPort.SendReq(packet);
                byte[] respPacket = ACTPort.GetResp();
                ACTPort.Close();
                ap.ParseFunc42xxAct800BResp(respPacket, ref devices);
            }
            catch (Exception)
            {
            }
        }
        /************************************** Func 42xx Act 8004 ********************************/
        /// <summary>
        /// 若 PLC 沒有針對取樣有設定，則回傳 null
        /// </summary>
        /// <returns></returns>
        public TracerSamplingConfig UploadSampleParam_V1()
        {
            // On success the parsed config also replaces sampleConfig. On any exception the method
            // returns null and the field keeps its old value, so null means either no
            // configuration on the PLC or a failed read.
            try
            {
                DataTracerProtocol ap = new DataTracerProtocol();
                byte[] packet = ap.GenFunc42xxAct8004ReqPacket();
                ScopeComMgr ACTPort = this.GetComMgr();
                ACTPort.SendReq(packet);
                byte[] respPacket = ACTPort.GetResp();
                ACTPort.Close();
                this.sampleConfig = ap.ParseFunc42xxAct8004Resp(respPacket);
                return this.sampleConfig;
            }
            catch (Exception)
            {
            }
            return null;
        }
        public TracerSamplingConfig UploadSampleParam_V2()
        {// Will return null if ACTION_8000 state not ACTION_STATUS_TRIGGER_MODE_RUNNING. 
            try
            {
                DataTracerProtocol ap = new DataTracerProtocol();
                byte[] packet = ap.GenFunc42xxAct800CReqPacket();
                ScopeComMgr ACTPort = this.GetComMgr();
                ACTPort.SendReq(packet);
                byte[] respPacket = ACTPort.GetResp();
                ACTPort.Close();

                this.sampleConfig = ap.ParseFunc42xxAct800CResp(respPacket);

                return this.sampleConfig;
            }
            catch (Exception)
            {
            }
            return null;

        }
        /************************************** Func 42xx Act 8005 ********************************/
        public void UploadTriggeredDeviceValue_V1()
        {
            // Fetches the captured buffer one device at a time, asking the PLC for each device's
            // DeviceIndex as set by CalcDeviceIndex. For each device it resends the same request
            // and appends the returned values to that device's channel until a reply reports
            // thisCount 0. It then asks the UI to draw the trigger line.
            IEnumerable<KeyValuePair<string, ScopeDevice>> allDevices = from entry in DeviceMap.Cast<DictionaryEntry>() select new KeyValuePair<string, ScopeDevice>((string)entry.Key, (ScopeDevice)entry.Value);
            int totalCount = 0;
            foreach (KeyValuePair<string, ScopeDevice> kv in allDevices)
            {

                DataTracerProtocol ap = new DataTracerProtocol();
                byte[] packet = ap.GenFunc42xxAct8005ReqPacket((ushort)kv.Value.DeviceInfo.DeviceIndex);
                ScopeComMgr ACTPort = this.GetComMgr();
                try
                {
                    bool keepSending = true;
                    // totalCount restarts for every device, so after the loop it holds the sum of
                    // the parser's return values for the last device in the map only. The parent
                    // channel is padded by that amount. With an empty map it stays 0 and no
                    // padding is added.
                    totalCount = 0;
                    while (keepSending)
                    {
                        ACTPort.SendReq(packet);
                        byte[] respPacket = ACTPort.GetResp();
                        ACTPort.Close();


                        DeviceInfo.DeviceDataType dataType = kv.Value.DeviceInfo.DataType;
                        bool[] boolData = null;
                        int[] int32_wordDwordData = null;
                        float[] floatData = null;

                        int thisCount = 0;
                        totalCount += ap.ParseFunc42xxAct8005Resp(respPacket, dataType, ref boolData, ref int32_wordDwordData, ref floatData, ref thisCount);

                        // The reply that reports thisCount 0 still goes through the type checks
                        // below. The parser must return a non-null array for the device's type in
                        // that reply too, or the pass throws.
                        keepSending = thisCount > 0;

                        ScopeChannel samplingChannel = kv.Value.Channel;


                        if (dataType == DeviceInfo.DeviceDataType.Boolean)
                        {
                            // A missing array for the device's type raises a plain Exception. The
                            // catch below closes the port and rethrows it, and timer_Tick then
                            // shows it and goes offline.
                            if (boolData == null) throw new Exception("bR");
                            foreach (bool b in boolData)
                                samplingChannel.AddOneDot(b == true ? 1 : 0);
                        }
                        else if (dataType == DeviceInfo.DeviceDataType.Word || dataType == DeviceInfo.DeviceDataType.Double)
                        {
                            if (int32_wordDwordData == null) throw new Exception("wR");
                            foreach (int d in int32_wordDwordData)
                                samplingChannel.AddOneDot(d);
                        }
                        else if (dataType == DeviceInfo.DeviceDataType.Real)
                        {
                            if (floatData == null) throw new Exception("rR");
                            foreach (float f in floatData)
                                samplingChannel.AddOneDot(f);
                        }
                    }

                    // 在 Trigger Line 畫出來
                    SetTriggerLine(true);
                }
                catch (Exception exception)
                {
                    // The port is closed again before the rethrow, so a failed exchange does not
                    // leave it open.
                    ACTPort.Close();
                    throw exception;
                }
            }

            // parentChannel 要與其它 channel 的點數要 match
            // 一律在最後按順序塞0 即可
            ScopeChannel parentChannel = this.FindChannel("ParentChannel");
            for (int i = 0; i < totalCount; i++)
                parentChannel.AddOneDot(0.0f);


            // FitToScopeView is raised with a null sender once every device has been read.
            FitToScopeView(null);
        }
        public void UploadTriggeredDeviceValue_V2()
        {
            // Same per-device loop as V1, but with the 800D request. Word values arrive as short,
            // Double values as int and Real values as float, and each is appended to the channel
            // as one point.
            IEnumerable<KeyValuePair<string, ScopeDevice>> allDevices = from entry in DeviceMap.Cast<DictionaryEntry>() select new KeyValuePair<string, ScopeDevice>((string)entry.Key, (ScopeDevice)entry.Value);
            int totalCount = 0;
            foreach (KeyValuePair<string, ScopeDevice> kv in allDevices)
            {

                DataTracerProtocol ap = new DataTracerProtocol();
                byte[] packet = ap.GenFunc42xxAct800DReqPacket((ushort)kv.Value.DeviceInfo.DeviceIndex);
                ScopeComMgr ACTPort = this.GetComMgr();
                try
                {
                    bool keepSending = true;
                    totalCount = 0;
                    while (keepSending)
                    {
                        ACTPort.SendReq(packet);
                        byte[] respPacket = ACTPort.GetResp();
                        ACTPort.Close();


                        DeviceInfo.DeviceDataType dataType = kv.Value.DeviceInfo.DataType;
                        bool[] boolData = null;
                        short[] short_wordData = null;
                        int[] int32_wordData = null;
                        long[] long_dwordData = null;
                        float[] floatData = null;
                        double[] doubleData = null;


                        int thisCount = 0;

                        totalCount += ap.ParseFunc42xxAct800DResp(respPacket, dataType,
                            ref boolData, ref short_wordData, ref int32_wordData, ref long_dwordData, ref floatData, ref doubleData, ref thisCount);

                        keepSending = thisCount > 0;

                        ScopeChannel samplingChannel = kv.Value.Channel;


                        if (dataType == DeviceInfo.DeviceDataType.Boolean)
                        {
                            if (boolData == null) throw new Exception("bR");
                            foreach (bool b in boolData)
                                samplingChannel.AddOneDot(b == true ? 1 : 0);
                        }
                        else if (dataType == DeviceInfo.DeviceDataType.Word)
                        {
                            if (short_wordData == null) throw new Exception("wR");
                            foreach (short w in short_wordData)
                                samplingChannel.AddOneDot(w);
                        }
                        else if (dataType == DeviceInfo.DeviceDataType.Double)
                        {
                            if (int32_wordData == null) throw new Exception("dwR");
                            foreach (int w in int32_wordData)
                                samplingChannel.AddOneDot(w);
                        }
                        else if (dataType == DeviceInfo.DeviceDataType.Real)
                        {
                            if (floatData == null) throw new Exception("rR");
                            foreach (float f in floatData)
                                samplingChannel.AddOneDot(f);
                        }
                    }

                    // 在 Trigger Line 畫出來
                    SetTriggerLine(true);
                }
                catch (Exception exception)
                {
                    ACTPort.Close();
                    throw exception;
                }
            }

            // parentChannel 要與其它 channel 的點數要 match
            // 一律在最後按順序塞0 即可
            ScopeChannel parentChannel = this.FindChannel("ParentChannel");
            for (int i = 0; i < totalCount; i++)
                parentChannel.AddOneDot(0.0f);


            FitToScopeView(null);

        }
        /************************************** Func 42xx Act 8006 ********************************/
        public void GetFitYAxisMinMax(ref double yMin, ref double yMax)
        {
            // Scans every device channel, maps its max and min onto the parent Y scale, and keeps
            // the extremes. With an empty map, yMin is set to double.MaxValue and yMax to
            // double.MinValue. If any channel throws, the method returns at once and leaves both
            // refs as the caller passed them. For channels spanning 0..5 and -2..3 after scaling,
            // the result is yMin = -2 and yMax = 5.
            double minVal = double.MaxValue;
            double maxVal = double.MinValue;
            foreach (DictionaryEntry entry in deviceMap)
            {
                ScopeDevice device = entry.Value as ScopeDevice;

                ScopeChannel channel = device.Channel;
                try
                {
                    double thisTopAxis = channel.ToParentYAxisScale(channel.MaxValue);
                    double thisBottomAxis = channel.ToParentYAxisScale(channel.MinValue);
                    if (thisTopAxis > maxVal)
                        maxVal = thisTopAxis;
                    if (thisBottomAxis < minVal)
                        minVal = thisBottomAxis;
                }
                catch (Exception)
                {
                    return;
                }
            }
            yMin = minVal;
            yMax = maxVal;
        }
        /// <summary>
        /// UploadCurrentTriggeredTime is used to get the trigger time of singleReadTriggerMode according to the raw data.
        /// If it calls in online stage and singleReadTriggerMode, it will return trigger time not match to current captured data,
        /// because trigger time and captured data are not from same data source. 
        /// </summary>
        public DateTime UploadCurrentTriggeredTime()
        {
            DataTracerProtocol ap = new DataTracerProtocol();
            byte[] packet = ap.GenFunc42xxAct8006ReqPacket();
            ScopeComMgr ACTPort = this.GetComMgr();
            ACTPort.SendReq(packet);
            byte[] respPacket = ACTPort.GetResp();
            ACTPort.Close();
            return ap.ParseFunc42xxAct8006Resp(respPacket);
        }
        /************************************** Func 42xx Act 8007 ********************************/
        public void UploadDeviceValueForAutoMode_V1()
        {
            // Reads one sample of every device in a single reply, split into bool, int and float
            // arrays. Values go to the devices sorted by DeviceIndex: bools first, then ints, then
            // floats. This lines up only when the indexes put Boolean devices first, then Word and
            // Double, then Real, as CalcDeviceIndex_V1 does. With two Boolean, one Word and one
            // Real device, the two bools go to indexes 0 and 1, the int to 2 and the float to 3.
            DataTracerProtocol ap = new DataTracerProtocol();
            byte[] packet = ap.GenFunc42xxAct8007ReqPacket();
            ScopeComMgr ACTPort = this.GetComMgr();
            ACTPort.SendReq(packet);
            byte[] respPacket = ACTPort.GetResp();
            ACTPort.Close();
            bool[] boolData = null;
            int[] int32_wordDwordData = null;
            float[] floatData = null;
            ap.ParseFunc42xxAct8007Resp(respPacket, ref boolData, ref int32_wordDwordData, ref floatData);

            List<ScopeDevice> sortedList = (from entry in deviceMap.Cast<DictionaryEntry>() orderby ((ScopeDevice)(entry.Value)).DeviceInfo.DeviceIndex select (ScopeDevice)entry.Value).ToList();
            int sortedListIndex = 0;
            if (boolData != null)
            {
                foreach (bool b in boolData)
                {
                    (sortedList[sortedListIndex++].Channel).AddOneDot(b == true ? 1 : 0);
                }
            }
            if (int32_wordDwordData != null)
            {
                foreach (int i in int32_wordDwordData)
                {
                    ScopeDevice de = sortedList[sortedListIndex++];
                    de.Channel.AddOneDot(i);
                }
            }
            if (floatData != null)
            {
                foreach (float f in floatData)
                {
                    sortedList[sortedListIndex++].Channel.AddOneDot(f);
                }
            }

            // One zero is added to the parent channel per pass so it grows in step with the device
            // channels; a missing parent channel is skipped here.
            ScopeChannel parentChannel = this.FindChannel("ParentChannel");
            if (parentChannel != null)
                parentChannel.AddOneDot(0.0f);

            ap = null;
            ACTPort = null;
            respPacket = null;
            sortedList = null;
        }

        /// <summary>
        /// The reply is a single RegisterValue array, one value per device, handed out in
        /// DeviceIndex order, so the array must follow that order. Each append goes through
        /// Dispatcher.Invoke, which is synchronous, so sortedListIndex advances in array order.
        /// timer_Tick already runs this method on the dispatcher thread.
        /// </summary>
        public void UploadDeviceValueForAutoMode_V2()
        {
            DataTracerProtocol ap = new DataTracerProtocol();
            byte[] packet = ap.GenFunc42xxAct800EReqPacket();
            ScopeComMgr ACTPort = this.GetComMgr();
            ACTPort.SendReq(packet);
            byte[] respPacket = ACTPort.GetResp();
            ACTPort.Close();

            OscilloscopeBase.Model.RegisterValue[] registerValue = null;

            ap.ParseFunc42xxAct800EResp(respPacket, ref registerValue);

            List<ScopeDevice> sortedList = (from entry in deviceMap.Cast<DictionaryEntry>() orderby ((ScopeDevice)(entry.Value)).DeviceInfo.DeviceIndex select (ScopeDevice)entry.Value).ToList();

            int sortedListIndex = 0;
            if (registerValue != null)
            {
                foreach (OscilloscopeBase.Model.RegisterValue rv in registerValue)
                {
                    // Copying rv into item gives each lambda its own value to append.
                    OscilloscopeBase.Model.RegisterValue item = rv;
                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        (sortedList[sortedListIndex++].Channel).AddOneDot(item.Value);
                    }));
                }
            }

            ScopeChannel parentChannel = this.FindChannel("ParentChannel");
            if (parentChannel != null)
            {
                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    parentChannel.AddOneDot(0.0f);
                }));
            }

            ap = null;
            ACTPort = null;
            respPacket = null;
            sortedList = null;
        }
        #endregion ACT

        #region 與 Timer 相關
        /// <summary>
        /// One-shot timer created in the constructor; timer_Tick re-enables it at the end of each
        /// pass unless StopTimer is set.
        /// </summary>
        private System.Timers.Timer timer = null;
        /// <summary>
        /// Setting this to true ends the loop after the current pass. Clearing it later does not
        /// restart the loop, because only timer_Tick re-enables the timer.
        /// </summary>
        public bool StopTimer = false;
        /// <summary>
        /// LastExecuteGcTime and LastCheckStopStateTime throttle two periodic jobs in timer_Tick: a
        /// forced collection every 10 s and a stop-state check every 5 s.
        /// </summary>
        private DateTime LastExecuteGcTime = System.DateTime.Now;
        private DateTime LastAutoModeTime = System.DateTime.Now;
        private DateTime LastCheckStopStateTime = System.DateTime.Now;

        /// <summary>
        /// Runs on a thread-pool thread, so it only queues the pass onto the WPF dispatcher with
        /// BeginInvoke and returns. Everything below, including every device exchange and message
        /// box, runs on the UI thread.
        /// </summary>
        private void timer_Tick(object sender, EventArgs eArg)
        {

            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                try
                {
                    switch (ToDo)
                    {
                        ///////////////////////////////////////////////////////////
                        case TracerToDo.TracerToDo_Offline:
                            {
                                break;
                            }
                        //////////////////////////////////////////////////////////
                        case TracerToDo.TracerToDo_Stop:
                            {

                                // While stopped, the device is queried at most once every 5 s. The
                                // state is not used, but if the exchange throws, the catch below
                                // sends the tracer offline.
                                if (System.DateTime.Now.Subtract(LastCheckStopStateTime).TotalSeconds > 5)
                                {
                                    //另外去 check 一下是否仍是 tracer mode, stop mode,
                                    //若不是, 則 set offline
                                    GetMachineState();
                                    this.LastCheckStopStateTime = System.DateTime.Now;
                                }
                                break;
                            }
                        //////////////////////////////////////////////////////////
                        case TracerToDo.TracerToDo_Online:
                            {
                                Online();
                                break;
                            }

                        //////////////////////////////////////////////////////////
                        case TracerToDo.TracerToDo_SwitchToStop:
                            {
                                // 這邊直接用 property, 這樣才會去回應 check state 
                                ToDo = TracerToDo.TracerToDo_Stop;
                                break;
                            }
                        //////////////////////////////////////////////////////////
                        case TracerToDo.TracerToDo_SwitchToTriggerMode:
                            {
                                // Both switch requests go through the same check that the PLC's
                                // settings and the UI's settings agree before the mode changes.
                                CompareConfigAndSwitchTo(TracerToDo.TracerToDo_TriggerMode);
                                break;
                            }
                        //////////////////////////////////////////////////////////
                        case TracerToDo.TracerToDo_SwitchToAutoMode:
                            {
                                CompareConfigAndSwitchTo(TracerToDo.TracerToDo_AutoMode);
                                break;
                            }
                        //////////////////////////////////////////////////////////
                        case TracerToDo.TracerToDo_UploadSampleParams:
                            {
                                // Reads the PLC's device list and sampling config and, unless both
                                // are empty, loads them into the sampling page. Either way the
                                // tracer returns to Stop, which also sends the stop command.
                                RegisterData[] devices = null;
                                actionHandler.UploadDeviceAddr(ref devices);

                                TracerSamplingConfig samplingConfig = null;
                                samplingConfig = actionHandler.UploadSampleParam();

                                bool allParamsIsEmpty = (devices == null || devices.Length == 0) && samplingConfig == null;

                                if (allParamsIsEmpty)
                                    MessageBox.Show(App.CulturesHelper.GetString(ScopeDTracerLangMsgKey.PacketParamsIsEmpty.ToString()));
                                else
                                {
                                    UpdateSampleParamPage(devices, samplingConfig);
                                    ShowMessage(App.CulturesHelper.GetString(ScopeDTracerLangMsgKey.PacketUploadParamsOK.ToString()));
                                }
                                ToDo = TracerToDo.TracerToDo_Stop;
                                break;
                            }
                        ///////////////////////////////////////////////////////////
                        case TracerToDo.TracerToDo_DownloadSampleParams:
                            {
                                // If DownloadAllConfig throws, the assignment to Stop is skipped
                                // and the catch below sets Offline instead.
                                DownloadAllConfig();
                                // 這邊直接用 property, 這樣才會去回應 check state 
                                ToDo = TracerToDo.TracerToDo_Stop;
                                break;
                            }
                        ///////////////////////////////////////////////////////////
                        case TracerToDo.TracerToDo_TriggerMode:
                            {
                                DataTracerProtocol.TracerActionOrState machineState = this.GetMachineState();

                                if (machineState == DataTracerProtocol.TracerActionOrState.St_IsTriggered)
                                {
                                    // The channels are cleared before the upload, so each
                                    // triggered capture replaces the previous one instead of
                                    // appending to it.
                                    this.mgr.ClearAllChannels();

                                    //for Debug
                                    DateTime triggeredTime = UploadCurrentTriggeredTime();

                                    /*uploaded device value is no longer need to reset the trigger time everytime.*/

                                    actionHandler.UploadTriggeredDeviceValue();

                                    // Measurement values are refreshed from the new capture before
                                    // the next mode decision.
                                    UpdateMeasurementValues();

                                    bool onOffline = false, autoMode = false, oneTrigMode = false, contTrigMode = false;
                                    GetBtnIsPressedValues(ref onOffline, ref autoMode, ref oneTrigMode, ref contTrigMode);
                                    if (contTrigMode)
                                        SwitchStateTo(DataTracerProtocol.TracerActionOrState.ActSt_TriggerModeRun);
                                    else
                                    {
                                        // 這邊直接用 property, 這樣才會去回應 check state 
                                        ToDo = TracerToDo.TracerToDo_Stop;
                                    }
                                }
                                break;
                            }
                        ///////////////////////////////////////////////////////////
                        case TracerToDo.TracerToDo_AutoMode:
                            {
                                // Each pass appends one sample per channel. Once the parent
                                // channel reports MaxCapacityIsFull, one point is popped from
                                // every channel in the pool, so all channels stay in step as new
                                // samples arrive.
                                bool isValuesRefresh = true;
                                LastAutoModeTime = System.DateTime.Now;
                                actionHandler.UploadDeviceValueForAutoMode();
                                UpdateMeasurementValues();
                                ScopeChannel pc = this.FindChannel("ParentChannel");
                                if (pc.MaxCapacityIsFull)
                                {
                                    for (int i = 0; i < this.mgr.Pool.Count; i++)
                                    {
                                        ScopeChannel ch = this.mgr.Pool[i];
                                        ch.PopOnePoint();
                                    }
                                }
                                break;
                            }
                    }
                }
                catch (ScopeApException exception)
                {
                    // 這邊直接用 property, 這樣才會去回應 check state 
                    ToDo = TracerToDo.TracerToDo_Offline;
                    // A ScopeApException carries a translated message for ShowMessage. Both catch
                    // blocks leave the tracer Offline, which also runs the UI's offline behaviour.
                    ShowMessage(exception.MsgInCurrentLanguage);
                }
                catch (Exception exception)
                {
                    // Other exceptions show their raw Message in a box before going offline, so
                    // the box appears before the offline UI update.
                    MessageBox.Show(exception.Message);
                    // 這邊直接用 property, 這樣才會去回應 check state 
                    ToDo = TracerToDo.TracerToDo_Offline;
                }

                // A full collection is forced at most once every 10 s, counted from the previous
                // forced run.
                if (System.DateTime.Now.Subtract(LastExecuteGcTime).TotalSeconds > 10)
                {
                    System.GC.Collect();
                    LastExecuteGcTime = System.DateTime.Now;
                }

                // Re-arming the one-shot timer here, after all of the pass's work, is what keeps
                // passes from overlapping; with StopTimer set, the loop ends.
                timer.Enabled = !StopTimer;
            }));
        }
        #endregion

        /// <summary>
        /// Static, so every DataTracer shares it; SetComMgrConfigAndDeviceTable sets it back to 20
        /// on each load.
        /// </summary>
        public static int MaxDevice = 20;
        /// <summary>
        /// The AS and AH motion series always pass. AH5X1 asks the CPU for its module number and
        /// firmware version, and passes only for the listed module IDs at or above the matching
        /// minimum version. Every other series fails. configFromISP must already be set.
        /// </summary>
        private bool CheckIfSupportScopeFunction()
        {
            bool canSupport = false;
            if (
             configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS300Series ||
             configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS200Series ||
             configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AS100Series ||
             configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.ASMotionSeries ||
             configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AHMotionSeries)
                canSupport = true;
            else if (configFromISP.PlcMachineSeries == PLC_MACHINE_SERIES.AH5X1Series)
            {
                // 0x4229 cmd, 
                // CpuModue 與對應 firmware
                byte[] reqPacket = AHPacketHandler_0x4229.GetInstance().GenReq(1).Packet;
                // The CPU query uses its own short-lived port from GetComMgr, so it follows the
                // same driver and address as the rest of the traffic.
                ScopeComMgr port = this.GetComMgr();
                port.SendReq(reqPacket);
                byte[] respPacket = port.GetResp();
                port.Close();

                RespDataFor0x4229 data = new RespDataFor0x4229();
                AHPacketHandler_0x4229.GetInstance().ParsingResp(respPacket, ref data);
                // The module number is cast directly to PLC_MACHINE_ID. A number matching none of
                // the listed cases leaves both flags false, and support is denied.
                PLC_MACHINE_ID machineID = (PLC_MACHINE_ID) (data.CpuModuleNo);
                bool supportedRImodule = false;
                bool supportedRModule = false;

                switch (machineID)
                {
                    case PLC_MACHINE_ID.AHCPU560_EN2:
                        {
                            supportedRImodule = true;
                            break;
                        }
                    case PLC_MACHINE_ID.AHCPU501_RS2:
                    case PLC_MACHINE_ID.AHCPU511_RS2:
                    case PLC_MACHINE_ID.AHCPU521_RS2:
                    case PLC_MACHINE_ID.AHCPU531_RS2:
                    case PLC_MACHINE_ID.AHCPU501_EN:
                    case PLC_MACHINE_ID.AHCPU511_EN:
                    case PLC_MACHINE_ID.AHCPU521_EN:
                    case PLC_MACHINE_ID.AHCPU531_EN:
                        {
                            supportedRModule = true;
                            break;
                        }
                }

                // The two module groups have separate minimum versions. The comparison is >=, so a
                // module reporting exactly the threshold passes.
                if (supportedRImodule)
                {
                    if (data.CpuModuleVersion >= 0x2010)
                    {
                        canSupport = true;
                    }
                }
                else if (supportedRModule)
                {
                    if (data.CpuModuleVersion >= 0x1030)
                    {
                        canSupport = true;
                    }                
                }
            }


            return canSupport;
        }

        /// <summary>
        ///  若是由 offline -> online, 
        ///  一些判斷細節需要注意:
        /// 1. 判斷 PLC 現在的 Machine state
        /// 2. 若是 stop state, 判斷在 pc10 上的 device address & sampling config 的狀態
        ///     a. 若都是空的, 要跳出訊息問是否要先 download config へ 2b.  or 2c.
        ///     b. 若跳出訊息為否，則直接進入 tracer stop mode, return 
        ///     c. 若跳出訊息為是，確定做 download 後, 則進入 tracer stop mode, return
        /// 
        /// 3. 若判斷 PLC 是 auto or trigger mode, 
        ///    則先取得在 PLC 端的 device address & sampling config へ 4. or 5.
        /// 
        /// 4. 判斷 auto or trigger mode 端 device address & sampling config 是否為空
        ///    a. 若為空的, direct change to auto or trigger mode, return
        ///       change to which mode 則決定在 pc 端的 comboBox 之 index...
        ///    b. 若不為空, 需要與 pc 端的 device address & sampling config 比較
        ///
        ///    b1. 比較的結果若相等的, change to auto or trigger mode, return
        ///    b2. 比較的結果若不相同的, 則出現訊息, 詢問是否要更新 設定值
        ///           若回答否, direct switch to stop mode, return
        ///           若回答要, download configs へ b3.
        ///
        ///     b3. download configs へ b1.
        /// 
        /// 5. 同 へ4.
        /// </summary>
        private void Online()
        {
            //
            // 先建立 communication pipe
            //
            try
            {
                // A failure to create the server port is ignored, and Online carries on with
                // whatever ComMgrServerPort already held.
                ScopeComMgr.ComMgrServerPort = (new ComMgrServerPort(Application.Current.MainWindow)).ComMgrPort;
            }
            catch (Exception exception)
            {}
            // An unsupported CPU raises a ScopeApException, which timer_Tick turns into Offline
            // plus a message.
            if (!CheckIfSupportScopeFunction())
            {
                throw new ScopeApException(ScopeDTracerLangMsgKey.TheCpuCannotSupportNewScopeFunction);
            }
            ScopeComMgr ACTPort = this.GetComMgr();

            // The handler is initialised with an open port, and the port is closed right after,
            // before any handler operation runs here.
            actionHandler.Init(ACTPort);

            ACTPort.Close();

            RegisterData[] devices = null;
            actionHandler.UploadDeviceAddr(ref devices);
            TracerSamplingConfig config =  actionHandler.UploadSampleParam();
            // Counts as empty only when the PLC has neither device addresses nor a sampling
            // config; either one alone is enough to treat it as configured.
            bool allParamsIsEmpty = (devices == null || devices.Length == 0) && config == null;


            DataTracerProtocol.TracerActionOrState state = this.GetMachineState();
            // In the Stop state the only question is whether to push the UI's settings first. Both
            // branches end in Stop, and choosing OK downloads the settings before that.
            if (state == DataTracerProtocol.TracerActionOrState.ActSt_Stop)
            {
                if (allParamsIsEmpty)
                {
                    //
                    // 都沒有對 devices && config 進行設定的話，其實設不設 tracer mode online 都沒影響，因為 tracer mode 也不會動作
                    // 但若狀態是 stop，那 tracer mode 也不會動作的
                    MessageBoxResult ret = MessageBox.Show(App.CulturesHelper.GetString(ScopeDTracerLangMsgKey.OnlineGotoStopButEmptyParam.ToString()), App.CulturesHelper.GetString(ScopeDTracerLangMsgKey.ConfirmMsgTitle.ToString()), MessageBoxButton.OKCancel);
                    if (ret == MessageBoxResult.OK)
                    {
                        this.DownloadAllConfig();
                    }
                    else
                    {
                        // 這邊直接用 property, 這樣才會去回應 check state 
                        ToDo = TracerToDo.TracerToDo_Stop;
                        return;
                    }
                }
                // 這邊直接用 property, 這樣才會去回應 check state 
                ToDo = TracerToDo.TracerToDo_Stop;
            }
            else
            {
                // A running mode with nothing configured is forced to Stop, which sends the stop
                // command through the setter.
                if (allParamsIsEmpty)
                {
                    MessageBox.Show("Abnormal PLC state, the state will be changed to stop.");
                    ToDo = TracerToDo.TracerToDo_Stop;
                }
                else
                {
                    // 先 get current state 在 pc10 是否一樣
                    RegisterData[] PC10_devices = null;
                    TracerSamplingConfig PC10_config = null;

                    // Reading the UI settings may throw while the page is incomplete. The
                    // exception is ignored and the missing parts stay null. Those then count as a
                    // mismatch unless the PLC side is empty too.
                    try
                    {
                        this.GetDeviceAddr(ref PC10_devices);
                        PC10_config = this.GetSamplingConfig();
                    }
                    catch (Exception exception)
                    {
                        // 若有 exception, 那就是 pc10 上的值尚未確定，會有很多空白
                    }

                    // In auto mode only the device lists are compared: both configs are set to
                    // null, and SampleParams treats two null configs as equal.
                    if (state == DataTracerProtocol.TracerActionOrState.ActSt_AutoModeRun)
                    {
                        PC10_config = null; config = null;
                    }
                    //     取自 pc 端
                    SampleParams PC10 = new SampleParams(PC10_devices, PC10_config);
                    //     取自 plc 端
                    SampleParams PLC = new SampleParams(devices, config);
                    // On a mismatch the user either adopts the PLC's settings into the page, after
                    // which tracing continues in the PLC's current mode, or declines, and the
                    // tracer stops.
                    if (PLC.CompareTo(PC10) != 0)
                    {
                        MessageBoxResult ret = MessageBox.Show(App.CulturesHelper.GetString(ScopeDTracerLangMsgKey.OnlinePageLinkedNotEqualOverride.ToString()), App.CulturesHelper.GetString(ScopeDTracerLangMsgKey.ConfirmMsgTitle.ToString()), MessageBoxButton.OKCancel);
                        if (ret == MessageBoxResult.OK)
                        {
                            // 用 PLC 的取樣設定為 default value, UI 的顯示也會更新
                            UpdateSampleParamPage(devices, config);
                        }
                        else
                        {
                            // 這邊直接用 property, 這樣才會去回應 check state 
                            ToDo = TracerToDo.TracerToDo_Stop;
                            return;
                        }
                    }
                    if (state == DataTracerProtocol.TracerActionOrState.ActSt_TriggerModeRun || state == DataTracerProtocol.TracerActionOrState.St_IsTriggered)
                    {
                        OneShotTriggerUIBehavior();
                    }
                    else if (state == DataTracerProtocol.TracerActionOrState.ActSt_AutoModeRun)
                    {
                        bool onOffline = false, autoMode = false, oneTrigMode = false, contTrigMode = false;
                        GetBtnIsPressedValues(ref onOffline, ref autoMode, ref oneTrigMode, ref contTrigMode);
                        if (!autoMode)
                            AutoModeUIBehavior();
                        else
                            this.ToDo = TracerToDo.TracerToDo_AutoMode;

                    }
                    else
                    {
                        // Any other state throws a plain Exception, which timer_Tick shows in a
                        // message box before going Offline.
                        throw new Exception("cannot recognize tracer state...");
                    }
                }
            }
        }


        private void CompareConfigAndSwitchTo(TracerToDo toToDo)
        {
            RegisterData[] devices = null;
            this.actionHandler.UploadDeviceAddr(ref devices);
            TracerSamplingConfig config = this.actionHandler.UploadSampleParam();
            bool allParamsIsEmpty = (devices == null || devices.Length == 0) && config == null;

            if (allParamsIsEmpty)
            {
                MessageBoxResult ret = MessageBox.Show(App.CulturesHelper.GetString(ScopeDTracerLangMsgKey.OnlineGotoStopButEmptyParam.ToString()), App.CulturesHelper.GetString(ScopeDTracerLangMsgKey.ConfirmMsgTitle.ToString()), MessageBoxButton.OKCancel);
                if (ret == MessageBoxResult.OK)
                {
                    // After a download, allParamsIsEmpty stays true, so the comparison below is
                    // skipped and the downloaded UI settings are taken as current.
                    this.DownloadAllConfig();
                }
                else
                {
                    // 這邊直接用 property, 這樣才會去回應 check state 
                    ToDo = TracerToDo.TracerToDo_Stop;
                    return;
                }

            }

            // 先 get current state 在 pc10 是否一樣
            RegisterData[] PC10_devices = null;
            TracerSamplingConfig PC10_config = null;
            try
            {
                this.GetDeviceAddr(ref PC10_devices);
                PC10_config = this.GetSamplingConfig();
            }
            catch (Exception exception)
            {
                // 若有 exception, 那就是 pc10 上的值尚未確定，會有很多空白

            }
            // As in Online, auto mode leaves the sampling configs out of the comparison.
            if (toToDo == TracerToDo.TracerToDo_AutoMode)
            {
                PC10_config = null; config = null;
            }
            //     取自 pc 端
            SampleParams PC10 = new SampleParams(PC10_devices, PC10_config);
            //     取自 plc 端
            SampleParams PLC = new SampleParams(devices, config);
            if (!allParamsIsEmpty && PLC.CompareTo(PC10) != 0)
            {
                MessageBoxResult ret = MessageBox.Show(App.CulturesHelper.GetString(ScopeDTracerLangMsgKey.OnlinePageLinkedNotEqualOverride.ToString()), App.CulturesHelper.GetString(ScopeDTracerLangMsgKey.ConfirmMsgTitle.ToString()), MessageBoxButton.OKCancel);
                if (ret == MessageBoxResult.OK)
                {
                    // update 取樣設定值, UI 的顯示值也會更新, 取代變成 PLC 端的取樣設定值
                    UpdateSampleParamPage(devices, config);
                }
                else
                {
                    // 這邊直接用 property, 這樣才會去回應 check state 
                    ToDo = TracerToDo.TracerToDo_Stop;
                    return;
                }

            }
            DataTracerProtocol.TracerActionOrState desireState =
                DataTracerProtocol.TracerActionOrState.ActSt_AutoModeRun;
            if (toToDo == TracerToDo.TracerToDo_AutoMode)
                desireState = DataTracerProtocol.TracerActionOrState.ActSt_AutoModeRun;
            else
                desireState = DataTracerProtocol.TracerActionOrState.ActSt_TriggerModeRun;


            DataTracerProtocol.TracerActionOrState currentState = this.GetMachineState();
            if (currentState == DataTracerProtocol.TracerActionOrState.ActSt_Stop)
                SwitchStateTo(desireState);
            /*******************************************************/
            /* 如果從 trigger mode 改為 auto mode 的時候           */
            /* 把 trigger line 給 disable 掉                       */
            /*******************************************************/
            SetTriggerLine(false);

            // 這邊直接用 property, 這樣才會去回應 check state 
            ToDo = toToDo;

            FitToScopeView(null);
        }


        #region Utilities
        /// <summary>
        /// 設定 
        /// 1. PLC comm port 設定，
        /// 2. device table 設定
        /// 目前已不用 4bytes protocol, 
        /// 所以不要從 TARGET_SUBNO_8_11, TARGET_SUBNO_12_15 去 parse pin # 了
        /// </summary>
        /// <param name="filePath"> path 沒有副檔名 </param>
        public void SetComMgrConfigAndDeviceTable(string filePath)
        {

            // Expects a path without an extension. It reads filePath.ini for the language, CPU and
            // connection settings, and filePath.ptg for the device table. configFromISP is
            // replaced at the start, so a failure part way leaves a partly filled config. Any
            // error not handled inside is rethrown as a ScopeApException with DataParseError.
            try
            {
                string iniPath = filePath + ".ini";
                string ptgPath = filePath + ".ptg";

                configFromISP = new ConfigFromISP();
                RWIniFile rwIni = new RWIniFile();
                configFromISP.IspLanguage = rwIni.ReadValue("PRJ_DATA", "LANG", iniPath).Trim();

                PLC_MACHINE_ID machineID = PLC_MACHINE_ID.NotDefined;
                try
                {
                    // The CPU entry is read as hex. "1A2" becomes "0x1A2", which Convert.ToInt16
                    // accepts in base 16, giving 418, which is passed to Enum.Parse as "418".
                    // Enum.Parse on a numeric string returns that value even when no named member
                    // has it. Any parse failure leaves NotDefined.
                    string temp_plc_machine_typename = "0x" + rwIni.ReadValue("PRJ_DATA", "CPU", iniPath).Trim();
                    UInt16 numericalValue = (UInt16)Convert.ToInt16(temp_plc_machine_typename, 16);
                    machineID = (PLC_MACHINE_ID)Enum.Parse(typeof(PLC_MACHINE_ID), numericalValue.ToString());
                }
                catch (Exception exception)
                {}

                configFromISP.PlcMachineID = machineID;
                

                // Resets the shared static limit to 20 on every load.
                MaxDevice = 20;

                // only Pin #[0x08:0x09]
                configFromISP.DriverID = rwIni.ReadValue("COM_MAN", "DRIVER_ID", iniPath).Trim();

                // only Pin #[0x0A:0x0B]
                configFromISP.DriverName = rwIni.ReadValue("COM_MAN", "DRIVER_NAME", iniPath).Trim();

                // only Pin #[0x0C:0x0F]
                configFromISP.PLC_IP = rwIni.ReadValue("COM_MAN", "TARGET_IP", iniPath).Trim();


                //setup device data
                RWCsvFile ptg = new RWCsvFile();
                // A null result from the CSV reader ends loading quietly with no device rows
                // added; the connection settings read above are kept.
                List<string[]> ptgInfo = ptg.ReadValues(ptgPath);
                if (ptgInfo == null)
                    return;
                foreach (string[] line in ptgInfo)
                {
                    // A row is kept only if field 3 is a type ChkSrcDataType recognises and field
                    // 2 is not blank; other rows are skipped silently. Fields 1, 2, 3 and 5 become
                    // the DeviceTableData. Fields 1 and 5 are read outside the inner try, so a row
                    // that passes the checks but has fewer than six fields aborts the whole load
                    // with DataParseError.
                    bool ok = true;
                    try
                    {
                        this.ChkSrcDataType(line[3]);
                        if (line[2].Trim().Length == 0)
                            throw new Exception("Addr was not allocated.");
                    }
                    catch (Exception exception)
                    {
                        ok = false;
                    }
                    if (ok)
                    {
                        bool isAutoAllocAddr = IsAutoAllocRegister(line[2]);
                        configFromISP.DeviceTable.Add(new DeviceTableData(line[1], line[2],
                            line[3], line[5], isAutoAllocAddr));
                    }
                }

            }
            catch (Exception exception)
            {
                throw new ScopeApException(ScopeDTracerLangMsgKey.DataParseError);

            }
        }

        /// <summary>
        /// True for names starting with W or U in either case, so "w100" and "U2" give true and
        /// "D100" gives false; null gives false.
        /// </summary>
        private bool IsAutoAllocRegister(string registerName)
        {
            if (registerName != null)
                return registerName.StartsWith("W", StringComparison.OrdinalIgnoreCase) || registerName.StartsWith("U", StringComparison.OrdinalIgnoreCase);
            else return false;
        }

        /// <summary>
        /// Maps type names case-insensitively: BOOL to Boolean; WORD, INT, COUNTER and TIMER to
        /// Word; DWORD, DINT and HCOUNTER to Double; REAL to Real. Anything else throws, which the
        /// device table loader uses to skip the row. A null name also throws, because Equals is
        /// called on it.
        /// </summary>
        public OscilloscopeBase.General.DeviceInfo.DeviceDataType ChkSrcDataType(string dataType)
        {
            if (dataType.Equals("BOOL", StringComparison.OrdinalIgnoreCase))
                return DeviceInfo.DeviceDataType.Boolean;
            else if (dataType.Equals("WORD", StringComparison.OrdinalIgnoreCase) ||
                dataType.Equals("INT", StringComparison.OrdinalIgnoreCase) ||
                dataType.Equals("COUNTER", StringComparison.OrdinalIgnoreCase) ||
                dataType.Equals("TIMER", StringComparison.OrdinalIgnoreCase))
                return DeviceInfo.DeviceDataType.Word;
            else if (dataType.Equals("DWORD", StringComparison.OrdinalIgnoreCase) ||
                dataType.Equals("DINT", StringComparison.OrdinalIgnoreCase) ||
                dataType.Equals("HCOUNTER", StringComparison.OrdinalIgnoreCase))
                return DeviceInfo.DeviceDataType.Double;
            else if (dataType.Equals("REAL", StringComparison.OrdinalIgnoreCase))
                return DeviceInfo.DeviceDataType.Real;
            else
                throw new Exception("Not Recognized DataType");

        }
        #endregion Utilities
    }
}
